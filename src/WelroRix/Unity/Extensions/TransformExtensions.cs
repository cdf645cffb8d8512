/*
 * Extends Transform to remove matching direct children, working both in play mode and in the
 * editor.
 */
using UnityEngine;

namespace WelroRix.Unity.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>Destroys the children that hold a component of the given type.</summary>
        public static void DestroyAllChildren<T>(this Transform _transform, bool _bIncludeInactive) where T : Component
        {
            // Going from the last child down keeps the remaining indices valid when
            // DestroyImmediate detaches a child at once.
            for (int i = _transform.childCount - 1; i >= 0; i--)
            {
                GameObject goChild = _transform.GetChild(i).gameObject;
                if (goChild.GetComponent<T>() == null || (!_bIncludeInactive && !goChild.activeInHierarchy))
                {
                    continue;
                }

                // Destroy is deferred and refused outside play mode, so edit-time calls use
                // DestroyImmediate instead.
                if (Application.isPlaying)
                {
                    Object.Destroy(goChild);
                }
                else
                {
                    Object.DestroyImmediate(goChild);
                }
            }
        }
    }
}
