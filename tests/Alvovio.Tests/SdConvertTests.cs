using Alvovio.Diag.Framework;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// SdConvert.ChangeType with a default gives the default when the value does not convert.
    /// </summary>
    public class SdConvertTests
    {
        [Fact]
        public void EmptyValueGivesDefaultForValueType()
        {
            Assert.Equal(5, SdConvert.ChangeType("", 5));
        }
    }
}
