using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace Alvovio.Diag.Ui.Net4.Xlsx
{
	/// <summary>
	/// The workbook's shared string table: each distinct text gets one id, in the order first
	/// registered, and the sharedStrings part lists them in that order.
	/// </summary>
	public class SharedStrings : IDisposable
	{
		private const string SpreadsheetMl = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private static readonly Font _Font = new Font("Calibri", 11f);
		private static readonly Graphics _Measure = Graphics.FromImage(new Bitmap(1, 1));

		private Dictionary<string, SharedString> _Ids = new Dictionary<string, SharedString>();
		private List<string> _Strings = new List<string>();
		private int _Count;

		/// <summary>
		/// Returns the entry for the text, adding it on first use; every call counts as one use.
		/// </summary>
		public SharedString Register(string text)
		{
			_Count++;
			SharedString ss;
			if (!_Ids.TryGetValue(text, out ss))
			{
				ss = new SharedString { Id = _Strings.Count, PixelWidth = DetectWidth(text) };
				_Ids.Add(text, ss);
				_Strings.Add(text);
			}
			return ss;
		}

		/// <summary>
		/// Width in pixels of the text in the sheet's default font (Calibri 11).
		/// </summary>
		public static int DetectWidth(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			return (int)Math.Ceiling(_Measure.MeasureString(text, _Font).Width);
		}

		public XStreamingElement Xml
		{
			get
			{
				return new XStreamingElement(XName.Get("sst", SpreadsheetMl),
					new XAttribute("count", _Count),
					new XAttribute("uniqueCount", _Strings.Count),
					Items());
			}
		}

		private IEnumerable<XElement> Items()
		{
			foreach (var s in _Strings)
				yield return new XElement(XName.Get("si", SpreadsheetMl),
					new XElement(XName.Get("t", SpreadsheetMl), new XAttribute(XNamespace.Xml + "space", "preserve"), s));
		}

		public void Dispose()
		{
			_Ids = null;
			_Strings = null;
		}
	}
}
