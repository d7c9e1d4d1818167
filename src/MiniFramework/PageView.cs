using UnityEngine;

namespace MiniFramework
{
    /// <summary>
    /// The paged list of StoriesView's pictures; its LoopLayoutGrid (Viewport/Content) fills the pages.
    /// </summary>
    public class PageView : MonoBehaviour
    {
    }
}
