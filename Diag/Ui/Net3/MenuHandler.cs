/*
 * Supports language-aware window menus. LangMenuNames maps language codes to the names shown for
 * them. MenuHandler subclasses describe a menu through Items and hang their WPF menu tree off
 * WindowMenuItem, whose headers SetMenuText translates through DbLang. WindowMenuItemState
 * snapshots an item's IsEnabled and IsChecked so they can be restored later, and WindowMenuItem
 * exposes these snapshots as properties, so assigning one restores it.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    public class LangMenuNames
    {
        private Dictionary<string, string> _Names = new Dictionary<string, string>
        {
            { "EN", "English" }
            ,{ "DE", "Deutsch" }
            ,{ "ES", "Español" }
            ,{ "FR", "Français" }
            ,{ "IT", "Italiano" }
            ,{ "PT", "Português (brasileiro)" }
            ,{ "JA", "日本語" }
            ,{ "ZH", "简体中文" }
            ,{ "RU", "русский" }
            ,{ "SV", "Svenska" }
            ,{ "ZHT", "繁體中文" }
            ,{ "KO", "한국어" }
        };

        /// <summary>
        /// Lookup is case-sensitive with the default comparer, so "de" is not found where "DE" is.
        /// A missing key throws KeyNotFoundException, so use IsPresent first when a code may be
        /// absent.
        /// </summary>
        public string Find(string key)
        {
            string name = string.Empty;
            if (this._Names.TryGetValue(key, out name))
                return name;
            throw new KeyNotFoundException("Not found: " + key);
        }

        /// <summary>
        /// Same lookup as Find, but returns false instead of throwing.
        /// </summary>
        public bool IsPresent(string key)
        {
            string name = string.Empty;
            return this._Names.TryGetValue(key, out name);
        }
    }

    [Localize]
    public abstract class MenuHandler : MenuItem
    {
        protected ICommand m_menuOpenCommand;

		/// <summary>
		/// Root of the menu tree walked by SetMenuText, SetAllIsChecked and SetAllIsEnabled; it
		/// must be set before any of them is called.
		/// </summary>
		public WindowMenuItem WindowMenuItem { get; set; }

        public abstract string Name { get; }

        /// <summary>
        /// Inside this class MenuItem means the nested name/action struct, so this list holds
        /// descriptions, not WPF items.
        /// </summary>
        [Localize]
        public abstract List<MenuItem> Items { get; }
        public virtual Dictionary<string, MenuHandler> Submenus
        {
            get
            {
                return null;
            }
        }

		public virtual ICommand MenuOpenCommand
		{
			get
			{
				return null;
			}
		}

        public MenuHandler()
        {
        }

        public virtual void InitMenuItems()
        {
        }

        /// <summary>
        /// Translates the root header, then each non-separator child; the private overload recurses
        /// through all deeper levels.
        /// </summary>
        public void SetMenuText(DbLang dbLang, string iso)
        {
            this.SetMenuText(dbLang, iso, this.WindowMenuItem);
            foreach (var item in this.WindowMenuItem.Items)
            {
                // Every other child must be a WindowMenuItem, since the "as" cast yields null
                // otherwise and the overload dereferences it.
                if (!item.GetType().Equals(typeof(Separator)))
                {
                    this.SetMenuText(dbLang, iso, item as WindowMenuItem);
                }
            }
        }

        /// <summary>
        /// Sets Header to DbLang's text for the item's Name (passed through AppendLT) in language
        /// iso, unless IsHeaderTranslated is true; then it descends depth-first into the children.
        /// </summary>
        private void SetMenuText(DbLang dbLang, string iso, WindowMenuItem menuItem)
        {
            if (!menuItem.IsHeaderTranslated)
                menuItem.Header = dbLang.Text(dbLang.AppendLT(menuItem.Name), iso, DbLang.Ignore.None);

            foreach (var item in menuItem.Items)
            {
                if (!item.GetType().Equals(typeof(Separator)))
                {
                    this.SetMenuText(dbLang, iso, item as WindowMenuItem);
                }
            }
        }

        /// <summary>
        /// The direct cast means every child, separators included, must be a WindowMenuItem or
        /// InvalidCastException is thrown.
        /// </summary>
        public void SetAllIsChecked(bool isChecked)
        {
            foreach (var item in this.WindowMenuItem.Items)
            {
                ((WindowMenuItem)item).IsChecked = isChecked;
            }
        }

        public void SetAllIsEnabled(bool isEnabled)
        {
            foreach(var item in this.WindowMenuItem.Items)
            {
                ((WindowMenuItem) item).IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Pairs a menu entry name with the action to run on its WindowMenuItem.
        /// </summary>
        public struct MenuItem
        {
            public string Name;
            public Action<WindowMenuItem> Action;

            public MenuItem(string name, Action<WindowMenuItem> action) { Name = name; Action = action; }

        }
    }

    public class WindowMenuItem : MenuItem
    {
        /// <summary>
        /// False after construction; when true, SetMenuText keeps the current Header.
        /// </summary>
        public bool IsHeaderTranslated { get; set; }

        /// <summary>
        /// The getter takes a fresh snapshot. The setter restores the given snapshot onto the item
        /// it captured, which need not be this one.
        /// </summary>
        public WindowMenuItemState WindowMenuItemState
        {
            get
            {
                return new WindowMenuItemState(this);
            }
            set
            {
                value.RestoreWindowMenuItemState();
                return;
            }
        }

        public WindowMenuItem ParentMenu { get; internal set;  }

        public WindowMenuItem()
            :base()
        {
            this.IsHeaderTranslated = false;
        }

        /// <summary>
        /// Searches only direct children, comparing Name ordinally and case-sensitively; returns
        /// the first match, or null.
        /// </summary>
        public WindowMenuItem GetWindowMenuItem(string subMenuName)
        {
            foreach (var item in this.Items)
            {
                WindowMenuItem subMenuItem = item as WindowMenuItem;
                if (subMenuItem != null)
                {
                    if(subMenuItem.Name.Equals(subMenuName))
                    {
                        return subMenuItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The getter's foreach casts every child to WindowMenuItem, so a Separator child throws.
        /// The setter restores each state onto its own captured item.
        /// </summary>
        public List<WindowMenuItemState> WindowMenuItemStateList
        {
            get
            {
                List<WindowMenuItemState> windowMenuItemStateList = new List<WindowMenuItemState>();
                foreach(WindowMenuItem subMenuItem in this.Items)
                {
                    windowMenuItemStateList.Add(new WindowMenuItemState(subMenuItem));
                }

                return windowMenuItemStateList;
            }
            set
            {
                List<WindowMenuItemState> windowMenuItemStateList = value;
                foreach(WindowMenuItemState windowMenuItemState in windowMenuItemStateList)
                {
                    windowMenuItemState.RestoreWindowMenuItemState();
                }

                return;
            }
        }
    }

    public class WindowMenuItemState
    {
        public WindowMenuItem WindowMenuItem { get; set; }
        public string Name { get { return this.WindowMenuItem.Name; } }
        public bool IsEnabled { get; set; }
        public bool IsChecked { get; set; }
        /// <summary>
        /// Only the four-argument constructor sets this; snapshots taken from an item leave it
        /// null.
        /// </summary>
        System.Windows.RoutedEventHandler ClickEvent { get; set; }

        public WindowMenuItemState(WindowMenuItem windowMenuItem, RoutedEventHandler clickEvent, bool isEnabled, bool isChecked)
        {
            this.WindowMenuItem = windowMenuItem;
            ClickEvent = clickEvent;
            this.IsEnabled = isEnabled;
            this.IsChecked = isChecked;
        }

        public WindowMenuItemState(WindowMenuItem windowMenuItem)
        {
            this.WindowMenuItem = windowMenuItem;
            this.IsEnabled = windowMenuItem.IsEnabled;
            this.IsChecked = windowMenuItem.IsChecked;
        }

        /// <summary>
        /// A stored click handler is added with +=, so every restore subscribes it again; after two
        /// restores, one click runs it twice.
        /// </summary>
        public void RestoreWindowMenuItemState()
        {
            this.WindowMenuItem.IsEnabled = this.IsEnabled;
            this.WindowMenuItem.IsChecked = this.IsChecked;
            if (this.ClickEvent != null)
                this.WindowMenuItem.Click += this.ClickEvent;

            return;
        }

        /// <summary>
        /// Refreshes this snapshot from the item's current values.
        /// </summary>
        public void SaveWindowMenuItemState()
        {
            this.IsEnabled = this.WindowMenuItem.IsEnabled;
            this.IsChecked = this.WindowMenuItem.IsChecked;
        }

    }
}
