using System;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Holds a property name. dirty is a public field that stays writable after construction,
    /// unlike name.
    /// </summary>
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;

        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Attribute to use with <see cref="float"/> values to specify a minimum
    /// allowed value.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum allowed value.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// Specifies a minimum allowed value.
        /// </summary>
        /// <param name="min">The minimum allowed value.</param>
        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// The method is named by a string, so renaming that method does not update this name.
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    /// <summary>
    /// Carries no data; only its presence on a field counts.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        {
        }
    }
}
