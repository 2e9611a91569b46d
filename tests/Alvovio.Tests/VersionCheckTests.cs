/*
 * Checks VersionCheck.WillNodeBeParsed on pairs of a node version pattern and a product version,
 * including a product version that is null or empty.
 */
using Alvovio.Diag;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// VersionCheck decides which version nodes of a product XML script a product parses.
    /// </summary>
    public class VersionCheckTests
    {
        /// <summary>
        /// Per the data, "6.*+" takes 6.0 but not 5.9, "6.1-" takes 6.1 but not 6.2, and "6.1"
        /// takes 6.1.2, while "6.01" rejects 6.1.
        /// </summary>
        [Theory]
        [InlineData("6.*+", "6.0", true)]
        [InlineData("6.*+", "5.9", false)]
        [InlineData("6.1-", "6.1", true)]
        [InlineData("6.1-", "6.2", false)]
        [InlineData("6.1", "6.1.2", true)]
        [InlineData("6.01", "6.1", false)]
        [InlineData("6.1.5", "6.1", false)]
        [InlineData("*", "1.0", true)]
        public void NodeVersionAgainstProductVersion(string node, string product, bool parsed)
        {
            Assert.Equal(parsed, VersionCheck.WillNodeBeParsed(node, product));
        }

        [Fact]
        public void MissingVersionGivesAcceptFlag()
        {
            Assert.False(VersionCheck.WillNodeBeParsed("6.1", null));
            // With an empty product version the third argument decides the result; a null version
            // without it gives false.
            Assert.True(VersionCheck.WillNodeBeParsed("6.1", "", true));
        }
    }
}
