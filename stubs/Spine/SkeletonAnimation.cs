// Replaces the Spine runtime's SkeletonAnimation component: a skeleton on an object, built from the slot names its prefab lists.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        static readonly ConditionalWeakTable<SkeletonAnimation, Skeleton> built = new ConditionalWeakTable<SkeletonAnimation, Skeleton>();

        /// <summary>
        /// Slot names separated by commas, e.g. "cloth,hair,shoes".
        /// </summary>
        public string slots = string.Empty;

        /// <summary>
        /// Built on first use; each instance (a clone too) has its own.
        /// </summary>
        public Skeleton skeleton
        {
            get { return built.GetValue(this, a => new Skeleton(System.Array.ConvertAll((a.slots ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries), s => s.Trim()))); }
        }
    }
}

namespace Spine.Unity.Examples
{
    /// <summary>
    /// The namespace of Spine's example scripts, imported by SpineAttachmentChange.
    /// </summary>
    internal static class ExamplesNamespace { }
}
