/*
 * Gauge panel that shows CPU and memory gauges plus one gauge per drive read from the diagnostic
 * database. The constructor fills Items with the CPU and memory items and starts an update loop
 * that refreshes both roughly every two seconds for the life of the control. Drive gauges are
 * added only by Refresh, which rebuilds the list from the same two item objects so they keep their
 * state.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
	public partial class SystemGauges : UserControl
	{
		private MemoryGaugeItem _Memory;
		private CpuGaugeItem _Cpu;
		public SystemGauges()
		{
			InitializeComponent();
			Items = new System.Collections.ObjectModel.ObservableCollection<GaugeItem>();
			Items.Add(_Cpu = new CpuGaugeItem());
			Items.Add(_Memory = new MemoryGaugeItem());
			DoPeriodicUpdate();
		}

		public void Refresh()
		{
			//this is odd.  This control doesn't work well being hidden
			Items.Clear();
			Items.Add(_Cpu);
			Items.Add(_Memory);
			AddDrives();
		}

		private void DoPeriodicUpdate()
		{
			if (_Memory != null)
				_Memory.Update();
			if (_Cpu != null)
				_Cpu.Update();
			
			// The sleep runs in the background worker and its completion callback re-enters this
			// method, so the loop never stops by itself.
			SdBackgroundWorker.Do(
				// do nothing for 2 seconds
				() => Thread.Sleep(2000),
				// then call this function again
				DoPeriodicUpdate
			);
		}

		private void AddDrives()
		{
			try
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					Sql<FsDriveTbl> sql = new Sql<FsDriveTbl>(db);
					sql.AddFields(FsDriveTbl.Name_LTH, FsDriveTbl.TotalSizeI_LTH, FsDriveTbl.TotalFreeSpaceI_LTH);
					sql.AddOrderBy(FsDriveTbl.Name_LTH);
					// Rows whose free space equals '0' are left out of the drive list.
					sql.Where.And(FsDriveTbl.TotalFreeSpace_LTH, SqlWhere.Operator.NotEqual, '0');
					var result = sql.ExecuteRows(0);
					
					foreach (System.Data.DataRow row in result.Rows)
					{
						// A row that fails to convert is skipped on its own; a failure opening or
						// querying the database leaves only the CPU and memory gauges.
						try 
						{
							// ItemArray indexes follow the AddFields order: 0 is the name, 1 the
							// total size, 2 the free space.
							long total = SdConvert.ChangeType<long>(row.ItemArray[1].ToString());
							long free = SdConvert.ChangeType<long>(row.ItemArray[2].ToString());
							Items.Add(new DriveGaugeItem(row.ItemArray[0].ToString(), total, free));
						}catch {}
					}
				}
			}
			catch { }
		}

		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(SystemGauges), new PropertyMetadata(0));
		public int Columns
		{
			get { return (int)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}
		
		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(ICollection<GaugeItem>), typeof(SystemGauges));
		public ICollection<GaugeItem> Items
		{
			get { return (ICollection<GaugeItem>)GetValue(ItemsProperty); }
			set { SetValue(ItemsProperty, value); }
		}
	}
}
