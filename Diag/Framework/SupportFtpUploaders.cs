/*
 * Builds and sends telemetry pings: each ping class fills its module, error and parameters in the
 * constructor and calls Send there, so creating one sends it. Upload results keep process-wide
 * counts of tries and successes. A successful upload sends a JSON ping with the scanned product
 * list, and any other result sends a parameter ping. ProductsScannedForPings queries the local
 * database for distinct products with processed scans and turns them into short product records
 * stamped with the current session id.
 */
using System;
using System.Security.Authentication;
using System.Text;
using System.Collections.Generic;

using Alvovio.Help;
using Alvovio.Help.Pings;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sfdc;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
   {
   public class PingFtpUpload : Ping
      {
      /// <summary>
      /// Static, so the counts accumulate across every PingFtpUpload in the process and are not
      /// reset here.
      /// </summary>
      private static int tries, successes;
      public PingFtpUpload(UploadStatus status, long filesize, string detail = null)
         {
         // Counted before sending so the ping includes the current attempt: a failure after two
         // successful tries reports Tries 3 and Successes 2.
         tries++;
         if (status == UploadStatus.Success)
            {
            successes++;
            JsonPing(filesize);
            }
         else
            {
            OldPing(status, filesize, detail);
            }
         }

      private void OldPing(UploadStatus status, long filesize, string detail)
         {
         this.Module = "ftpupload";
         this.Error = status.ToString();
         this.ParameterList.Add(new Parameter("FileSize", filesize.ToString()));
         this.ParameterList.Add(new Parameter("Tries", tries.ToString()));
         this.ParameterList.Add(new Parameter("Successes", successes.ToString()));
         if (detail != null)
            {
            this.ParameterList.Add(new Parameter("Detail", detail));
            }
         this.Send();
         }

      private void JsonPing(long filesize)
         {
         // Products lists installed products only, and may be null when the database query fails.
         new JsonPing<Reporting.FtpUploadOk>(new Reporting.FtpUploadOk { UploadStatus = UploadStatus.Success, Filesize = filesize, Products = ProductsScannedForPings.Create(false) }).Send();
         }
      }
   public class PingStop : Ping
      {
      public enum StatusType
         {
         Ok,
         Canceled,
         Error
         }

      public PingStop(Enum operation, string uniqueId, StatusType status, double totalSeconds)
         : this(operation.ToString(), uniqueId, status, totalSeconds, String.Empty)
         {
         }
      public PingStop(Enum operation, string uniqueId, StatusType status, double totalSeconds, string mesg)
         : this(operation.ToString(), uniqueId, status, totalSeconds, mesg)
         {
         }
      public PingStop(string operation, string uniqueId, StatusType status, double totalSeconds)
         : this(operation, uniqueId, status, totalSeconds, String.Empty)
         {
         }
      /// <summary>
      /// Reports the status both as Error and as a Status parameter. Secs has one decimal place in
      /// the current culture, so 12.345 becomes 12.3 where the separator is a period. A null or
      /// empty message adds no Message parameter.
      /// </summary>
      public PingStop(string operation, string uniqueId, StatusType status, double totalSeconds, string mesg)
         {
         this.Module = "Stop";
         this.Error = status.ToString();
         this.ParameterList.Add(new Parameter("Operation", operation));
         this.ParameterList.Add(new Parameter("Id", uniqueId));
         this.ParameterList.Add(new Parameter("Status", status.ToString()));
         this.ParameterList.Add(new Parameter("Secs", String.Format("{0:0.0}", totalSeconds)));
         if (!String.IsNullOrEmpty(mesg))
            {
            this.ParameterList.Add(new Parameter("Message", mesg));
            }
         this.Send();
         }
      }
   public static class ProductsScannedForPings
      {
      /// <summary>
      /// Returns null if opening the database or listing scans fails, but an empty or partial list
      /// if only the product lookup fails, since GetProductsScanned catches its own errors.
      /// </summary>
      public static List<Reporting.ProductShortName> Create(bool includeNotInstalled)
         {
         try
            {
            using (Db db = App.Current.Sdb.OpenDb())
               {
               String prodIds = GetProdIds(ListOfProductsScanned(db, includeNotInstalled));
               return GetProductsScanned(db, prodIds);
               }
            }
         catch
            {
            }
         return null;
         }

      /// <summary>
      /// Selects distinct product row ids from scans that are processed and not in the
      /// support-files category; unless includeNotInstalled is set, the join to the product table
      /// also limits them to installed products.
      /// </summary>
      private static System.Data.DataTable ListOfProductsScanned(Db db, bool includeNotInstalled)
         {
         using (Sql<Tables.SdProdScanTbl> sql = new Sql<Tables.SdProdScanTbl>(db))
            {
            sql.AddFieldKeyword(Tables.SdProdScanTbl.ProdRowIdFK, SqlInst.Keyword.DISTINCT);
            sql.Where.And(Tables.SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqualTo, (int)Tables.SdProdScanTbl.Category.Support_files);
            sql.Where.And(Tables.SdProdScanTbl.StatusI, SqlWhere.Operator.EqualTo, (int)Tables.SdProdScanTbl.Status.Scan_Processed);
            if (!includeNotInstalled)
               {
               sql.Where.And(Tables.SdProdTbl.StatusI, SqlWhere.Operator.EqualTo, (int)Tables.SdProdTbl.Status.Installed);
               }
            sql.Join(SqlInst.JoinType.InnerJoin, Tables.SdProdTbl.RowId, Tables.SdProdScanTbl.ProdRowIdFK);
            return sql.ExecuteRows(DbException.Throw.Yes);
            }
         }

      /// <summary>
      /// Joins the first column of every row with commas as the delimiter; an empty table gives an
      /// empty string.
      /// </summary>
      private static string GetProdIds(System.Data.DataTable dt)
         {
         System.Text.StringBuilder prods = new System.Text.StringBuilder();
         foreach (System.Data.DataRow row in dt.Rows)
            {
            prods.AppendDelimited(row.ItemArray[0].ToString(), ",");
            }
         return prods.ToString();
         }

      private static List<Reporting.ProductShortName> GetProductsScanned(Db db, string prodList)
         {
         List<Reporting.ProductShortName> prodNames = new List<Reporting.ProductShortName>();
         SqlWhere vwhere = new SqlWhere();
         // The comma list is passed as an InList value, so its entries must be the product table
         // row ids selected above.
         vwhere.And(Tables.SdProdTbl.RowId, SqlWhere.Operator.InList, prodList);
         try
            {
            List<Tables.SdProd> products = TableRow<Tables.SdProd, Tables.SdProdTbl>.LookupList(db, vwhere);
            foreach (Tables.SdProd product in products)
               {
               Reporting.ProductShortName prodName = JsonPing.Copy<Reporting.ProductShortName, Tables.SdProd>(product);
               // Every record takes the session id from the user's settings, not from the product
               // row.
               prodName.SessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId;
               prodNames.Add(prodName);
               }
            }
         catch
            {
            }
         return prodNames;
         }
      }
   public class PingStart : Ping
      {
      public PingStart(Enum operation, string uniqueId)
         : this(operation.ToString(), uniqueId)
         {
         }
      public PingStart(string operation, string uniqueId)
         {
         this.Module = "Start";
         this.ParameterList.Add(new Parameter("Operation", operation));
         this.ParameterList.Add(new Parameter("Id", uniqueId));
         this.Send();
         }
     /// <summary>
     /// Adds each extra pair after Operation and Id using the value's ToString, so a null value
     /// throws before anything is sent.
     /// </summary>
     public PingStart(string operation, string uniqueId, params KeyValuePair<string, object>[] parameters)
         {
         this.Module = "Start";
         this.ParameterList.Add(new Parameter("Operation", operation));
         this.ParameterList.Add(new Parameter("Id", uniqueId));
         foreach (KeyValuePair<string, object> param in parameters)
            {
             this.ParameterList.Add(new Parameter(param.Key, param.Value.ToString()));
            }
         this.Send();
         }
      }
   }
