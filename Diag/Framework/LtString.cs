/*
 * Carries a translation id together with its translated text, and builds the encoded keys that
 * DbLang.Text understands. Text starts as the id itself and is replaced by SetTranslation, which
 * asks a DbLang for the given language; each change raises PropertyChanged for Text. Format and
 * FormatOption produce the "| id|values" and "|? id|fallback" keys. LtStringProd is an LtString
 * that always translates to English.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public static class LtStringExtensions
    {
        public static string BuildLT(this Enum id, params object[] parameters)
        {
            // The enum member's name plus "_LT" is the id, so Color.Red becomes "Red_LT".
            return LtString.Format(id.ToString() + "_LT", parameters);
        }
    }

    public class LtString : NotifyPropertyChanged, IComparable, IComparable<LtString>
    {
        /// <summary>Translation ids the case and upload pages name.</summary>
        public const string BeginUpload = "BeginUpload_LT", ChooseADifferentCase = "ChooseADifferentCase_LT", Close = "Close_LT",
            SfdcCaseClosedWarning = "SfdcCaseClosedWarning_LT", SfdcCaseInvalidWarning = "SfdcCaseInvalidWarning_LT";

        public bool IsEnglishOnly {get; set;}

        private string _TextFromDb;
        protected string TextFromDb
        {
            get
            {
                return _TextFromDb;
            }
            set
            {
                this._TextFromDb = value;
                // Text reads this field, so the notification is raised for Text rather than
                // TextFromDb.
                OnPropertyChanged("Text");
            }
        }

        public static bool IsNullOrEmpty(LtString str)
        {
            return str == null || string.IsNullOrEmpty(str.Text);
        }

        private string _Id;
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                // Setting Id resets the text to the raw id until SetTranslation is called again.
                TextFromDb = value;
            }
        }

        [XmlIgnore]
        public virtual string Text
        {
            get
            {
                return TextFromDb;
            }
        }

        public LtString()
        {
            this.Id = string.Empty;
        }

        public LtString(string id)
        {
            this.Id = id;
        }

        public LtString(string id, string isoLang, DbLang dbLang)
        {
            this.Id = id;
            this.SetTranslation(isoLang, dbLang);
        }

        public LtString(LtString original)
        {
            this.Id = original.Id;
            // The text is copied after Id, because the Id setter would otherwise overwrite it with
            // the raw id.
            this.TextFromDb = original.Text;
            this.IsEnglishOnly = original.IsEnglishOnly;
        }

        /// <summary>
        /// IsEnglishOnly forces "en". Without a DbLang the text becomes iso + "_" + id, such as
        /// "de_Close_LT"; a null iso with a DbLang leaves the text unchanged.
        /// </summary>
        public string SetTranslation(string isoLang, DbLang dbLang, DbLang.Ignore ignore = DbLang.Ignore.None)
        {
            if ( this.IsEnglishOnly )
                isoLang = "en";

            if (isoLang != null && dbLang != null)
                TextFromDb = dbLang.Text(this.Id, isoLang, ignore);
            else if (dbLang == null)
                TextFromDb = isoLang + "_" + this.Id;

            return TextFromDb;
        }

        public LtString Clone()
        {
            return new LtString(this);
        }

        public override string ToString()
        {
            return this.Text;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as LtString);
        }

        public int CompareTo(LtString s)
        {
            // A null argument sorts before any LtString; otherwise the texts are compared with the
            // culture-sensitive string.Compare.
            if (s == null)
                return 1;

            var left = this.Text;
            var right = s.Text;

            return string.Compare(left, right);
        }

        public static string GetText(LtString lTString)
        {
            if (lTString != null)
            {
                return lTString.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives an untranslated LtString whose Text is the string itself.
        /// </summary>
        public static implicit operator LtString(string s)
        {
            return new LtString(s);
        }

        public static string SelectPlural(long number, string singular, string plural)
        {
            // Only exactly 1 takes the singular, so 0 and negative numbers take the plural.
            if (number == 1)
                return singular;
            return plural;
        }

        public static string Format(string id, params object[] parameters)
        {
            if (parameters.Length == 0)
                return id;

            // Example: Format("SUA_ItemList_Summary_LT", 3, "a") gives "|
            // SUA_ItemList_Summary_LT|3|a". A value that itself contains '|' is split into
            // separate inserts.
            var sb = new StringBuilder("| " + id);
            foreach (var param in parameters)
            {
                sb.AppendFormat("|{0}", param);
            }

            return sb.ToString();
        }

        public static string Format(Enum id_prefix, params object[] parameters)
        {
            // A value that isn't a named member, such as a flag combination or a cast number,
            // returns only its ToString, with no _LT suffix.
            if (Enum.IsDefined(id_prefix.GetType(), id_prefix))
                return Format(id_prefix.ToString() + "_LT", parameters);
            return id_prefix.ToString();
        }

        public static string FormatOption(string ltid, string fallback)
        {
            // DbLang uses ltid when it has a row, and otherwise uses fallback as the text.
            return "|? " + ltid + "|" + fallback;
        }

        public static string AppendLT(string str)
        {
            return Language.AppendLT(str);
        }

        public static string BreakIntoTwoLines(LtString str)
        {
            if (str == null)
                return null;
            return SdString.BreakIntoTwoLines(str.Text);
        }
    }

    /// <summary>
    /// IsEnglishOnly is set in every constructor, so SetTranslation always looks up "en".
    /// </summary>
    public class LtStringProd : LtString
    {
        public LtStringProd()
        {
            Init();
        }

        public LtStringProd(string id)
            : base(id)
        {
            Init();
        }

        public LtStringProd(string id, string isoLang, DbLang dbLang)
            : base(id)
        {
            Init();
            // Init runs before SetTranslation so that the English override applies to the first
            // lookup.
            this.SetTranslation(isoLang, dbLang);
        }

        void Init()
        {
            IsEnglishOnly = true;
        }

        public static implicit operator LtStringProd(string s)
        {
            return new LtStringProd(s);
        }
    }
}
