/*
 * Empty MonoBehaviour; it adds nothing beyond being attachable as a component.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MiniFramework.Editor {
    public class EditEntityInfo : MonoBehaviour
    {
    }
}
