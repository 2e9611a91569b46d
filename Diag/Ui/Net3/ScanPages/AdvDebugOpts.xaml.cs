/*
 * Lets the user edit advanced debug settings for each checked product that supplies an options UI,
 * one tab per product, and optionally save them to XML files. The window listens for debug-model
 * changes bubbling up from its content and, like the view model's tab selection, keeps
 * ShowSaveDebugConfig in step with the selected product's SaveDebugConfigurationToXml flag. The
 * view model loads each options UI from a product's enabled settings. SaveTo copies edited
 * settings back to the products. The save command writes one XML file per product and records the
 * path in the registry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for AdvDebugOpts.xaml
    /// </summary>
    public partial class AdvDebugOpts : BorderlessWindow
    {
        public AdvDebugOpts()
        {
            InitializeComponent();
            // The handler is attached at window level, so it catches DebugModelChangedEvent raised
            // by any child tab content as the event bubbles up.
            AddHandler(RoutedEventCollection.DebugModelChangedEvent, new RoutedEventHandler(Window_UserControl_DebugModelChangedEventHandlerMethod));
        }


        /// <summary>
        /// Defaults to false, so the save option stays hidden until the view model or a model
        /// change sets it from the selected product's settings.
        /// </summary>
        public static readonly DependencyProperty ShowSaveDebugConfigProperty =
            DependencyProperty.Register("ShowSaveDebugConfig",
            typeof(Boolean),
            typeof(AdvDebugOpts),
            new PropertyMetadata(false)
            );

        public Boolean ShowSaveDebugConfig
        {
            get { return (Boolean)GetValue(ShowSaveDebugConfigProperty); }
            set { SetValue(ShowSaveDebugConfigProperty, value); }
        }

        /// <summary>
        /// For a routed handler added with AddHandler, sender is the element the handler is on,
        /// this window, so the window's DataContext must be an AdvDebugOptsVM with a selected tab
        /// that is a valid index into ProductOptions.
        /// </summary>
        private void Window_UserControl_DebugModelChangedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            var dbgOptsVM = ((FrameworkElement)sender).DataContext as AdvDebugOptsVM;
            ShowSaveDebugConfig = dbgOptsVM.ProductOptions[dbgOptsVM.SelectedTabIndex].DebugSettings.SaveDebugConfigurationToXml;
        }
    }

    /// <summary>
    /// ProductOptions and the dictionary hold the same options UI objects. The list sets the tab
    /// order and is used for reading state and SaveTo, while the dictionary, keyed by product short
    /// name, drives saving to XML.
    /// </summary>
    internal class AdvDebugOptsVM : WindowViewModel<AdvDebugOpts>
    {
        List<IAdvancedDebugOptionsUi> _ProductOptions = new List<IAdvancedDebugOptionsUi>();
        public List<IAdvancedDebugOptionsUi> ProductOptions
        {
            get { return _ProductOptions; }
        }

        /// <summary>
        /// Keyed by ShortName, so a second product with the same short name replaces the first
        /// entry here while both stay in ProductOptions.
        /// </summary>
        Dictionary<string, IAdvancedDebugOptionsUi> _ProductAdvDebugOptionsDict = new Dictionary<string, IAdvancedDebugOptionsUi>();

        public string WindowTitle
        {
            get { return UiNames.ThisApp; }
        }

        int _SelectedTabIndex = 0;
        /// <summary>
        /// Changing the tab raises SaveDebugConfigEnabled as well, because that value is read
        /// through the selected index, and pushes it into the view's dependency property.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                _SelectedTabIndex = value;
                OnPropertyChanged("SelectedTabIndex");
                OnPropertyChanged("SaveDebugConfigEnabled");
                View.ShowSaveDebugConfig = SaveDebugConfigEnabled;
            }
        }

        /// <summary>
        /// Requires at least one product option and an in-range selected index.
        /// </summary>
        public bool SaveDebugConfigEnabled
        {
            get { return ProductOptions[_SelectedTabIndex].DebugSettings.SaveDebugConfigurationToXml; }
        }
        /// <summary>
        /// Only products that are checked, have a plugin, and whose plugin returns a non-null
        /// options UI get a tab. Each one starts from the product's currently enabled debug
        /// settings.
        /// </summary>
        public AdvDebugOptsVM(IEnumerable<ProductItem> products)
        {
            foreach (var pi in products)
            {
                if (pi.IsChecked == true && pi.Plugin!=null)
                {
                    var pVm = pi.Plugin.CreateAdvancedDebugOptionsUi();
                    if (pVm != null)
                    {
                        pVm.LoadFrom(pi.EnabledDebugSettings);
                        ProductOptions.Add(pVm);
                        _ProductAdvDebugOptionsDict[pi.ShortName] = pVm;
                    }
                }
            }
            // With no products there is no tab to read, so the view keeps its default of false.
            if (ProductOptions.Count > 0)
                View.ShowSaveDebugConfig = SaveDebugConfigEnabled;
        }

        /// <summary>
        /// Matching uses each options UI's IsForProduct test rather than list position. Every
        /// product that matches receives that UI's current settings.
        /// </summary>
        public void SaveTo(IEnumerable<ProductItem> products)
        {
            foreach (var pVm in ProductOptions)
                foreach (var pi in products)
                    if (pVm.IsForProduct(pi.ShortName))
                        pi.EnabledDebugSettings = pVm.DebugSettings;
        }

        public ICommand OkCmd
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    View.DialogResult = true;
                    Close(this);
                });
            }
        }

        /// <summary>
        /// Derives the shared desktop from the current user's desktop. For example,
        /// C:\Users\someone\Desktop goes up two levels to C:\Users, then becomes
        /// C:\Users\Public\Desktop, or C:\Users\All Users\Desktop if Public does not exist. Any
        /// exception is swallowed and the final existence check decides, so the result is an
        /// existing folder or null.
        /// </summary>
        private string GetPublicDesktopPath()
        {
            string path=null;
            try
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                path = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(path));
                path = System.IO.Path.Combine(path, "Public");

                if (!System.IO.Directory.Exists(path))
                {
                    // GetDirectoryName of the Public path gives back the same two-levels-up
                    // folder, so All Users is a sibling of Public.
                    path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "All Users");
                }
                path = System.IO.Path.Combine(path, "Desktop");
            }
            catch (Exception)
            {
            }

            if (System.IO.Directory.Exists(path))
            {
                return path;
            }
            return null;
        }


        /// <summary>
        /// Loops over every product in the dictionary, so the user is asked for a folder once per
        /// product. Each save reports success or failure on its own, and the dialog then closes
        /// with a true result whatever the outcome.
        /// </summary>
        public ICommand SaveDebugConfigCmd
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    foreach (KeyValuePair<string, IAdvancedDebugOptionsUi> kvp in _ProductAdvDebugOptionsDict)
                    {
                       
                        // Each file holds only one product's settings, keyed by its short name.
                        var debValCol = new DebugValueCollection(
                            new Dictionary<string, DebugModel> { { kvp.Key, kvp.Value.DebugSettings } });

                        var debugConfigFilePath = GetDebugConfigFilePath(kvp.Key);

                        if (debValCol.SaveToXmlFile(debugConfigFilePath))
                        {
                            // The registry is written only after a successful save, so it never
                            // points at a file that failed to save.
                            WriteDebugConfigFilePathToRegistry(debugConfigFilePath);
                            LtMessageBox.Show(LtString.Format("SaveDebugConfigurationMsg_LT", debugConfigFilePath));
                        }
                        else
                        {
                            //Error message "Failed to save Debug Configuration File to path..."
                            LtMessageBox.Show(LtString.Format("SaveDebugConfigurationFailedMsg_LT", debugConfigFilePath));
                        }
                    }

                    View.DialogResult = true;
                    Close(this);
                });
            }
        }
        /// <summary>
        /// The user picks the folder, starting from the shared desktop when one is found. A random
        /// non-negative number keeps repeated saves from overwriting each other, e.g.
        /// abc_SaveDebugConfiguration_12345.xml.
        /// </summary>
        private string GetDebugConfigFilePath(string productShortName)
        {
            //get user selecte folder
            string strFolderPath = SdFolderBrowserDialog.ShowDialog(null, GetPublicDesktopPath());

            //1. PRODUCTSHORTNAME_SaveDebugConfiguration_RANDOM.xml"
            string filename = string.Format("{0}_SaveDebugConfiguration_{1}.xml",
                productShortName, (new Random()).Next());

            return System.IO.Path.Combine(strFolderPath, filename);
        }
        private void WriteDebugConfigFilePathToRegistry(string debugConfigFilePath)
        {
            //2. write the debug configuration file path to the registry
            //2a (alternate) write to registry HKLM\Software\Alvovio\BrileRo\ DebugConfigFilePath REG_EXPAND_SZ PATH
            var regStrExp = new RegExpandString("DebugConfigFilePath", debugConfigFilePath);
            try
            {
                // Written to the machine-wide 64-bit registry view as an expandable string value.
                WritableRegKey.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\BrileRo", regStrExp, SystemView.Registry64);
            }
            catch (Exception e)
            {
                // Failures are reported rather than rethrown, so the caller still shows its
                // success message.
                e.ReportTo(ReportException.To.UserAndAlvovio);
            }
        }
    }
}
