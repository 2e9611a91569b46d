/*
 * Finds each network adapter's driver files through WMI and writes them, joined by '|', into the
 * FileDriver column of NicTbl rows whose IPv4 or IPv6 index equals the adapter's interface index.
 * Adapters are matched to signed-driver file associations by PnP device id. The first associated
 * .inf file is read, and each file named in its SourceDisksFiles section becomes a path under the
 * system directory. Only existing rows are updated, so NicTbl rows carrying those indexes must
 * already be written, e.g. by ScNics. Errors other than cancellation are swallowed; a cancellation
 * propagates out of Run before TransactionEnd.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Management;
using System.Collections.Generic;
using System.IO;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
	public class ScNicsDriver : Framework.Collector
	{
		#region ScriptCmd
		public override Tables.SdCmdTbl.Status Run()
		{
			Sql.TransactionBegin( this.Db );
			// driver file: NIC driver
			WriteNicInfo();

			Sql.TransactionEnd( this.Db );

			return Tables.SdCmdTbl.Status.Executed;
		}

		public override string ProgressOperation
		{
			get
			{
				return "ScNicsDriverProgress_LT";
			}
		}
		#endregion

		private void WriteNicInfo()
		{
			try
			{
				int id = 0;
				List<DeviceDetails> Devicelist = GetNicFileDriver();
				foreach ( DeviceDetails dd in Devicelist )
				{
					// A missing or non-numeric index makes TryParse set id to 0, so the update
					// then targets rows whose index is 0.
					int.TryParse( dd.InterfaceIndex, out id );
					string driverfiles = ConvertToPipeString( dd.DriverFiles );
					using ( Sql<NicTbl> sql = new Sql<NicTbl>( this.Db ) )
					{
						sql.AddField( NicTbl.FileDriver_LTH, driverfiles );
						//Update only when the Index is same
						sql.Where.And( NicTbl.IndexIp4_LTH, SqlWhere.Operator.Equal, id );
						sql.Where.Or( NicTbl.IndexIp6_LTH, SqlWhere.Operator.Equal, id );
						sql.Update();
					}
				}
			}
			catch ( OperationCanceledException )
			{
				throw;
			}
			catch
			{

			}
		}

		private List<DeviceDetails> GetNicFileDriver()
		{
			// Progress starts indeterminate and switches to discrete when the first association
			// row arrives; each association, matched device and inf entry then increments it.
			ResetProgress( Help.ProgressModeType.IndeterminateProgress, this.ProgressOperation, null, 1 );
			List<Device> devicelist = new List<Device>();
			List<DeviceDetails> Details = new List<DeviceDetails>();
			List<DeviceDetails> DetailedList = new List<DeviceDetails>();
			try
			{
				//NIC names, index & pnpDeviceId
				using ( ManagementObjectSearcher NICs = new ManagementObjectSearcher( new SelectQuery( "Win32_NetworkAdapter" ) ) )
				{
					foreach ( ManagementObject result in NICs.Get() )
					{
						Device dd = new Device();
						dd.Name = ( result["Name"] != null ) ? result["Name"].ToString() : string.Empty;
						dd.PnpDeviceId = ( result["PNPDeviceID"] != null ) ? result["PNPDeviceID"].ToString() : string.Empty;
						dd.InterfaceIndex = ( result["InterfaceIndex"] != null ) ? result["InterfaceIndex"].ToString() : string.Empty;
						devicelist.Add( dd );
					}
				}

				// Mapping PnPSignedDriver ----> Win32_DataFile result
				using ( ManagementObjectSearcher searcher = new ManagementObjectSearcher( new SelectQuery( "Win32_PnPSignedDriverCIMDataFile" ) ) )
				{
					
					bool incrementscalingtaken = true;
					foreach ( ManagementObject result in searcher.Get() )
					{
						if (incrementscalingtaken )
						{
							incrementscalingtaken = false;
							ResetProgress(Help.ProgressModeType.DiscreteProgress, this.ProgressOperation, 50,1);
						}
						IncrementProgress();

						// Antecedent is a WMI object path; stripping the machine-qualified class
						// prefix, the quotes and the doubled backslashes leaves a bare device id
						// comparable with PNPDeviceID, e.g. DeviceID="PCI\\X" becomes PCI\X.
						string sub = "\\\\" + System.Environment.MachineName + "\\ROOT\\cimv2:Win32_PnPSignedDriver.DeviceID=";
						string PnPSignedDriver = ( result["Antecedent"] != null ) ? result["Antecedent"].ToString() : string.Empty;
						PnPSignedDriver = PnPSignedDriver.Replace( sub, string.Empty );
						PnPSignedDriver = PnPSignedDriver.Replace( "\"", string.Empty );
						PnPSignedDriver = PnPSignedDriver.Replace( "\\\\", "\\" );
						DeviceDetails details = new DeviceDetails();
						details.PnPSignedDriver = PnPSignedDriver;
						details.CIMDataFile = ( result["Dependent"] != null ) ? result["Dependent"].ToString() : string.Empty;
						Details.Add( details );
					}
					// Mapping result ----> Device Name
					foreach ( Device pdx in devicelist )
					{
						// The comparison ignores case, and Find returns the first driver file
						// mapped to a device that ends in .inf, which is taken as the device's inf file.
						DeviceDetails dd = Details.Find( d => d.PnPSignedDriver.ToUpper() == pdx.PnpDeviceId.ToUpper() && d.CIMDataFile.Replace( "\"", string.Empty ).EndsWith( ".inf", StringComparison.OrdinalIgnoreCase ) );
						if ( dd != null )
						{
							IncrementProgress();
							// The CIM_DataFile prefix and quotes are removed to leave the inf
							// path. Only devices with a match enter DetailedList, and the device's
							// name and interface index are copied onto the matched association
							// object.
							string sub = "\\\\" + System.Environment.MachineName + "\\ROOT\\cimv2:CIM_DataFile.Name=";
							dd.ValidInfPath = dd.CIMDataFile.Replace( sub, string.Empty ).Replace( "\"", string.Empty );
							dd.Name = pdx.Name;
							dd.InterfaceIndex = pdx.InterfaceIndex;
							DetailedList.Add( dd );
						}
					}
					// Mapping result ----> .inf File 
					foreach ( DeviceDetails dd in DetailedList )
					{
						List<string> driverfilelist = new List<string>();
						foreach ( string driverfile in IniReader.GetAllKeysInIniFileSection( "SourceDisksFiles", dd.ValidInfPath ) )
						{
							IncrementProgress();
							// Each entry is cut at its first '=' and the trimmed text before it is
							// the file name. Files ending in .sys are placed under the Drivers
							// folder of the system directory, and every other file directly in the
							// system directory.
							string driverfile1 = driverfile.Substring( 0, driverfile.IndexOf( '=' ) ).Trim();
							if ( string.Equals( Path.GetExtension( driverfile1 ), ".sys", StringComparison.OrdinalIgnoreCase ) )
							{
								driverfile1 = System.Environment.SystemDirectory + "\\Drivers\\" + driverfile1;
								driverfilelist.Add( driverfile1 );
							}
							else
							{
								driverfile1 = System.Environment.SystemDirectory + "\\" + driverfile1;
								driverfilelist.Add( driverfile1 );
							}
						}
						dd.DriverFiles = driverfilelist;
					}
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch ( Exception )
			{
			}
			// Any exception other than cancellation ends all phases early, and the list built so
			// far is returned.
			return DetailedList;
		}

		/// <summary>
		/// Joins paths with '|' and trims the trailing separator, e.g. [a, b] gives a|b and an
		/// empty list gives an empty string.
		/// </summary>
		private string ConvertToPipeString( List<string> driverfiles )
		{
			string path = string.Empty;
			foreach ( string filelist in driverfiles )
			{
				path = path + filelist + "|";
			}
			return path.TrimEnd( '|' );
		}
	}

	/// <summary>
	/// Holds one signed-driver-to-file association, later filled with the matched adapter's name,
	/// interface index, inf path and driver file list.
	/// </summary>
	public class DeviceDetails
	{
		public string Name { get; set; }
		public string PnPSignedDriver { get; set; }
		public string CIMDataFile { get; set; }
		public string ValidInfPath { get; set; }
		public List<string> DriverFiles { get; set; }
		public string InterfaceIndex { get; set; }
	}

	/// <summary>
	/// Holds the name, PnP device id and interface index of one Win32_NetworkAdapter as strings,
	/// each empty when WMI returned null.
	/// </summary>
	public class Device
	{
		public string Name { get; set; }
		public string PnpDeviceId { get; set; }
		public string InterfaceIndex { get; set; }
	}
}
