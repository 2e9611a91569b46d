using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Asks the application to show only the given products (AppUi.FilterProductList).
    /// </summary>
    public class FilterProductEventArgs : EventArgs
    {
        public enum ModeType
        {
            Product
        }

        public List<Product> ProductList { get; private set; }
        public ModeType Mode { get; private set; }

        public FilterProductEventArgs(List<Product> productList, ModeType mode)
        {
            ProductList = productList;
            Mode = mode;
        }
    }
}
