using System;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    // These classes act as wrappers for ScGridView and external views.   The SdvView class has all
    // the common logic used when saving view data in SymDiag.db.
    // The derived class holds the data to be saved.

    public abstract class SdvView
    {
        #region Public properties

        /// <summary>
        /// Path
        /// 
        /// Path can be set at construction OR by setting prop.
        /// </summary>

        public string Path { get; set; }

        /// <summary>
        /// Name of the xml profile in Sdv
        /// </summary>

        protected string ProfileName { get; set; }

        /// <summary>
        /// Source (by construction or by setting prop.)
        /// </summary>
        
        public ObjectName Source { get; set; }

        #endregion
        #region MyRegion

        abstract public string DisplayedBy { get; }

        /// <summary>
        /// The xml object to be serialized
        /// </summary>

        abstract public object XmlObject { get; }

        /// <summary>
        /// The location of XmlObject's type
        /// </summary>

        abstract public string XmlAssembly { get; }

        #endregion
        #region Construction

        /// <summary>
        /// Every view defaults to the SymDiag profile with an empty source.
        /// </summary>
        public SdvView()
        {
            //  Default name

            ProfileName = "SymDiag";

            //  Default source (clear flag)
            Source = new ObjectName();
        }

        public SdvView(ObjectName source, string path)
            : this()
        {
            Source = source;
            Path = path;
        }

        #endregion
        #region Methods

        /// <remarks>
        /// Write SdvView to SymDiag.db.  This method calls the SdView.Write static
        /// method to write the serialized object to the VIEW-table of the db plus
        /// from the ObjName (object name source) to the path.
        /// </remarks>

        virtual public void Write(Db db)
        {
            // Finds the view profile by name; the path row below needs its RowId.
            SqlWhere profileWhere = new SqlWhere();
            profileWhere.And(SdViewProfileTbl.Name, SqlWhere.Operator.Equal, ProfileName);

            SdViewProfile profile = null;

            try
            {
                // A missing profile shows up here as a NullReferenceException, which is taken to
                // mean the profile must be created.
                profile = TableRow<SdViewProfile, SdViewProfileTbl>.Lookup(db, profileWhere);
            }
            catch (NullReferenceException)
            {
                //  Create new

                profile = new SdViewProfile();
                profile.Name = ProfileName;
                // Written before the path row because the path row stores the profile's RowId.
                profile.Write(db);
            }

            //  Write XmlObject to VIEW-table
            long xmlObjId = SdView.Write(db, XmlAssembly, XmlObject, DisplayedBy, Source);

            //  Write Path
            SdViewPath newNode = new SdViewPath(Path, xmlObjId, profile.RowId);
            // Links the stored view to its Path under the profile; this must follow SdView.Write,
            // which supplies the view id.
            newNode.Write(db);
        }

        #endregion
    }
}
