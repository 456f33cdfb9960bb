using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Service
{
    public static class MiscMethodes
    {
        /// <summary>
        /// Whether the active scene is the first level.
        /// </summary>
        public static bool IsFirstScene()
        {
            return SceneManager.GetActiveScene().name == Defaults.scenesNamesFromIndex[1];
        }

        /// <summary>
        /// The live objects of exactly that type, not of types derived from it.
        /// </summary>
        public static T[] FindObjectsOfTypeMatch<T>(Type _type) where T : UnityEngine.Object
        {
            var found = new List<T>();
            foreach (T item in UnityEngine.Object.FindObjectsOfType<T>())
                if (item.GetType() == _type)
                    found.Add(item);
            return found.ToArray();
        }
    }
}
