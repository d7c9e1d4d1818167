/*
 * BaseView subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniFramework.Editor
{
    public class EditUi : BaseView
    {
    }
}
