using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvovio.Diag.Document
{
    /// <summary>
    /// Property values (Setters) for elements of one Type, with nested styles for other types
    /// in Items. A style that only names an Id refers to a style of that Id further out.
    /// </summary>
    [Serializable]
    public class Style : Collection<Style>
    {
        public Type Type { get; set; }
        public List<StyleSetter> Setters { get; set; }

        /// <summary>
        /// This style and its nested ones.
        /// </summary>
        public IEnumerable<Style> Styles { get { return new[] { this }.Concat(Items); } }

        public Style() : base() { Setters = new List<StyleSetter>(); }

        public Style(Type type, params StyleSetter[] setters) : this()
        {
            Type = type;
            Setters.AddRange(setters);
        }

        /// <summary>
        /// The style this one stands for: itself, or for a bare Id reference the style of that Id
        /// among the styles in force (nearest first); null when the reference is not found.
        /// </summary>
        public Style Find(Stack<Style> styles)
        {
            if (string.IsNullOrEmpty(Id) || Setters.Count > 0 || Items.Count > 0)
                return this;
            return styles.SelectMany(s => s.Styles).FirstOrDefault(s => s != this && s.Id == Id);
        }
    }

    /// <summary>
    /// One property name and the value a style gives it.
    /// </summary>
    [Serializable]
    public class StyleSetter
    {
        public string Property { get; set; }
        public object Value { get; set; }

        public StyleSetter() { }
        public StyleSetter(string property, object value) { Property = property; Value = value; }
    }
}
