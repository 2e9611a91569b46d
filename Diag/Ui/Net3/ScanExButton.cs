/*
 * Models for the scan view's toolbar buttons. Each subclass supplies an image file name and
 * localizable text and tooltip keys. The base class turns the file name into a resource path,
 * tracks IsEnabled with change notification and forwards clicks to the handler given to its
 * constructor. SetEnabled leaves a button alone when it reports IsAlwaysEnabled.
 */
using System;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help;
using Alvovio.Diag.Framework.Log;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public abstract class ScanExButton : NotifyPropertyChanged
    {
        public abstract string ImageFileName { get; }
        private bool _IsEnabled;

        /// <summary>
        /// The setter raises the change notification even when the value is unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// When true, SetEnabled does nothing, so the button keeps whatever IsEnabled it set for
        /// itself.
        /// </summary>
        public virtual bool IsAlwaysEnabled => false;

        public LtString ToolTip { get; set; }
        public LtString Text { get; set; }

        /// <summary>
        /// Example: ScanExButtonCopy gives /Alvovio;component/Images/Copy_32.png.
        /// </summary>
        public string UriSource => "/Alvovio;component/Images/" + ImageFileName;

        public event EventHandler Clicked;

        /// <summary>
        /// The handler passed in is subscribed here; further handlers can still be added through
        /// Clicked.
        /// </summary>
        public ScanExButton(EventHandler clicked)
        {
            Clicked += clicked;
        }

        /// <summary>
        /// Does nothing when Clicked has no handlers.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            Clicked?.Invoke(sender, e);
        }

        public void SetEnabled(bool isEnabled)
        {
            if (IsAlwaysEnabled == false)
            {
                IsEnabled = isEnabled;
            }
        }

    }

    [Localize]
    public class ScanExButtonCopy : ScanExButton
    {
        public override string ImageFileName => "Copy_32.png";

        public ScanExButtonCopy(EventHandler clicked) : base(clicked)
        {
            Text = "Copy_LT";
            ToolTip = "CopyFilesToSingleLocation_LT";
        }
    }

    [Localize]
    public class ScanExButtonInsight : ScanExButton
    {
        public override string ImageFileName => "Cloud.png";

        public ScanExButtonInsight(EventHandler clicked) : base(clicked)
        {
            Text = "Insight_LT";
            ToolTip = "InsightToolTip_LT";
        }
    }

    [Localize]
    public class ScanExButtonFilter : ScanExButton
    {
        public override string ImageFileName => "Filter_32.png";

        public override bool IsAlwaysEnabled => true;

        public ScanExButtonFilter(EventHandler clicked) : base(clicked)
        {
            Text = "Filter_LT";
            ToolTip = "FilterToolTip_LT";
            // SetEnabled ignores this button, so the constructor must turn it on itself, or it
            // would stay at the default false.
            IsEnabled = true;
        }

    }

}
