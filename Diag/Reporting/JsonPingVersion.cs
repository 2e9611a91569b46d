#region


#endregion

namespace Alvovio.Diag.Reporting
{
    public abstract class JsonPingVersion
    {
        // We keep track in the json pings what version is being used
        [ReportParseForKeyValue]
        public int JsonVersion { get; set; }

        /// <summary>
        /// Read once in the constructor to stamp JsonVersion.
        /// </summary>
        public abstract int CurrentJsonVersion { get; }

        /// <summary>
        /// Subclasses override this when the parser must accept more than version 0.
        /// </summary>
        public virtual int[] SqlTelemetryParsedVersions
        {
            get { return new [] {0}; }
        }

        /// <summary>
        /// Calls the abstract member from the constructor, so overrides must return a constant and
        /// must not use fields of the subclass, which are not yet set.
        /// </summary>
        protected JsonPingVersion()
        {
            JsonVersion = CurrentJsonVersion;
        }
    }
}
