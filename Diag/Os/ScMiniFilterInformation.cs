/*
 * Gathers file-system minifilters and their instances into one MiniFilter table, then publishes
 * two grid views over it. Run first checks the recorded OS type and stops with Unsupported on the
 * listed versions. Otherwise Collect writes one row per filter, then instance rows for each filter
 * that reports instances, with FilterType telling the two kinds apart. WriteViews runs after
 * Collect and uses that FilterType value to split the table back into a filter view and an
 * instance view.
 */
using System;
using System.Collections.Generic;
using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
    [DbSchemaVersion("1.4.4.0")]        // Prevent on non-supported OS

    public class ScMiniFilterInformation : Collector
    {
        public override string ProgressOperation { get { return "ScMiniFilterInformationDescription_LT"; } }

        /// <summary>
        /// OS types on which Run declines to collect; any OS type not listed here goes ahead.
        /// </summary>
        private readonly List<SdOs.OsType> _UnsupportedOs = 
            new List<SdOs.OsType>() { SdOs.OsType.Win2008, SdOs.OsType.Win2008R2 };

        /////////////////////////////////////////////////////////////////////////////////
        //
        public override SdCmdTbl.Status Run()
        {
            // Prevent on non-supported OS
            if ( IsUnsupportedOs() )
            {
                return SdCmdTbl.Status.Unsupported;
            }

            Collect(Db);

            // Runs even when Collect found no filters, so both views are still written, just
            // empty.
            WriteViews(Db);

            return SdCmdTbl.Status.Success;
        }

        private Boolean IsUnsupportedOs()
        {
            // Reads the system record stored in Db for the current execution directory; its OsType
            // decides support.
            SdSystem system = DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir);

            if ( _UnsupportedOs.Contains(system.OsType) )
            {
                // A warning naming the OS type goes to the command log so the Unsupported status
                // can be traced.
                Log(new CmdLogEntry(new ObjectName(this),
                    SdCmdLogTbl.EntryType.Warn,
                    String.Format("ScMiniFilterInformation is not supported on os type: {0}", system.OsType)));
                return true;
            }

            return false;
        }



        ///////////////////////////////////////////////////////////////////////////////////
        //
        internal void Collect(Db db)
        {
            List <MiniFlt> MiniFlts = MiniFilterInformation.ListAllminiFilters();
            // A null or empty result ends collection with no rows written; Run still writes the
            // views.
            if (MiniFlts == null || MiniFlts.Count <= 0)
                return;

            // All filter rows are written before any instance row.
            WriteMiniFilters(MiniFlts);

            foreach (MiniFlt filter in MiniFlts)
            {
                // Instances are looked up only for filters that report at least one, which saves a
                // query for each of the rest.
                if (filter.InstanceCount > 0)
                {
                   // A separate query per filter, keyed by its name; a null or empty answer writes
                   // nothing for that filter.
                   List<MiniFltInst> MfInsts = MiniFilterInformation.ListMiniFilterInstance(filter.FilterName);
                   if (MfInsts != null && MfInsts.Count > 0)
                   {
                       WriteMinifilterInstances(MfInsts);
                   }
                }
            }
 
        }

        //---------------------------------------------------------------------------
        //Convert the string to interger.
        //If not a valid string of interger, return 0.
        //---------------------------------------------------------------------------
        private int ConvertAltitude(string strAltitude)
        {
            // Convert.ToInt32 throws FormatException for text such as "abc" or "385.1" and
            // OverflowException beyond the Int32 range, and both are swallowed; so "385100" gives
            // 385100, while null, "" or "x" give 0.
            try
            {
                if (!String.IsNullOrEmpty(strAltitude))
                    return Convert.ToInt32(strAltitude);
            }
            catch {}
            return 0;
        }

        ////////////////////////////////////////////////////////////////////////////////
        //
        private void WriteMiniFilters(List<MiniFlt> MiniFlts)
        {
            foreach (MiniFlt mflt in MiniFlts)
            {
                // Each filter is written in its own try, so one failing row is reported and
                // skipped without stopping the rest.
                try
                {
                    MiniFilter rMf = new MiniFilter();
                    rMf.FilterType = MiniFilterTbl.FilterType.MiniFilter;
                    rMf.Name = mflt.FilterName;


                    //Not store the info for Legacy Filter
                    if (!mflt.LegacyFilter)
                    {
                        // Only non-legacy filters get instance count, numeric altitude and frame;
                        // a legacy filter row keeps just its name and type.
                        rMf.NumInstances = mflt.InstanceCount;
                        rMf.Altitude = ConvertAltitude(mflt.Altitude);
                        rMf.Frame = mflt.Frame;
                    }
                    else
                    {
                        // Legacy filters are stored with altitude 0, the same value
                        // ConvertAltitude gives for missing text.
                        rMf.Altitude = 0;
                    }

                    rMf.Write(Db);
                    
                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.DARWIN, "MiniFltInst is: " + mflt);
                }
            }
        }

        private void WriteMinifilterInstances(List<MiniFltInst> MiniFlts)
        {
            foreach (MiniFltInst inst in MiniFlts)
            {
                try
                {
                    MiniFilter minf = new MiniFilter();
                    // Instance rows share the table with filter rows; WriteViews filters on this
                    // type value to show them apart.
                    minf.FilterType = MiniFilterTbl.FilterType.Instance;
                    minf.Name = inst.FilterName;
                    // Goes through the same conversion as filter rows, so unparsable altitude text
                    // is stored as 0.
                    minf.Altitude = ConvertAltitude(inst.Altitude);
                    minf.Frame = inst.Frame;
                    minf.VolumeName = inst.VolumeName;
                    minf.DriveLetter = inst.DriveLetter;
                    minf.InstanceName = inst.Name;
                    minf.VlStatus = inst.Status;
                    minf.Write(Db);
                }
                catch (Exception ex)
                {
                    // One bad instance is reported, and the remaining instances are still written.
                    ex.ReportTo(ReportException.To.DARWIN, "MiniFltInst is: " + inst);
                }
            }
        }


        //---------------------------------------------------------------
        //
        private void WriteViews(Db db)
        {
            // Output grid view
            Sql sqlz = new Sql(db, MiniFilterTbl.ToString());
            // This view shows the filter rows and the next the instance rows, told apart by
            // FilterType.
            sqlz.Where.And(MiniFilterTbl.FilterTypeI, SqlWhere.Operator.Equal, (int)MiniFilterTbl.FilterType.MiniFilter);
            sqlz.AddFields(
                MiniFilterTbl.Name_LTH,
                MiniFilterTbl.NumInstances_LTH,
                MiniFilterTbl.Altitude_LTH,
                MiniFilterTbl.Frame_LTH
                );
            sqlz.AddOrderBy(MiniFilterTbl.Name_LTH, Sql.OrderBy.Ascending);
            new ScGridView(sqlz, Source, @"Os_LT\Info_LT\MiniFilters_LT\Filters_LT").Write(db);

            sqlz = new Sql(db, MiniFilterTbl.ToString());
            // The second query over the same table keeps only instance rows and adds volume, drive
            // letter, instance name and status columns.
            sqlz.Where.And(MiniFilterTbl.FilterTypeI, SqlWhere.Operator.Equal, (int)MiniFilterTbl.FilterType.Instance);
            sqlz.AddFields(
                MiniFilterTbl.Name_LTH,
                MiniFilterTbl.VolumeName_LTH,
                MiniFilterTbl.DriveLetter_LTH,
                MiniFilterTbl.Altitude_LTH,
                MiniFilterTbl.InstanceName_LTH,
                MiniFilterTbl.VlStatus_LTH
                );
            // Sorting by filter name groups each filter's instances together.
            sqlz.AddOrderBy(MiniFilterTbl.Name_LTH, Sql.OrderBy.Ascending);
            new ScGridView(sqlz, Source, @"Os_LT\Info_LT\MiniFilters_LT\Instances_LT").Write(db);
        }

    }
    // End of ScMiniFilterInformation class
}
