/*
 * Builds the lists of drivers and services that the diagnostics check for each product, together
 * with the status each condition should report. The Services base class assembles a fresh list
 * from the OS architecture, the Windows version and the NIS and N360 versions. Three per-product
 * subclasses take that list once, add the product's own service, its ccSet driver and drivers that
 * depend on the product version, and cache the result in a static field. A cache is filled only
 * when it is read while empty, and the same object is returned after that, so the OS and version
 * settings must be known before the first read. Three more classes each cache a one-entry list
 * that ignores OS and version.
 */
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.Products
{
    internal class Services
    {
        /// <summary>
        /// These arrays are passed to the ScService constructor. Changing an element affects every
        /// service built with that array.
        /// </summary>
        internal static int[] Ok = new int[] { 0 };
        internal static int[] OkOrNever = new int[] { 0, 1077 };

        /// <summary>
        /// Any architecture other than 32-bit gets the x64 list. Each get builds a new list,
        /// because both branches and COMMON create one.
        /// </summary>
        internal static List<ScService> OsSpecificServices
        {
            get
            {
                if (SelsarexProductWrite.InstalledOS.Architecture == SdOs.OsArchitecture.Os32Bit)
                {
                    return X86Services;
                }
                else
                {
                    return X64Services;
                }
            }
        }

        /// <summary>
        /// Starts with the COMMON entries, then adds BHDrvx86 and an IDS driver chosen by Windows
        /// version.
        /// </summary>
        private static List<ScService> X86Services
        {
            get
            {
                List<ScService> serv = new List<ScService>();
                serv.AddRange(COMMON);

                ScService BHDrv = new ScService("BHDrvx86")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(BHDrv);

                // Windows XP gets IDSxpx86 and SYMTDI, and Vista or later gets IDSvix86. Any
                // OsType ordered before XP, or between XP and Vista, gets neither. The >= test
                // depends on the declaration order of SdOs.OsType.
                if (SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.WindowsXp)
                {
                    ScService IDSxpx86 = new ScService("IDSxpx86")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(IDSxpx86);

                    ScService SYMTDI = new ScService("SYMTDI")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(SYMTDI);
                }
                else if (SelsarexProductWrite.InstalledOS.OsType >= SdOs.OsType.Vista)
                {
                    ScService IDS = new ScService("IDSvix86")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(IDS);
                }

                return serv;
            }
        }

        /// <summary>
        /// There is no XP branch, so an x64 system older than Vista gets only the COMMON entries
        /// and BHDrvx64.
        /// </summary>
        private static List<ScService> X64Services
        {
            get
            {
                List<ScService> serv = new List<ScService>();
                serv.AddRange(COMMON);

                ScService BHDrv = new ScService("BHDrvx64")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(BHDrv);

                if (SelsarexProductWrite.InstalledOS.OsType >= SdOs.OsType.Vista)
                {
                    ScService IDS = new ScService("IDSvia64")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(IDS);
                }

                return serv;
            }
        }

        private static List<ScService> COMMON
        {
            get
            {
                List<ScService> serv = new List<ScService>();

                // Reads both the NIS and the N360 settings, whichever product's list is being
                // built. If either is at 22.7 or later, the engine drivers use the newer rule.
                // Example: NIS 22.6 with N360 22.7 takes this branch, while both at 22.6 take the
                // else branch.
                if ((NIS.CurrentProductSettings.MajorVersion > 22) ||
                    ((NIS.CurrentProductSettings.MajorVersion == 22) && (NIS.CurrentProductSettings.MinorVersion >= 7)) ||
                    (N360.CurrentProductSettings.MajorVersion > 22) || 
                    ((N360.CurrentProductSettings.MajorVersion == 22) && (N360.CurrentProductSettings.MinorVersion >= 7)))
                {
                    // Newer rule: a running engine driver is reported as an error and a missing
                    // one as a warning.
                    ScService NAVENG = new ScService("NAVENG")
                    {
                        IsADriver = true,
                        StatusIfRunning = SdRptTbl.StatusType.Error,
                        StatusIfNotInstalled = SdRptTbl.StatusType.Warning
                    };
                    serv.Add(NAVENG);

                    ScService NAVEX15 = new ScService("NAVEX15")
                    {
                        IsADriver = true,
                        StatusIfRunning = SdRptTbl.StatusType.Error,
                        StatusIfNotInstalled = SdRptTbl.StatusType.Warning
                    };
                    serv.Add(NAVEX15);
                }
                else
                {
                    // Older rule: each engine driver must be running, or an error is reported.
                    ScService NAVENG = new ScService("NAVENG")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(NAVENG);

                    ScService NAVEX15 = new ScService("NAVEX15")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(NAVEX15);
                }

                // The following five drivers are added on every OS and version, and each reports
                // an error when not running.
                ScService eeCtrl = new ScService("eeCtrl")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(eeCtrl);

                ScService SymIRON = new ScService("SymIRON")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(SymIRON);

                ScService SRTSP = new ScService("SRTSP")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(SRTSP);

                ScService SRTSPX = new ScService("SRTSPX")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(SRTSPX);

                ScService SymEvent = new ScService("SymEvent")
                {
                    IsADriver = true,
                    StatusIfNotRunning = SdRptTbl.StatusType.Error
                };
                serv.Add(SymEvent);

                // Vista itself adds SymTDIv, and Windows 7 or later adds SymNets. Any other
                // OsType, XP for example, adds neither. This also depends on the declaration order
                // of OsType.
                if (SelsarexProductWrite.InstalledOS.OsType == SdOs.OsType.Vista)
                {
                    ScService SymTDIv = new ScService("SymTDIv")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(SymTDIv);
                }
                else if (SelsarexProductWrite.InstalledOS.OsType >= SdOs.OsType.Windows7)
                {
                    ScService SymNets = new ScService("SymNets")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error
                    };
                    serv.Add(SymNets);
                }


                return serv;
            }
        }
    }

    /// <summary>
    /// This cached list is shared by NISProductSettings and NSProductSettings. Its contents follow
    /// the product and version state at the moment it is first read.
    /// </summary>
    internal class NISServices : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                // An empty list means the list has not been built yet. Once filled it is never
                // rebuilt, so later changes to the version or OS are not reflected.
                if (nisCurrentServices.Count == 0)
                {
                    // Replaces the initial empty list with the fresh list from OsSpecificServices,
                    // which this class then keeps and extends.
                    nisCurrentServices = Services.OsSpecificServices;

                    // The main product service is named "SelsarexSecurity" when IsNGC is true, and
                    // otherwise uses SelsarexProductWrite.ProdShortName. It is created with the
                    // NotDisabled start mode and Services.Ok.
                    nisCurrentServices.Add(new ScService(SelsarexProductWrite.IsNGC ? "SelsarexSecurity" : SelsarexProductWrite.ProdShortName, ScService.StartMode.NotDisabled, Services.Ok, true, true, true));
                    // The driver name comes from SelsarexProductWrite.ProdShortName rather than
                    // from these settings; for example, a short name of "NIS" gives "ccSet_NIS".
                    nisCurrentServices.Add(new ScService("ccSet_" + SelsarexProductWrite.ProdShortName)
                    {
                        IsADriver = true
                    });
                    // Below 22.5 (major under 22, or major 22 with minor under 5), SymDS and
                    // SymEFA are checked; from 22.5 on, only SymEFAsi. Example: 22.4 gives SymDS
                    // and SymEFA, while 22.5 and 23.0 give SymEFAsi. Operator precedence groups
                    // the test as A || (B && C).
                    if ((22 > NIS.CurrentProductSettings.MajorVersion) ||
                                (22 == NIS.CurrentProductSettings.MajorVersion) && (5 > NIS.CurrentProductSettings.MinorVersion))
                    {

                        nisCurrentServices.Add(new ScService("SymDS")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                        nisCurrentServices.Add(new ScService("SymEFA")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                    else
                    {
                        //22.5 introduced this service
                        nisCurrentServices.Add(new ScService("SymEFAsi")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                }

                // Returns the cached object itself, so a caller that changes the list changes it
                // for every later caller.
                return nisCurrentServices;
            }
        }

        private static List<ScService> nisCurrentServices = new List<ScService>();
    }
    
    /// <summary>
    /// Built the same way as NISServices but checks the N360 version. N360ProductSettings and
    /// NSBUProductSettings share it.
    /// </summary>
    internal class N360Services : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                if (n360CurrentServices.Count == 0)
                {
                    n360CurrentServices = Services.OsSpecificServices;

                    n360CurrentServices.Add(new ScService(SelsarexProductWrite.IsNGC ? "SelsarexSecurity" : SelsarexProductWrite.ProdShortName, ScService.StartMode.NotDisabled, Services.Ok, true, true, true));
                    n360CurrentServices.Add(new ScService("ccSet_" + SelsarexProductWrite.ProdShortName)
                    {
                        IsADriver = true
                    });
                    // Uses N360.CurrentProductSettings for the 22.5 cut-off, while COMMON still
                    // reads both the NIS and the N360 settings.
                    if ((22 > N360.CurrentProductSettings.MajorVersion) ||
                                (22 == N360.CurrentProductSettings.MajorVersion) && (5 > N360.CurrentProductSettings.MinorVersion))
                    {

                        n360CurrentServices.Add(new ScService("SymDS")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                        n360CurrentServices.Add(new ScService("SymEFA")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                    else
                    {
                        //22.5 introduced this service
                        n360CurrentServices.Add(new ScService("SymEFAsi")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                }

                return n360CurrentServices;
            }
        }

        private static List<ScService> n360CurrentServices = new List<ScService>();
    }
	
	/// <summary>
	/// Built the same way but checks the NAV version. Among the settings classes here, only
	/// NAVProductSettings uses it.
	/// </summary>
	internal class NAVServices : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                if (navCurrentServices.Count == 0)
                {
                    navCurrentServices = Services.OsSpecificServices;

                    navCurrentServices.Add(new ScService(SelsarexProductWrite.IsNGC ? "SelsarexSecurity" : SelsarexProductWrite.ProdShortName, ScService.StartMode.NotDisabled, Services.Ok, true, true, true));
                    navCurrentServices.Add(new ScService("ccSet_" + SelsarexProductWrite.ProdShortName)
                    {
                        IsADriver = true
                    });
                    // NAV's own version decides the 22.5 split, but the engine-driver rule inside
                    // COMMON still follows NIS and N360.
                    if ((22 > NAV.CurrentProductSettings.MajorVersion) ||
                                (22 == NAV.CurrentProductSettings.MajorVersion) && (5 > NAV.CurrentProductSettings.MinorVersion))
                    {

                        navCurrentServices.Add(new ScService("SymDS")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                        navCurrentServices.Add(new ScService("SymEFA")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                    else
                    {
                        //22.5 introduced this service
                        navCurrentServices.Add(new ScService("SymEFAsi")
                        {
                            IsADriver = true,
                            StatusIfNotRunning = SdRptTbl.StatusType.Error
                        });
                    }
                }

                return navCurrentServices;
            }
        }

        private static List<ScService> navCurrentServices = new List<ScService>();
    }

    /// <summary>
    /// A one-entry cached list that does not depend on OS or product version. BFE must be running
    /// and may use any start mode except disabled.
    /// </summary>
    internal class BFEService : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                // Filled once on the first read; the same list object is returned after that.
                if (lBFEService.Count == 0)
                {
                    lBFEService.Add(new ScService("BFE")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error,
                        AcceptableStartModes = ScService.StartMode.AnyNotDisabled
                    });
                }

                return lBFEService;
            }
        }

        private static List<ScService> lBFEService = new List<ScService>();
    }

    /// <summary>
    /// Same pattern with the single NCO entry; NSTProductSettings returns this list.
    /// </summary>
    internal class NSTService : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                if (lNSTService.Count == 0)
                {
                    lNSTService.Add(new ScService("NCO")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error,
                        AcceptableStartModes = ScService.StartMode.AnyNotDisabled
                    });
                }

                return lNSTService;
            }
        }

        private static List<ScService> lNSTService = new List<ScService>();
    }


    /// <summary>
    /// Same pattern with the single SCS entry. SEPCProductSettings returns this list, so the SEPC
    /// list has none of the OS-specific drivers or version checks.
    /// </summary>
    internal class SEPCService : Services
    {
        internal static List<ScService> CurrentServices
        {
            get
            {
                if (lSEPCService.Count == 0)
                {
                    lSEPCService.Add(new ScService("SCS")
                    {
                        IsADriver = true,
                        StatusIfNotRunning = SdRptTbl.StatusType.Error,
                        AcceptableStartModes = ScService.StartMode.AnyNotDisabled
                    });
                }

                return lSEPCService;
            }
        }

        private static List<ScService> lSEPCService = new List<ScService>();
    }
	
	
}
