/*
 * Walks the IIS metabase through ADSI and stores every property of every directory entry under a
 * chosen site, or under the W3SVC node, in the database. EnumerateWebsite picks sites whose
 * ServerComment contains the given text and passes each site's ADSI path to CollectWebsiteData.
 * CollectWebsiteData creates an IISDir row for the path with the root prefix removed, writes that
 * entry's properties as IISProperty rows tied to the row id, then recurses into every child entry.
 * EnumerateAllWebsites starts the same recursion at W3SVC itself, so the service node and all of
 * its sites are covered.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
public class IIS6Collector : IIISCollector
    {
        /// <summary>
        /// RemoveRoot strips exactly this many characters from the front of a path, so ADSI paths
        /// passed in must start with this text.
        /// </summary>
        internal const string IISRoot = @"IIS://localhost/";

        public IIS6Collector(Framework.Db db):base(db)
        {
        }
        
        public override void EnumerateWebsite(string WebSiteName)
        {
            using (DirectoryEntry w3svcDE = new DirectoryEntry("IIS://localhost/W3SVC"))
            {
                foreach (DirectoryEntry siteDE in w3svcDE.Children)
                {
                    PropertyValueCollection value = siteDE.Properties[@"ServerComment"];
                    if (value != null && value.Count > 0)
                    {
                        foreach (Object obj in value)
                        {
                            string comment = Convert.ToString(obj);
                            if (!string.IsNullOrEmpty(comment))
                            {
                                // The match is a case-sensitive substring test, so "Shop" matches
                                // "Main Shop" but not "main shop"; a site is collected once for
                                // each ServerComment value that matches.
                                if (comment.Contains(WebSiteName))
                                {
                                    CollectWebsiteData(siteDE.Path);                                    
                                }
                            }
                        }
                    }
                }
            }

        }


        public override void EnumerateAllWebsites()
        {           
            CollectWebsiteData(Path.Combine(IISRoot, @"W3SVC"));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        int GetDirectoryEntryProperties(string adsiPath, IISDir iisDir)
        {
            // The result is 0 when every property was written and 1 when an exception stopped the
            // loop; rows written before the failure remain.
            int rv = 0;

            DirectoryEntry newEntry = new DirectoryEntry(adsiPath);
            Alvovio.Diag.Tables.IISPropertyTbl.ValueType valueType =Alvovio.Diag.Tables.IISPropertyTbl.ValueType.String;
            try
            {
                foreach (string strPropName in newEntry.Properties.PropertyNames)
                {
                    // Reset for each property, so a property with no values is stored with type
                    // String and an empty value.
                    valueType = Alvovio.Diag.Tables.IISPropertyTbl.ValueType.String;
                    StringBuilder revListValue = new StringBuilder();
                    foreach (Object propValue in newEntry.Properties[strPropName])
                    {
                        // For a multi-valued property the type of the last value is the one
                        // stored.
                        valueType = Alvovio.Diag.Tables.IISPropertyTbl.GetValueType(propValue);
                        // Values are joined with a trailing separator: two values "a" and "b" give
                        // "a; b; ".
                        revListValue.Append(Convert.ToString(propValue) + "; ");
                    }
                    IISProperty content = new IISProperty(iisDir.RowId, strPropName,
                                                           valueType,
                                                           revListValue.ToString());
                    content.Write(Database);

                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                rv = 1;
            }
            finally
            {
                newEntry.Close();
            }

            return rv;
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        void CollectWebsiteData(string adsiPath)
        {
            // The IISDir row is created first so that each property row can reference
            // iisDir.RowId.
            IISDir iisDir = IISDir.GetIISDir(this, Database, RemoveRoot(adsiPath) );

            DirectoryEntry dirEntry = new DirectoryEntry(adsiPath);
            try
            {
                // Its result is ignored, so child entries are still walked after a property
                // failure; an exception while listing children stops the walk of the remaining
                // children of this entry only.
                GetDirectoryEntryProperties(adsiPath,iisDir);
                foreach (DirectoryEntry childEntry in dirEntry.Children)
                {
                    CollectWebsiteData(childEntry.Path);
                }                                
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                dirEntry.Close();
            }
        }

        internal static string RemoveRoot(string adsiPath)
        {
            if (adsiPath.Length < IISRoot.Length)
            {
                return "IIS"; // keep value != null
            }
            else
            {
                return adsiPath.Remove(0, IISRoot.Length);
            }
        }
    }
}
