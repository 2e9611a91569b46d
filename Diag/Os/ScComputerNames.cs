using System;
using System.Runtime.InteropServices;
using System.Text;
using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;


namespace Alvovio.Diag.Os
{
    [DbSchemaVersion("1.3.3.2")] // can not get Computer Names on non-win2k8 and Win2k8R2 

    // From http://msdn.microsoft.com/library/default.asp?url=/library/en-us/sysinfo/base/getcomputernameex.asp
    //COMPUTER_NAME_FORMAT enumeration
    //The following table lists the possible values for COMPUTER_NAME_FORMAT enumeration.
    //
    //ComputerNameDnsDomain               2  The DNS name of the domain to which the computer is joined. 
    //ComputerNameDnsFullyQualified       3  The fully qualified DNS name that uniquely identifies the computer. 
    //ComputerNameDnsHostname             1  The DNS host name of the computer. 
    //ComputerNameMax  	                  8  Indicates all possible names.
    //ComputerNameNetBIOS  	              0  The NetBIOS name of the computer. 
    //ComputerNamePhysicalDnsDomain       6  The DNS name of the domain to which the computer is joined. 
    //ComputerNamePhysicalDnsFullyQualified 7  The fully qualified DNS name that uniquely identifies the computer. 
    //ComputerNamePhysicalDnsHostname     5  The DNS host name of the computer. 
    //ComputerNamePhysicalNetBIOS         4  The NetBIOS name of the computer. 

    public class ScComputerNames : Collector
    {
        public override string ProgressOperation { get { return "ScComputerNamesDescription_LT"; } }

        /// <summary>
        /// 260 characters is the starting buffer; GetComputerNameEx fails instead of truncating
        /// when a name does not fit.
        /// </summary>
        private const int MAX_PATH = 260;

        private enum ComputerNameFormats
        {
            ComputerNameNetBIOS = 0,
            ComputerNameDnsHostname = 1,
            ComputerNameDnsDomain = 2,
            ComputerNameDnsFullyQualified = 3,
            ComputerNamePhysicalNetBIOS = 4,
            ComputerNamePhysicalDnsHostname = 5,
            ComputerNamePhysicalDnsDomain = 6,
            ComputerNamePhysicalDnsFullyQualified = 7
        };

        // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/sysinfo/base/getcomputernameex.asp
        [DllImport("Kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
        private static extern Boolean GetComputerNameEx([System.Runtime.InteropServices.In] Int32 NameFormat,
                        System.Text.StringBuilder lpNameBuffer, ref Int32 lpnSize);


        /////////////////////////////////////////////////////////////////////////////////
        //
        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            // Insert computer names
            AddComputerNames();

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Success;
        }


        //////////////////////////////////////////////////////////////////////////////////
        //
        private void AddComputerNames()
        {
            OsVar rcComputerName = new OsVar();
            rcComputerName.SystemView = SystemView.b64Bit;
            rcComputerName.VarType = OsVarTbl.VarType.ComputerName;

            // Formats are written in enum order, 0 to 7, each one reusing the same OsVar record
            // with a new Name and Value.
            foreach (ComputerNameFormats format in Enum.GetValues(typeof(ComputerNameFormats)))
            {
                string buf = GetComputerName((int)format);

                // Skip static DNS names if domain is not joined
                if (String.IsNullOrEmpty(buf))
                {
                    continue;
                }

                // The row name is the translated enum member name, so renaming a member changes
                // the text stored for it.
                rcComputerName.Name = Enum.GetName(typeof(ComputerNameFormats), format).Translate();
                rcComputerName.Value = buf;
                rcComputerName.Write(Db);
            }

            // Output grid view
            Sql sqz = new Sql(Db, OsVarTbl.ToString());
            sqz.AddFields(
                OsVarTbl.Name_LTH,
                OsVarTbl.Value_LTH
            );
            sqz.AddOrderBy(OsVarTbl.Name_LTH, Sql.OrderBy.Ascending);
            // Restricts the grid to ComputerName rows, because OsVarTbl can hold variables of
            // other types too.
            sqz.Where.And(OsVarTbl.Type_LTHD, SqlWhere.Operator.Equal, "ComputerName_LT");
            new ScGridView(sqz, Source, @"Os_LT\User_LT\ComputerNames_LT").Write(Db);
        }


        ////////////////////////////////////////////////////////////////////////////////////
        //
        private static string GetComputerName(int Format)
        {
            StringBuilder sb = new StringBuilder(MAX_PATH);
            int size = sb.Capacity;
            // On input, size is the buffer capacity in characters; a false result, including a
            // buffer that is too small, gives String.Empty.
            if (!GetComputerNameEx(Format, sb, ref size)) return String.Empty;

            return sb.ToString();
        }
    }
}
