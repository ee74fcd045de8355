// Stand-in for UnityEngine.Animations constraints, written from the scripts' calls: a plain component holding its sources.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    /// <summary>
    /// Only stores its sources; unlike Unity's, it never moves the constrained transform.
    /// </summary>
    public sealed class ParentConstraint : Behaviour
    {
        readonly List<ConstraintSource> sources = new List<ConstraintSource>();
        public bool constraintActive { get; set; }
        public float weight { get; set; } = 1f;
        public int sourceCount { get { return sources.Count; } }
        public int AddSource(ConstraintSource source) { sources.Add(source); return sources.Count - 1; }
        public ConstraintSource GetSource(int index) { return sources[index]; }
        public void RemoveSource(int index) { sources.RemoveAt(index); }
    }
}
