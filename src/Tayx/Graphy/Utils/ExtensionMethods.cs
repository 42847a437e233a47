/*
 * Extension helpers that toggle GameObjects or Image objects in a list and return that same list,
 * so calls can be chained.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tayx.Graphy.Utils
{
    public static class ExtensionMethods
    {
        public static List<GameObject> SetAllActive(this List<GameObject> gameObjects, bool active)
        {
            foreach (GameObject gameO in gameObjects)
            {
                gameO.SetActive(active);
            }
            return gameObjects;
        }

        /// <summary>
        /// Only the element at index active is enabled, and all others are disabled; an index
        /// outside the list, such as -1, disables every image.
        /// </summary>
        public static List<Image> SetOneActive(this List<Image> images, int active)
        {
            for(int i = 0; i < images.Count; i++)
            {
                images[i].gameObject.SetActive(i==active);
            }
            return images;
        }

        public static List<Image> SetAllActive(this List<Image> images, bool active)
        {
            foreach (Image image in images)
            {
                image.gameObject.SetActive(active);
            }
            return images;
        }
    }
}
