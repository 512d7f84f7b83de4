using System.Collections.Generic;
using UnityEngine;

namespace Vo
{
    public static class VoHelp
    {
        public static T PickRandom<T>(List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        /// <summary>
        /// Lerp that is not clamped: t outside 0..1 goes past a or b.
        /// </summary>
        public static float FreeLerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
