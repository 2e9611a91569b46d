/*
 * Wraps a reflected property with an optional Child link so that a value can be read through one
 * object into another, as in outer.Inner.Value. GetValue reads this property and passes its result
 * on to the child, and PropertyType reports the last link's type.
 */
using System;
using System.Reflection;

namespace Alvovio.Diag.Reporting
{
    public class RcPropertyInfo
    {
        readonly PropertyInfo _PropertyInfo;
        internal RcPropertyInfo Child { get; set; }

        public RcPropertyInfo(PropertyInfo propertyInfo)
        {
            _PropertyInfo = propertyInfo;
        }
        public RcPropertyInfo(PropertyInfo propertyInfo, RcPropertyInfo child): this(propertyInfo)
        {
            Child = child;
        }
        public object GetValue(object obj)
        {
            // A null intermediate value yields null for the whole chain.
            object val = _PropertyInfo.GetValue(obj, null);
            if (Child != null)
            {
                return val == null ? null : Child.GetValue(val);
            }
            return val;
        }
        public void SetValue(object obj, object value)
        {
            if (Child != null)
            {
                throw new NotImplementedException("Write code for Child scenerio");
            }
               _PropertyInfo.SetValue(obj, value, null);
        }

        /// <summary>
        /// For a chain outer.Inner.Count where Count is an int, this gives int rather than the type
        /// of Inner.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                if (Child != null)
                {
                    return Child.PropertyType;
                }
                return _PropertyInfo.PropertyType;
            }
       
        }
    }
}
