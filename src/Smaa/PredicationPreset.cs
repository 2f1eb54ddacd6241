/*
 * Serializable predication settings with inspector ranges; MinAttribute only stores a lower bound
 * on the Threshold field for whatever drawer reads it.
 */
using UnityEngine;

namespace Smaa
{
    [System.Serializable]
    public class PredicationPreset
    {
        [Min(0.0001f)]
        public float Threshold = 0.01f;
        [Range(1f, 5f)]
        public float Scale = 2f;
        [Range(0f, 1f)]
        public float Strength = 0.4f;
    }
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
