/*
 * Reports the firewall, antivirus and antispyware products registered with Windows Security Center
 * by querying WMI on the local machine. Each Get method runs one query through GetWMIQueryResult,
 * which picks the SecurityCenter namespace on major version 5 or 64-bit Vista and SecurityCenter2
 * otherwise, then maps each returned object to a row of display strings. The OS checks decide
 * which properties are read: timestamps only from version 6.2 on, the boolean productEnabled and
 * productUptoDate properties on 64-bit Vista, and the packed productState number elsewhere.
 * Failures inside the loops are logged, and the lists gathered so far are returned.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools.LicenseAndActivationRepair;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.QuavoTiaTools
{
    internal class InstalledSecurityProductsInfo
    {
        public List<FirewallProduct> GetInstalledFirewall()
        {
            var firewallProducts = new List<FirewallProduct>();
            var iQuery = "SELECT * FROM FirewallProduct";
            
            using (var collection = GetWMIQueryResult(iQuery))
            {
                // A null collection means the query failed and was already logged; either that or
                // no results gives an empty list.
                if (collection == null || collection.Count == 0)
                    return firewallProducts;
                try
                {                    
                    foreach (var productObj in collection)
                    {
                        var firewallProduct  = new FirewallProduct();                        
                        // An exception here or below, such as a missing property, leaves the loop
                        // through the catch, so the list keeps only the products mapped before it.
                        firewallProduct.ProductName = productObj["displayName"].ToString();
                        
                        // On major version 5 only the first returned product is recorded, with
                        // both fields set to the not-available marker, because the loop breaks
                        // right after adding it.
                        if(IsXP())
                        {
                            firewallProduct.LastModified = "LA_NA_LT";
                            firewallProduct.IsEnabled = "LA_NA_LT";
                            firewallProducts.Add(firewallProduct);
                            break;                            
                        }                  
                        // Version 6.2 and later get the WMI timestamp reformatted by DateFormat;
                        // 6.0 and 6.1 get the not-available marker.
                        if(IsWindows8OrGreater())
                        {
                            firewallProduct.LastModified = DateFormat(productObj["timestamp"].ToString());
                        }                        
                        else
                        {
                            firewallProduct.LastModified = "LA_NA_LT";
                        }
                        // 64-bit Vista gets no enabled state; other versions decode it from
                        // productState through IsEnabled.
                        firewallProduct.IsEnabled = IsVistax64()? "LA_NA_LT" : IsEnabled(productObj["productState"].ToString());
                        firewallProducts.Add(firewallProduct);
                    }            
                }
                catch (Exception ex)
                {
                    LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                }    
            }
            return firewallProducts;
        }    
         
        public List<AntiVirusProduct> GetInstalledAV()
        {
            var antiVirusProducts = new List<AntiVirusProduct>();            
            var iQuery = "SELECT * FROM AntiVirusProduct";
            using (var collection = GetWMIQueryResult(iQuery))
            {
                if (collection == null || collection.Count == 0)
                    return antiVirusProducts;
                try
                {    
                    foreach (var productObj in collection)
                    {
                        var antiVirusProduct  = new AntiVirusProduct();  
                                            
                        antiVirusProduct.ProductName = productObj["displayName"].ToString();
                        if(IsXP())
                        {
                            // On major version 5 the update state comes from the boolean
                            // productUptoDate property, compared as the text "True", and only the
                            // first product is recorded.
                            antiVirusProduct.IsUpdated = (productObj["productUptoDate"].ToString() == "True")? "LA_Yes_LT" : "LA_No_LT";
                            antiVirusProduct.IsEnabled = "LA_NA_LT";
                            antiVirusProduct.LastModified = "LA_NA_LT";
                            antiVirusProducts.Add(antiVirusProduct);
                            break;                            
                        }
                        if(IsWindows8OrGreater())
                        {
                            antiVirusProduct.LastModified = DateFormat(productObj["timestamp"].ToString());
                        }                        
                        else
                        {
                            antiVirusProduct.LastModified = "LA_NA_LT";
                        }                        
                        antiVirusProduct.IsEnabled = IsVistax64()? "LA_NA_LT" : IsEnabled(productObj["productState"].ToString());
                        // 64-bit Vista reads the boolean productUptoDate property, while other
                        // versions take the lowest byte of productState through IsUptoDate.
                        antiVirusProduct.IsUpdated = IsVistax64()? ((productObj["productUptoDate"].ToString() == "True")? "LA_Yes_LT" : "LA_No_LT") : IsUptoDate(productObj["productState"].ToString());
                        antiVirusProducts.Add(antiVirusProduct);
                    }
                }
                catch (Exception ex)
                {
                    LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                }
            }
            return antiVirusProducts;
        }        
        public List<AntiSpywareProduct> GetInstalledAntiSpyware()
        {
            var antiSpywareProducts = new List<AntiSpywareProduct>();    
            // Major version 5 returns an empty list without querying.
            if(IsXP())
                return antiSpywareProducts;
            var iQuery = "SELECT * FROM AntiSpywareProduct";            
            using (var collection = GetWMIQueryResult(iQuery))
            {
                if (collection == null || collection.Count == 0)
                    return antiSpywareProducts;
                try
                {                   
                    foreach (var productObj in collection)
                    {
                        var antiSpywareProduct = new AntiSpywareProduct();                       
                        antiSpywareProduct.ProductName = productObj["displayName"].ToString();     
                        if(IsWindows8OrGreater())
                        {
                            antiSpywareProduct.LastModified = DateFormat(productObj["timestamp"].ToString());
                        }                        
                        else
                        {
                            antiSpywareProduct.LastModified = "LA_NA_LT";
                        }                        
                        // Unlike the other two methods, 64-bit Vista here reads the enabled state
                        // from the boolean productEnabled property.
                        antiSpywareProduct.IsEnabled = IsVistax64()? ((productObj["productEnabled"].ToString() == "True")? "LA_Yes_LT" : "LA_No_LT") : IsEnabled(productObj["productState"].ToString());
                        antiSpywareProduct.IsUpdated = IsVistax64()? ((productObj["productUptoDate"].ToString() == "True")? "LA_Yes_LT" : "LA_No_LT") : IsUptoDate(productObj["productState"].ToString());
                        antiSpywareProducts.Add(antiSpywareProduct);
                    }
                }
                catch (Exception ex)
                {
                    LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                }            
            }
            return antiSpywareProducts;
        }
        /// <summary>
        /// Connects to root\SecurityCenter or root\SecurityCenter2 on localhost and runs the query;
        /// any connection or query error is logged and yields null, which each caller checks before
        /// iterating.
        /// </summary>
        private ManagementObjectCollection GetWMIQueryResult(string query)
        {
            try
            {                
                string securityProduct = (IsXP() || IsVistax64())? "SecurityCenter" : "SecurityCenter2";            
                const string serverName = "localhost";
                var scope = new ManagementScope(string.Format("\\\\{0}\\root\\{1}", serverName, securityProduct));
                scope.Connect();
                var objectQuery = new ObjectQuery(query);    
                using(var objSearcher = new ManagementObjectSearcher(scope, objectQuery))
                {        
                    return objSearcher.Get();
                }        
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }            
            return null;
        }        
        /// <summary>
        /// Parses productState as decimal text, formats it as 16 hex digits and reads the two
        /// digits at offset 12, the byte just above the lowest; "10" or "11" means enabled. For
        /// example 4352 is 0x1100, giving "0000000000001100", so the digits are "11" and the result
        /// is LA_Yes_LT. Text that is not an integer throws FormatException, which the calling
        /// method's catch logs.
        /// </summary>
        private string IsEnabled(string ProductState)
        {            
            var isEnabled = "LA_No_LT";
            if (string.IsNullOrEmpty(ProductState))
                 isEnabled = "LA_NA_LT";
            var productStateData = Convert.ToInt32(ProductState).ToString("x16").Substring(12,2);                                 
            if(productStateData == "10" || productStateData == "11")
            {
                 isEnabled = "LA_Yes_LT";
            }               
            return isEnabled; 
        }
        
        /// <summary>
        /// Reads the lowest byte, the last two of the 16 hex digits, and only "00" counts as up to
        /// date. With 4352 ("...1100") the tail is "00", giving LA_Yes_LT, while 4368 (0x1110) ends
        /// in "10" and gives LA_No_LT.
        /// </summary>
        private string IsUptoDate(string ProductState)
        {
            var isUptoDate = "LA_No_LT";
            if (string.IsNullOrEmpty(ProductState))
                 isUptoDate = "LA_NA_LT";          
            var productStateData = Convert.ToInt32(ProductState).ToString("x16").Substring(14); 
            if(productStateData == "00")
            {
                 isUptoDate =  "LA_Yes_LT";
            }                
            return isUptoDate;
        }
        /// <summary>
        /// Parses the timestamp by the current culture's rules and returns it in that culture's
        /// default date and time format; an unparseable value throws into the caller's catch.
        /// </summary>
        private string DateFormat(string date)
        {
            return DateTime.Parse(date).ToString();
        }
        private bool IsXP()
        {
            // Only the major version is checked, so any 5.x version counts.
            return Environment.OSVersion.Version.Major == 5;
        }
        private bool IsVistax64()
        {
            // True only for version 6.0 when the application reports an x64 architecture.
            return ((Environment.OSVersion.Version.Major== 6 && Environment.OSVersion.Version.Minor==0) 
                    && App.Current.Architecture == Framework.SdOs.OsArchitecture.X64);            
        }
        private bool IsWindows8OrGreater()
        {            
            // Version 6.2 and 6.3 give true, 6.0 and 6.1 give false, and any major version of 10
            // or above gives true.
            return ((Environment.OSVersion.Version.Major >= 10) ||
                   (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Minor > 1));
        }       
    }
}
