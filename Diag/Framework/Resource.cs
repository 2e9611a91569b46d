using System;
using System.Windows.Markup;
using Alvovio.Diag.Internal;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Replace the attribute properties of an xml element with this property 
    /// </summary>
    [DictionaryKeyProperty("Key")]
    public abstract class Resource
    {
        #region private methods
        /// <summary>
        /// Copies the matched resource's values onto this object.
        /// </summary>
        protected abstract void Fill(object resource);
        #endregion

        #region public properties
        public string Key { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// This is called within a script file's Load method
        /// </summary>
        /// <param name="scriptCmd"></param>
        public void Lookup(ScriptCmd scriptCmd)
        {
            // Does nothing when the key is empty or missing; any error while looking up or filling
            // is ignored.
            try
            {
                if (string.IsNullOrEmpty(Key)) return;
                if (!scriptCmd.GetScriptRoot().Resources.ContainsKey(Key)) return;

                object res = null;

                if (scriptCmd.GetScriptRoot().Resources.TryGetValue(Key, out res))
                    Fill(res);
            }
            catch (Exception) { /* ignore */ }
        }
        #endregion
    }
}
