/*
 * Configures the inherited system-requirements check for the current product and leaves the
 * measuring to RptSystemRequirements. The constructor sets the report name, the minimum disk
 * space, the minimum IE version and the supported Windows list. Run adds the KB entry, sets RAM
 * and CPU thresholds for the installed Windows version, and only then calls the base Run. Wherever
 * NIS.CurrentProductSettings is null, the code falls back to the short name "NS" and the localized
 * name "NS_LT".
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using static Alvovio.Diag.Database.ProdScan;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Products
{
    public class RPI_NISInstallReq : RptSystemRequirements
    {
        public override string Title
        {
            get
            {
                // Error, Warning and Ok titles carry the product long name, or the localized NS_LT
                // name when there are no product settings. Any other status keeps the base title.
                switch( base.Status )
                {
                    case StatusType.Error:
                        if( NIS.CurrentProductSettings != null )
                            return LtString.Format( "SysReq_TitleError_LT", NIS.CurrentProductSettings.Prod_LongName );
                        else
                            return LtString.Format( "SysReq_TitleError_LT", new LtString( "NS_LT" ) );

                    case StatusType.Warning:
                        if( NIS.CurrentProductSettings != null )
                            return LtString.Format( "SysReq_TitleWarn_LT", NIS.CurrentProductSettings.Prod_LongName );
                        else
                            return LtString.Format( "SysReq_TitleWarn_LT", new LtString( "NS_LT" ) );

                    case StatusType.Ok:
                        if( NIS.CurrentProductSettings != null )
                            return LtString.Format( "SysReq_TitleOk_LT", NIS.CurrentProductSettings.Prod_LongName );
                        else
                            return LtString.Format( "SysReq_TitleOk_LT", new LtString( "NS_LT" ) );

                    default:
                        return base.Title;
                }
            }
        }
        
        /// <summary>
        /// The field initializer runs before the constructor body, so this list is already filled
        /// when the constructor copies it into SupportedOs. XP needs service pack 2 on x86, and
        /// Server 2003 needs service pack 1. The other versions carry no service pack or
        /// architecture limit here.
        /// </summary>
        private List<SupportedOsType> _SupportedOs = new List<SupportedOsType>{ 
                new SupportedOsType( SdOs.OsType.WinXP ){ MinServicePack = 2 ,Architecture = SupportedOsType.OsArchitecture.X86}, 
                new SupportedOsType( SdOs.OsType.Windows2003 ){ MinServicePack = 1 }, 
                new SupportedOsType( SdOs.OsType.WinVista ), 
                new SupportedOsType( SdOs.OsType.Windows2008 ), 
                new SupportedOsType( SdOs.OsType.Windows7 ), 
                new SupportedOsType( SdOs.OsType.Windows8_1 )};
        /// <summary>
        /// default constructor
        ///    sets report properties and adds supported os.
        /// </summary>
        public RPI_NISInstallReq()
        {
            // The report name is the short name plus "_ReportInstallReq", for example
            // "NS_ReportInstallReq" when the settings are missing.
            SetCategory = CategoryType.Integration;
            if( NIS.CurrentProductSettings != null )
            {
                this.Name = NIS.CurrentProductSettings.Prod_ShortName + "_ReportInstallReq";
                SetShortName = NIS.CurrentProductSettings.Prod_ShortName;
            }
            else
            {
                this.Name = "NS_ReportInstallReq";
                SetShortName = "NS";
            }

            // NIS requires minimum of 300 MB hard-drive space
            DiskSpaceSystemMBRequired = 300;

            // Minimum supported version
            IEMajorVersionRequired = 7;

            // List of OS supported for NIS14
            SupportedOs.AddRange( _SupportedOs );
        }

        public override Tables.SdCmdTbl.Status Run()
        {
            // The KB entry is added in Run rather than in the constructor, using the product long
            // name available at run time.
            if( NIS.CurrentProductSettings != null )
                AddKb( LtString.Format( "SysReq_KBTitle_LT", NIS.CurrentProductSettings.Prod_LongName ), 0, "System requirements", "https://support.example/kb/system-requirements" );
            else
                AddKb( LtString.Format( "SysReq_KBTitle_LT", new LtString( "NS_LT" ) ), 0, "System requirements", "https://support.example/kb/system-requirements" );

            //Different system configurations are suggested for 32/64 bit OSes than default parameters
            OsSpecificCheck();
            // OsSpecificCheck runs before base.Run, so the RAM and CPU thresholds are already set
            // when the base check starts.
            return base.Run();
        }

        /// <summary>
        /// This function will set OS specific conditions for RAM and CPU Speed
        /// </summary>
        private void OsSpecificCheck()
        {
            // Thresholds depend on the installed OS. XP needs 256 MB and 300 MHz. Vista and Server
            // 2008 need 1024 MB and 1000 MHz. Every other OS, including Windows 7 and 8.1, needs
            // 512 MB and 1000 MHz. The 32-bit and 64-bit RAM figures match in each branch. An
            // exception leaves whatever thresholds were already set.
            try
            {
                if( SdOs.OsType.WinXP == SelsarexProductWrite.InstalledOS.OsType )
                {
                    RamMB32bitRequired = 256;
                    RamMB64bitRequired = 256;
                    CpuSpeedMHzRequired = 300;
                    
                }

                else if( SdOs.OsType.Windows2008 == SelsarexProductWrite.InstalledOS.OsType
                         || SdOs.OsType.WinVista == SelsarexProductWrite.InstalledOS.OsType )
                {
                    RamMB32bitRequired = 1024;
                    RamMB64bitRequired = 1024;
                    CpuSpeedMHzRequired = 1000;
                }
                else
                {
                    RamMB32bitRequired = 512;
                    RamMB64bitRequired = 512;
                    CpuSpeedMHzRequired = 1000;
                }
            }
            catch( Exception )
            {
            }
        }
    }
}
