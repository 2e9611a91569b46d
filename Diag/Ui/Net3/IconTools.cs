using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>Display a Direct Link Refresh icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon</keywords>
    /// </metadata>
    /// </summary>
    public class IconRefresh : ImageEx
    {
        /// <summary>
        /// Loads the bundled image through a relative pack URI, so the image must stay a resource
        /// of the SharedUi3 assembly under Images; the 16 by 16 size is applied to ImageEx rather
        /// than read from the bitmap.
        /// </summary>
        public IconRefresh() : base()
        {
            Source = new BitmapImage(new Uri("/Alvovio;component/Images/Refresh.png", UriKind.Relative));
            ImageWidth = 16;
            ImageHeight = 16;
        }
    }

    // Vector Icons
    //****************************************************************************************
    //****************************************************************************************

    /// <summary>Base class for all VectorIcon derived diagnostic icon controls
    /// 
    /// The <see cref="Foreground"/> color is exposed to the icon's content as the "IconBrush" resource.
    /// </summary>
    public class VectorIcon : Border
    {
        /// <summary>
        /// Each instance owns its own brush in its own Resources, so icon content that looks up
        /// "IconBrush" picks up that instance's colour rather than a shared one.
        /// </summary>
        public VectorIcon() : base()
        {
            SnapsToDevicePixels = true; //vector images MUST have this
            var br = new SolidColorBrush();
            // The brush colour is bound, not copied, so a later change to Foreground, including
            // one made by a style trigger, repaints the icon content.
            BindingOperations.SetBinding(br, SolidColorBrush.ColorProperty, new Binding("Foreground")
            {
                Source = this
            });
            // Adding the key a second time to the same dictionary would throw, so subclasses must
            // not add "IconBrush" themselves.
            Resources.Add("IconBrush", br);
        }

        /// <summary>
        /// This Foreground is a Color rather than a Brush, because it feeds
        /// SolidColorBrush.ColorProperty through the binding above.
        /// </summary>
        public Color Foreground
        {
            get { return (Color)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public static readonly DependencyProperty ForegroundProperty =
        DependencyProperty.Register("Foreground", typeof(Color), typeof(VectorIcon));
    }

    //Gray
    //****************************************************************************************
    //****************************************************************************************

    /// <summary>Display a Gray vector icon control, shown in light gray while disabled
    /// </summary>
    public class GrayVectorIcon : VectorIcon
    {
        public GrayVectorIcon() : base()
        {
            // The colour is set through a style, not assigned directly, because a local value
            // would outrank the trigger and the icon would stay dark gray while disabled.
            var st = new Style(typeof(GrayVectorIcon));
            st.Setters.Add(new Setter(GrayVectorIcon.ForegroundProperty, Color.FromRgb(108, 108, 108)));
            var tr = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            tr.Setters.Add(new Setter(GrayVectorIcon.ForegroundProperty, Colors.LightGray));
            st.Triggers.Add(tr);
            Style = st;
        }
    }

    //Yellow
    //****************************************************************************************
    //****************************************************************************************

    /// <summary>Display a Yellow vector icon control
    /// </summary>
    public class YellowVectorIcon : VectorIcon
    {
        public YellowVectorIcon() : base()
        {
            // Assigned as a local value, so this colour does not change when the icon is disabled.
            Foreground = Color.FromRgb(254, 192, 13);
        }
    }

    /// <summary>Display a yellow Training icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconTraining : YellowVectorIcon
    {
        public IconTraining()
            : base()
        {
            // Runs after the base constructor, so "IconBrush" already exists when the XAML content
            // resolves it.
            InitializeComponent();
        }
    }

    /// <summary>Display a yellow Email icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconEmail : YellowVectorIcon
    {
        public IconEmail()
            : base()
        {
            InitializeComponent();
        }
    }

    /// <summary>Display a yellow Folders icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconFolders : YellowVectorIcon
    {
        public IconFolders()
            : base()
        {
            InitializeComponent();
        }
    }

    /// <summary>Display a yellow Head icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconHead : YellowVectorIcon
    {
        public IconHead()
            : base()
        {
            InitializeComponent();
        }
    }

    /// <summary>Display a yellow Heads icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconHeads : YellowVectorIcon
    {
        public IconHeads()
            : base()
        {
            InitializeComponent();
        }
    }

    /// <summary>Display a SymHelp icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon</keywords>
    /// </metadata>
    /// </summary>
    public class IconSymHelp : ImageEx
    {
        public IconSymHelp()
            : base()
        {
            // Same pack URI rule as the refresh icon, shown at 32 by 32.
            Source = new BitmapImage(new Uri("/Alvovio;component/Images/SymHelp.png", UriKind.Relative));
            ImageWidth = 32;
            ImageHeight = 32;
        }
    }

    /// <summary>Display a yellow Search icon
    /// 
    /// <metadata>
    /// <category>Diagnostics</category>
    /// <subcategory>Icons</subcategory>
    /// <keywords>Diagnostic Icon, VectorIcon</keywords>
    /// </metadata>
    /// </summary>
    public partial class IconSearch : YellowVectorIcon
    {
        public IconSearch()
            : base()
        {
            InitializeComponent();
        }
    }
}

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>Gray vector icons of the potential-risk actions: copy, remove and insight.</summary>
    public partial class IconCopy : GrayVectorIcon
    {
        public IconCopy() : base() { InitializeComponent(); }
    }

    public partial class IconRemove : GrayVectorIcon
    {
        public IconRemove() : base() { InitializeComponent(); }
    }

    public partial class IconInsight : GrayVectorIcon
    {
        public IconInsight() : base() { InitializeComponent(); }
    }
}
