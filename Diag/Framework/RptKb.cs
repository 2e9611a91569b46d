/*
 * Describes one article link on a report: a translatable title, a link URL, a destination URL and
 * the source object it belongs to. When no URL is set but a source is, the Url getter builds one
 * through CED.UrlForCedKb and caches it. The id passed there is made from the last two
 * dot-separated parts of the source name. The constructors chain, so later ones can override the
 * built URL and the IsCedUrl flag. SetTranslation localizes the title and destination URL and
 * records a title for reporting.
 */
using System;
using System.Linq;
using System.Text;
using Alvovio.Diag.Database;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	public class RptKb
	{
		private LtString	_Title;
		private string		_url;
		private	LtString	_dest_url;

        // Public Properties

		public string Title
		{
			// A missing title reads as empty; setting the title replaces the LtString with a new
			// one.
			get { return _Title == null ? string.Empty : _Title.Text; }
			set { _Title = new LtString(value); }
		}

		public string Url
		{
			get 
			{ 
				// Lazy: the first read with an empty URL and a Source builds the URL, caches it
				// and sets IsCedUrl. With no Source, the empty value is returned as it is.
				if (string.IsNullOrEmpty(_url) && Source != null)
				{
					_url = CED.UrlForCedKb(CreateKbId(Source), ReportSubGuid);
					IsCedUrl = true;
				}
				return _url;
			}
			set { _url = value; }
		}

		public bool IsCedUrl { get; set; }
		public string ProductShortName { get; set; }

		public string Purpose { get; set; }

	    public ObjectName Source
	    {
	        get; set;
	    }

	    public int ReportSubGuid { get; set; }

		public string DestUrl
		{
			get
			{
				if (_dest_url == null)
					return null;
				else
					return _dest_url.Text;
			}
			set
			{
				if (value != null)
				{
					// Values starting with TECH or DOC get a fixed base address put in front of
					// them; other values are stored unchanged.
					if (value.StartsWith("TECH") ||
						value.StartsWith("DOC"))
					{
						value = "http://www.vendor.example/docs/" + value;
					}
				}
				_dest_url = (LtString)value;
			}
		}

		public bool IsDisplayed { get; set; }
		public Database.ProdScan.CategoryType Category { get; set; }

		public string TitleForReporting { get; set; }

		// constructors
		public RptKb()
		{
			IsDisplayed = true;
			IsCedUrl = true;
		}

		public RptKb(string title, string url, string destUrl) 
			: this()
		{
			Title = title;
			Url = url;
			DestUrl = destUrl;
		}

		public RptKb(string title, string url, string destUrl, string isoLang, DbLang dbLang) 
			: this(title, url, destUrl)
		{
			SetTranslation(isoLang, dbLang);
		}

		/// <summary>
		/// Builds the URL from source and reportSubGuid at once, instead of leaving it to the Url
		/// getter.
		/// </summary>
		public RptKb(string title, ObjectName source, int reportSubGuid, string purpose, string destUrl) 
			: this()
		{
			Title = title;
			Url = CED.UrlForCedKb(CreateKbId(source), reportSubGuid);
			IsCedUrl = true;
			Source = source;
			ReportSubGuid = reportSubGuid;
			Purpose = purpose;
			DestUrl = destUrl;
		}

		/// <summary>
		/// When isUrlDynamic is false, this behaves like the five-argument constructor, with url
		/// used only as the destination URL. When it is true, url also replaces the built link,
		/// IsCedUrl is cleared, and ProductShortName becomes the first part of the short id.
		/// Example: source name "a.b.c" gives id "c.b" and product "c".
		/// </summary>
		public RptKb(string title, ObjectName source, int reportSubGuid, string purpose, string url, bool isUrlDynamic) 
            : this(title, source, reportSubGuid, purpose, url)
		{
            System.Diagnostics.Debug.WriteLine("Checking if isUrlDynamic");

			if (!isUrlDynamic)   
				return;			// there is no dynamic url

			Url = url;
			IsCedUrl = false;

            System.Diagnostics.Debug.WriteLine("Source: " + source.ToString());
			string[] pArr = CreateKbId(source).Split('.');
			ProductShortName = pArr[0];
            System.Diagnostics.Debug.WriteLine("ProductShortName: " + ProductShortName);
		}

		/// <summary>
		/// As in the dynamic case, url replaces the built link, but IsCedUrl stays true and the
		/// product name is supplied by the caller.
		/// </summary>
		public RptKb(string title, ObjectName source, int reportSubGuid, string purpose, string url, string productShortName)
			: this(title, source, reportSubGuid, purpose, url)
		{
			Url = url;
			IsCedUrl = true;
			ProductShortName = productShortName;
		}

		/// <summary>
		/// Example: "Scan.Office.Word" gives "Word.Office"; a name with no dot is returned whole.
		/// </summary>
		private string CreateKbId(ObjectName source)
		{
			var kbArray = source.Name.Split('.');
			if (kbArray.Length < 2)
				return source.Name;

			return kbArray[kbArray.Length - 1] + "." + kbArray[kbArray.Length - 2];
		}

		public void CopyToClipboard(StringBuilder clipBoardData, bool bSubSection = false)
		{
			clipBoardData.AppendLine(Title);
			if (bSubSection)
				clipBoardData.Append("\t");

			clipBoardData.AppendLine(DestUrl);
		}

		// Public Functions
		public void SetTranslation(string isoLang, DbLang dbLang)
		{
			// For a non-English language, the title is first translated to English to fill
			// TitleForReporting, then to the target language. For English, one translation serves
			// both. Example: "de" leaves Title in German and TitleForReporting in English. The
			// destination URL is translated either way.
			if (_Title != null)
			{
				if (isoLang != "en")
				{
					_Title.SetTranslation("en", dbLang, DbLang.Ignore.Default);
					TitleForReporting = _Title.Text;
				}
				_Title.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
				if( isoLang == "en")
				{
					TitleForReporting = _Title.Text;
				}
			}
			if (_dest_url != null)
				_dest_url.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
		}

		// Convert to old approach
		public Grid.Url ToUrl()
		{
			BuildUrl();

			// Arguments are evaluated left to right, so Url is read, and possibly built, before
			// IsCedUrl is read; the flag therefore reflects that build.
			return new Grid.Url(Title, Url, ProductShortName, IsCedUrl); 
		}

		// Helper functions
		private string BuildUrl()
		{
			return Url;
		}
	}
}
