/*
 * Defines menu entries that each product contributes, and a provider that loads an action handler
 * from a DLL by type name and runs it for the entry whose LTID matches. A provider exposes its
 * product, its items and where it sits relative to other products. CustomMenuItem raises change
 * notifications for visibility, enablement and expansion, so bound menus refresh. Ui3MenuItem
 * loads the assembly from the execution directory and creates the named instance as an
 * IAction<CustomMenuItem>. Only after that does it list the item it was given, so any load failure
 * leaves it with no items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;
using Alvovio.Help.ScriptEngine;

namespace Alvovio.Help
{
	public interface ICustomMenuItems
	{
		string Product {get;}
		List<CustomMenuItem> MenuItems { get; }
		void RunAction(string id);
        bool SeparateFromOtherProducts { get; }
        string[] ShowAfterProducts { get; }
	}

	public class CustomMenuItem : NotifyPropertyChanged
	{
		public string LTID { get; set; }

        private bool _IsVisible = true;
		public bool IsVisible
        {
            get { return _IsVisible; }
            set { _IsVisible = value; OnPropertyChanged( "IsVisible" ); }
        }

        private bool _IsEnabled = true;
		public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; OnPropertyChanged( "IsEnabled" ); }
        }

        private bool _IsExpanded = false;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

		private List<CustomMenuItem> m_lSubMenuItems;
        /// <summary>
        /// SubMenuItems starts null and raises no notification, so replacing the list does not
        /// update bound views.
        /// </summary>
        public List<CustomMenuItem> SubMenuItems
        {
            get { return m_lSubMenuItems; }
            set { m_lSubMenuItems = value; }
        }

        /// <summary>
        /// Brand and Mode are public fields that default to All, and unlike the properties above
        /// they raise no change notification.
        /// </summary>
        public ProductBrand Brand = ProductBrand.All;
        public OpenReportFileStatus Mode = OpenReportFileStatus.All;

        public CustomMenuItem()
		{
		}

	}

	public abstract class CustomMenuItems : ICustomMenuItems
	{
		public abstract string Product { get; }
		public abstract List<CustomMenuItem> MenuItems { get; }
		public abstract void RunAction(string id);
        /// <summary>
        /// By default a provider is grouped with other products, and null means it has no ordering
        /// constraint.
        /// </summary>
        public virtual bool SeparateFromOtherProducts { get { return false; } }
        public virtual string[] ShowAfterProducts { get { return null; } }
	}

	public class Ui3MenuItem : CustomMenuItems
    {
        private readonly IAction<CustomMenuItem> _MenuAction;
        private readonly List<CustomMenuItem> _MenuItems = new List<CustomMenuItem>();
        private readonly string _Product;

        public override string Product { get { return _Product; } }

        public override List<CustomMenuItem> MenuItems { get { return _MenuItems; } }

		public Ui3MenuItem(string product, string uiDll, string uiInstanceName, CustomMenuItem customMenuItem)
		{
			_Product = product;
            try
            {
                // uiDll is combined with the execution directory, so it names a file relative to
                // that folder.
                Assembly assembly = VerifiedAssembly.LoadFile(Path.Combine(BrileRoProperties.Current.ExecutionDir, uiDll));
            
				if( assembly == null ) 
					return;

				_MenuAction = assembly.CreateInstance(uiInstanceName) as IAction<CustomMenuItem>;

				if( _MenuAction == null )
					return;

				MenuItems.Add(customMenuItem);
            }
            catch(Exception e)
            {
                // Any failure is reported and leaves the action unset. The item is added only
                // after a successful load, so RunAction then finds nothing to run.
                e.ReportTo(ReportException.To.Alvovio);
                _MenuAction = null;
            }
		}

		public override void RunAction(string id)
		{
			// Every item whose LTID equals id runs the action, so duplicate ids run it once each,
			// and an unknown id does nothing.
			foreach( CustomMenuItem item in _MenuItems )
			{
				if( item.LTID == id )
					_MenuAction.Run( item );
			}
		}
	}
}
