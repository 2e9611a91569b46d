/*
 * User control that holds a list of MainSection items, each with its own key/value rows and
 * SubSections of further rows. The layout root's DataContext is the control itself, and the header
 * background brushes default to transparent. GetSdKeyValueLTList loads the rows for one product
 * and numbered lookup from the database. It wraps each SdKeyValue as an SdKeyValueLT, whose Key_LT
 * and Value_LT hold the key and value as localizable strings. MainSection and SubSection start
 * with empty lists, so callers can add rows without creating them first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for SdKeyValuesTree.xaml
    /// </summary>
    public partial class SdKeyValuesTree : UserControl
    {

        #region MAINSECTIONS
        public List<MainSection> MAINSECTIONS
        {
            get { return GetValue(MAINSECTIONSProperty) as List<MainSection>; }
            set { SetValue(MAINSECTIONSProperty, value); }
        }

        /// <summary>
        /// Each control gets its own list in the constructor, so adding to the list of one
        /// control does not show up in any other.
        /// </summary>
        public static readonly DependencyProperty MAINSECTIONSProperty =
             DependencyProperty.Register("MAINSECTIONS", typeof(List<MainSection>), typeof(SdKeyValuesTree),
             new PropertyMetadata(null));
        #endregion

        #region MainSectionHeaderBGColor
        public Brush MainSectionHeaderBGColor
        {
            get { return (Brush)GetValue(MainSectionHeaderBGColorProperty); }
            set { SetValue(MainSectionHeaderBGColorProperty, value); }
        }

        public static readonly DependencyProperty MainSectionHeaderBGColorProperty =
          DependencyProperty.Register("MainSectionHeaderBGColor", typeof(Brush), typeof(SdKeyValuesTree), new UIPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        #endregion

        #region SubSectionHeaderBGColor
        public Brush SubSectionHeaderBGColor
        {
            get { return (Brush)GetValue(SubSectionHeaderBGColorProperty); }
            set { SetValue(SubSectionHeaderBGColorProperty, value); }
        }

        public static readonly DependencyProperty SubSectionHeaderBGColorProperty =
          DependencyProperty.Register("SubSectionHeaderBGColor", typeof(Brush), typeof(SdKeyValuesTree), new UIPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        #endregion

        public SdKeyValuesTree()
        {
            // Assigned before InitializeComponent, so the list already exists when the XAML is
            // loaded.
            SetValue(MAINSECTIONSProperty, new List<MainSection>());
            InitializeComponent();
            // Only the layout root gets this control as its DataContext, so the control's own
            // DataContext stays free for whatever its parent sets.
            LayoutRoot.DataContext = this;
        }

        /// <summary>
        /// The index is appended to the lookup name with no separator: lookup Policy with index 2
        /// matches LookupName 'Policy2'. Each matching row becomes a new SdKeyValueLT carrying the
        /// same product, lookup name, key, value and status.
        /// </summary>
        public static ICollection<SdKeyValueLT> GetSdKeyValueLTList(Db db, string productName, string lookup, int index)
        {
            // Single quotes in product and lookup are doubled before they go inside the quoted
            // literals; the index is an int and is written as digits.
            var whereClause = string.Format("Product = '{0}' AND LookupName = '{1}{2}'",
                EscapeSqlLiteral(productName), EscapeSqlLiteral(lookup), index);
            var sdKeyValues = TableRow<SdKeyValue, SdKeyValueTbl>.LookupList(db, new SqlWhere(whereClause));
            var sdKeyValueLTList = new List<SdKeyValueLT>();
            foreach (var sk in sdKeyValues)
            {
                sdKeyValueLTList.Add(new SdKeyValueLT(sk.Product, sk.LookupName, sk.Key, sk.Value, sk.Status));
            }
            return sdKeyValueLTList;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Example: a'b becomes a''b. A null input passes through as null.
            return value?.Replace("'", "''");
        }
    }

    [Localize]
    public class SdKeyValueLT : SdKeyValue
    {
        [Localize]
        public LtString Key_LT { get; set; }

        [Localize]
        public LtString Value_LT { get; set; }

        /// <summary>
        /// status defaults to Ok. The key and value also go into the LtString properties, so the
        /// plain and localizable forms start out equal.
        /// </summary>
        public SdKeyValueLT(string product, string lookup, string key, string value, SdKeyValueTbl.Status status = SdKeyValueTbl.Status.Ok)
            : base(product, lookup, key, value, status)
        {
            Key_LT = key;
            Value_LT = value;
        }
    }

    [Localize]
    public class SubSection : Alvovio.Diag.Framework.NotifyPropertyChanged
    {
        private List<SdKeyValueLT> _subSectionInfo;

        [Localize]
        public LtString SubSectionHeader { get; set; }

        [Localize]
        public LtString SubSectionFootNote { get; set; }

        [Localize]
        public List<SdKeyValueLT> SubSectionInfo
        {
            get { return _subSectionInfo; }
            set { _subSectionInfo = value; }
        }

        public SubSection()
        {
            _subSectionInfo = new List<SdKeyValueLT>();
        }
    }

    [Localize]
    public class MainSection : NotifyPropertyChanged
    {

        private List<SdKeyValueLT> _mainSectionInfo;
        /// <summary>
        /// Backing list for SubSections.
        /// </summary>
        private List<SubSection> _policySections;

        [Localize]
        public LtString MainSectionHeader { get; set; }

        [Localize]
        public List<SdKeyValueLT> MainSectionInfo
        {
            get { return _mainSectionInfo; }
            set { _mainSectionInfo = value; }
        }

        [Localize]
        public List<SubSection> SubSections
        {
            get { return _policySections; }
            set { _policySections = value; }
        }

        /// <summary>
        /// Both lists start empty rather than null, so rows and subsections can be added straight
        /// away.
        /// </summary>
        public MainSection()
        {
            _mainSectionInfo = new List<SdKeyValueLT>();
            _policySections = new List<SubSection>();
        }
    }
}
