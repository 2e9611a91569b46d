/*
 * Reads operating system details from the WMI Win32_OperatingSystem class once, in the
 * constructor, and exposes them as read-only strings. CollectData walks every property of each
 * returned instance and copies the caption, computer name, architecture, version and service pack
 * major version into the matching properties. Any exception is logged, and properties not reached
 * stay null.
 */
using System;
using System.Management;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Wraps a WMI query for retrieval of host machine information.</summary>
            internal class SystemInfoCollector
            {
                #region Fields defination

                public string OSName { get; private set; }

                public string OSVersion { get; private set; }

                public string SPVersion { get; private set; }

                public string OSArchitecture { get; private set; }

                public string ComputerName { get; private set; }

                #endregion

                #region Constructors

                public SystemInfoCollector()
                {
                    CollectData();
                }

                #endregion

                #region private Methods

                /// <summary>Populates SystemInfoCollector properties with data </summary>
                private void CollectData()
                {
                    try
                    {
                        ManagementClass wmiClass = new ManagementClass("Win32_OperatingSystem");

                        // Every returned instance is walked, so if several were returned, later
                        // values would overwrite earlier ones.
                        foreach (ManagementObject queryObject in wmiClass.GetInstances())
                        {
                            foreach (PropertyData property in queryObject.Properties)
                            {
                                if (property.Name == "Caption")
                                {
                                    // Caption, CSName and OSArchitecture are cast directly, so a
                                    // null value just leaves the property null.
                                    this.OSName = (string)property.Value;
                                }
                                else if (property.Name == "CSName")
                                {
                                    this.ComputerName = (string)property.Value;
                                }
                                else if (property.Name == "OSArchitecture")
                                {
                                    this.OSArchitecture = (string)property.Value;
                                }
                                else if (property.Name == "Version")
                                {
                                    // Version and ServicePackMajorVersion go through ToString. The
                                    // service pack number is numeric in WMI, so 0 becomes "0". A
                                    // null value here throws, is logged by the catch, and leaves
                                    // properties not yet visited unset.
                                    this.OSVersion = property.Value.ToString();
                                }
                                else if (property.Name == "ServicePackMajorVersion")
                                {
                                    this.SPVersion = property.Value.ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }
                }

                #endregion
            }
        }
    }
}
