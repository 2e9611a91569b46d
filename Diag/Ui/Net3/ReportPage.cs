/*
 * Shows stored reports grouped by product, with checkable product, category and status filters
 * that hide reports and groups, and copies report text to the clipboard. Reload reads all reports
 * from the database, groups them by product, sorts each group by sequence and then by status
 * severity, rebuilds the filter lists and applies them. It does this only while the static _Valid
 * flag, shared by every instance, is false; Invalidate clears it. Each filter item calls back into
 * ApplyFilters when checked or unchecked, which recomputes visibility and IsEmpty.
 * ExecuteSubcommand lets other code preset the filters, and copying builds the text on a
 * background worker behind a spinner overlay.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Database;

namespace Alvovio.Diag.Ui.Net3
{
  using System.Windows.Input;
  
  //******* Navigation Page ************
  public class ReportPage : NavBarPage
  {
    public const string Name = "Report_LT";
    ReportPageUi _Ui;
    /// <summary>
    /// Static, so it is shared by all ReportPage instances; while it is true, Reload does nothing
    /// and the current groups and filters stay as they are.
    /// </summary>
    private static bool _Valid = false;
    /// <summary>
    /// Goes between report texts when copying: a newline, a row of 100 '=' characters, then two
    /// newlines.
    /// </summary>
    internal static string Separator = Environment.NewLine + new String('=', 100) + Environment.NewLine + Environment.NewLine;

    public ReportPage()
    {
      // base.Name is needed because the Name constant hides the inherited member of the same name.
      base.Name = Name;
      // The page is the control's DataContext, so bindings in the control resolve against this
      // page's properties and commands.
      PageContent = _Ui = new ReportPageUi() { DataContext = this };
      // Data is loaded on the control's Loaded event rather than in the constructor.
      _Ui.Loaded += _Ui_Loaded;
    }

    /// <summary>
    /// A product plugin will dog-ear a Featured command, expecting the "app" (i.e. this class) to:
    ///  - select the Report tab
    ///  - filter reports for the selected product
    /// E.g. (command = "PS|CascadeSvrScan11")
    /// </summary>
    /// <param name="command"></param>
    public override void ExecuteSubcommand(string command)
    {
      // Any exception, such as an unknown status name from Enum.Parse, is caught and ignored
      // below.
      try
      {
        if (command == null)
        {
          // i.e. PS|Null reset the filters
          ResetFilters();
        }
        else if (command.StartsWith("PS|"))
        {
          // Strips the three-character "PS|" prefix, e.g. "PS|X" gives "X", which is then turned
          // into a display name because product filters are matched on display name.
          var item = command.Substring(3);
          var displayname = GetProductDisplayName(item);

          // Only the matching product and the ActionItem category stay checked; every status is
          // checked.
          SetFilters
            (
              product => displayname == product,
              status => true,
              category => (category == ProdScan.CategoryType.ActionItem)
            );
        }
        else
        {
          // Any other command must be the exact name of a StatusType member, e.g. "fail";
          // Enum.Parse here is case-sensitive and throws on an unknown name.
          var filterstatus = (Tables.SdRptTbl.StatusType)Enum.Parse(typeof(Tables.SdRptTbl.StatusType), command);
          // Keeps every product and category but only that one status.
          SetFilters
            (
              product => true,
              status => status == filterstatus,
              cat => true
            );
        }
      }
      catch
      { 
      }
    }

    string GetProductDisplayName(string product_shortname)
    {
      // Try to use the installed plugin product name, then
      // use the locale database for translated name from ACMx package.
      // Otherwise do without the translation
      try
      {
        return App.Current.ProductPlugins[product_shortname].DisplayName;
      }
      catch
      {
        try
        {
          using (var db = App.Current.Sdb.OpenDb())
          {
            // Whatever GetName returns is used, even null or empty; only an exception falls
            // through to the short name.
            return Tables.SdProd.GetName(db, product_shortname);
          }
        }
        catch
        {
          return product_shortname;
        }
      }
    }

    /// <summary>
    /// Sets each filter's check state from the given predicates, e.g. a product predicate that
    /// matches one name leaves only that product's filter checked.
    /// </summary>
    void SetFilters(Predicate<string> productfilter, Predicate<Tables.SdRptTbl.StatusType> statusfilter, Predicate<ProdScan.CategoryType> categoryfilter)
    {
      using (var db = App.Current.Sdb.OpenDb())
      {
        // Populates the filter lists when the page has not loaded yet; once _Valid is true this
        // does nothing, so the existing filter objects are updated in place.
        Reload(db);
      }

      // set the filters as given
      foreach (var filter in ProductFilters)
      {
        filter.IsChecked = productfilter(filter.DisplayName);
      }
      foreach (var filter in ReportStatusFilters)
      {
        filter.IsChecked = statusfilter(filter.Status);
      }
      foreach (var filter in ReportTypeFilters)
      {
        filter.IsChecked = categoryfilter(filter.Category);
      }
    }

    void ResetFilters()
    {
      // set the filters
      bool isdirty = false;
      foreach (var filter in MergeLists(ProductFilters, ReportStatusFilters, ReportTypeFilters))
      {
        // Compared with true so that a null state also counts as unchecked and gets reset.
        if (filter.IsChecked != true)
        {
          filter.IsChecked = true;
          isdirty = true;
        }
      }

      // only reload if something changed
      if (isdirty)
      {
        using (var db = App.Current.Sdb.OpenDb())
        {
          Reload(db);
        }
      }
    }

    /// <summary>
    /// Lazily yields all of a, then b, then c as one ReportFilter sequence, so the three filter
    /// lists can be walked in a single loop.
    /// </summary>
    IEnumerable<ReportFilter> MergeLists<T, U, V>(IEnumerable<T> a, IEnumerable<U> b, IEnumerable<V> c)
       where T : ReportFilter where U : ReportFilter where V : ReportFilter
    {
      foreach (var m in a)
        yield return m;
      foreach (var m in b)
        yield return m;
      foreach (var m in c)
        yield return m;
    }

    /// <summary>
    /// Only marks the data stale for all instances; nothing is reloaded until the next Reload call,
    /// e.g. from the Loaded event.
    /// </summary>
    public static void Invalidate()
    {
      _Valid = false;
    }

    /// <summary>
    /// Cleared and refilled by Reload rather than replaced, so the same collection instance keeps
    /// raising change notifications to whatever is bound to it.
    /// </summary>
    readonly ObservableCollection<ReportCollection> _ReportsByProduct = new ObservableCollection<ReportCollection>();

    public ObservableCollection<ReportCollection> ReportsByProduct
    {
      get { return _ReportsByProduct; }
    }

    /// <summary>
    /// One product's reports, in sorted order, plus a visibility flag that ApplyFilter sets.
    /// </summary>
    public class ReportCollection : NotifyPropertyChanged
    {
      private bool _IsVisible;

      public string ProductDisplayName { get; set; }

      public List<ReportData> Reports { get; set; }

      /// <summary>
      /// A new RelayCommand is created on each read, bound to this group's CopyReports.
      /// </summary>
      public ICommand CopyAllForProductCmd
      {
        get { return new RelayCommand(CopyReports); }
      }

      void CopyReports(object o)
      {
        // The spinner is queued before the work starts and closed in the completion callback's
        // finally, so it is removed even if reading the result or setting the clipboard throws.
        var spinner = new SpinnerOverlayVM();
        AppUi3.Current.QueueOverlay(spinner, false);
        // The first delegate runs on the background worker, opens the Local and AlvovioDb
        // translation contexts, builds the text and disposes both; the second receives that text
        // as e.Result.
        SdBackgroundWorker.Do
        (
          bw => { using (var local = App.Current.OpenDbLang(TranslationContext.Local))
                  using (var sdb = App.Current.OpenDbLang(TranslationContext.AlvovioDb)) return GetReportText(local, sdb); },
          (e) =>
          {
            try
            {
              SdClipboard.SetText(e.Result.ToString());
            }
            finally
            {
              AppUi3.Current.CloseOverlay(spinner);
            }
          }
        );
      }

      internal string GetReportText(DbLang local, DbLang sdb)
      {
        var sb = new System.Text.StringBuilder();
        // Hidden reports are included too, since IsVisible is not checked here.
        foreach (var report in Reports)
          sb.AppendDelimited(report.GetReportText(local, sdb), ReportPage.Separator);
        return sb.ToString();
      }

      public bool IsVisible
      {
        get { return _IsVisible; }
        set
        {
          // Notifies only on an actual change.
          if (_IsVisible != value)
          {
            _IsVisible = value;
            OnPropertyChanged("IsVisible");
          }
        }
      }

      /// <summary>
      /// Shows each report whose category and status are both enabled and hides the rest; the group
      /// is visible only if at least one report is shown. If the product is not enabled, the group
      /// is hidden and its reports keep their previous visibility.
      /// </summary>
      internal bool ApplyFilter(Set<string> products, Set<ProdScan.CategoryType> categories, Set<Tables.SdRptTbl.StatusType> statuses)
      {
        var conditionsmet = false;
        if (products.Contains(ProductDisplayName))
        {
          foreach (var report in Reports)
          {
            if (categories.Contains(report.Category) && statuses.Contains(report.Status))
            {
              report.IsVisible = true;
              conditionsmet = true;
            }
            else
            {
              report.IsVisible = false;
            }
          }
        }
        // Assigns and returns the same value; ApplyFilters combines these results to work out
        // IsEmpty.
        return IsVisible = conditionsmet;
      }
    }

    void _Ui_Loaded(object sender, RoutedEventArgs e)
    {
      // Runs on every Loaded event, e.g. each time the control is shown again, but does real work
      // only while _Valid is false.
      using (var db = App.Current.Sdb.OpenDb())
      {
        Reload(db);
      }
    }

    private void Reload(Db db)
    {
      if (!_Valid)
      {
        // Get the sequence of product/report for reports display order
        var seqmap = GetReportSequence(db);

        // Collects reports per ForProduct key; each Value is a list, sorted and used as a group's
        // Reports below.
        var promap = new DictionaryList<string, ReportData>();

        foreach (var s in Tables.SdRpt.LookupList(db))
        {
          // The sequence map is passed to each ReportData, and CompareReportStatus later sorts on
          // its Sequence.
          promap.Add(s.ForProduct, new ReportData(s, seqmap));
        }

        // Cleared only after the database reads have finished, so an exception above leaves the
        // previous groups in place.
        ReportsByProduct.Clear();

        foreach (var p in promap)
        {
          p.Value.Sort((a, b) => CompareReportStatus(a, b));
          // The group label is the saved product display name, which is also what product filters
          // hold and ExecuteSubcommand compares against.
          ReportsByProduct.Add(new ReportCollection()
            {
              ProductDisplayName = AppUi3.GetSavedProductDisplayName(p.Key),
              Reports = p.Value,
            });
        }

        // New filter objects all start checked, so earlier filter choices are dropped on every
        // real reload; _Valid is set last, so an exception here leaves it false and the next call
        // tries again.
        PopulateFilters();
        ApplyFilters();
        _Valid = true;
      }
    }

    /// <summary>
    /// Builds product name to (report name to sequence id) from every ReportSequence stored with a
    /// matching Source. A row that fails to load or is not a ReportSequence is skipped, and a
    /// failed query returns whatever was collected, possibly an empty map.
    /// </summary>
    Dictionary<string, Dictionary<string, int>> GetReportSequence(Db db)
    {
      var product_sequence = new Dictionary<string, Dictionary<string, int>>();

      try
      {
        var where = new SqlWhere().And(Tables.SdVarClassTbl.Source, SqlWhere.Operator.EqualTo, "Alvovio.Diag.Reports.ReportSequence");
        foreach (var sd in Tables.SdVarClass.LookupList(db, where))
        {
          try
          {
            var seq = sd.GetObject(App.Current.ExecutionDir) as Alvovio.Diag.Reports.ReportSequence;
            foreach (var p in seq.SequenceList)
            {
              AddToDictionary(product_sequence, p);
            }
          }
          catch
          {
          }
        }
      }
      catch
      {
        return product_sequence;
      }

      return product_sequence;
    }

    /// <summary>
    /// Creates a product's inner map on first use; a later entry with the same product and report
    /// name overwrites the earlier sequence id.
    /// </summary>
    void AddToDictionary(Dictionary<string, Dictionary<string, int>> dict, Reports.Products report)
    {
      Dictionary<string, int> product_report;
      if (!dict.TryGetValue(report.ProductName, out product_report))
      {
        product_report = new Dictionary<string, int>();
        dict[report.ProductName] = product_report;
      }

      product_report[report.ReportName] = report.ReportSeqId;
    }

    /// <summary>
    /// Orders by Sequence ascending, then by status priority descending, so with equal Sequence a
    /// fail (4) comes before warn (3), info (2), any other status (1) and pass (0).
    /// </summary>
    private int CompareReportStatus(ReportData a, ReportData b)
    {
      var kind_cmp = a.Sequence.CompareTo(b.Sequence);
      if (kind_cmp != 0)
      {
        return kind_cmp;
      }
      // Two different statuses that both map to priority 1 also end up comparing as 0.
      if (a.Status == b.Status)
      {
        return 0;
      }
      // The minus reverses CompareTo so that the higher priority sorts first.
      return -GetStatusPriority(a.Status).CompareTo(GetStatusPriority(b.Status));
    }

    int GetStatusPriority(Tables.SdRptTbl.StatusType status)
    {
      switch (status)
      {
        case Tables.SdRptTbl.StatusType.fail:
          return 4;
        case Tables.SdRptTbl.StatusType.warn:
          return 3;
        case Tables.SdRptTbl.StatusType.info:
          return 2;
        case Tables.SdRptTbl.StatusType.pass:
          return 0;
        // Any other StatusType value ranks 1, between info and pass.
        default:
          return 1;
      }
    }

    /// <summary>
    /// Creates one filter per distinct product, category and status found in the loaded reports; a
    /// product group with no reports gets no product filter.
    /// </summary>
    void PopulateFilters()
    {
      var types = new Set<ProdScan.CategoryType>();
      var statuses = new Set<Tables.SdRptTbl.StatusType>();
      var products = new Set<string>();

      foreach (var group in ReportsByProduct)
      {
        foreach (var report in group.Reports)
        {
          products.Add(group.ProductDisplayName);
          types.Add(report.Category);
          statuses.Add(report.Status);
        }
      }

      var productFilters = new List<ReportProductFilter>();
      foreach (var product in products)
      {
        productFilters.Add(new ReportProductFilter(product, this));
      }
      // Setting through the property raises notifications for the list and its visibility flag.
      ProductFilters = productFilters;

      var typeFilters = new List<ReportCategoryFilter>();
      foreach (var type in types)
      {
        typeFilters.Add(new ReportCategoryFilter(type, this));
      }
      ReportTypeFilters = typeFilters;

      // Status filters are added in fixed severity order fail, warn, info, pass, and only for
      // those four statuses when they occur.
      var statusFilters = new List<ReportStatusFilter>(); 
      if (statuses.Contains(Tables.SdRptTbl.StatusType.fail))
      {
        statusFilters.Add(new ReportStatusFilter(Tables.SdRptTbl.StatusType.fail, this));
      }
      if (statuses.Contains(Tables.SdRptTbl.StatusType.warn))
      {
        statusFilters.Add(new ReportStatusFilter(Tables.SdRptTbl.StatusType.warn, this));
      }
      if (statuses.Contains(Tables.SdRptTbl.StatusType.info))
      {
        statusFilters.Add(new ReportStatusFilter(Tables.SdRptTbl.StatusType.info, this));
      }
      if (statuses.Contains(Tables.SdRptTbl.StatusType.pass))
      {
        statusFilters.Add(new ReportStatusFilter(Tables.SdRptTbl.StatusType.pass, this));
      }
      ReportStatusFilters = statusFilters;
    }

    void ApplyFilters()
    {
      // Only filters whose IsChecked is exactly true are enabled; null counts as unchecked.
      var enabledproducts = new Set<string>();
      foreach (var filter in ProductFilters)
      {
        if (filter.IsChecked == true)
        {
          enabledproducts.Add(filter.DisplayName);
        }
      }

      var enabledcategories = new Set<ProdScan.CategoryType>();
      foreach (var filter in ReportTypeFilters)
      {
        if (filter.IsChecked == true)
        {
          enabledcategories.Add(filter.Category);
        }
      }

      var enabledstatuses = new Set<Tables.SdRptTbl.StatusType>();
      foreach (var filter in ReportStatusFilters)
      {
        if (filter.IsChecked == true)
        {
          enabledstatuses.Add(filter.Status);
        }
      }

      // Becomes true once any group shows a report; |= rather than || makes ApplyFilter run on
      // every group so each one's visibility is updated.
      var isempty = false;
      foreach (var group in ReportsByProduct)
      {
        isempty |= group.ApplyFilter(enabledproducts, enabledcategories, enabledstatuses);
      }

      // True when nothing is shown, including when there are no groups at all.
      IsEmpty = !isempty;
      // AreFiltersApplied is computed from the filters, so its change is announced explicitly
      // after each pass.
      OnPropertyChanged("AreFiltersApplied");
    }

    bool _IsEmpty;

    public bool IsEmpty
    {
      get { return _IsEmpty; }
      set
      {
        // Notifies on every set, even when the value is unchanged.
        _IsEmpty = value;
        OnPropertyChanged("IsEmpty");
      }
    }

    /// <summary>
    /// Each filter starts checked and calls its page's ApplyFilters whenever it is checked or
    /// unchecked.
    /// </summary>
    public abstract class ReportFilter : CheckableItem
    {
      private ReportPage _page;

      protected ReportFilter(ReportPage parent)
      {
        _page = parent;
        // Set before the handlers are attached, so the initial check cannot trigger ApplyFilters
        // while the page is still building its filter lists.
        IsChecked = true;
        Checked += OnChanged;
        Unchecked += OnChanged;
      }

      private void OnChanged(object sender, EventArgs e)
      {
        _page.ApplyFilters();
      }
    }

    public class ReportStatusFilter : ReportFilter
    {
      public ReportStatusFilter(Tables.SdRptTbl.StatusType status, ReportPage parent)
        : base(parent)
      {
        Status = status;
      }

      public Tables.SdRptTbl.StatusType Status { get; set; }

      public string Text
      {
        get { return ReportData.TranslateStatus(Status); }
      }
    }

    public class ReportProductFilter : ReportFilter
    {
      public ReportProductFilter(string displayname, ReportPage parent)
        : base(parent)
      {
        DisplayName = displayname;
      }

      public string DisplayName { get; set; }

      public string Text
      {
        get { return DisplayName; }
      }
    }

    public class ReportCategoryFilter : ReportFilter
    {

      public ReportCategoryFilter(ProdScan.CategoryType category, ReportPage parent)
        : base(parent)
      {
        Category = category;
      }

      public ProdScan.CategoryType Category { get; set; }

      public string Text
      {
        get
        {
          // Returns keys ending in _LT for the three known categories, the same form as this
          // page's Name, and the enum name for any other category.
          switch (Category)
          {
            case ProdScan.CategoryType.HealthCheck:
              return "HealthCheck_LT";
            case ProdScan.CategoryType.BestPractices:
              return "BestPractice_LT";
            case ProdScan.CategoryType.Preinstall:
              return "PreinstallReport_LT";
            default:
              return Category.ToString();
          }
        }
      }
    }

    public List<ReportProductFilter> ProductFilters
    {
      get { return _ProductFilters; }
      set
      {
        _ProductFilters = value;
        OnPropertyChanged("ProductFilters");
        OnPropertyChanged("IsProductFilterVisible");
      }
    }

    public List<ReportCategoryFilter> ReportTypeFilters
    {
      get { return _ReportTypeFilters; }
      set
      {
        _ReportTypeFilters = value;
        OnPropertyChanged("ReportTypeFilters");
        OnPropertyChanged("IsReportTypeFilterVisible");
      }
    }


    public List<ReportStatusFilter> ReportStatusFilters
    {
      get { return _ReportStatusFilters; }
      set
      {
        _ReportStatusFilters = value;
        OnPropertyChanged("ReportStatusFilters");
        OnPropertyChanged("IsReportStatusFilterVisible");
      }
    }

    private List<ReportProductFilter> _ProductFilters;

    private List<ReportCategoryFilter> _ReportTypeFilters;

    private List<ReportStatusFilter> _ReportStatusFilters;

    public bool IsProductFilterVisible
    {
      // True only for a list with at least two entries; a null list, e.g. before the first Reload,
      // counts as hidden.
      get { return _ProductFilters != null && _ProductFilters.Count > 1; }
    }

    public bool IsReportTypeFilterVisible
    {
      get { return _ReportTypeFilters != null && _ReportTypeFilters.Count > 1; }
    }

    public bool IsReportStatusFilterVisible
    {
      get { return _ReportStatusFilters != null && _ReportStatusFilters.Count > 1; }
    }

    [DependsOn("IsReportTypeFilterVisible", "IsReportStatusFilterVisible")]
    public bool IsSidebarVisible
    {
      // Product filters are not considered: the sidebar shows only when the type or status filter
      // is visible.
      get { return IsReportTypeFilterVisible || IsReportStatusFilterVisible; }
    }

    public ICommand CopyAllCmd
    {
      // Copies every product group, hidden ones included, in the order of ReportsByProduct.
      get { return new RelayCommand(CopyReports); }
    }

    void CopyReports(object o)
    {
      // Same spinner and background-worker pattern as ReportCollection.CopyReports, but over all
      // groups.
      var spinner = new SpinnerOverlayVM();
      AppUi3.Current.QueueOverlay(spinner, false);
      SdBackgroundWorker.Do
      (
        bw =>
        {
          using (var local = App.Current.OpenDbLang(TranslationContext.Local))
          using (var sdb = App.Current.OpenDbLang(TranslationContext.AlvovioDb))
            return GetReportText(local, sdb); 
        },
        (e) =>
        {
          try
          {
            SdClipboard.SetText(e.Result.ToString());
          }
          finally
          {
            AppUi3.Current.CloseOverlay(spinner);
          }
        }
      );
    }

    string GetReportText(DbLang local, DbLang sdb)
    {
      var sb = new System.Text.StringBuilder();
      foreach (var report in ReportsByProduct)
        sb.AppendDelimited(report.GetReportText(local, sdb), Separator);

      return sb.ToString();
    }

    public bool AreFiltersApplied
    {
      get
      {
        // True when any filter in any list is not checked (false or null); a null list counts as
        // no filter applied.
        if (ProductFilters != null && ProductFilters.TrueForAny(filter => filter.IsChecked != true))
        {
          return true;
        }

        if (ReportTypeFilters != null && ReportTypeFilters.TrueForAny(filter => filter.IsChecked != true))
        {
          return true;
        }

        return ReportStatusFilters != null && ReportStatusFilters.TrueForAny(filter => filter.IsChecked != true);
      }
    }

    public ICommand ClearFiltersCmd
    {
      get
      {
        return new RelayCommand((o) =>
        {
          // Unlike ExecuteSubcommand, a failure here is reported to the user through ReportToUser
          // instead of being ignored.
          try { ResetFilters(); }
          catch (Exception ex) { Help.ExtensionMethods.ReportToUser(ex); }
        });
      }
    }
  }
}
