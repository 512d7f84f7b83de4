/*
 * Bundles values of mixed types for a scene transition so that receivers can pick one out by type.
 */
using System.Collections.Generic;

namespace BeastBreaker
{
    public class SceneData
    {
        private List<object> data;

        public SceneData(params object[] data)
        {
            this.data = new List<object>();
            foreach (var item in data)
            {
                // Nested bundles are flattened, so their items are searched like direct ones.
                if (item is SceneData sceneData)
                {
                    this.data.AddRange(sceneData.data);
                }
                else
                {
                    this.data.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns the first item of type T in insertion order, or T's default (null or 0) if none
        /// match.
        /// </summary>
        public T GetData<T>()
        {
            foreach (var item in data)
            {
                if (item is T value)
                {
                    return value;
                }
            }
            return default;
        }
    }
}
