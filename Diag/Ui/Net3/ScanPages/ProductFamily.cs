/*
 * Groups product items under one localized name and sorts alphabetically against other list
 * entries. Its product count adds up its items' counts, so a family with three items, each
 * counting 1, reports 3.
 */
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    using System;
    using static Alvovio.Diag.Framework.Language;
    using LtString = Diag.Framework.LtString;


    [Localize]
    public class ProductFamily : CheckableCollection<ProductItem>, IProductListEntry, IComparable<IProductListEntry>
    {
        public LtString Name { get; set; }
        public bool IsInitiallyExpanded { get; set; }

        public string ShortName
        {
            get { return ""; }
        }

        /// <summary>
        /// The comparison uses the current culture and ignores case, so "alpha" and "Alpha" compare
        /// equal.
        /// </summary>
        public int CompareTo(IProductListEntry that)
        {
            return String.Compare(Name.Text, that.Name.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        public int ProductCount
        {
            get
            {
                int count = 0;
                foreach (ProductItem item in this)
                {
                    count += item.ProductCount;
                }
                return count;
            }
        }
    }
}
