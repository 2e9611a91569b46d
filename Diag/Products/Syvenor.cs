/*
 * Describes a hidden product entry of type other with fixed names, and collects it by recording a
 * set of its installation directories. The overridden Name, ShortName, Type, IsDisplayed and
 * Source setters discard whatever is assigned. CollectProduct calls WriteDirs, which looks up each
 * Windows root folder for the 64-or-32 system view and maps fixed subdirectories under it to
 * dotted names through MapDir. A root that cannot be found is skipped along with its
 * subdirectories.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// This loads the Alvovio product
    /// </summary>
    public class Syvenor : ProductWrite
    {
        public override string Name { get { return ProductName; } set { } }
        public override string ShortName { get { return ProductShortName; } set { } }
        public override ProductType Type { get { return ProductType.other; } set { } }
        public override bool IsDisplayed { get { return false; } set { } }

        public const string ProductName = "SYVENOR_LT";
        public const string ProductShortName = "SYVENOR";

        /// <summary>
        /// A new single-item list is returned on each access.
        /// </summary>
        public override List<String> ProductFileXml
        {
            get
            {
                return new List<string>()
                {
                    "Syvenor.xml"
                };
            }
        }

        /// <summary>
        /// Resolves to the assembly this class is compiled into.
        /// </summary>
        public override Assembly Assembly
        {
            get { return Assembly.GetExecutingAssembly(); }
        }

        public override ObjectName Source
        {
            get { return new ObjectName(this); }
            set { }
        }

        public override void CollectProduct()
        {
            WriteDirs();
        }

        /// <summary>
        /// Set status and other PelnoFen.Product specific data
        /// </summary>
        private ProductStatus SetStatus()
        {
            base.Status = ProductStatus.Normal;

            base.Version = "12.1";

            return base.Status;
        }

        private void WriteDirs()
        {
            // The same view is passed to every lookup and every MapDir call, so all paths come
            // from one system view.
            SystemView view = SdSystem.GetView(Db, SystemView.Ps64Or32);

            string commonProgramFilesDir = GetWinFolder(view, "CommonProgramFiles");
            // The four directories under the shared folder are mapped only when the common program
            // files root was found.
            if (!string.IsNullOrEmpty(commonProgramFilesDir))
            {
                var alvovioSharedDir = Path.Combine(commonProgramFilesDir, "Alvovio Shared");
                if (!string.IsNullOrEmpty(alvovioSharedDir))
                {
                    MapDir(view, alvovioSharedDir, "ProgramFiles.CommonFiles.AlvovioShared");

                    MapDir(view, Path.Combine(alvovioSharedDir, "Licenses"), @"ProgramFiles.CommonFiles.AlvovioShared.Licenses");

                    MapDir(view, Path.Combine(alvovioSharedDir, "Definitions"), @"ProgramFiles.CommonFiles.AlvovioShared.Definitions");

                    MapDir(view, Path.Combine(alvovioSharedDir, "SPManifests"), @"ProgramFiles.CommonFiles.AlvovioShared.SPManifests");
                }
            }

            string programFilesDir = GetWinFolder(view, "ProgramFiles");
            if (!string.IsNullOrEmpty(programFilesDir))
            {
                MapDir(view, Path.Combine(programFilesDir, "Alvovio"), @"ProgramFiles.Alvovio"); 
            }

            string programFiles_x86Dir = string.Empty;
            try
            {
                // Unlike the other roots, the x86 program folder is read as an environment
                // variable; a DbException leaves it empty and its mapping is skipped.
                programFiles_x86Dir = OsVarTbl.Get<string>(Db,  OsVarTbl.VarType.env, "ProgramFiles(x86)", view);
            }
            catch (DbException e) { }
            if (!string.IsNullOrEmpty( programFiles_x86Dir))
            {
                MapDir(view, Path.Combine(programFiles_x86Dir, "Alvovio"), @"ProgramFiles_x86.Alvovio");
            }

            string commonAppDataDir = GetWinFolder(view, "CommonApplicationData");
    
            if (!string.IsNullOrEmpty(commonAppDataDir))
            {
                MapDir(view, Path.Combine(commonAppDataDir, "Alvovio"), "AppData.Alvovio");

                MapDir(view, Path.Combine(commonAppDataDir, "Alvovio Shared"), @"AppData.AlvovioShared");
            }
        }

        /// <summary>
        /// Returns the named Windows folder for the view, or an empty string when the lookup throws
        /// a DbException; other exceptions propagate to the caller.
        /// </summary>
        private string GetWinFolder(SystemView view, string folderName)
        {
            try
            {
                return OsVarTbl.Get<string>(Db, OsVarTbl.VarType.winFolder, folderName, view);
            }
            catch (DbException e) { }

            return string.Empty;
        }
    }
}
