// Stand-in for the DocX library (namespace Novacode): the DrawingML of a picture placed in a paragraph.
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    internal static class PictureXml
    {
        /// <summary>
        /// An inline picture, or one anchored behind the text at the page's top left. The image is
        /// related from the part that holds the paragraph (a header, say) under the id it has in
        /// the document.
        /// </summary>
        internal static W.Drawing Drawing(Picture picture, Paragraph paragraph)
        {
            var doc = picture.Image.Doc;
            var relId = doc.Main.GetIdOfPart(picture.Image.Part);
            if (paragraph.Part != doc.Main && !paragraph.Part.Parts.Any(p => p.OpenXmlPart == picture.Image.Part))
                paragraph.Part.CreateRelationshipToPart(picture.Image.Part, relId);
            var id = doc.NewDrawingId();
            long cx = picture.Width * DocX.EmuPerPixel, cy = picture.Height * DocX.EmuPerPixel;
            var extent = "<wp:extent cx=\"" + cx + "\" cy=\"" + cy + "\"/><wp:effectExtent l=\"0\" t=\"0\" r=\"0\" b=\"0\"/>";
            var rest = "<wp:docPr id=\"" + id + "\" name=\"Picture " + id + "\"/>"
                + "<wp:cNvGraphicFramePr><a:graphicFrameLocks noChangeAspect=\"1\"/></wp:cNvGraphicFramePr>"
                + "<a:graphic><a:graphicData uri=\"" + Ns.Pic + "\"><pic:pic>"
                + "<pic:nvPicPr><pic:cNvPr id=\"0\" name=\"image" + id + "\"/><pic:cNvPicPr/></pic:nvPicPr>"
                + "<pic:blipFill><a:blip r:embed=\"" + relId + "\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>"
                + "<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\"/></a:xfrm>"
                + "<a:prstGeom prst=\"" + picture.Shape + "\"><a:avLst/></a:prstGeom></pic:spPr>"
                + "</pic:pic></a:graphicData></a:graphic>";
            var body = picture.AtTopLeftOfPage
                ? "<wp:anchor distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\" simplePos=\"0\" relativeHeight=\"" + id + "\" behindDoc=\"1\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\">"
                  + "<wp:simplePos x=\"0\" y=\"0\"/><wp:positionH relativeFrom=\"page\"><wp:posOffset>0</wp:posOffset></wp:positionH>"
                  + "<wp:positionV relativeFrom=\"page\"><wp:posOffset>0</wp:posOffset></wp:positionV>"
                  + extent + "<wp:wrapNone/>" + rest + "</wp:anchor>"
                : "<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\">" + extent + rest + "</wp:inline>";
            return new W.Drawing("<w:drawing xmlns:w=\"" + Ns.W + "\" xmlns:wp=\"" + Ns.Wp + "\" xmlns:a=\"" + Ns.A
                + "\" xmlns:pic=\"" + Ns.Pic + "\" xmlns:r=\"" + Ns.R + "\">" + body + "</w:drawing>");
        }
    }
}
