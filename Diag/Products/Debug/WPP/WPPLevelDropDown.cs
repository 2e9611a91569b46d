using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Alvovio.Help;
using System.Collections.Generic;
using System;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Products.Debug.WPP
{
    /// <summary>
    /// This class represents the Drop Down component used to show the filters available for
	/// the Wpp Tracelevel with the intended behavior, i.e., we should be able to save any
	/// filter state and recover that when the product reboots 
    /// </summary>
    public class WPPLevelDropDown : Alvovio.Diag.Ui.DebugOptionComboBox
    {
        /// <summary>
        /// Storage for the current value
        /// </summary>
		TraceLevel _Value = (Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == Globals.SymHelpProperties.WppLoggingTraceLevel.Verbose) ? TraceLevel.Verbose : TraceLevel.Information; 
		
		/// <summary>
		/// The order must match SelectedIndex: index 0 is Information and index 1 is Verbose, since
		/// the index is the level minus 4.
		/// </summary>
		public List<Framework.LtString> _DisplayValues = new List<Framework.LtString> { "TraceLevel_Information_LT", "TraceLevel_Verbose_LT" };

		/// <summary>
        /// Setup the various defaults
        /// </summary>
        public WPPLevelDropDown()
        {
            // The override below ignores this assignment; it is kept only for the base contract.
            this.InterpretIfMissingValue = 0;

            // Copied this logic from the editable pane version of the set trace level class
            if (Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == Globals.SymHelpProperties.WppLoggingTraceLevel.Verbose)
            {
                // The DefaultDebugEnabledValue setter is empty, so neither branch stores anything
                // and the getter always returns Information.
                this.DefaultDebugEnabledValue = TraceLevel.Verbose;
            }
            else
            {
                this.DefaultDebugEnabledValue = TraceLevel.Information;
            }

            this.ToolTip = "EpClientDebugAutoLogTraceLevel_LT"; // Only used in the gui so should be fine to have a hard coded LT string here, just maintaining the current string key
            this.Title = "TraceLevel_LT";
            DisplayValues = _DisplayValues;
            // Setting the index from the current value keeps the start value
            // chosen in the field initializer.
            this.SelectedIndex = (int)this.TraceLevelValue - 4;
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="that"></param>
        public WPPLevelDropDown(WPPLevelDropDown that)
        {
            // Value is set before the other fields, so any Value_Changed handler already attached
            // runs on the copy at this point.
            this.Value = that.Value;
            this.DisplayValues = that.DisplayValues;
            this.Title = that.Title;
            this.ToolTip = that.ToolTip;
            this.DisplayValues = that.DisplayValues;
            this.DefaultDebugEnabledValue = that.DefaultDebugEnabledValue;
            this.InterpretIfMissingValue = that.InterpretIfMissingValue;
            this.Visible = that.Visible;
        }

        /// <summary>
        /// The way the gui works, the actuall value is changed as the user changes the drop down, so nothing to do here
        /// </summary>
        public override void Commit()    { }
        
        #region DebugOption overrides

        /// <summary>
        /// This doesn't make sense for a combo box, return some value and ignore the input, Information is the low filter level as Information events are required for  
		/// the rest of the tracing to work successfully 
        /// </summary>
        public override object DefaultDebugEnabledValue
        {
            get { return TraceLevel.Information; }
            set {}
        }

        /// <summary>
        /// Return the current value of the class
        /// </summary>
        public override object DisplayValue
        {
            get
            {
                return TraceLevelValue.ToString();
            }
            set
            {
                this.Value = (value is string) ? Enum.Parse(typeof(TraceLevel), (string)value) : value;
            }
        }


        /// <summary>
        /// This doesn't make sense for a combo box, return some value and ignore the input, Information is the low filter level as Information events are required for  
		/// the rest of the tracing to work successfully 
        /// </summary>
        public override object InitialDisabledValue 
        { 
            get { return TraceLevel.Information; }
            set { }
        }

        /// <summary>
        /// This doesn't make sense for a combo box, return some value and ignore the input, Information is the low filter level as Information events are required for  
		/// the rest of the tracing to work successfully 
        /// </summary>
        public override object InterpretIfMissingValue 
        {
            get { return TraceLevel.Information; }
            set { }
        }

        /// <summary>
        /// Whether the current value equals the default enabled value
        /// </summary>
        public override bool IsDefaultEnabled
        {
            get
            {
                // Compares the boxed enum with the boxed Information returned by
                // DefaultDebugEnabledValue, so this is true only at Information.
                return TraceLevelValue.Equals(DefaultDebugEnabledValue);
            }
        }

        /// <summary>
        /// Same as being default enabled
        /// </summary>
        public override bool IsAtLeastDefaultEnabled
        {
            get
            {
                return IsDefaultEnabled;
            }
        }

        /// <summary>
        /// Return the inverse of the value
        /// </summary>
        public override bool IsDebugDisabled
        {
            get
            {
                // Verbose counts as debug-disabled and Information as enabled, because only
                // Information matches the default.
                return !IsDefaultEnabled;
            }
        }

        /// <summary>
        /// The value of this class never requires a reboot
        /// </summary>
        public override bool RequiresReboot
        {
            get { return false; }
        }

        /// <summary>
        /// Trace level never requires a service restart.
        /// </summary>
        /// <param name="Resotring"></param>
        /// <returns></returns>
        public override bool RequiresServiceRestart(bool Resotring = false)
        {
            return false;
        }

        /// <summary>
        /// Read the stored trace level setting as our current value
        /// </summary>
        public override void ReadFromSystem()
        {
            // Restores the stored level, the same way the field initializer does.
            this.Value = (Globals.SymHelpProperties.Current.DebugLoggingTraceLevel == Globals.SymHelpProperties.WppLoggingTraceLevel.Verbose) ? TraceLevel.Verbose : TraceLevel.Information;
        }

        /// <summary>
        /// Set the default value as our current value
        /// </summary>
        public override void SetDefaultEnabledValue()
        {
            this.Value = DefaultDebugEnabledValue;
        }

        /// <summary>
        /// Set the initial value as our current value
        /// </summary>
        public override void SetDisabledValue()
        {
            this.Value = InitialDisabledValue;
        }

        /// <summary>
        /// Clone the object, returning a new deep copy of the contents 
        /// </summary>
        /// <returns></returns>
        public override DebugOption Clone()
        {
            return new WPPLevelDropDown(this);
        }

        /// <summary>
        /// Save the input as the current value and throw an event to announce the change
        /// </summary>
        public override object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // Handlers receive the new value first and then the old one, and run before the
                // field is updated.
                if (Value_Changed != null)
                {
                        Value_Changed(value, Value);
                }

                // Goes through Convert.ToInt16, so the input may be an enum, an int or a numeric
                // string; values outside the enum are stored unchecked.
                _Value = (TraceLevel)Convert.ToInt16(value);

                // Raises every dependent property so the combo box refreshes its text and
                // selection together.
                OnPropertyChanged("Value");
                OnPropertyChanged("DisplayValue");
                OnPropertyChanged("DisplayStringValue");
                OnPropertyChanged("SelectedIndex");
            }
        }


        /// <summary>
        /// Tracelevel requires no actions to turn on or off 
        /// </summary>
        public override ICollection<IDebugActionItem> DebugActionsOn
        {
            get { return null; }
        }

        /// <summary>
        /// Tracelevel requires no actions to turn on or off 
        /// </summary>
        public override ICollection<IDebugActionItem> DebugActionsOff
        {
            get { return null; }
        }
        #endregion

        #region WPP specific methods and properties

        /// <summary>
        /// Read access to the actual value
        /// </summary>
        public TraceLevel TraceLevelValue
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
        #endregion

        #region Methods required by the combo box GUI

        /// <summary>
        /// Return the index corresponding to the value, just converts the int to the enum
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                // Assumes Information is 4 and Verbose is 5 in TraceLevel, so Information maps to
                // index 0 and Verbose to index 1.
                return (int)this.Value - 4;
            }
            set
            {
                // Index 1 becomes (TraceLevel)5; an index outside 0..1 produces a level with no
                // display entry.
                this.Value = (TraceLevel)(value + 4);
               
                OnPropertyChanged("SelectedIndex");
            }
        }
        #endregion
    }

}
