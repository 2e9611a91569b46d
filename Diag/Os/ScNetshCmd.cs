using System;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using System.Windows.Markup;


namespace Alvovio.Diag.Os
{
    public class ScNetshCmd : Collector
    {

        /// <summary>
        /// The netsh context.
        /// </summary>
        public enum NetshContext
        {
            /// <summary>
            /// The firewall context.
            /// </summary>
            Firewall,

            /// <summary>
            /// Advanced firewall context.
            /// </summary>
            Advfirewall,

            /// <summary>
            /// The interface context.
            /// </summary>
            Interface,
        }

        /// <summary>
        /// The actual command.
        /// </summary>
        public String Command { get; set; }


        /// <summary>
        /// The context for the command.
        /// </summary>
        public NetshContext Context { get; set; }


        /// <summary>
        /// The text to be displayed in the progress window while this object is running.
        /// </summary>
        public override String ProgressOperation
        {
            get { return "Collecting netsh information"; }
        }


        /// <summary>
        /// If no name is given, use the context and command as the 
        /// name.
        /// </summary>
        protected override bool AddNameToSource
        {
            // The getter fills in Name as a side effect, so Firewall with the command "show
            // config" gets the name "Firewallshowconfig".
            get
            {
                // If no name was specified, but a command was specified, 
                // use the context and command as the name.
                if (String.IsNullOrEmpty(base.Name) && !String.IsNullOrEmpty(Command))
                    base.Name = Enum.GetName(typeof(NetshContext), Context) + Command.Replace(" ", "");

                return true;
            }
        }


        /// <summary>
        /// Get whatever data is available by running netsh.exe
        /// </summary>
        public override SdCmdTbl.Status Run()
        {
            ScExternalCmd c = new ScExternalCmd();

            // set the name
            c.Name = this.Name;

            // Call cmd.exe, and have it run netsh.exe
            c.ExeName = "cmd.exe";
            c.ExePath = Environment.SystemDirectory;
            // The trailing ">" leaves the redirect target open, so the external command is relied
            // on to supply the output file name.
            c.ExeOptions = " /C netsh.exe " + Enum.GetName(typeof(NetshContext), Context) + " " + Command + " >";

            // set the name of output file. if it is empty, then the 
            // command generates no output files
            string output = Enum.GetName(typeof(NetshContext), Context) + " " + Command;
            // Spaces become underscores so the context and the command form one file name, for
            // example "Advfirewall_show_allprofiles".
            c.OutputFilename = output.Replace(' ', '_');

            // collect the file
            c.FileDestination = ScExternalCmd.CollectionDestType.SDB;
            c.RunUnrestricted = true;

            c.ViewPath = GetViewPath();

            c.Collect(this);

            return SdCmdTbl.Status.Successful;
        }

        private string GetViewPath()
        {
            // Both firewall contexts share one view folder, and any unknown context falls back to
            // the command folder.
            var sub = string.Empty;
            switch (Context)
            {                
                case NetshContext.Firewall:
                    sub = "MSFW_LT";
                    break;
                case NetshContext.Advfirewall:
                    sub = "MSFW_LT";
                    break;
                 case NetshContext.Interface:
                default:
                    sub = "Commands_LT";
                    break;
            }

            // Command must not be null here, or Replace throws.
            return "Network_LT\\" + sub + "\\" + Command.Replace(" ", "") + "_LT";
        }
    }
}
