using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Lets designers and serializers turn a string into an ObjectName and back.
    /// </summary>
    public class ObjectNameConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // value is typed object here, so this binds to the ObjectName(object) constructor,
                // not the string one. The text becomes the object part, and NameSpace strips its
                // last segment. StoredObjectName binds the other way.
                return new ObjectName(value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Round-trips through ToString, which returns Name.
                return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    
    /// <summary>
    /// This represents a name space and function name based off of the info from
    /// .ToString() or the Type of the object sent to the constructor.
    /// </summary>
    [TESTED]
    [TypeConverter(typeof(ObjectNameConverter))]
    public class ObjectName
    {
        /// <summary>
        /// This is the full name AND function name: CDD.Testing.TestCollection.Execute
        /// </summary>
        [TESTED]
        public string Name
        {
            // The stack-frame name takes precedence over the passed object. The dot is added only
            // when both parts are non-empty, e.g. object "A.B" and function "Run" give "A.B.Run".
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (string.IsNullOrEmpty(_ObjectStrName) == true)
                {
                    sb.Append(GetObjectName());
                }
                else
                {
                    sb.Append(_ObjectStrName);
                }

                if (string.IsNullOrEmpty(_FunctionName) == false)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(".");
                    }
                    sb.Append(_FunctionName);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// This is just the function name
        /// </summary>
        public string FunctionName
        {
            get
            {
                // Split always yields at least one element, so this is the last dot-separated
                // segment of Name. After AppendToFunctionName("Step") it is "Step", not the whole
                // function part.
                string[] names = Name.Split('.');
                if (names.Length > 0)
                {
                    return names[names.Length - 1];
                }
                else
                {
                    return names[0];
                }
            }
        }

        /// <summary>
        /// This is Name without the function name
        /// </summary>
        [TESTED]
        public string NameSpace
        {
            get
            {
                // Uses the object part only, so the function name never appears here. E.g.
                // "CDD.Testing.TestCollection" gives "CDD.Testing"; a name without dots is
                // returned whole.
                string name = GetObjectName();
                int pos = name.LastIndexOf(".");
                if (pos != -1)
                {
                    return name.Substring(0, pos);
                }
                else
                {
                    return name;
                }
            }
        }

        /// <summary>
        /// This is the full name of the object.
        /// </summary>
        private string _ObjectStrName = string.Empty;
        private object _ObjectForNameSpace;
        private string _FunctionName;

        /// <summary>
        /// Frame 1 is the method that called this constructor, so its type and method become the
        /// name.
        /// </summary>
        public ObjectName()
        {
            MethodBase method_base = new StackFrame(1).GetMethod();

            _ObjectStrName = method_base.ReflectedType.FullName;
            _FunctionName = method_base.Name;
        }

        /// <summary>
        /// Frame 0 is this constructor; each further level is one more caller up.
        /// </summary>
        private ObjectName(int levels)
        {
            MethodBase method_base = new StackFrame(levels).GetMethod();

            _ObjectStrName = method_base.ReflectedType.FullName;
            _FunctionName = method_base.Name;
        }

        public static ObjectName ParentMethod
        {
            get
            {
                try
                {
                    // Frame 0 is this constructor, 1 this getter, 2 its caller, so 3 is the
                    // caller's caller. The count assumes none of these frames were inlined.
                    return new ObjectName(3);
                }
                catch
                {
                    // Reached when frame 3 is missing, since ReflectedType then throws. The
                    // parameterless constructor then names this getter itself.
                    return new ObjectName();
                }
            }
        }

        public static string ParentMethodsAsString
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Reading ParentMethods from here adds a frame, so the list starts at this
                // getter's caller rather than the caller's caller.
                foreach (string s in ParentMethods)
                {
                    sb.AppendLine(s);
                }

                return sb.ToString();
            }
        }

        public static List<string> ParentMethods
        {
            get
            {
                List<string> names = new List<string>();

                // Frame 0 is this getter and 1 its caller, so entries start at the caller's
                // caller. At most 8 entries are collected (levels 2 to 9).
                for (int levels = 2; levels < 10; levels++)
                {
                    try
                    {
                        MethodBase method_base = new StackFrame(levels).GetMethod();

                        string obj_name = method_base.ReflectedType.FullName;
                        string func_name = method_base.Name;

                        names.Add(string.Format("Name: '{0}', Func: '{1}'", obj_name, func_name));
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        // The first frame past the top of the stack fails, which ends the walk;
                        // frames collected so far are kept.
                        break;
                    }
                }

                return names;
            }
        }

        /// <summary>
        /// This will get the name from the object passed
        ///		if string the string will be used
        ///		else GetType().ToString()
        /// This will be used as the name space for this objet
        /// </summary>
        /// <param name="objectForNameSpace"></param>
        public ObjectName(object objectForNameSpace)
        {
            // The function part stays empty, so Name is just the object's name.
            _ObjectForNameSpace = objectForNameSpace;
            _ObjectStrName = string.Empty;
            _FunctionName = string.Empty;
        }

        /// <summary>
        /// This will create an ObjectName include a func name
        /// </summary>
        /// <param name="functionName"></param>
        public ObjectName(string functionName) : this(null, functionName) { }

        /// <summary>
        /// A string object is used verbatim as the name. Any other non-null object contributes its
        /// runtime type name.
        /// </summary>
        public ObjectName(object objectForName, string functionName)
        {
            _ObjectForNameSpace = objectForName;
            _FunctionName = functionName;
            _ObjectStrName = string.Empty;
        }

        /// <summary>
        /// This creates a copy of this object
        /// </summary>
        /// <returns></returns>
        public ObjectName Clone()
        {
            // The parameterless constructor walks the stack, but all three fields are then
            // overwritten. The object reference is shared, not copied.
            ObjectName objectName = new ObjectName();
            objectName._ObjectStrName = _ObjectStrName;
            objectName._ObjectForNameSpace = _ObjectForNameSpace;
            objectName._FunctionName = _FunctionName;
            return objectName;
        }

        /// <summary>
        /// An empty function name is replaced; otherwise the text is joined with a dot, e.g. "Run"
        /// + "Step1" gives "Run.Step1".
        /// </summary>
        public void AppendToFunctionName(string text)
        {
            if (string.IsNullOrEmpty(_FunctionName) == true)
            {
                _FunctionName = text;
            }
            else
            {
                _FunctionName = _FunctionName + '.' + text;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns the object name based on what was passed to the constructor.
        ///		if a string was passed it is returned
        ///		else if an object was passed its type is returned
        ///		else the stored object name
        /// </summary>
        /// <returns></returns>
        private string GetObjectName()
        {
            // A passed object wins over the stored name; with neither set the result is empty.
            if (_ObjectForNameSpace != null)
            {
                if (_ObjectForNameSpace.GetType().Equals(typeof(string)))
                {
                    return _ObjectForNameSpace.ToString();
                }
                else
                {
                    return _ObjectForNameSpace.GetType().ToString();
                }
            }
            else if (string.IsNullOrEmpty(_ObjectStrName) == false)
            {
                return _ObjectStrName;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// This is used for storing the CAL index as the name to satisfy current CDD xml format
    /// </summary>
    public class StoredObjectName : ObjectName
    {
        /// <summary>
        /// sourcestr is typed string, so this binds to the function-name constructor. Name equals
        /// the string, while NameSpace is empty.
        /// </summary>
        public StoredObjectName(string sourcestr)
            : base(sourcestr)
        {
        }
    }
}
