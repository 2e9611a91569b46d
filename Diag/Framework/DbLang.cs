/*
 * Turns translation ids into text for one language, using the LangStrTbl table in the open Db. A
 * key goes through Text into LookupTextWithSpace. Keys starting "| " go to the insert path and
 * keys starting "|? " go to the choice path; any other key has each whitespace-separated token
 * translated. "var|" tokens are filled from the var list, the Db registry or the product settings.
 * Lookups use a per-instance cache, which can be shared, and a static StringBuilder guarded by a
 * lock. Faults are collected in Stats for reporting. LangTable applies the same translation to
 * DataTable headers and cells, and instances are reference counted so several owners can share one
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Alvovio.Diag.Framework
{
        public partial class DbLang : Db
        {
            public static partial class Stats
            {
                /// <summary>
                /// Call counters for each lookup path, reported by GetPingParameters; the code only
                /// ever increments them.
                /// </summary>
                internal static long LookupTextWithSpace = 0;
                internal static long LookupTextWithSpaceVar = 0;
                internal static long LookupTextWithSpaceLtVar = 0;
                internal static long LookupTextWithInserts = 0;
                internal static long LookupTextChoiceWithInserts = 0;
                internal static long GetText = 0;
                internal static long UnnecessaryGetText = 0;

                /// <summary>
                /// True once any of the five fault sets holds an entry; the plain counters never
                /// count as faults.
                /// </summary>
                public static bool HasFaults
                {
                    get 
                    {
                        return _InsertUsedImproperly.Count > 0 || _UnfilledInsertIndex.Count > 0 ||
                            _MissingLTID.Count > 0 || _UntranslatedLTID.Count > 0 || _MissingReportDescription.Count > 0;
                    }
                }

                /// <summary>
                /// Each fault set keeps at most 100 distinct ids and drops later ones; each set is
                /// locked while it is added to.
                /// </summary>
                static HashSet<string> _InsertUsedImproperly = new HashSet<string>();
                static HashSet<string> _UnfilledInsertIndex = new HashSet<string>();
                static HashSet<string> _MissingLTID = new HashSet<string>();
                static HashSet<string> _UntranslatedLTID = new HashSet<string>();
                static HashSet<string> _MissingReportDescription = new HashSet<string>();

                /// <summary>
                /// Records the id whose text has a {n} insert with no matching value; only the id
                /// is kept, not the index.
                /// </summary>
                internal static void LogBadIndex(string ltid, int index)
                {
                    lock (_UnfilledInsertIndex)
                    {
                        if (_UnfilledInsertIndex.Count < 100)
                            _UnfilledInsertIndex.Add(ltid);
                    }
                }
                /// <summary>
                /// Not recorded when the caller asked to ignore improper inserts.
                /// </summary>
                internal static void LogInsertUsedImproperly(string ltid, Ignore ignore)
                {
                    if ((ignore & Ignore.ImproperInsert) != 0)
                        return;
                    lock (_InsertUsedImproperly)
                    {
                        if (_InsertUsedImproperly.Count < 100)
                            _InsertUsedImproperly.Add(ltid);
                    }
                }
                internal static void LogMissingLTID(string ltid)
                {
                    lock (_MissingLTID)
                    {
                        if (_MissingLTID.Count < 100)
                            _MissingLTID.Add(ltid);
                    }
                }
                public static void LogUntranslatedLTID(string ltid)
                {
                    lock (_UntranslatedLTID)
                    {
                        if (_UntranslatedLTID.Count < 100)
                            _UntranslatedLTID.Add(ltid);
                    }
                }
                public static void LogMissingReportDescription(string reportid)
                {
                    lock (_MissingReportDescription)
                    {
                        if (_MissingReportDescription.Count < 100)
                            _MissingReportDescription.Add(reportid);
                    }
                }

                /// <summary>
                /// Builds flat name/value pairs: the seven counters under short keys, then one
                /// comma-joined entry for each fault set that isn't empty.
                /// </summary>
                public static Dictionary<string, string> GetPingParameters()
                {
                    var ping = new Dictionary<string, string>
                    {
                        { "s", LookupTextWithSpace.ToString() },
                        { "sv", LookupTextWithSpaceVar.ToString() },
                        { "slv", LookupTextWithSpaceLtVar.ToString() },
                        { "i", LookupTextWithInserts.ToString() },
                        { "c", LookupTextChoiceWithInserts.ToString() },
                        { "t", GetText.ToString() },
                        { "u", UnnecessaryGetText.ToString() },
                    };

                    AddStringSet(ping, "improper_insert", _InsertUsedImproperly);
                    AddStringSet(ping, "unfilled_insert", _UnfilledInsertIndex);
                    AddStringSet(ping, "missing_ltid", _MissingLTID);
                    AddStringSet(ping, "untranslated", _UntranslatedLTID);
                    AddStringSet(ping, "no_display_name", _MissingReportDescription);

                    return ping;
                }

                /// <summary>
                /// Only a set with entries adds its key, so an empty set leaves no key in the
                /// dictionary at all.
                /// </summary>
                private static void AddStringSet(Dictionary<string, string> d, string key, HashSet<string> values)
                {
                    if (values.Count > 0)
                    {
                        var sb = new StringBuilder();
                        int i = 0;
                        foreach (var ltid in values)
                        {
                            ++i;
                            if (i > 1)
                                sb.Append(',');

                            // At the 16th value the comma has already been written, so the text
                            // ends as "id1,...,id15,..." and never holds more than 15 ids.
                            if (i == 16)
                            {
                                sb.Append("...");
                                break;
                            }
                            sb.Append(ltid);
                        }

                        d.Add(key, sb.ToString());
                    }
                }
            }

            /// <summary>
            /// Prefix of a token that GetTextFromVar fills in, as in "var|setting|ReportIntro".
            /// </summary>
            private const string VarDelimiter = "var|";

            /// <summary>
            /// Flags that silence Stats logging: ImproperInsert covers {1} found in a plain lookup,
            /// and Missing covers an id with no row.
            /// </summary>
            [Flags]
            public enum Ignore
            {
                None = 0x0,
                Default = None,
                Nothing = None,
                ImproperInsert = 0x01,
                Missing = 0x02,
            }

            /// <summary>
            /// Says whether a DataTable column's id is read from, and written back to, its
            /// ColumnName or its Caption.
            /// </summary>
            public enum TableIsoType
            {
                IsoIsColumnName = 0,
                IsoIsCaption = 1,
                First = IsoIsColumnName,
            }

			/// <summary>
			/// Language used by the overloads that take no iso code; it is "en" until set.
			/// </summary>
			public string IsoLang { get { return m_isoLang; } set { m_isoLang = value; } }
			private string m_isoLang = "en";

            /// <summary>
            /// Var list used for "varlist" tokens; it is set by the Text overload that takes one
            /// and stays on the instance for later calls.
            /// </summary>
            Var _VarList = null;

            /// <summary>
            /// Cache keyed by iso code and id; it can be shared between DbLang instances by passing
            /// it to the constructor.
            /// </summary>
            CacheTable<string, string> _Cache;

            // for sharing the single StringBuilder, don't hand it off to other functions
            static StringBuilder _shared_builder = new StringBuilder(1024);
            /// <summary>
            /// Token separators. Keys are split on these and re-joined with spaces, so line breaks
            /// in a key don't survive.
            /// </summary>
            static char[] spaces = new char [] { ' ', '\n', '\r'};

            /// <summary>
            /// Opens the file with the base's throwExceptionIfError set to false, so a failed open
            /// doesn't throw and the instance still exists; lookups then skip the query because
            /// IsConnectionOpen is false.
            /// </summary>
            public DbLang(string file, ObjectName source, bool read_only = true, CacheTable<string,string> existing_cache = null)
                : base(file, source, read_only, false)
            {
                _Cache = existing_cache ?? new CacheTable<string, string>(50);
            }

            /// <summary>
            /// Values of SdProdSettingTbl.TypeI that GetSetting knows how to read.
            /// </summary>
            enum Type
            {
                State = 0,
                DateTime = 1
            }

            // Language encoding
            // language strings can be written using _LT for id's and parameters can be inserted using the pipe CHAR
            // examples:  SUA_Item_Count_LT
            //            SUA_ItemList_Summary_LT|$COUNT$|$LIST$

            [Obsolete("DbLang.BuildLT(\"MyLtid\", ...) is deprecated.  Use LtString.Format(\"MyLtid_LT\", ...) instead.", true)]
            public static string BuildLT(string id, params object[] parameters)
            {
                // Marked obsolete with error set, so any call fails to compile; it built "|
                // id_LT|p1|p2", or just "id_LT" when given no parameters.
                if (parameters.Length == 0)
                    return id + "_LT";

                var sb = new StringBuilder(string.Format("| {0}_LT", id));
                foreach (var param in parameters)
                {
                    sb.AppendFormat("|{0}", param);
                }

                return sb.ToString();
            }

            public string AppendLT(string str)
            {
                return Language.Append(str, Language.Type.Base);
            }


            /// <summary>
            /// Sets the text for a component/control based upon translated var lt_id.
            /// Works on such things as buttons, labels, etc.
            /// </summary>
            /// <param name="item">The control</param>
            /// <param name="langKey">The translation ID</param>
            public void SetLangText<T>(T item, string langKey)
            {
				SetLangText(item, langKey, m_isoLang);
            }

			public void SetLangText<T>(T item, string langKey, string isoLang)
            {
                // you can send either the var name or the itemname
                var c = SdConvert.ChangeType<Control>(item);
                // Ignore.None means a missing id is logged. An empty result, such as the one for
                // an empty key, leaves the control's text as it was.
                var text = Text(langKey, isoLang, Ignore.None);
				if (text.Length > 0)
					c.Text = text;
            }

			/// <summary>
			/// Translates in place a DataTable whose non _LT or _LTH columns are selected data
			/// and the headers are possible translation ids.
			/// </summary>
			/// <param name="dt">The translatable table to translate</param>
			/// <param name="tableIsoType">Specify whether the iso language is stored in the ColumnName or Caption</param>
			public void SetLangText(DataTable dt, TableIsoType tableIsoType = TableIsoType.IsoIsColumnName)
			{
				SetLangText(dt, m_isoLang, tableIsoType, true);
			}

			public void SetLangText(DataTable dt, string isoLang, TableIsoType tableIsoType = TableIsoType.IsoIsColumnName,
				bool change_header_names = true)
			{
				// The LangTable constructor translates the table in place; nothing else is needed
				// from the object.
				var t = new LangTable(this, dt, isoLang, tableIsoType, change_header_names);
            }

            /// <summary>
            /// Translate any variable to corresponding language full name, such as:
            /// 
            ///   langTransaltion.Text("SUA_OutputRow_OS_LT") --> will return "Microsoft Windows NT"
            ///   langTransaltion.Text("SUA_OutputRow_OS_LT|$COUNT$|$LIST$") --> will return "File count: 1, File list: 10"
            ///   langTransaltion.Text("var|setting|ReportIntro") --> will return value of SdProdSettingTbl row ReportIntro
            /// </summary>
            /// <param name="langKey">language variable name</param>
            /// <returns>language full name</returns>
            public string Text(string langKey)
            {
                return Text(langKey, IsoLang, Ignore.None);
            }

            public string Text(string langKey, string isoLang, Var varList)
			{
                // The var list stays on the instance after this call, so later lookups made
                // without one still use it.
                this._VarList = varList;
                return Text(langKey, isoLang, Ignore.None);
			}

            public string Text(string key, string isoLang, Ignore ignore = Ignore.None)
            {
                // A null or empty key gives an empty string, never null.
                if (string.IsNullOrEmpty(key))
                    return "";

                return LookupTextWithSpace(key, isoLang, ignore);
            }

            string LookupTextWithSpace(string langKey, string isoLang, Ignore ignore = Ignore.None)
            {
                // These prefix checks run before the shared builder is locked; the prefix is cut
                // off before the key is passed on.
                if (langKey.StartsWith("| "))
                    return LookupTextWithInserts(langKey.Substring(2), isoLang);
                if (langKey.StartsWith("|? "))
                    return LookupTextChoiceWithInserts(langKey.Substring(3), isoLang);

                Stats.LookupTextWithSpace++;

                lock (_shared_builder)
                {
                    _shared_builder.Length = 0;// clear it
                    // Example: "Total SUA_Item_Count_LT var|db|X" keeps "Total", translates the id
                    // and resolves the var token, then joins all three with spaces.
                    var langs = langKey.Split(spaces);

                    foreach (var str in langs)
                    {
                        // Only tokens ending in _LT, _LTH or _LTHD are looked up. A translation
                        // may itself hold var tokens, which are resolved one level deep.
                        if (str.EndsWith("_LT") || str.EndsWith("_LTH") || str.EndsWith("_LTHD"))
                        {
                            var trans = GetText(str, isoLang, ignore);
                            if(trans.Contains(VarDelimiter))
                            {
                                var parts = trans.Split(spaces);
                                foreach(var part in parts)
                                {
                                    if(part.StartsWith(VarDelimiter))
                                    {
                                        _shared_builder.AppendDelimited(GetTextFromVar(part), " ");
                                        Stats.LookupTextWithSpaceLtVar++;
                                    }
                                    else _shared_builder.AppendDelimited(part, " ");
                                }
                            }
                            else
                                _shared_builder.AppendDelimited(trans, " ");

                            // A plain lookup fills no inserts, so a translation containing {1}
                            // here shows it was used without parameters; it is logged under the
                            // token id.
                            if (trans.Contains("{1}"))
                                Stats.LogInsertUsedImproperly(str, ignore);
                        }
                        else if (str.StartsWith(VarDelimiter))
                        {
                            _shared_builder.AppendDelimited(GetTextFromVar(str), " ");
                            Stats.LookupTextWithSpaceVar++;
                        }
                        else
                            _shared_builder.AppendDelimited(str, " ");
                    }

                    return _shared_builder.ToString();
                }
            }

            private string LookupTextWithInserts(string langKey,string isoLang)
            {
                Stats.LookupTextWithInserts++;
                // Example: "SUA_ItemList_Summary_LT|3|a.txt" splits into the id and two values.
                // Every part goes through GetText, so a value that is itself an id is translated
                // too.
                var parts = langKey.Split('|'); // not the shared builder
                if (parts.Length == 0)
                    return "";

                var vars = Array.ConvertAll(parts, str => GetText(str, isoLang));
                // start_index 1 maps {1} to vars[1], the first value after the id.
                return DoInserts(parts[0], vars[0], vars, 1);
            }

            private string LookupTextChoiceWithInserts(string langKey, string isoLang)
            {
                Stats.LookupTextChoiceWithInserts++;
                var parts = langKey.Split('|'); // not the shared builder
                if (parts.Length == 0)
                    return "";

                // this is tricky, we lookup key1 but it doesn't exist we look up key2
                // the returned vars are as meant
                var vars = new string[parts.Length];
                // The first key is looked up with Ignore.Missing so a missing primary id isn't
                // logged; the other parts are logged as usual.
                vars[0] = GetText(parts[0], isoLang, Ignore.Missing);
                for (int ix = 1; ix < parts.Length; ++ix)
                    vars[ix] = GetText(parts[ix], isoLang);

                // if we use key1 we don't pass it with the GetText above
                // the caller gets key1 at index 0
                if (vars.Length == 1)
                    return vars[0];

                // we look up key1 but it isn't found, we look up key2 and set the correct insert
                // key1 returns an exact match even if nothing is found.
                if( vars[0].Equals(parts[0]))
                {
                    // GetText returns a missing id unchanged, so equality means the first key had
                    // no row or wasn't an id. The second key then becomes the base text, as with
                    // FormatOption's fallback.
                    parts[0] = parts[1];
                    vars[0] = vars[1];
                }

                // start_index 2 skips both keys, so {1} maps to vars[2]. With "X_LT|Y_LT|5", "{1}"
                // becomes "5" whichever key was used.
                return DoInserts(parts[0], vars[0], vars, 2);
            }

            private string DoInserts(string ltid, string base_str, string[] vars, int start_index)
            {
                lock (_shared_builder)
                {
                    _shared_builder.Length = 0; // clear it

                    // ix marks how much of base_str is already copied. Text before each good
                    // insert is copied only when that insert is made, so a placeholder that fails
                    // to parse or is out of range stays as literal text.
                    int ix = 0;
                    int next_ix = base_str.IndexOf('{');
                    int last = base_str.Length - 1;
                    // A '{' as the last character can't start a placeholder, so the loop stops
                    // before it.
                    while(next_ix >= 0 && next_ix < last)
                    {
                        int n;
                        int next_start_index;
                        if( GetInsertId(base_str, next_ix+1, out n, out next_start_index))
                        {
                            // Example: with start_index 1, {2} gives insert_ix 2. {0} gives 0 and
                            // is rejected and logged, like any index past the end of vars.
                            var insert_ix = n + start_index - 1;

                            if (insert_ix > 0 && insert_ix < vars.Length )
                            {
                                if (ix < next_ix)
                                    _shared_builder.Append(base_str.Substring(ix, next_ix - ix));

                                ix = next_start_index;
                                // A null value inserts nothing.
                                _shared_builder.Append(vars[insert_ix] ?? "");
                            }
                            else
                                Stats.LogBadIndex(ltid, n);
                        }


                        next_ix = base_str.IndexOf('{', next_ix + 1);
                    }
                    // Copies the tail after the last insert; for "A{1}B" with value "x" this
                    // appends "B", giving "AxB".
                    if (ix <= last)
                        _shared_builder.Append(base_str.Substring(ix));

                    return _shared_builder.ToString();
                }
            }

            // str[index - 1] == '{'
            // if there is a parse error we don't return an id
            // next_start_index is used to do the current/else insert for the choice call
            bool GetInsertId(string str, int index, out int id, out int next_start_index)
            {
                id = 0;
                next_start_index = index;
                // index is just after '{', and the first character there must be a digit, so "{}"
                // and "{x}" fail.
                id = str[index] - (int)'0';
                if (id < 0 || id > 9)
                    return false;
                ++index;

                // Further digits accumulate, so "{12}" gives 12. Any other character, or reaching
                // the end without '}', fails.
                for (; index < str.Length; index++)
                {
                    var ch = str[index];
                    if (ch == '}')
                    {
                        next_start_index = index + 1;
                        return true;
                    }
                    if (ch < '0' || ch > '9')
                        return false;
                    id *= 10;
                    id += (ch - '0');
                }

                return false;
            }
            private bool TryLookupLTID(string langKey, string isoLang, out string translated)
			{
                // The iso code prefix keeps the same id in different languages apart within a
                // shared cache.
                var cacheKey = isoLang + "|" + langKey;// key can't conflict with ltids

                if (!_Cache.TryLookup(cacheKey, out translated))
                {
                    try
                    {
                        if (IsConnectionOpen)
                        {
                            // Single quotes are doubled so the values can sit inside the SQL
                            // string literals.
                            var sql = string.Format("SELECT Text From LangStrTbl where Iso = '{0}' AND Name = '{1}'",
                                (isoLang ?? "").Replace("'", "''"), (langKey ?? "").Replace("'", "''"));
                            translated = Sql.ExecuteScalar<string>(this, sql);
                            // The result is cached even when it is null; a query that throws is
                            // swallowed and caches nothing.
                            _Cache[cacheKey] = translated;
                        }
                    }
                    catch 
                    {}
                }
                
                // Only a non-null text counts as found.
                return translated != null;
			}
            /// <summary>
            /// The text of one id. A token that is not an id, or an id with no row, comes back as
            /// it is; a missing id is logged unless Ignore.Missing is given.
            /// </summary>
            private string GetText(string ltid, string isoLang, Ignore ignore = Ignore.None)
            {
                Stats.GetText++;
                // Tokens that aren't ids skip the cache and the database, and are counted as
                // unnecessary calls.
                if (!Field.IsEitherLT_x(ltid))
                {
                    Stats.UnnecessaryGetText++;
                    return ltid;
                }

                string translated;
                if (TryLookupLTID(ltid, isoLang, out translated))
                    return translated;

                if ((ignore & Ignore.Missing) == 0)
                    Stats.LogMissingLTID(ltid);
                return ltid;
            }

            /// <summary>
            /// Interprets the string text that was pulled from db and parses out to pull out the
            /// correct text or data value
            /// </summary>
            /// <param name="text"></param>
            /// <returns>string</returns>
            private string GetTextFromVar(string text)
            {
                var txt = text;

                if (IsConnectionOpen)
                {
                    // Only a token of exactly three '|'-separated parts with type varlist, db or
                    // setting is resolved. Any other token, or a closed connection, returns the
                    // token as given.
                    var parts = text.Split('|');

                    // remember: 1.var 2.type 3.name
                    if (parts.Length == 3)
                    {
                        if (parts[1].Equals("varlist"))
                        {
                            try
                            {
                                // If no var list was ever set, or Get throws, the exception is
                                // swallowed and the raw token is kept.
                                txt = this._VarList.Get<string>(parts[2], null, true);
                            }
                            catch (Exception) { }
                        }
                        else if (parts[1].Equals("db"))
                        {
                            txt = DbVar.Get<string>(this, parts[2]);
                        }
                        else if (parts[1].Equals("setting"))
                        {
                            txt = GetSetting<string>(this, parts[2]);
                        }
                    }
                }

                return txt;
            }

			/// <summary>
			/// Copies each ColumnName into Caption so the ids can later be translated with
			/// TableIsoType.IsoIsCaption, leaving the column names untouched.
			/// </summary>
			public static void PrepDataTable(DataTable dt)
            {
                foreach (DataColumn c in dt.Columns)
                {
                    c.Caption = c.ColumnName; // preserve the column name
                }
            }

            /// <summary>
            /// Reads the first SdProdSettingTbl row with this LookupName, and TypeI picks the
            /// column. State returns StateI; DateTime reads Value as a tick count and returns its
            /// local time as text.
            /// </summary>
            private T GetSetting<T>(Db db, string lookupName)
            {
                if (db.IsConnectionOpen)
                {
                    using (Sql s = new Sql(db, "SdProdSettingTbl"))
                    {
                        s.AddFields(new string[] { 
                            "SdProdSettingTbl.TypeI",
                            "SdProdSettingTbl.StateI",
                            "SdProdSettingTbl.Value" 
                        });
                        s.Where.And("SdProdSettingTbl.LookupName", SqlWhere.Operator.Equal, lookupName);

                        try
                        {
                            var dt = s.ExecuteRows();
                            if (dt.Rows.Count > 0)
                            {
                                switch (SdConvert.ChangeType<Type>((dt.Rows[0].ItemArray[0].ToString())))
                                {
                                    case Type.State:
                                        return SdConvert.ChangeType<T>(dt.Rows[0].ItemArray[1].ToString());                                        
                                    case Type.DateTime:
                                        // ToLocalTime treats a DateTime of unspecified kind as
                                        // UTC, so the stored ticks are read as UTC.
                                        DateTime dtime = new DateTime(SdConvert.ChangeType<long>(dt.Rows[0].ItemArray[2].ToString(), 0));
                                        return SdConvert.ChangeType<T>(dtime.ToLocalTime().ToString());                                        
                                }
                            }
                        }
                        catch (DbException)
                        { }
                    }
                }

                // No row, an unknown TypeI, a DbException or a closed connection all give
                // default(T).
                return default(T);
            }

            /// <summary>
            /// Number of owners sharing this instance through NewReference; it starts at 1 for the
            /// creator.
            /// </summary>
            int _refcount = 1;

            /// <summary>
            /// Each Dispose or Close drops one reference. Only the last one runs Db's Dispose,
            /// which closes the connection and sets IsDisposed, so IsDisposed stays false until
            /// then.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (!IsDisposed)
                {
                    _refcount--;
                    if (_refcount <= 0)
                    {
                        base.Dispose(disposing);
                    }
                }
            }

            /// <summary>
            /// Returns the same instance, not a copy; each caller must dispose it once.
            /// </summary>
            public DbLang NewReference()
            {
                _refcount++;
                return this;
            }
        }

	/// <summary>
	/// Translates Iso letters in ColumnName or ColCaption to
	/// Iso with any DataPair type of ColumnName/ColCaption.
	/// </summary>
	class LangTable
	{
		DbLang m_dbLang;
		DataTable m_dt;
		string m_isoLang;
		DbLang.TableIsoType _TableIsoType;
		/// <summary>
		/// When false, the data in id columns is still translated but the headers keep their ids.
		/// </summary>
		bool transform_headers;

		// cache the translated strings so we don't have to keep calling
		// the db for identical id.
		Dictionary<string, string> _lookupDictionary = new Dictionary<string, string>();

		/// <summary>
		/// All the work happens here: the table has been translated in place when the constructor
		/// returns.
		/// </summary>
		public LangTable(DbLang dbLang, DataTable dt, string isoLang,
			DbLang.TableIsoType tableIsoType = DbLang.TableIsoType.IsoIsColumnName,
			bool change_header_names = true)
		{
			m_dbLang = dbLang;
			m_dt = dt;
			m_isoLang = isoLang;
			_TableIsoType = tableIsoType;
			this.transform_headers = change_header_names;
			ColHeaders();
		}

        // if the col name is a translated id then just use the header
        // if the col name isn't a translated id then it was probably read from the Db
        void ColHeaders()
        {
            // with more than one column header change then it is cheaper to lookup the transform
            // for the whole column instead of every row
            List<int> _SingleColIx = new List<int>();

            // do the headers and remember the columns that need translation
            var col_ix = 0;
            foreach (DataColumn c in m_dt.Columns)
            {
                // The id is read from ColumnName or Caption as TableIsoType says, and a translated
                // header is written back to the same property.
                var txt = _TableIsoType == DbLang.TableIsoType.IsoIsColumnName ? c.ColumnName : c.Caption;

                if (Field.IsEitherLT_x(txt))
                {
                    // An id column that isn't a header id, as judged by Field.IsLT_Header, has its
                    // cell values translated as well as its header.
                    if (!Field.IsLT_Header(txt))
                    {
                        _SingleColIx.Add(col_ix);
                    }
                    if (transform_headers)
                    {
                        if (_TableIsoType == DbLang.TableIsoType.IsoIsColumnName)
                            c.ColumnName = m_dbLang.Text(txt, m_isoLang);
                        else
                            c.Caption = m_dbLang.Text(txt, m_isoLang);
                    }
                }

                ++col_ix;
            }

            // A single column uses the single-index pass; several columns share one pass over the
            // rows.
            if (_SingleColIx.Count == 1)
                ColData(_SingleColIx[0]);
            else if (_SingleColIx.Count > 1)
                ColData(_SingleColIx);

            // Marks every row unchanged, so translated cells don't show as pending edits; any
            // pending changes from before are accepted too.
            m_dt.AcceptChanges();
		}

        void ColData(int columnIndex)
        {
            foreach (DataRow r in m_dt.Rows)
            {
                string text = string.Empty;
                // A DBNull cell gives "", which translates to "" and is left as it is.
                var lt_id = r[columnIndex].ToString();
                try
                {
                    // Because of the per-table dictionary, each distinct value is translated once,
                    // however many rows hold it.
                    if (!_lookupDictionary.TryGetValue(lt_id, out text))
                    {
						// A cell of plain text still passes through Text, which splits it on
						// spaces and line breaks and rebuilds it.
						text = m_dbLang.Text(lt_id, m_isoLang);
                        _lookupDictionary.Add(lt_id, text);
                    }
                }
                catch ( Exception ) { }
				// Only a non-empty result replaces the cell; a failed lookup keeps the original
				// value.
				if (text.Length > 0)
					r[columnIndex] = text;
            }
        }

        void ColData(List<int> columnIndices)
        {
            foreach (DataRow r in m_dt.Rows)
            {
                // ItemArray is read once per row, and writes go through the row indexer.
                var items = r.ItemArray;
                foreach (var ix in columnIndices)
                {
                    string text = null;
                    var lt_id = items[ix].ToString();
                    try
                    {
                        // The dictionary is shared across columns, so the same id in two columns
                        // is looked up once.
                        if (!_lookupDictionary.TryGetValue(lt_id, out text))
                        {
							text = m_dbLang.Text(lt_id, m_isoLang);
                            _lookupDictionary.Add(lt_id, text);
                        }
                    }
                    catch (Exception) { }
                    if (!string.IsNullOrEmpty(text))
                        r[ix] = text;
                }
            }
        }
	}
}
