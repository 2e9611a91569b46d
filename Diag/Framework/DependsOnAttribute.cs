/*
 * An attribute that lists other property names. NotifyPropertyChanged reads it from public
 * properties, so a change to any listed property also raises a notification for the property that
 * carries the attribute.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    public class DependsOnAttribute : Attribute
    {
        public List<string> Properties
        {
            get;
            private set;
        }

        public DependsOnAttribute()
        {
            this.Properties = new List<string>();
        }

        public DependsOnAttribute(params string[] properties)
        {
            this.Properties = new List<string>(properties);
        }
    }
}
