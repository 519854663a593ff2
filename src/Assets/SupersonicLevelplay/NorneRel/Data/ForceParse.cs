/*
 * Marks a field so both converters store it as one JSON string instead of splitting it into
 * per-field keys.
 */
using System;

namespace NorneRel.Data
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ForceParse : Attribute
    {
        public ForceParse()
        {
        }
    }
}
