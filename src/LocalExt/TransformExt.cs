/*
 * Extension methods on Transform for finding descendants by name and for setting one axis of the
 * local position. Both name searches visit children in index order and descend into each child
 * right after testing it, so the single search stops at the first match in that order and the list
 * search collects every match in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalExt
{
    public static class TransformExt
    {
        /// <summary>
        /// First descendant named childName, depth first: a child's own children are searched
        /// before its next sibling. The transform itself is not a candidate.
        /// </summary>
        public static GameObject GetGameObjectFromChildren(this Transform t, string childName)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                // Exact, case-sensitive string comparison of the child's name.
                if (child.name == childName)
                {
                    return child.gameObject;
                }
                GameObject found = child.GetGameObjectFromChildren(childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Every descendant named childName, in the same order as GetGameObjectFromChildren.
        /// </summary>
        public static IEnumerable<GameObject> GetGameObjectsFromChildren(this Transform t, string childName)
        {
            // Each call builds a new list; when nothing matches, an empty list is returned rather
            // than null.
            List<GameObject> found = new List<GameObject>();
            gather(t, childName, found);
            return found;
        }

        static void gather(Transform t, string childName, List<GameObject> found)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.name == childName)
                {
                    found.Add(child.gameObject);
                }
                // The search also goes into a matching child, so a parent and its same-named
                // descendants are both returned, the parent first.
                gather(child, childName, found);
            }
        }

        public static void SetLocalPosX(this Transform t, float x)
        {
            // localPosition returns a Vector3 copy, so changing p alone does not move the
            // transform; the write-back on the next line but one is what applies it.
            Vector3 p = t.localPosition;
            p.x = x;
            t.localPosition = p;
        }

        public static void SetLocalPosY(this Transform t, float y)
        {
            Vector3 p = t.localPosition;
            p.y = y;
            t.localPosition = p;
        }
    }
}
