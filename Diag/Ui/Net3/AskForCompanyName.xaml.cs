using System;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Asks for the customer's company name that the Word documents carry.
    /// </summary>
    public partial class AskForCompanyName : Window
    {
        public AskForCompanyName()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The company name dialog: prefilled with the stored name; OK stores the name and closes with
    /// true (only when a name is given), Cancel closes with false.
    /// </summary>
    [Localize]
    public class AskForCompanyNameVM : WindowViewModel<AskForCompanyName>
    {
        string _Customer;
        public string Customer
        {
            get { return _Customer; }
            set { _Customer = value; OnPropertyChanged("Customer"); }
        }

        public LtString TitleStr { get; private set; }
        public LtString PromptStr { get; private set; }
        public LtString OkStr { get; private set; }
        public LtString CancelStr { get; private set; }
        public ICommand OkCmd { get; private set; }

        public AskForCompanyNameVM()
        {
            TitleStr = "CreateWordDoc_LT";
            PromptStr = "CompanyName_LT";
            OkStr = "OK_LT";
            CancelStr = "Cancel_LT";
            Customer = CompanyNameUI.ReadCompanyName();
            OkCmd = new RelayCommand(o =>
            {
                if (string.IsNullOrEmpty(Customer))
                    return;
                CompanyNameUI.WriteCompanyName(Customer);
                View.DialogResult = true;
            });
            UpdateIsoText();
        }
    }

    /// <summary>
    /// The company name of the last Word document, kept for the session (not in the report: an
    /// opened report is read-only), so the next document is prefilled with it.
    /// </summary>
    public static class CompanyNameUI
    {
        static string _CompanyName = string.Empty;

        public static string ReadCompanyName()
        {
            return _CompanyName;
        }

        public static void WriteCompanyName(string name)
        {
            _CompanyName = name ?? string.Empty;
        }
    }

    /// <summary>A dialog that a caller only shows (e.g. CreateWordDocVM, created by name).</summary>
    public interface IDialog
    {
        bool? ShowDialog();
    }
}
