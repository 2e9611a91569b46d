/*
 * Translatable text elements. Text holds the raw string, a space-preservation flag, a translation
 * context and format parameters. GetTranslated fills Params into the string and translates it
 * through the UI language database. It returns the raw string when translation is off, no UI
 * database is available, or the result is empty. One constructor copies style properties from a
 * TextStyle by reflection, using lookups cached in static dictionaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Newtonsoft.Json;

namespace Alvovio.Diag.Document
{
    public static class TextExtension
    {
        public static string GetTranslated(this Text text)
        {
            if (text == null) {
                return string.Empty;
            }
            // No translation is attempted for TranslationContext.None or when no UI database is
            // open.
            if (text.Translation == TranslationContext.None || UiSdb.Current == null || UiSdb.Current.IsNull) {
                return text.UnTranslated;
            }
            using (var db = UiSdb.Current.OpenDbLang(text.Translation))
            {
                // Params are formatted in only when there is at least one; otherwise the raw
                // string is translated as is.
                var untranslated = text.Params != null && text.Params.Count > 0
                                       ? LtString.Format(text.UnTranslated, text.Params.ToArray())
                                       : text.UnTranslated;

                var translated = untranslated.Translate(db);
                // An empty translation falls back to UnTranslated, which does not have Params
                // applied.
                return string.IsNullOrEmpty(translated) ? text.UnTranslated : translated;
            }
        }

        public static bool IsNullOrEmpty(this Text text)
        {
            // This relies on the UnTranslated getter, which trims the string unless
            // IsSpacePreserved is set.
            return text == null || text.UnTranslated.IsNullOrEmpty();
        }
    }

    [Serializable]
    [System.Windows.Markup.ContentProperty("UnTranslated")]
    [TypeConverter(typeof(TextConverter))]
    [JsonObjectAttribute("Alvovio.Diag.Document.Text, SymHelpShared")]
    public class Text : TextStyle
    {
        #region Fields

        /// <summary>
        /// These lookups are shared by all instances and filled once, on the first construction
        /// from a TextStyle.
        /// </summary>
        [NonSerialized]
        static Dictionary<string, PropertyInfo> _Pis = null;

        [NonSerialized]
        static Dictionary<string, PropertyInfo> _TextStylePis = null;

        string _UnTranslated;

        #endregion Fields

        #region Properties

        public bool IsSpacePreserved { get; set; }

        public string UnTranslated
        {
            get
            {
                // Trimming happens on read and the stored value stays intact; for example, "  a "
                // reads as "a" unless IsSpacePreserved is set.
                return IsSpacePreserved
                           ? _UnTranslated
                           : _UnTranslated == null
                                 ? (string) null
                                 : _UnTranslated.Trim();
            }
            set { _UnTranslated = value; }
        }

        public TranslationContext Translation { get; set; }

        public List<Object> Params { get; set; }

        public Text()
        {
            // New texts translate against the Sdb context and start with an empty Params list.
            Translation = TranslationContext.Sdb;
            Params = new List<Object>();
        }

        public Text(string text)
            : this()
        {
            UnTranslated = text;
        }

        public Text(string str, Style style)
            : this(str)
        {
            Style = style;
        }

        public Text(string str, TextStyle textStyle)
            : this(str)
        {
            if (textStyle == null) {
                return;
            }
            // The reflection lookups are built once and reused by later calls.
            if (_TextStylePis == null) {
                SetPropertyInfos();
            }
            if (_Pis == null || _TextStylePis == null) {
                return;
            }
            foreach (var pair in _Pis)
            {
                // Both dictionaries come from the same TextStyle property names, so every key in
                // _Pis exists in _TextStylePis. Null source values are copied too, overwriting
                // this text's values.
                var tsPi = _TextStylePis[pair.Key];
                pair.Value.SetValue(this, tsPi.GetValue(textStyle, null), null);
            }
        }

        private void SetPropertyInfos()
        {
            _Pis = new Dictionary<string, PropertyInfo>();
            _TextStylePis = new Dictionary<string, PropertyInfo>();
            var t = GetType();
            // This covers every public instance property of TextStyle, including those it
            // inherits.
            var tsPis = typeof (TextStyle).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var tsPi in tsPis)
            {
                _TextStylePis[tsPi.Name] = tsPi;
                var pi = t.GetProperty(tsPi.Name, BindingFlags.Public | BindingFlags.Instance);
                if (pi == null) {
                    continue;
                }
                _Pis[pi.Name] = pi;
            }
        }

        #endregion Properties

        #region Methods

        public static implicit operator Text(String v)
        {
            return new Text(v);
        }

        public override string ToString()
        {
            // Printing a Text translates it, so each call may open a language database.
            return this.GetTranslated();
        }
        #endregion Methods

        #region TextConverter
        class TextConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof (string);
            }
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                return value == null ? null : new Text(value.ToString());
            }
        }
        #endregion TextConverter
    }
}
