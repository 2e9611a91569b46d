/*
 * Looks up a product's version and then the SfdcVersion recorded for that version, and stores the
 * result as a database variable named after the product. Run calls GetProductVersion, which
 * queries SdProdTbl by ProductShortName. It then passes that version to AddSfdcToDb, which queries
 * SdProdVersionTbl by short name and version and writes the value with DbVar.Set. ProductShortName
 * must be set before Run.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;


namespace Alvovio.Diag.Products
{
    public class GetAlphaNumericVersion : DataFormatter
    {
        public override string ProgressOperation { get { return "GetAlphaNumericVersionDescription_LT"; } }
        public string ProductShortName { get; set; }

        protected override bool AddNameToSource { get { return true; } }

        /// <summary>
        /// Returns the status chosen by AddSfdcToDb; any exception not handled there is reported to
        /// Db under ProductShortName and becomes UnknownError.
        /// </summary>
        public override SdCmdTbl.Status Run()
        {
            SdCmdTbl.Status status = SdCmdTbl.Status.ProcessCommandError;
            string productVersion = "Unknown";
            try
            {
                productVersion = GetProductVersion();
                return AddSfdcToDb(out status, productVersion);

            }
            catch (Exception e)
            {
                e.ReportTo(ReportException.To.Db, Db, ProductShortName);
                return SdCmdTbl.Status.UnknownError;
            }
        }

        /// <summary>
        /// Returns the Version_LTH column of the row matching ProductShortName. A DbException
        /// yields the text Unknown, which is non-empty, so AddSfdcToDb still runs its lookup with
        /// Unknown as the version.
        /// </summary>
        private string GetProductVersion()
        {

            var productVersion = string.Empty;

            using (var query = new Sql(Db, SdProdTbl.ToString()))
            {
                query.AddField(SdProdTbl.Version_LTH);
                query.Where = new SqlWhere().And(SdProdTbl.ShortName, SqlWhere.Operator.Equal, ProductShortName);

                try
                {
                    productVersion = query.ExecuteScalar<string>();
                }
                catch (DbException e)
                {
                    productVersion = "Unknown";
                }
            }

            return productVersion;
        }

        /// <summary>
        /// The out status and the return value carry the same status. A null or empty version skips
        /// the query, reports OK and stores an empty value; a DbException on the lookup stores
        /// Unknown and reports OK_Error. Every branch writes the variable, e.g. short name ABC
        /// writes ABC.AlphaNumericVersion.
        /// </summary>
        private SdCmdTbl.Status AddSfdcToDb(out SdCmdTbl.Status status, string productVersion)
        {
            var sfdclookup = string.Empty;
            if (!string.IsNullOrEmpty(productVersion))
            {
                using (var query = new Sql(Db, SdProdVersionTbl.ToString()))
                {
                    query.AddField(SdProdVersionTbl.SfdcVersion);
                    query.Where = new SqlWhere().And(SdProdVersionTbl.ShortName, SqlWhere.Operator.Equal, ProductShortName)
                                                .And(SdProdVersionTbl.Version, SqlWhere.Operator.Equal, productVersion);

                    try
                    {
                        sfdclookup = query.ExecuteScalar<string>();
                        status = SdCmdTbl.Status.OK;
                    }
                    catch (DbException e)
                    {
                        sfdclookup = "Unknown";
                        status = SdCmdTbl.Status.OK_Error;
                    }
                }
            }
            else
            {
                status = SdCmdTbl.Status.OK;
            }

            DbVar.Set(Db, ProductShortName + ".AlphaNumericVersion", sfdclookup);

            return status;
        }
    }
}
