/*
 * Builds the report's logo picture and edits XML parts inside a finished .docx, which is opened as
 * a plain zip archive. ReadPackedXmlFile loads a part and ReplacePackedXmlFile writes it back, so
 * a caller reads styles or numbering, passes the root element to the Adjust and Set methods, then
 * saves. Those methods change the XDocument in place and do nothing when the style, list or
 * instance they look for is absent.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Novacode;

namespace Alvovio.Help.Ext
{
    using ZipArchive = System.IO.Compression.ZipArchive;

    /// <summary>
    /// Helpers for the Word report: the logo picture, and edits made to the parts of a saved .docx
    /// (paths given as "word\\styles.xml").
    /// </summary>
    internal static class WordDocExt
    {
        /// <summary>
        /// The WordprocessingML main namespace; every element and attribute these edits read or
        /// write is qualified with it.
        /// </summary>
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>Schema order of the run properties that the style edits touch.</summary>
        private static readonly string[] RunPropertyOrder =
        {
            "rStyle", "rFonts", "b", "bCs", "i", "iCs", "caps", "smallCaps", "strike", "dstrike", "outline", "shadow",
            "emboss", "imprint", "noProof", "snapToGrid", "vanish", "webHidden", "color", "spacing", "w", "kern",
            "position", "sz", "szCs", "highlight", "u", "effect", "bdr", "shd", "fitText", "vertAlign", "rtl", "cs",
            "em", "lang", "eastAsianLayout", "specVanish", "oMath"
        };

        /// <summary>
        /// The logo scaled to the given width in pixels, from Images\alvovio_footer_144DPI.png
        /// beside the program; null when that file is not there.
        /// </summary>
        internal static Novacode.Picture CreateAlvovioLogoPicture(this DocX docX, int width)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "alvovio_footer_144DPI.png");
            if (!File.Exists(file))
                return null;
            using (var stream = File.OpenRead(file))
            {
                var picture = docX.AddImage(stream).CreatePicture();
                // Scales the height by the same factor as the width. For example, a 300 by 100
                // picture at width 150 gets height 100 * 150 / 300 = 50. The integer division
                // drops any fraction, and a zero width gives height 0 instead of dividing by zero.
                picture.Height = picture.Width == 0 ? 0 : picture.Height * width / picture.Width;
                picture.Width = width;
                return picture;
            }
        }

        private static string EntryName(string packedPath)
        {
            // Zip entry names use forward slashes, so "word\\styles.xml" becomes
            // "word/styles.xml".
            return packedPath.Replace('\\', '/');
        }

        internal static XDocument ReadPackedXmlFile(string file, string packedPath)
        {
            // Opened read-only; the archive closes the file stream when it is disposed, and a part
            // that is not there gives null.
            using (var zip = new ZipArchive(File.OpenRead(file), ZipArchiveMode.Read))
            {
                var entry = zip.GetEntry(EntryName(packedPath));
                if (entry == null)
                    return null;
                using (var stream = entry.Open())
                    return XDocument.Load(stream);
            }
        }

        internal static void ReplacePackedXmlFile(string file, string packedPath, XDocument xml)
        {
            using (var zip = new ZipArchive(File.Open(file, FileMode.Open, FileAccess.ReadWrite), ZipArchiveMode.Update))
            {
                var entry = zip.GetEntry(EntryName(packedPath));
                // The entry is deleted and created again rather than written over, so none of the
                // old, possibly longer, content is left behind.
                if (entry != null)
                    entry.Delete();
                using (var stream = zip.CreateEntry(EntryName(packedPath)).Open())
                    xml.Save(stream);
            }
        }

        /// <summary>Writes a copy of one packed file under another name, replacing what is there.</summary>
        internal static void CopyPackedFile(string file, string fromPath, string toPath)
        {
            using (var zip = new ZipArchive(File.Open(file, FileMode.Open, FileAccess.ReadWrite), ZipArchiveMode.Update))
            {
                var from = zip.GetEntry(EntryName(fromPath));
                if (from == null)
                    return;
                // The source bytes are buffered before the target is deleted, so a copy onto its
                // own name still works: the entry is removed and then rewritten with the saved
                // bytes.
                var bytes = new MemoryStream();
                using (var stream = from.Open())
                    stream.CopyTo(bytes);
                var to = zip.GetEntry(EntryName(toPath));
                if (to != null)
                    to.Delete();
                using (var stream = zip.CreateEntry(EntryName(toPath)).Open())
                    bytes.WriteTo(stream);
            }
        }

        private static XElement Style(XElement styles, string styleId)
        {
            return styles.Elements(W + "style").FirstOrDefault(s => (string)s.Attribute(W + "styleId") == styleId);
        }

        private static XElement Child(XElement parent, string name)
        {
            var child = parent.Element(W + name);
            // A missing child is appended as the last child of its parent.
            if (child == null)
                parent.Add(child = new XElement(W + name));
            return child;
        }

        /// <summary>Sets a heading style's size (half points), bold and italic, in black.</summary>
        internal static void AdjustHeadingStyle(XElement styles, string styleId, int size, bool bold, bool italic)
        {
            var style = Style(styles, styleId);
            if (style == null)
                return;
            var rPr = Child(style, "rPr");
            // Existing values are removed first, so running the edit again does not add
            // duplicates.
            rPr.Elements().Where(e => new[] { "b", "bCs", "i", "iCs", "color", "sz", "szCs" }.Contains(e.Name.LocalName)).Remove();
            if (bold)
                rPr.Add(new XElement(W + "b"), new XElement(W + "bCs"));
            if (italic)
                rPr.Add(new XElement(W + "i"), new XElement(W + "iCs"));
            rPr.Add(new XElement(W + "color", new XAttribute(W + "val", "000000")),
                    new XElement(W + "sz", new XAttribute(W + "val", size)),
                    new XElement(W + "szCs", new XAttribute(W + "val", size)));
            // Word expects run properties in schema order. Names not in RunPropertyOrder get index
            // -1 and sort ahead of all known ones, keeping their relative order because OrderBy is
            // stable.
            rPr.ReplaceNodes(rPr.Elements().OrderBy(e => Array.IndexOf(RunPropertyOrder, e.Name.LocalName)).ToList());
        }

        /// <summary>Gives the table of contents styles a dotted right tab at the text margin.</summary>
        internal static void AdjustTOCStyles(XElement styles)
        {
            // Matches ids such as "TOC1" or "TOC9", which start with "TOC" and end in a digit.
            // "TOCHeading" is skipped, and a style with no id fails the StartsWith test before the
            // second check runs.
            foreach (var style in styles.Elements(W + "style").Where(s => ((string)s.Attribute(W + "styleId") ?? "").StartsWith("TOC")
                                                                       && char.IsDigit(((string)s.Attribute(W + "styleId")).Last())))
            {
                var pPr = style.Element(W + "pPr");
                if (pPr == null)
                {
                    pPr = new XElement(W + "pPr");
                    var rPr = style.Element(W + "rPr");
                    // A new pPr goes before rPr, as the schema orders them.
                    if (rPr != null) rPr.AddBeforeSelf(pPr); else style.Add(pPr);
                }
                pPr.Elements(W + "tabs").Remove();
                // Any earlier tabs element is removed first, so each style ends up with exactly
                // one tab stop.
                pPr.AddFirst(new XElement(W + "tabs", new XElement(W + "tab", new XAttribute(W + "val", "right"),
                    new XAttribute(W + "leader", "dot"), new XAttribute(W + "pos", 9350))));
                // AddFirst put tabs at the front, but pStyle, keepNext and keepLines come before
                // tabs in the schema. They are lifted out and put back at the front in their
                // existing order.
                var keep = pPr.Elements().Where(e => e.Name.LocalName == "pStyle" || e.Name.LocalName == "keepNext" || e.Name.LocalName == "keepLines").ToList();
                keep.Remove();
                pPr.AddFirst(keep);
            }
        }

        /// <summary>Numbers every level of the abstract list as 1., 1.1., 1.1.1. and so on.</summary>
        internal static void SetDottedDecimalNumbering(XElement numbering, int abstractNumId)
        {
            // The int? cast gives null for a list with no id attribute, so that list never
            // matches.
            var abs = numbering.Elements(W + "abstractNum").FirstOrDefault(a => (int?)a.Attribute(W + "abstractNumId") == abstractNumId);
            if (abs == null)
                return;
            foreach (var lvl in abs.Elements(W + "lvl"))
            {
                // A level with no ilvl attribute is treated as level 0.
                int level = (int?)lvl.Attribute(W + "ilvl") ?? 0;
                Child(lvl, "numFmt").SetAttributeValue(W + "val", "decimal");
                // For level 2 this gives "%1.%2.%3.", which Word shows as, for example, 1.2.3.
                Child(lvl, "lvlText").SetAttributeValue(W + "val", string.Join(".", Enumerable.Range(1, level + 1).Select(n => "%" + n)) + ".");
            }
        }

        /// <summary>Makes the first level of the list instance read "Appendix A", "Appendix B" ...</summary>
        internal static void SetAppendixNumbering(XElement numbering, int numId)
        {
            var num = numbering.Elements(W + "num").FirstOrDefault(n => (int?)n.Attribute(W + "numId") == numId);
            if (num == null)
                return;
            // Any earlier override of level 0 is dropped, so the instance keeps a single one.
            num.Elements(W + "lvlOverride").Where(o => (int?)o.Attribute(W + "ilvl") == 0).Remove();
            // Counting starts at 1 in upperLetter format, so %1 reads A, then B, and so on.
            num.Add(new XElement(W + "lvlOverride", new XAttribute(W + "ilvl", 0),
                new XElement(W + "lvl", new XAttribute(W + "ilvl", 0),
                    new XElement(W + "start", new XAttribute(W + "val", 1)),
                    new XElement(W + "numFmt", new XAttribute(W + "val", "upperLetter")),
                    new XElement(W + "lvlText", new XAttribute(W + "val", "Appendix %1")))));
        }
    }
}
