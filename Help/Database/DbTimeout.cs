/*
 * Works out one SQL command timeout per subclass and caches it through SavedCommandTimeout.
 */
using System;
using SymHelpSharedGlobals = Alvovio.Help.Globals;

namespace Alvovio.Help.Database
{
    public abstract class DbTimeout
    {
        #region Abstract
        protected abstract int Default { get; }
        protected abstract int? SavedCommandTimeout { get; set; }
        #endregion Abstract

        protected virtual int ConvertCommandLine { get { return 1; } }
        protected virtual int SqlTimeoutIf0 { get { return 0; } } // JDBC allows for timeout=0

        /// <summary>
        /// A cached value wins. Otherwise the sqltimeout option is multiplied by
        /// ConvertCommandLine, or Default is used if the option is absent or not an integer.
        /// Finally, 0 is replaced by SqlTimeoutIf0. For DbJdbc, no option gives 360 000 and
        /// sqltimeout=5 gives 5000.
        /// </summary>
        protected int CommandTimeout
        {
            get
            {
                // Use recorded value
                if (SavedCommandTimeout != null)
                {
                    return (int)SavedCommandTimeout;
                }

                // Calc timeout
                if (SymHelpSharedGlobals.SymHelpProperties.Current.CmdLine.IsCmdLineOption(CmdLineOption.sqltimeout))
                {
                    try
                    {
                        SavedCommandTimeout = (SymHelpSharedGlobals.SymHelpProperties.Current.CmdLine.GetCmdOption<int>(CmdLineOption.sqltimeout) * ConvertCommandLine);
                    }
                    catch (Exception) // exception when says user entered a string (bad input)
                    {
                        SavedCommandTimeout = Default;
                    }
                }
                else
                {
                    SavedCommandTimeout = Default;
                }

                // Checked after the value is stored, so the substitute is what gets cached and
                // returned on later calls.
                if (SavedCommandTimeout == 0)
                {
                    SavedCommandTimeout = SqlTimeoutIf0;
                }
                return (int)SavedCommandTimeout;
            }
        }
    }
}
