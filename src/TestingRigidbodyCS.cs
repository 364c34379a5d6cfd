/*
 * Finds Sphere1 at start, spins it -90 degrees about Z over one second, then after a one-second
 * delay moves it on an endlessly repeating tween.
 */
using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour
{

    private GameObject ball1;

    private void Start()
    {

        ball1 = GameObject.Find("Sphere1");

        LeanTween.rotateAround(ball1, Vector3.forward, -90.0f, 1.0f);

        LeanTween.move(ball1, new Vector3(2,0,7), 1.0f).setDelay(1.0f).setRepeat(-1);

    }

    void Update()
    {

    }

}
