/*
 * Describes each Selsarex product variant as a settings object. An abstract base holds the values
 * every variant shares and parses a dotted version string into four integer parts. Seven
 * subclasses each fix a short name, a registry key name, an installed-app name, a default long
 * name and a backup flag, and each names the service list to check. Each Services getter hands
 * back a list cached by the Services classes, so two products can share one list: NIS and NS both
 * use NISServices, and N360 and NSBU both use N360Services. Only the long name, GUID, URLs,
 * version and install flag can be changed at run time.
 */
#region Using directives

using System;
using System.Collections.Generic;

using Alvovio.Diag.Os;

#endregion

namespace Alvovio.Diag.Products
{
	/// <summary>
	/// Subclasses fix the identity values. Callers fill in the GUID, the URLs, the version and the
	/// install flag.
	/// </summary>
	public abstract class SelsarexProductSettings : Alvovio.Diag.Products.Report.Selsarex.IServiceSettings
	{
		public abstract string Prod_ShortName { get; }
		public abstract string Prod_LongName { get; set; }
		public string Prod_GUID { get; set; }
		public string Prod_SearchKbUrl { get; set; }
		public string Prod_BrowseForumUrl { get; set; }
		public abstract string Prod_ServiceRegKeyName { get; }

		/// <summary>
		/// These four parts are filled by the Version setter below, and the internal setters keep
		/// other assemblies from assigning them. Each part stays 0 until a version with that many
		/// parts is assigned.
		/// </summary>
		public int MajorVersion { get; internal set; }
		public int MinorVersion { get; internal set; }
		public int PatchVersion { get; internal set; }
		public int BuildVersion { get; internal set; }

		/// <summary>
		/// Backing field for Version; it is null until the first assignment.
		/// </summary>
		private string _Version;
        public string Version
		{
			get
			{ return _Version;  }

			set
			{
                // Assigning the same string again skips the body, so the parts are not parsed a
                // second time.
                if (_Version != value)
                {
                    _Version = value;
                    
                    string[] version = _Version.Split('.');
                    if (version.Length >= 1)
                    {
                        // Convert.ToInt32 throws on an empty or non-numeric part, such as the
                        // empty part after "22.". By then _Version and any earlier parts have
                        // already been updated.
                        MajorVersion = Convert.ToInt32(version[0]);
                    }
                    
                    if (version.Length >= 2)
                    {
                        MinorVersion = Convert.ToInt32(version[1]);
                    }
                    
                    if (version.Length >= 3)
                    {
                        PatchVersion = Convert.ToInt32(version[2]);
                    }
                    
                    if (version.Length >= 4)
                    {
                        BuildVersion = Convert.ToInt32(version[3]);
                    }
                }
				
			}
		}

        /// <summary>
        /// Both ServiceName and ProcessName default to this name. None of the subclasses here
        /// override either property, so every product reports the same name.
        /// </summary>
        private const string SelsarexGenericProcessName = "SelsarexSecurity";
		public virtual string ServiceName { get { return SelsarexGenericProcessName; } }

		public abstract string Prod_InstalledAppName { get; }
		public virtual string ProcessName
		{
			get  { return SelsarexGenericProcessName; }
		}

		public bool IsInstalled { get; set; }

		/// <summary>
		/// Subclasses return a list cached in a static Services class, so every caller and every
		/// instance of that product gets the same list object.
		/// </summary>
		public abstract List<ScService> Services { get; }

		/// <summary>
		/// Among the subclasses here, only N360 and NSBU return true.
		/// </summary>
		public abstract bool hasBackup { get; }

	}

	/// <summary>
	/// Its fixed values use the NIS prefix. Its service list comes from NISServices, and
	/// NSProductSettings returns the same list.
	/// </summary>
	public class NISProductSettings : SelsarexProductSettings
	{
		/// <summary>
		/// This field is public static and not readonly. Prod_InstalledAppName reads it on every
		/// call, so changing it changes the value seen by every NIS instance.
		/// </summary>
		public static string NIS_InstalledAppName = "Selsarex Internet Security";

		/// <summary>
		/// Holds whatever is assigned through Prod_LongName and is null until then.
		/// </summary>
		private string _Prod_ShortName = null;
        
		public override string Prod_InstalledAppName { get { return NIS_InstalledAppName; } }

		public override string Prod_ShortName
		{
			get{ return "NIS"; }
		}

		public override string Prod_LongName
		{
			get
			{
                // A null or empty value falls back to the fixed default, so assigning "" brings
                // back "NIS_LT".
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
				{
				    return "NIS_LT";
                }
			}
			set
			{
			    this._Prod_ShortName = value;
			}
		}

		public override string Prod_ServiceRegKeyName
		{
			get{ return "ccSet_NIS"; }
		}

		/// <summary>
		/// This is the same cached list NSProductSettings returns. Its contents are built the first
		/// time either product asks for it.
		/// </summary>
		public override List<ScService> Services  { get  { return NISServices.CurrentServices; } }

		public override bool hasBackup  { get { return false; } }
	}

    /// <summary>
    /// Differs from NIS only in its fixed strings; Services and hasBackup give the same results as
    /// NIS.
    /// </summary>
    public class NSProductSettings : SelsarexProductSettings
    {
        public static string NS_InstalledAppName = "Selsarex Security";

        private string _Prod_ShortName = null;
        
        public override string Prod_InstalledAppName { get { return NS_InstalledAppName; } }

        public override string Prod_ShortName
        {
            get { return "NS"; }
        }

        public override string Prod_LongName
        {
            get
            {
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
                {
                    return "NS_LT";
                }
            }
            set
            {
                this._Prod_ShortName = value;
            }
        }

        public override string Prod_ServiceRegKeyName
        {
            get { return "ccSet_NS"; }
        }

        public override List<ScService> Services { get { return NISServices.CurrentServices; } }

        public override bool hasBackup { get { return false; } }

    }

    /// <summary>
    /// Shares the cached N360Services list with NSBUProductSettings and reports a backup component.
    /// </summary>
    public class N360ProductSettings : SelsarexProductSettings
    {
        public static string N360_InstalledAppName = "Selsarex 360";

		private string _Prod_ShortName = null;
        
		public override string Prod_InstalledAppName { get { return N360_InstalledAppName; } }

		public override string Prod_ShortName
		{
			get{ return "N360"; }
		}

		public override string Prod_LongName
		{
			get
			{
                if (!String.IsNullOrEmpty(_Prod_ShortName))
                {
                    return _Prod_ShortName;
                }
                else
                {
                    return "N360_LT";
                }
			}
			set
			{
                _Prod_ShortName = value;
			}
		}

		public override string Prod_ServiceRegKeyName
		{
			get{ return "ccSet_N360"; }
		}

		public override List<ScService> Services  { get  { return N360Services.CurrentServices; } }

		public override bool hasBackup  { get  { return true; } }
	}

	
	/// <summary>
	/// Matches N360 except for its strings, with the same service list and backup flag.
	/// </summary>
	public class NSBUProductSettings : SelsarexProductSettings
	{
		public static string NSBU_InstalledAppName = "Selsarex Security with Backup";
		
		private string _Prod_ShortName = null;
        
		public override string Prod_InstalledAppName { get { return NSBU_InstalledAppName; } }

		public override string Prod_ShortName
		{
			get{ return "NSBU"; }
		}

		public override string Prod_LongName
		{
			get
			{
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
				{
				    return "NSBU_LT";
               }
			}
			set
			{
                this._Prod_ShortName = value;
			}
		}

		public override string Prod_ServiceRegKeyName
		{
			get{ return "ccSet_NSBU"; }
		}

		public override List<ScService> Services { get { return N360Services.CurrentServices; } }
		
	    public override bool hasBackup { get { return true; } }
	}
	
	/// <summary>
	/// Its installed-app name is the same as its short name, "NAV". Its service list comes from
	/// NAVServices.
	/// </summary>
	public class NAVProductSettings : SelsarexProductSettings
	{
		public static string NAV_InstalledAppName = "NAV";

		private string _Prod_ShortName = null;
        
		public override string Prod_InstalledAppName { get { return NAV_InstalledAppName; } }

		public override string Prod_ShortName
		{
			get{ return "NAV"; }
		}

		public override string Prod_LongName
		{
			get
			{
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
				{
				    return "NAV_LT";
               }
			}
			set
			{
                this._Prod_ShortName = value;
			}
		}

		public override string Prod_ServiceRegKeyName
		{
			get{ return "ccSet_NAV"; }
		}

		public override List<ScService> Services  { get  { return NAVServices.CurrentServices; } }

		public override bool hasBackup  { get  { return false; } }
	}

	/// <summary>
	/// Unlike the lists built in NISServices, N360Services and NAVServices, its service list holds
	/// a single entry from NSTService.
	/// </summary>
	public class NSTProductSettings : SelsarexProductSettings
	{
		public static string NST_InstalledAppName = "NST";
		
		private string _Prod_ShortName = null;
        
		public override string Prod_InstalledAppName { get { return NST_InstalledAppName; } }

		public override string Prod_ShortName
		{
			get{ return "NST"; }
		}

		public override string Prod_LongName
		{
			get
			{
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
                {
				    return "NST_LT";
                 }
			}
			set
			{
                this._Prod_ShortName = value;
			}
		}

		public override string Prod_ServiceRegKeyName
		{
			get{ return "ccSet_NST"; }
		}

		public override List<ScService> Services  { get { return NSTService.CurrentServices; } }

		public override bool hasBackup  { get  { return false; } }
	}
  
    /// <summary>
    /// Its short name and registry suffix use "SCS", while its default long name is "SEPC_LT". The
    /// SEPC plug-in starts from these same two values.
    /// </summary>
    public class SEPCProductSettings : SelsarexProductSettings
    {
        public static string SEPC_InstalledAppName = "Internet Security";
		
        private string _Prod_ShortName = null;
        
        public override string Prod_InstalledAppName { get { return SEPC_InstalledAppName; } }

        public override string Prod_ShortName
        {
            get{ return "SCS"; }
        }

        public override string Prod_LongName
        {
            get
            {
                if (!String.IsNullOrEmpty(this._Prod_ShortName))
                {
                    return this._Prod_ShortName;
                }
                else
                {
                    return "SEPC_LT";
                }
            }
            set
            {
                this._Prod_ShortName = value;
            }
        }

        public override string Prod_ServiceRegKeyName
        {
            get{ return "ccSet_SCS"; }
        }

        /// <summary>
        /// A one-entry list from SEPCService that does not depend on the OS or the version.
        /// </summary>
        public override List<ScService> Services { get { return SEPCService.CurrentServices; } }

        public override bool hasBackup { get  { return false; } }
    }
}
