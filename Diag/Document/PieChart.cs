/*
 * A chart element drawn as a pie, with an optional title; the DataTable constructor sets the data.
 */
using System;
using System.Data;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class PieChart : Chart
    {
        #region Properties

        public Text Title { get; set; }

        #endregion Properties

        public PieChart()
        {
        }

        public PieChart(DataTable dataTable)
        {
            DataTable = dataTable;
        }
    }
}
