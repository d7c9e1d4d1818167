/*
 * Empty MonoBehaviour with no members; it only exists as an attachable component type.
 */
using UnityEngine;

namespace MiniFramework.Editor {
    public class EditMap : MonoBehaviour {
    }
}
