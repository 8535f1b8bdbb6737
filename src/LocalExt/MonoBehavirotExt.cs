using System;
using UnityEngine;

namespace LocalExt
{
    public static class MonoBehavirotExt
    {
        /// <summary>
        /// The component T of the first descendant named childName (searched depth first, the
        /// object itself excluded, inactive children included); null when there is none.
        /// </summary>
        public static T GetComponentFromChildren<T>(this Component self, string childName) where T : Component
        {
            GameObject go = self.transform.GetGameObjectFromChildren(childName);
            if (go == null)
            {
                return null;
            }
            return go.GetComponent<T>();
        }

        public static GameObject GetGameObjectFromChildren(this Component self, string childName)
        {
            return self.transform.GetGameObjectFromChildren(childName);
        }
    }
}
