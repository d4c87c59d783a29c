using System;

namespace pririvia
{
    [AttributeUsage(AttributeTargets.Field)]
    class ommugAttribute : Attribute
    {
        public ommugAttribute()
        {
        }
    }
}
