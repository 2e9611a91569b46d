using System.Globalization;

using Alvovio.Diag;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;

namespace Alvovio.Help.UI
{
	public delegate void IsoChangedHandler(string iso, DbLang local, DbLang sdb);

	/// <summary>
	/// The UI's settings (language, product display mode ...). Registered as the program's
	/// IUiProperties; it names no WPF type, so it serves the silent path too.
	/// </summary>
	public class UiProperties : NotifyPropertyChanged, IUiProperties
	{
		public static UiProperties Current { get { return (UiProperties)SdFactory.Return<IUiProperties>(); } }

		public UiProperties()
		{
			_Iso = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// Setting a new language tells IsoChanged's listeners, with both language databases.
		/// </summary>
		public string Iso
		{
			get { return _Iso; }
			set
			{
				_Iso = value;
				OnPropertyChanged("Iso");
				if (IsoChanged != null)
				{
					using (DbLang local = UiSdb.Current.OpenDbLang(TranslationContext.Local))
					using (DbLang sdb = UiSdb.Current.IsNull ? null : UiSdb.Current.OpenDbLang(TranslationContext.Sdb))
					{
						IsoChanged(_Iso, local, sdb);
					}
				}
			}
		}
		string _Iso;

		public event IsoChangedHandler IsoChanged;

		public bool IsClosing { get; set; }
		public string Title { get { return App.Current.Title; } }
		public string LogCmds { get; set; }

		public ProductBrand UiProductDisplayMode
		{
			get { return _UiProductDisplayMode; }
			set { _UiProductDisplayMode = value; OnPropertyChanged("UiProductDisplayMode"); }
		}
		ProductBrand _UiProductDisplayMode;

		public bool IsUiProductDisplayed(ProductBrand brand)
		{
			return (UiProductDisplayMode & brand) != 0;
		}

		public UiDotNet UiDotNet { get { return UiDotNet.DotNet4; } }

		/// <summary>
		/// Runs fn on the UI thread through the registered TUiThreadInvoker; without one (no
		/// window) fn runs at once on this thread. The invoker queues fn when called from another
		/// thread; with wait the call returns only once fn has run.
		/// </summary>
		public bool InvokeUiThread(SdAction fn, bool wait = false)
		{
			TUiThreadInvoker invoker;
			if (!SdFactory.TryCreate(out invoker))
				fn();
			else if (!wait)
				invoker.Invoke(fn);
			else
				using (var done = new System.Threading.ManualResetEvent(false))
				{
					invoker.Invoke(() => { try { fn(); } finally { done.Set(); } });
					done.WaitOne();
				}
			return true;
		}

		/// <summary>
		/// The report database a relaunch after a reboot reopens.
		/// </summary>
		public string GetScheduledRelaunchFilename(bool ask)
		{
			return UserSdb.Current.Sdb == null ? null : UserSdb.Current.Sdb.FileNameInTemp;
		}
	}
}
