using Alvovio.Diag.Framework;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// SdConvert.ChangeType with a default gives the default when the value does not convert;
    /// XslTransform transforms XML text by its declared encoding.
    /// </summary>
    public class SdConvertTests
    {
        [Fact]
        public void EmptyValueGivesDefaultForValueType()
        {
            Assert.Equal(5, SdConvert.ChangeType("", 5));
        }

        [Fact]
        public void XmlDeclaringUtf16WithoutByteOrderMarkIsTransformed()
        {
            const string xsl = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>"
                + "<xsl:template match='/'><xsl:value-of select='r'/></xsl:template></xsl:stylesheet>";
            Assert.Equal("é", new XslTransform(xsl, "<?xml version='1.0' encoding='utf-16'?><r>é</r>").Transform().GetAsString());
        }
    }
}
