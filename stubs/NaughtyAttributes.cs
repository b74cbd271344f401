// Stand-in for NaughtyAttributes: the inspector grouping attribute, which does nothing at run time.
using System;

namespace NaughtyAttributes
{
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string name = "") { }
    }
}
