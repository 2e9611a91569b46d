using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Products
{
    #region RBP_NetworkPortItem
    /// <summary>
    /// One network port check item for a script.
    /// </summary>
    public class RBP_NetworkPortItem : ScriptItem
    {
        public enum ProtocolType
        {
            TCP = 0,
            UDP = 1,
        } ;

        #region Properties
        /// <summary>
        /// Network Port eg: 80 for HTTP
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// TCP or UDP
        /// </summary>
        public ProtocolType Protocol { get; set; }

        /// <summary>
        /// Network Service eg: HTTP
        /// </summary>
        public string NWService { get; set; }

        /// <summary>
        /// Where good port numbers defined. Special case for filename.
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// Normally Network Registry key.
        /// For &lt;FILE&gt; special case it holds the already picked up port number.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Carries the ScriptItem expansion mode; nothing in this file reads it.
        /// </summary>
        public ExpandBy ExpandBy { get; set; }
        #endregion
    }
    #endregion
}
