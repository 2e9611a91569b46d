using System.Collections.Generic;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Describes one provider GUID, or a named group of GUIDs, for the UI.
    /// </summary>
    public class Provider
    {
        /// <summary>
        /// guid stays null here, so Guids returns a one-item list holding null.
        /// </summary>
        public Provider()
        {
            Name = "Unnamed";
            Enabled = true;
            GuidRatio = UIToGuidRatio.Single;
            LVType = LoggingVolume.Standard;
        }

        public Provider(string guid)
        {
            this.guid = guid;
            Name = "Unnamed";
            Enabled = true;
            GuidRatio = UIToGuidRatio.Single;
            LVType = LoggingVolume.Standard;
        }

        /// <summary>
        /// GuidRatio is not set here, so it keeps its default of Single.
        /// </summary>
        public Provider(string guid, string name, bool enabled = true, LoggingVolume type = LoggingVolume.Standard)
        {
            this.guid = guid;
            Name = name;
            Enabled = enabled;
            LVType = type;
        }

        /// <summary>
        /// guid becomes "m_" + name, which is not a GUID. Use Guids for these providers.
        /// </summary>
        public Provider(string name, List<string> ids, bool enabled = true, LoggingVolume type = LoggingVolume.Standard)
        {
            Name = name;
            _Guids = ids;
            Enabled = enabled;
            GuidRatio = UIToGuidRatio.Multiple;
            guid = "m_" + name;
            LVType = type;
        }

        public string Name { get; private set; }

        public bool Enabled { get; set; }

        public string guid { get; private set; }

        /// <summary>
        /// Returns the Providers GUID as a new Guid instance
        /// </summary>
        /// <param name="provider"></param>
        public static implicit operator System.Guid(Provider provider)
        {
            // Throws for the "m_" names of grouped providers and for a null guid.
            return new System.Guid(provider.guid);
        }

        private List<string> _Guids;

        public List<string> Guids
        {
            get
            {
                // A single provider gets a new list on each call, so changes to it are lost. A
                // grouped provider returns its stored list itself.
                if (_Guids == null)
                    return new List<string>{guid};
                return _Guids;
            }
        }
        public UIToGuidRatio GuidRatio;

        /// <summary>
        /// Logging Volume the Provider uses.
        /// </summary>
        public LoggingVolume LVType;

        /// <summary>
        /// Logging Volume the Provider uses.
        /// </summary>
        public enum LoggingVolume
        {
            Standard,
            Verbose
        }

        /// <summary>
        /// The purpose for adding these values is currently used to spiltup providers
        /// By their GUID. The enum pertains the UI only, such as, if we add one Provider
        /// to the collection or modify a UI control where we want to spilt it up by Providers GUIDs
        /// This enumeration will not translate .  Example 
        /// MULTIPLE {06dccdec-8f11} {06dccdec-8f12}  --> Will be 2 guids in the table
        /// SINGLE {06dccdec-8f11} {06dccdec-8f12}   --> Will be 1 GUID in the table, as, 06dccdec-8f12 would be replaced by //
        /// This tells us what we need to do accordingly and what size of string we can expect from MasterLogger.
        /// </summary>
        public enum UIToGuidRatio { Single, Multiple };
    }
}
