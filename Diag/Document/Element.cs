/*
 * The base of every document element: it carries Display and Output flags, an Id, a Bookmark and a
 * Style, and it walks the element tree through the overridable GetChildren. Find and FindTop
 * search that tree for elements of a requested type and skip any branch whose Display flags share
 * none with the requested ones. SetStyle applies style setters to the element's public properties
 * by reflection. MergeStyleSetters collects the setters for the element's own type from a stack of
 * styles owned by the caller, and SetValue writes each one unless the property already holds a
 * string or nullable value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public abstract class Element
    {
        /// <summary>
        /// Caches property lookups under "TypeFullName.Property" for all element types; a property
        /// that does not exist is stored as null, so it is not looked up again.
        /// </summary>
        [NonSerialized]
        private static readonly Dictionary<string, PropertyInfo> _Pis = new Dictionary<string, PropertyInfo>();

        public virtual Display Display { get; set; }
        public Output Output { get; set; }

        public string Id { get; set; }
        public Bookmark Bookmark { get; set; }
        public Style Style { get; set; }

        #region Constructors
        /// <summary>
        /// New elements are shown for every display and output until set otherwise.
        /// </summary>
        internal Element() { Display = Display.All; Output = Output.All; }
        #endregion

        /// <summary>
        /// Shown by a formatter when the element is for the settings' display and output.
        /// </summary>
        public bool IsDisplayed(Settings settings)
        {
            return (Display & settings.Display) != 0 && (Output & settings.Output) != 0;
        }

        public IEnumerable<T> Find<T>(Display display) where T : class
        {
            // An element whose Display shares no flag with the requested one is skipped together
            // with its whole subtree, even if descendants would match.
            if ((Display & display) == 0)
                yield break;

            T s = this as T;
            if (s != null)
            {
                yield return s;
            }

            // Results come in pre-order: the element itself, then each child's matches in child
            // order; null children are skipped.
            foreach (Element content in GetChildren())
            {
                if (content == null)
                    continue;

                foreach (T element in content.Find<T>(display))
                    yield return element;
            }
        }


        /// <summary>
        /// Like Find, but an element of type T is returned without looking inside it.
        /// </summary>
        public IEnumerable<T> FindTop<T>(Display display) where T : class
        {
            if ((Display & display) == 0)
                yield break;

            T s = this as T;
            if (s != null)
            {
                yield return s;
                // Stops at a match, so T elements nested inside another T are not returned.
                yield break;
            }

            foreach (Element content in GetChildren())
            {
                if (content == null)
                    continue;

                foreach (T element in content.FindTop<T>(display))
                    yield return element;
            }
        }

        protected virtual IEnumerable<Element> GetChildren()
        { return new Element[0]; }

        public void SetStyle(Stack<Style> styles)
        {
            // With neither its own Style nor inherited styles there is nothing to apply; with only
            // its own Style, that style's setters are used directly.
            if (Style == null && styles == null) return;

            var type = GetType();
            var typeName = type.FullName;

            foreach (var setter in MergeStyleSetters(styles))
            {
                if (setter == null)
                    continue;

                var fullName = String.Format("{0}.{1}", typeName, setter.Property);
                PropertyInfo pi;

                if (!_Pis.TryGetValue(fullName, out pi))
                {
                    pi = type.GetProperty(setter.Property, BindingFlags.Instance | BindingFlags.Public);
                    _Pis[fullName] = pi;
                }

                if (pi != null)
                    SetValue(pi, setter.Value);
            }
        }

        private void SetValue(PropertyInfo pi, object value)
        {
            // A value already set on a string or Nullable property wins over styles, since null
            // there means unset; properties of other types are always overwritten by a matching
            // setter.
            if (IsSet(pi)) return;

            try
            {
                object convertedValue = value;
                // A setter value of another type is converted from its string form by the property
                // type's TypeConverter, for example "12" becomes 12 for an int property; any
                // failure in conversion or assignment leaves the property unchanged.
                if (value.GetType() != pi.PropertyType)
                {
                    var converter = TypeDescriptor.GetConverter(pi.PropertyType);
                    convertedValue = converter.ConvertFromString(value.ToString());
                }
                pi.SetValue(this, convertedValue, null);
            }
            catch { }
        }

        private bool IsSet(PropertyInfo pi)
        {
            var piType = pi.PropertyType;

            if (piType == typeof(string))
                return HasValue(pi);

            if (piType.IsGenericType && piType.GetGenericTypeDefinition() == typeof(Nullable<>))
                return HasValue(pi);

            return false;
        }
        
        private bool HasValue(PropertyInfo pi)
        {
            return pi.GetValue(this, null) != null;
        }

        private IEnumerable<StyleSetter> MergeStyleSetters(Stack<Style> styles)
        {
            if (styles == null)
            {
                foreach (var setter in Style.Setters)
                    yield return setter;
            }
            else
            {
                var type = GetType();
                bool found = false;
                if (Style != null)
                {
                    var style = Style.Find(styles);
                    if (style != null)
                    {
                        styles.Push(style);
                        found = true;
                    }
                }
                // Only styles whose Type equals the element's runtime type exactly take part. A
                // Stack enumerates from the top, so setters of the most recently pushed style come
                // first, and Distinct keeps the first setter per Property, letting inner styles
                // override outer ones.
                var setters =
                    from s in styles
                    from sty in s.Styles
                    where sty.Type == type
                    from setter in sty.Setters
                    select setter;

                setters = setters.Distinct(new Equality<StyleSetter>(p => p.Property));

                var mySetters =
                    from setter in setters
                    select setter;
                foreach (var setter in mySetters)
                    yield return setter;

                if (found)
                    styles.Pop();
            }
        }
    }
}
