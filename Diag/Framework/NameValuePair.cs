/*
 * A mutable name-and-value holder; the non-generic subclass fixes the value type to object so one
 * type can hold values of any type.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class NameValuePair<T>
    {
        public NameValuePair()
        {
        }

        public NameValuePair(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public T Value { get; set; }
    }

    public class NameValuePair : NameValuePair<object>
    {
        public NameValuePair()
            : base()
        {
        }

        public NameValuePair(string name, Object value)
            : base(name, value)
        {
        }
    }
}
