/*
 * Models a debug option as one registry value that can be read from the system, changed and
 * written back. Four RegValue fields hold the current value, the value used when disabling, the
 * value for the default enabled state, and how an absent value is to be read. Property setters
 * turn plain objects into RegValues through _SetValue, and getters turn them back through
 * _GetValue. ReadFromSystem loads _Value from the registry and the Set...Value methods replace it.
 * Commit then deletes the registry value when _Value is null, writes it otherwise, and skips a
 * NoChange marker.
 */
using System;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    [Localize]
    public class DebugRegValue : DebugOption
    {
        private RegValue _InitialDisabledValue;
        private RegValue _InterpretIfMissingValue;
        private RegValue _DefaultDebugEnabledValue;
        /// <summary>
        /// null means the registry value should be absent, so Commit deletes it; a NoChange kind
        /// means the registry is left as it is.
        /// </summary>
        protected RegValue _Value;

        /// <summary>
        /// Value found by the last ReadFromSystem that located the registry value; DisplayValue
        /// shows it while _Value is a NoChange marker.
        /// </summary>
        private object _last_value_from_system;

        public DebugRegValue()
        {
        }

        public override object InitialDisabledValue { get { return _GetValue(_InitialDisabledValue); } set { _SetValue(out _InitialDisabledValue, value); } }

        /// <summary>
        /// A NoChange marker is stored here as null, so an absent value is never read as no change.
        /// </summary>
        public override object InterpretIfMissingValue { get { return _GetValue(_InterpretIfMissingValue); } set { _SetValue(out _InterpretIfMissingValue, (value is NoChangeValue) ? null : value); } }

        public override object DefaultDebugEnabledValue { get { return _GetValue(_DefaultDebugEnabledValue); } set { _SetValue(out _DefaultDebugEnabledValue, value); } }

        /// <summary>
        /// Maps a null RegValue to null, a NoChange kind to the DebugOption.NoChange marker, and
        /// anything else to its underlying value.
        /// </summary>
        private object _GetValue(RegValue value)
        {
            if (value == null)
            {
                return null;
            }
            return (value.Kind == RegValueKind.NoChange) ? DebugOption.NoChange : value.GetValue();
        }

        /// <summary>
        /// Converts an object into a RegValue named ValueName. null stays null, a NoChangeValue
        /// becomes a NoChange marker, and strings and byte arrays become string and binary values.
        /// When ValueKind is not Unknown, other objects are unboxed as uint, else as int
        /// reinterpreted as uint (in the default unchecked context -1 becomes 4294967295). Any
        /// other type, such as a boxed long, ends up as a NoChange marker. ValueName and ValueKind
        /// must already be set, because they shape the result.
        /// </summary>
        private void _SetValue(out RegValue value, object new_value)
        {
            value = null;
            if (new_value != null)
            {
                if (new_value is NoChangeValue)
                {
                    value = new RegUnknown(ValueName, new byte[0], RegValueKind.NoChange);
                }
                else if (new_value is string)
                {
                    value = new RegString(ValueName, new_value.ToString());
                }
                else if (new_value is byte[])
                {
                    value = new RegBinary(ValueName, (byte[])new_value);
                }
                else
                {
                    if (ValueKind == RegValueKind.Unknown)
                    {
                        value = new RegUnknown(ValueName, (byte[])new_value, RegValueKind.Unknown);
                    }
                    else
                    {
                        try
                        {
                            value = new RegDword(ValueName, (uint)new_value);
                        }
                        catch
                        {
                            try
                            {
                                value = new RegDword(ValueName, (uint)(int)new_value);
                            }
                            catch
                            {
                                value = new RegUnknown(ValueName, new byte[0], RegValueKind.NoChange);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switching the option on or off involves no actions beyond the registry value itself.
        /// </summary>
        public override System.Collections.Generic.ICollection<IDebugActionItem> DebugActionsOn
        {
            get { return null; }
        }

        public override System.Collections.Generic.ICollection<IDebugActionItem> DebugActionsOff
        {
            get { return null; }
        }

        public override object Value
        {
            get { return _GetValue(_Value); }
            // The three display properties derive from _Value, so their change notifications go
            // out as well, before the OnValueChanged hook runs.
            set
            {
                _SetValue(out _Value, value);
                OnPropertyChanged("Value");
                OnPropertyChanged("DisplayValue");
                OnPropertyChanged("DisplayDwordValue");
                OnPropertyChanged("DisplayStringValue");
                OnValueChanged();
            }
        }
        /// <summary>
        /// Hook for subclasses, called after Value is set, after ReadFromSystem and after the
        /// Set...Value methods.
        /// </summary>
        protected virtual void OnValueChanged()
        {
        }

        // see what system is using
        public override object DisplayValue
        {
            // Falls back in order: the current value; for a NoChange marker, the last value read
            // from the system; then, if still null, the interpret-if-missing value.
            get 
            {
                object v = _GetValue(_Value);
                if (v is NoChangeValue)
                {
                    v = _last_value_from_system;
                }
                return v ?? _GetValue(_InterpretIfMissingValue);
            }
            set { Value = value; }
        }

        public uint DisplayDwordValue
        {
            get
            {
                object v = DisplayValue;
                // Anything that is not a uint, including null or a string, reads as 0.
                return (v is uint) ? (uint)v : unchecked((uint)0);
            }
            set { Value = value; }
        }

        public string DisplayStringValue
        {
            get
            {
                return DisplayValue as string;
            }
            set { Value = value; }
        }

        /// <summary>
        /// Does nothing without a key name. _Value is cleared first, so a missing registry value
        /// leaves it null, which Commit treats as a delete. ConvertValueName strips the id prefix
        /// from the name before the lookup. Exceptions are swallowed; _Value then stays null and
        /// the hook is not called.
        /// </summary>
        public override void ReadFromSystem()
        {
            if (String.IsNullOrEmpty(KeyName))
            {
                return;
            }
            _Value = null;
            try
            {
                RegValue rv;
                if (Win.RegKey.TryGetValue(KeyName, ConvertValueName(ValueName), SystemView, out rv))
                {
                    _Value = rv;
                    _last_value_from_system = Value;
                }
                OnValueChanged();
            }
            catch
            {
            }
        }

        /// <summary>
        /// null deletes the registry value, a NoChange marker writes nothing, and any other value
        /// is written.
        /// </summary>
        public override void Commit()
        {
            if (_Value == null)
            {
                _DeleteValue();
            }
            else if (_Value.Kind != RegValueKind.NoChange)
            {
                _WriteValue();
            }
        }

        /// <summary>
        /// A NoChange default leaves _Value as it is, while a null default makes the enabled state
        /// the absence of the value. Fields are set directly, so no property-change notifications
        /// are raised.
        /// </summary>
        public override void SetDefaultEnabledValue()
        {
            if (_DefaultDebugEnabledValue == null)
            {
                _Value = null;
            }
            else if (_DefaultDebugEnabledValue.Kind != RegValueKind.NoChange)
            {
                _Value = _DefaultDebugEnabledValue;
            }
            OnValueChanged();
        }

        /// <summary>
        /// Restores the disabled value, which may be null (absent) or a NoChange marker.
        /// </summary>
        public override void SetDisabledValue()
        {
            _Value = _InitialDisabledValue;
            OnValueChanged();
        }

        /// <summary>
        /// Deletion failures, including a value that is not there, are ignored.
        /// </summary>
        protected void _DeleteValue()
        {
            if (String.IsNullOrEmpty(KeyName))
            {
                return;
            }
            try
            {
                WritableRegKey.DeleteValue(KeyName, ValueName, SystemView);
            }
            catch (Exception)
            {
                // No real error checking here. Should not matter if the key does not exist
            }
        }

        /// <summary>
        /// Writes _Value, which carries its own name and kind; errors are ignored.
        /// </summary>
        protected void _WriteValue()
        {
            if (String.IsNullOrEmpty(KeyName))
            {
                return;
            }
            try
            {
                WritableRegKey.SetValue(KeyName,
                  _Value, SystemView);
            }
            catch (Exception)
            {
                // No real error checking here
            }
        }

        public override bool IsDefaultEnabled
        {
            get { return ValueEquals(_Value, _DefaultDebugEnabledValue); }
        }

        /// <summary>
        /// value2 is the reference. A null reference matches only null, and Dword and String
        /// compare both kind and content. NoChange matches anything, including null, and any other
        /// kind, such as binary, never matches.
        /// </summary>
        public static bool ValueEquals(RegValue value1, RegValue value2)
        {
            if (value2 == null)
            {
                return value1 == null;
            }
            switch (value2.Kind)
            {
                case RegValueKind.Dword: return value1 != null && value1.Kind == RegValueKind.Dword && value1.DwordValue == value2.DwordValue;
                case RegValueKind.String: return value1 != null && value1.Kind == RegValueKind.String && value1.StringValue == value2.StringValue;
                case RegValueKind.NoChange: return true;
            }
            return false;
        }

        /// <summary>
        /// Like ValueEquals, except that a Dword counts when the current value is at least the
        /// default: a default of 2 accepts a current 3 but not 1.
        /// </summary>
        public override bool IsAtLeastDefaultEnabled
        {
            get
            {
                if (_DefaultDebugEnabledValue == null)
                {
                    return _Value == null;
                }
                switch (_DefaultDebugEnabledValue.Kind)
                {
                    case RegValueKind.Dword: return _Value != null && _Value.Kind == RegValueKind.Dword && _Value.DwordValue >= _DefaultDebugEnabledValue.DwordValue;
                    case RegValueKind.String: return _Value != null && _Value.Kind == RegValueKind.String && _Value.StringValue == _DefaultDebugEnabledValue.StringValue;
                    case RegValueKind.NoChange: return true;
                }
                return false;
            }
        }

        public override bool IsDebugDisabled
        {
            // Missing values on both sides are replaced by the interpret-if-missing value. Take a
            // null disabled value, an interpret-if-missing Dword 0 and a null _Value: both sides
            // become Dword 0, so the option reads as disabled.
            get {  return ValueEquals(_Value??_InterpretIfMissingValue, _InitialDisabledValue??_InterpretIfMissingValue); }
        }

        /// <summary>
        /// Compares the effective value, which is the current value or else the
        /// interpret-if-missing one; a missing or non-Dword value never matches.
        /// </summary>
        public bool ValueEquals(uint i)
        {
            RegValue v = _Value ?? _InterpretIfMissingValue;
            if (v == null || v.Kind != RegValueKind.Dword)
            {
                return false;
            }
            return v.DwordValue == i;
        }

        /// <summary>
        /// Same rule for strings: only a String-kind effective value can match.
        /// </summary>
        public bool ValueEquals(String s)
        {
            RegValue v = _Value ?? _InterpretIfMissingValue;
            if (v == null || v.Kind != RegValueKind.String)
            {
                return false;
            }
            return v.StringValue == s;
        }

        public String KeyName { get; set; }

        public String ValueName { get; private set; }

        public RegValueKind ValueKind { get; set; }
        public SystemView SystemView { get; set; }
        /// <summary>
        /// KeyName, ValueName, ValueKind and SystemView are set before the values, because
        /// _SetValue builds RegValues from ValueName and ValueKind. The initial disabled value also
        /// becomes the starting Value.
        /// </summary>
        public DebugRegValue(String title, String keyName, String valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value)
        {
            Title = title;
            KeyName = keyName;
            ValueName = valueName;
            ValueKind = valueKind;
            SystemView = systemView;
            InitialDisabledValue = initial_disabled_value;
            Value = initial_disabled_value;
        }

        private void ShowError(System.ComponentModel.Win32Exception exception)
        {
            // No error.  The value probably does not exist
        }

        // valueName in DebugSdb is a concatenation of a unique id and the desired name
        //  the id is only to easily generate a unique key to store into the database,
        //  we read the value using the desired name only
        private string ConvertValueName(string valueName)
        {
            // For "17__EnableLog" the split yields "17" and "EnableLog" and the last part is
            // returned. A name with no "__" comes back whole, and "a__b__c" gives "c".
            String[] names = valueName.Split(new string[] {"__"}, StringSplitOptions.None);
            return names[names.Length-1];
        }

        public override DebugOption Clone()
        {
            return new DebugRegValue(this);
        }

        /// <summary>
        /// ValueKind and ValueName are copied before any value property, since the setters convert
        /// through _SetValue. The copy therefore builds its own RegValue objects instead of sharing
        /// them. Setting Value here also raises the change notifications and OnValueChanged.
        /// </summary>
        public DebugRegValue(DebugRegValue that)
            : base(that)
        {
            ValueKind = that.ValueKind;
            ValueName = that.ValueName;
            DefaultDebugEnabledValue = that.DefaultDebugEnabledValue;
            InitialDisabledValue = that.InitialDisabledValue;
            InterpretIfMissingValue = that.InterpretIfMissingValue;
            KeyName = that.KeyName;
            SystemView = that.SystemView;
            Value = that.Value;
            _last_value_from_system = that._last_value_from_system;
        }

        /// <summary>
        /// Changing this option never calls for a reboot or a service restart.
        /// </summary>
        public override bool RequiresReboot
        {
            get
            {
                return false;
            }
        }

        public override bool RequiresServiceRestart(bool Restoring = false)
        {
            return false;
        }
    }

    /// <summary>
    /// Same registry behaviour as DebugRegValue; Clone is overridden so that copies keep this type.
    /// </summary>
    [Localize]
    public class SSM_DebugRegValue : DebugRegValue
    {
        public SSM_DebugRegValue() { }
        public SSM_DebugRegValue(SSM_DebugRegValue that)
            : base(that)
        {
        }

        public SSM_DebugRegValue(String title, String keyName, String valueName, RegValueKind valueKind, SystemView systemView, object initial_disabled_value)
            : base(title, keyName, valueName, valueKind, systemView, initial_disabled_value)
        {
        }

        public override DebugOption Clone()
        {
            return new SSM_DebugRegValue(this);
        }

        /// <summary>
        /// Same rule as the base Commit: null deletes, NoChange skips, anything else is written.
        /// </summary>
        public override void Commit()
        {
            if (_Value == null)
            {
                _DeleteValue();
            }
            else if (_Value.Kind != RegValueKind.NoChange)
            {
                _WriteValue();
            }
        }
    }
}
