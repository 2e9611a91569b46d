using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security.Principal;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;

namespace Alvovio.Diag.Reports
{
	namespace RptHelper
	{
		// Detection and installation
		public class RptHelper_MSI
		{
            /// <summary>
            /// Stays null until the constructor runs; every lookup below passes it unchanged to
            /// MsiProductInfo.
            /// </summary>
            Db rptDB = null;
                
            /// <summary>
            /// The database is held, not copied, so lookups see whatever the caller has written
            /// into it.
            /// </summary>
            public RptHelper_MSI(Db SymHelpDB)
            {
                rptDB = SymHelpDB;
            }

            /// <summary>
            /// Check simply check to see if a product with 
            /// a given "DisplayName" exist in the MSI database.
            /// This method will return true if SQLWhre finds any
            /// products such as Client or Server.
            /// </summary>
            public bool isMSIProductInstalled(String ProductName)
            {
                // ProductName goes to a Like comparison, so any pattern characters it holds widen
                // the match.
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return isMSIProductInstalled(SQLWhereClause_ProductName);
            }
            /// <summary>
            /// Check simply check to see if a product with 
            /// a given "SQLWhere" exist in the MSI database.
            /// This method will return true if SQLWhre finds any
            /// products such as Client or Server.
            /// </summary>
            public bool isMSIProductInstalled(SqlWhere ProductNameSQLWhere)
            {
                bool isProductInstalled = false;
                try
                {
                    // Only product lookup happens here: both flags are false, so neither patches
                    // nor features are asked for.
                    if (MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, false, false) != null)
                    {
                        isProductInstalled = true;
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the lookup is reported as "not installed" rather than thrown.
                    isProductInstalled = false;
                }
                return isProductInstalled;
            }

            /// <summary>
            /// Method simply check to see if a product with 
            /// a given "DisplayName" **AND** "Feature Name" exist 
            /// in the MSI database.
            /// </summary>
            public bool isMSIFeatureInstalled(string ProductName, string msiFeatureName)
            {
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return isMSIFeatureInstalled(SQLWhereClause_ProductName, msiFeatureName);
            }
            /// <summary>
            /// Method simply check to see if a product with 
            /// a given "SQLWhere" **AND** "Feature Name" exist 
            /// in the MSI database.
            /// </summary>
            public bool isMSIFeatureInstalled(SqlWhere ProductNameSQLWhere, string msiFeatureName)
            {
                bool isFeatureInstalled = false;
                try
                {
                    MsiProductInfo myMsiProductInfo = null;
                    // The last flag is true here, which the feature checks rely on to get the
                    // features list.
                    myMsiProductInfo = MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, false, true);
                    if (myMsiProductInfo != null)
                    {
                        //check to make sure the feature was installed
                        foreach (MsiProductFeature feature in myMsiProductInfo.features)
                        {
                            // Names are compared without regard to case; a null feature name or
                            // msiFeatureName throws and ends as false.
                            if (feature.m_feature_name.ToLower() == msiFeatureName.ToLower())
                            {
                                // Only the first feature with a matching name is judged; if its
                                // state is not Local the search stops even if a later duplicate is
                                // Local.
                                if (feature.m_install_state == MsiFeatureInstallState.Local) { isFeatureInstalled = true; } else { break; }
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    isFeatureInstalled = false;
                }
                return isFeatureInstalled;
            }

            /// <summary>
            /// Method simply check to see if a product with 
            /// a given "DisplayName" **AND** "Feature Name" is "Partially" installed
            /// in the MSI database.
            /// </summary>
            public bool isMSIFeaturePartiallyInstalled(string ProductName, string msiFeatureName)
            {
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return isMSIFeaturePartiallyInstalled(SQLWhereClause_ProductName, msiFeatureName);
            }
            /// <summary>
            /// Method simply check to see if a product with 
            /// a given "SQLWhere" **AND** "Feature Name" is "Partially" installed
            /// in the MSI database.
            /// </summary>
            public bool isMSIFeaturePartiallyInstalled(SqlWhere ProductNameSQLWhere, string msiFeatureName)
            {
                bool isFeatureInstalled = false;
                try
                {
                    MsiProductInfo myMsiProductInfo = null;
                    // Features are requested the same way as in the Local check above.
                    myMsiProductInfo = MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, false, true);
                    if (myMsiProductInfo != null)
                    {
                        //check to make sure the feature was installed
                        foreach (MsiProductFeature feature in myMsiProductInfo.features)
                        {
                            if (feature.m_feature_name.ToLower() == msiFeatureName.ToLower())
                            {
                                // Only the Partial state counts; a fully local feature returns
                                // false here.
                                if (feature.m_install_state == MsiFeatureInstallState.Partial) { isFeatureInstalled = true; } else { break; }
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    isFeatureInstalled = false;
                }
                return isFeatureInstalled;
            }

            /// <summary>
            /// Method to return a list of features for a given
            /// product name
            /// </summary>
            public List<MsiProductFeature> GetProductFeatures(string ProductName)
            {
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return GetProductFeatures(SQLWhereClause_ProductName);
            }
            /// <summary>
            /// Method to return a list of features for a given
            /// product name by SQLWhere parameter
            /// </summary>
            public List<MsiProductFeature> GetProductFeatures(SqlWhere ProductNameSQLWhere)
            {
                // Starts empty so a missing product or a failed lookup returns an empty list,
                // never null.
                List<MsiProductFeature> myMsiProductFeatures = new List<MsiProductFeature>();
                try
                {
                    MsiProductInfo myMsiProductInfo = null;
                    myMsiProductInfo = MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, false, true);
                    if (myMsiProductInfo != null)
                    {
                        // The product's own list is returned, not a copy, so changes by the caller
                        // reach that object.
                        myMsiProductFeatures = myMsiProductInfo.features;
                    }
                }
                catch (Exception e) { myMsiProductFeatures.Clear(); }
                return myMsiProductFeatures;
            }

            /// <summary>
            /// Method simply check to see if a patch with 
            /// a given "DisplayName" **AND** generic patch name  exist 
            /// in the MSI database... NOTE dont pass the version side of the patch.
            /// </summary>
            public bool isMSIPatchInstalled(string ProductName, string msiPatchName)
            {
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return isMSIPatchInstalled(SQLWhereClause_ProductName, msiPatchName);
            }
            /// <summary>
            /// Method simply check to see if a patch with 
            /// a given "SQLWhere" **AND** generic patch name exist 
            /// in the MSI database.
            /// </summary>
            public bool isMSIPatchInstalled(SqlWhere ProductNameSQLWhere, string msiPatchName)
            {
                bool isPatchInstalled = false;
                try
                {
                    MsiProductInfo myMsiProductInfo = null;
                    // Here the patch flag is true and the feature flag false, the opposite of the
                    // feature lookups.
                    myMsiProductInfo = MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, true, false);
                    if (myMsiProductInfo != null)
                    {
                        //check to make sure the patch was installed
                        foreach (MsiProductPatch patch in myMsiProductInfo.patches)
                        {
                            // The whole display name must match, ignoring case; per the summary
                            // note, leave out the version part of the name.
                            if (patch.m_display_name.ToLower() == msiPatchName.ToLower())
                            {
                                isPatchInstalled = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    isPatchInstalled = false;
                }
                return isPatchInstalled;
            }

            /// <summary>
            /// Method to return a list of patches for a given
            /// product name
            /// </summary>
            public List<MsiProductPatch> GetProductPatches(string ProductName)
            {
                SqlWhere SQLWhereClause_ProductName = new SqlWhere();
                SQLWhereClause_ProductName.And(MsiProductTbl.ProductName_LTH, SqlWhere.Operator.Like, ProductName);

                return GetProductPatches(SQLWhereClause_ProductName);
            }
            /// <summary>
            /// Method to return a list of patches for a given
            /// product name by SQLWhere parameter
            /// </summary>
            public List<MsiProductPatch> GetProductPatches(SqlWhere ProductNameSQLWhere)
            {
                List<MsiProductPatch> myMsiProductPatches = new List<MsiProductPatch>();
                try
                {
                    MsiProductInfo myMsiProductInfo = null;
                    // Patches are requested the same way as in isMSIPatchInstalled.
                    myMsiProductInfo = MsiProductInfo.LookupProduct(rptDB, ProductNameSQLWhere, true, false);
                    if (myMsiProductInfo != null)
                    {
                        myMsiProductPatches = myMsiProductInfo.patches;
                    }
                }
                catch (Exception e) { myMsiProductPatches.Clear(); }
                return myMsiProductPatches;
            }

            /// <summary>
            /// Returns every product in the database; a failure gives an empty list.
            /// </summary>
            public List<MsiProductInfo> GetAllMSIProducts()
            {
                List<MsiProductInfo> myMSIProducts = new List<MsiProductInfo>();
                try
                {
                    // The result of the lookup replaces the starting list.
                    myMSIProducts = MsiProductInfo.LookupAllProducts(rptDB);
                }
                catch (Exception e)
                {
                    myMSIProducts.Clear();
                }
                return myMSIProducts;
            }


            /// <summary>
            /// Returns every product GUID; a failure gives an empty list instead of an exception.
            /// </summary>
            public List<MsiGuid> GetAllMSIGuids()
            {
                List<MsiGuid> myMSIGuids = new List<MsiGuid>();
                try
                {
                    myMSIGuids = MsiProductInfo.LookupAllProductGuids(rptDB);
                }
                catch (Exception e)
                {
                    myMSIGuids.Clear();
                }
                return myMSIGuids;
            }
        }
	}
}
