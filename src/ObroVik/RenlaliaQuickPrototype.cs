/*
 * A component with no fields or methods of its own.
 */
using UnityEngine;
namespace ObroVik {
    public class RenlaliaQuickPrototype : MonoBehaviour {
    }
}
