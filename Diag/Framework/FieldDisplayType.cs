/*
 * Stores a field's name and the full name of its display type as plain strings, and turns that
 * name back into a Type when asked.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class FieldDisplayType
    {
        public string FieldName { get; set; }
        public string TypeFullName { get; set; }

        public FieldDisplayType()
        {

        }

        public FieldDisplayType(Field field)
            : this(field.ToString(), field.GetDisplayType())
        {
        }

        public FieldDisplayType(string fieldName, Type type)
        {
            FieldName = fieldName;
            TypeFullName = type==null?null:type.FullName;
        }

        public Type GetDisplayType()
        {
            // Type.GetType with a full name that isn't assembly-qualified only finds types in the
            // calling assembly or the core library, and gives null otherwise.
            return String.IsNullOrEmpty(TypeFullName) ? null : Type.GetType(TypeFullName);
        }
    }
}
