/*
 * Serializable plain settable properties hold the machine's boot mode, double-byte character
 * support, remote session flag and the computer, domain and user names.
 */
using System;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The WinForms system facts that ScSystemInformation stores as one variable.
    /// </summary>
    [Serializable]
    public class SystemInformation : DbVarClass<SystemInformation>
    {
        protected override string Dll { get { return "Os.dll"; } }

        /// <summary>
        /// Takes the WinForms BootMode values Normal, FailSafe or FailSafeWithNetwork.
        /// </summary>
        public System.Windows.Forms.BootMode BootMode { get; set; }
        public bool DbcsEnabled { get; set; }
        public bool TerminalServerSession { get; set; }
        public string ComputerName { get; set; }
        public string UserDomainName { get; set; }
        public string UserName { get; set; }
    }
}
