using UnityEngine;

namespace ObroVik.Core
{
    /// <summary>
    /// A component that lives on its own object across scene loads. The first read of Instance,
    /// or the first read after the object was destroyed, creates it and calls HandleWakingUp.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var owner = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(owner);
                    // Stored before waking up, so code run by HandleWakingUp already reads this
                    // instance instead of creating a second one.
                    _instance = owner.AddComponent<T>();
                    _instance.HandleWakingUp();
                }
                return _instance;
            }
        }

        protected abstract void HandleWakingUp();
        protected abstract void HandleDestroying();

        protected void OnDestroy()
        {
            HandleDestroying();
        }
    }
}
