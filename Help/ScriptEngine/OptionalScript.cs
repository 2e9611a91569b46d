/*
 * Describes optional script steps that can be toggled in the UI and from the command line.
 * OptionalScript groups named commands under a title, with a bindable enabled flag and optional
 * command-line options that force it on or off. SetFromCommandline applies those options to a set
 * of scripts. OptionalScriptCmd compares by name. OptionalScriptFile adds a resource file and a
 * product, and compares field by field, with empty fields on the left side matching anything.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using Alvovio.Help.Globals;

namespace Alvovio.Help.ScriptEngine
{
    public class OptionalScript : UiPropertyChange
    {
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        bool _IsEnabled;

        public string Title { get; set; }

        public List<OptionalScriptCmd>  Commands { get; set; }

        public CmdLineOption? CmdLineEnable { get; set; }

        public CmdLineOption? CmdLineDisable { get; set; }

        public OptionalScript(bool isEnabled, string title, OptionalScriptCmd command) : this(isEnabled, title, new List<OptionalScriptCmd>() { command })
        {
        }

        public OptionalScript(bool isEnabled, string title, List<OptionalScriptCmd> commands)
        {
            IsEnabled = isEnabled;
            Title = title;
            Commands = commands;
        }

        public OptionalScript Clone()
        {
            // The copy receives the same Commands list object as the original, so changes to that
            // list show in both. IsEnabled and the two options are copied as values.
            return new OptionalScript(IsEnabled, Title, Commands ) { CmdLineDisable = CmdLineDisable, CmdLineEnable = CmdLineEnable };
        }

        /// <summary>
        /// Sets the enabled state based on the commandline
        /// </summary>
        public static void SetFromCommandline(IEnumerable<OptionalScript> optionals)
        {
            CmdLine cmdline = BrileRoProperties.Current.InstanceCmdLine;
            foreach (OptionalScript optional in optionals)
            {
                // A script with no option set is left unchanged by that option.
                if (optional.CmdLineEnable != null)
                {
                    if (cmdline.IsCmdLineOption(optional.CmdLineEnable.Value))
                    {
                        optional.IsEnabled = true;
                    }
                }
                // Disable is checked after enable, so a script whose enable and disable options
                // are both on the command line ends up disabled.
                if (optional.CmdLineDisable != null)
                {
                    if (cmdline.IsCmdLineOption(optional.CmdLineDisable.Value))
                    {
                        optional.IsEnabled = false;
                    }
                }
            }
        }

    }


    public class OptionalScriptCmd
    {
        public string Name { get; set; }

        public OptionalScriptCmd(string name)
        {
            Name = name;
        }

        public override bool Equals(object obj)
        {
            OptionalScriptCmd item = obj as OptionalScriptCmd;
            if (item == null)
                return false;

            // Accepts any OptionalScriptCmd, subclasses included, and compares only names,
            // case-sensitively.
            return Name == item.Name;
        }
    }

    public class OptionalScriptFile : OptionalScriptCmd
    {
        public string ResourceFile { get; set; }
        public string ForProduct { get; set; }

        public OptionalScriptFile(string resourceFile, string resourceName, string forProduct)
            : base(resourceName)
        {
            ResourceFile = resourceFile;
            ForProduct = forProduct;
        }

        public override bool Equals(object obj)
        {
            OptionalScriptFile item = obj as OptionalScriptFile;
            if (item == null)
                return false;

            // A field that is null or empty on this instance matches any value on the other;
            // non-empty fields compare case-insensitively. Example: (null, "Init", "") equals
            // ("res.dll", "INIT", "X").
            bool resource = IsEqual(ResourceFile, item.ResourceFile);
            bool name = IsEqual(Name, item.Name);
            bool product = IsEqual(ForProduct, item.ForProduct);

            return resource & name & product;
        }

        private bool IsEqual(string resource, string itemResource)
        {
            if (resource.IsNullOrEmpty())
                return true;
            return resource.Equals(itemResource, System.StringComparison.InvariantCultureIgnoreCase);
        }

        public override string ToString()
        {
            return string.Format("ResourceFile: {0}, Name: {1}, ForProduct: {2},", ResourceFile, Name, ForProduct); 
        }
    }
}
