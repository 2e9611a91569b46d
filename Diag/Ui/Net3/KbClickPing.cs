/*
 * Turns the query string of a click URL into a ping: the constructor splits the text after the
 * first '?' into name=value fragments, copies seven fixed parameters into properties and collects
 * every other named fragment into ParameterList. _UrlSplit must be filled before the property
 * lookups, and ParameterList must exist before SetExtendedParameters runs; the constructor's order
 * ensures both. Values are kept exactly as they appear in the URL, with no decoding.
 */
using System.Collections.Generic;
using Alvovio.Help;
using Alvovio.Help.Pings;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    public class KbClickPing : IPing
    {
        #region Public Properties

        public string Language { get; private set; }

        public string MachineId { get; private set; }

        public string SessionId { get; private set; }

        public string Version { get; private set; }

        public string Product { get; private set; }

        public string Error { get; set; }

        public string Module { get; set; }

        public List<Parameter> ParameterList { get; set; }

        public bool ReplaceFirstOccurrence { get; set; }

        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// The constructor reads these by index, so entry 2, build, fills SessionId, and reordering
        /// the list changes which parameter lands in which property. The same names are left out of
        /// ParameterList, matched case-sensitively.
        /// </summary>
        private readonly List<string> _NotExtended = new List<string>
                                               {
                                                   "language",
                                                   "machineid",
                                                   "build",
                                                   "version",
                                                   "product",
                                                   "error",
                                                   "module"
                                               };

        private readonly string[] _UrlSplit;

        #endregion Private Fields

        #region Public Constructors

        public KbClickPing(string cedUrl)
        {
            _UrlSplit = SplitUrl(cedUrl);
            Language = GetParameterValue(_NotExtended[0]);
            MachineId = GetParameterValue(_NotExtended[1]);
            SessionId = GetParameterValue(_NotExtended[2]);
            Version = GetParameterValue(_NotExtended[3]);
            Product = GetParameterValue(_NotExtended[4]);
            Error = GetParameterValue(_NotExtended[5]);
            Module = GetParameterValue(_NotExtended[6]);
            ReplaceFirstOccurrence = false;
            ParameterList = new List<Parameter>();
            SetExtendedParameters();
        }

        #endregion Public Constructors

        #region Public Methods

        public static string[] SplitUrl(string url)
        {
            // With no '?', IndexOf gives -1 and Substring(0) keeps the whole URL, so the first
            // fragment then starts with the scheme; a null URL throws. For "x?language=en&topic=7"
            // the result is ["language=en", "topic=7"].
            var start = url.IndexOf("?");
            return url.Substring(start + 1).Split('&');
        }

        #endregion Public Methods

        #region Private Methods

        private string GetParameterValue(string name)
        {
            var param = name + "=";
            foreach (var n in _UrlSplit)
            {
                if (n.StartsWith(param))
                {
                    // Splitting "language=en" on "language=" gives ["", "en"]. A value that itself
                    // contains "language=" gives more parts, so that fragment is skipped, and an
                    // absent name yields an empty string.
                    var avalue = n.Split(new[] { param }, System.StringSplitOptions.None);
                    if (avalue.Length == 2)
                        return avalue[1];
                }
            }
            return string.Empty;
        }

        private void SetExtendedParameters()
        {
            foreach (var s in _UrlSplit)
            {
                // Splits at the first '=', so "q=a=b" becomes name q and value a=b. Fragments
                // without '=' are dropped, and repeated names are each added in URL order.
                var index = s.IndexOf("=");
                if (index != -1)
                {
                    var key = s.Substring(0, index);
                    if (!_NotExtended.Contains(key))
                        ParameterList.Add(new Parameter(s.Substring(0, index), s.Substring(index + 1)));
                }
            }
        }

        #endregion Private Methods
    }
}
