using System.Text;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// Helpers for game objects.
    /// </summary>
    public static class GameObjectHelper
    {
        /// <summary>
        /// Gets the hierarchy path of the object, e.g. "Level/Root/Child/Leaf" with the scene name
        /// or "Root/Child/Leaf" without it. A null or destroyed object gives null.
        /// </summary>
        public static string GetScenePath(this GameObject gameObject, bool includeSceneName = true)
        {
            if (gameObject == null)
            {
                return null;
            }

            var path = new StringBuilder(gameObject.name);
            for (var parent = gameObject.transform.parent; parent != null; parent = parent.parent)
            {
                path.Insert(0, parent.name + "/");
            }

            if (includeSceneName)
            {
                path.Insert(0, gameObject.scene.name + "/");
            }

            return path.ToString();
        }
    }
}
