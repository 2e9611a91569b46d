using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Internal;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// The base class of all the xml objects
    /// </summary>
    public abstract class CmdNode : Node
    {
        #region private fields
        private ObjectName _Source;
        private string _ShortName = string.Empty;
        private string _ForProduct = string.Empty;
        #endregion

        #region protected constructor
        protected CmdNode()
        {
            Init();
        }

        public CmdNode(INode parent) : base(parent) { Init(); }
        #endregion

        #region private methods
        private void Init()
        {
            CanRun = true;
        }
        #endregion

        #region public methods
        public void SetSource(ObjectName source)
        {
            Source = source;
        }

        /// <summary>
        /// Stores the product on the script root; when the root cannot be reached it is kept on
        /// this node instead.
        /// </summary>
        public void SetForProduct(string forProduct)
        {
            try
            {
                GetScriptRoot().ForProduct = forProduct; 
            }
            catch (Exception)
            {
                _ForProduct = forProduct;
            }

        }
        #endregion

        #region public properties
        /// <summary>
        /// Enables us to prevent a command from executing if there was an error in the original data gather
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool CanRun { get; set; }

        /// <summary>
        /// With no source set, a new name built from this node is returned on each read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual ObjectName Source
        {
            get
            {
                if (_Source != null) return _Source;
                return new ObjectName(this);
            }
            protected set { _Source = value; }
        }

        /// <summary>
        /// For reading and writing as a string
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string SourceFromXaml
        {
            get { return Source.ToString(); }
            set { Source = new ObjectName(value); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Name { get; set; }

        /// <summary>
        /// Script items represents a list of xml objects used in the gathering of data to uniquely name each object
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, ScriptItem> ScriptItemList
        {
            get
            {
                return GetScriptRoot().GetScriptItemList();
            }
        }

        /// <summary>
        /// Reads from the script root, and falls back to the local value, empty unless set, when
        /// the root cannot be reached.
        /// </summary>
        public string ShortName
        {
            get
            {
                try
                {
                    return GetScriptRoot().ShortName;
                }
                catch (Exception)
                {
                    return _ShortName;
                }
            }
        }
        #endregion


        public string ForProduct
        {
            get
            {
                try
                {
                    return GetScriptRoot().ForProduct;
                }
                catch (Exception)
                {
                    return _ForProduct;
                }
            }
        }
    }
}
