/*
 * Gathers list entries, either families or single items, under one heading that always starts
 * expanded. Its product count totals its entries' counts.
 */
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    using Diag.Ui;

    public class ProductGroup : CheckableCollection<IProductListEntry>
    {
        public string Name { get; set; }
        public bool IsInitiallyExpanded { get { return true; } }

        public int ProductCount
        {
            get
            {
                var count = 0;
                foreach (var item in this)
                {
                    count += item.ProductCount;
                }
                return count;
            }
        }
    }
}
