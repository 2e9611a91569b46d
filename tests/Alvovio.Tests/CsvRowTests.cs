using Alvovio.Diag.Framework;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// CSVWriter turns a row of cells into one comma-separated line.
    /// </summary>
    public class CsvRowTests
    {
        [Fact]
        public void EmptyFirstCellKeepsItsComma()
        {
            Assert.Equal(",b,c", CSVWriter.ToCSV(new[] { "", "b", "c" }));
        }
    }
}
