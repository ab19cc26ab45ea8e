/*
 * Property-only attribute carrying one Required flag, set at construction and exposed read-only.
 */
using System;

namespace Ellatro.TouchSetting.Control
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ValueAttribute : Attribute
    {
        private bool _required;

        public ValueAttribute(bool required)
        {
            _required = required;
        }

        public bool Required { get { return _required; } }
    }
}
