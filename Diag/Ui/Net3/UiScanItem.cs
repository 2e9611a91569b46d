/*
 * Scan items that the user checks, grouped so that checking an exclusive item clears the rest of
 * its group; subclasses say through Run which scan categories an item enables. An item joins a
 * group through Init, called by the group constructor or later by a subclass that used the
 * parameterless one, and the group's Items list is what the exclusive loop walks.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A group of scan items (tools) shown together; exclusive items uncheck the others.
    /// </summary>
    public class UiScanGroup
    {
        public List<UiScanItem> Items { get; } = new List<UiScanItem>();
    }

    /// <summary>
    /// A scan item with a check box; Run says which scans it enables.
    /// </summary>
    public abstract class UiScanItem : NotifyPropertyChanged
    {
        private bool _IsChecked;
        private bool _IsEnabled = true;

        protected UiScanItem()
        {
        }

        protected UiScanItem(UiScanGroup group)
        {
            Init(group);
        }

        protected void Init(UiScanGroup group)
        {
            Group = group;
            if (group != null)
                group.Items.Add(this);
        }

        public UiScanGroup Group { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool CanEnable { get; set; }
        public bool IsItemExclusive { get; set; }
        public bool IsGroupExclusive { get; set; }

        public virtual Boolean IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                // Unchecking does not cascade, because each other item is set to false and its own
                // setter skips this loop; checking exclusive A in group {A, B, C} leaves only A
                // checked.
                if (value && IsItemExclusive && Group != null)
                {
                    foreach (var item in Group.Items)
                    {
                        if (item != this)
                            item.IsChecked = false;
                    }
                }
                OnPropertyChanged("IsChecked");
            }
        }

        public virtual Boolean IsEnabled
        {
            // CanEnable defaults to false, so an item reads as disabled until CanEnable is set,
            // whatever IsEnabled was given.
            get { return _IsEnabled && CanEnable; }
            set { _IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public abstract Boolean Run(out Alvovio.Diag.Database.ProdScan.CategoryType[] scans_to_enable);
    }
}
