/*
 * Turns a program's argument array into switches that can be looked up by name, and rebuilds a
 * version of the argument line that is fit for logging. Reset does the work. It takes a database
 * file name at index 0 or 2 as the file to open and strips one leading switch mark from each
 * remaining token. It pairs options listed in options_with_data with the token that follows, and
 * hands everything after /x to CommandData. Each option's first occurrence is stored in
 * _CmdLineList under the "CmdLine." key prefix. The query methods read that list, so they only
 * give meaningful answers after Reset has run. Subclasses supply the quoting that SafeCommandLine
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Alvovio.Help
{
    /// <summary>CmdLine interpreter of SdTool_InCore.exe and DalreLin.exe</summary>
    public abstract class CmdLine
    {
        #region public interface

        internal string[] CommandLine { get; private set; }
        public Diag.Tables.SdRptTbl.StatusType AllStatusType { get; private set; }
        /// <summary>
        /// Filled only by an option in options_with_data_to_end_of_line, such as /x, which receives
        /// every token after it.
        /// </summary>
        public string[] CommandData = new string[ 0 ]; // The initialization is for not skipping static init
        public string OpenFilename { get; private set; }
        /// <summary>
        /// True only when Reset saw both user and pass, each followed by another token.
        /// </summary>
        public bool IsProxyCredentialsViaCmdLine { get { return this.isUserNameProvided && this.isPasswordProvided; } }

        public bool IsCmdLineOption( CmdLineOption cmdLine )
        {
            // Concatenating the enum gives its name, so CmdLineOption.lang is looked up as
            // "CmdLine.lang", the same key Reset stores.
            return _CmdLineList.IsPresent( _VarListCmdLine + cmdLine );
        }

        public bool IsAnyCmdLineOption( params CmdLineOption[] options )
        {
            foreach ( CmdLineOption c in options )
            {
                if ( IsCmdLineOption( c ) )
                {
                    return true;
                }
            }

            return false;
        }

        public T GetCmdOption<T>( CmdLineOption cmdLine )
        {
            T var = default( T );

            try
            {
                // Switches given without data are stored with an empty string. Any exception
                // raised by the lookup or conversion is turned into default(T) by the catch below.
                var = this._CmdLineList.Get<T>( _VarListCmdLine + cmdLine, default( T ), true );
            }
            catch ( Exception )
            {
                return default( T );
            }

            return var;
        }

        // The wizard is loaded and not held off, meaning blockers(e.g. informational reboot, non-admin) will be shown to the user.
        public bool IsAnyWizMode()
        {
            // The result is true only when wizno is absent and one of debug, wizprod or deepdata
            // is present.
            if ( !IsCmdLineOption( CmdLineOption.wizno ) && IsDebugWizardMode() )
            {
                return true;
            }

            return false;
        }

        // Execution is not held off for blockers(e.g. informational reboot, non-admin). This may be identical to what IsAnyWizMode() tells.
        public bool IsAnyScanCmd()
        {
            // Returns true as soon as any one of these ten scan options is present.
            return (IsAnyCmdLineOption (CmdLineOption.alldata, CmdLineOption.bestchk, CmdLineOption.forsupport, CmdLineOption.healthchk, 
                CmdLineOption.logs, CmdLineOption.lpa, CmdLineOption.prechk, CmdLineOption.spe, CmdLineOption.ts, CmdLineOption.ps));
        }

        // Most scans like /wizprod, /debug, /dhm, /deepdata, etc. are internal modes.
        public bool IsDebugWizardMode()
        {
            if ( !IsCmdLineOption( CmdLineOption.wizno ) )
            {
                if ( IsCmdLineOption( CmdLineOption.debug ) || IsCmdLineOption( CmdLineOption.wizprod ) || IsCmdLineOption( CmdLineOption.deepdata ) )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// CommandLine stays null until Reset runs, so this getter needs Reset to have been called
        /// first.
        /// </summary>
        public string SafeCommandLine
        {
            get
            {
                // When the first token ends in dalrelin.exe it is dropped, so the logged line does
                // not carry the full executable path.
                int skip = 0;

                // We don't want to use full file path in the command line.
                if ( this.CommandLine.Length > 0 && this.CommandLine[ 0 ].ToLowerInvariant().EndsWith( "dalrelin.exe" ) )
                {
                    skip = 1;
                }

                // For example, {"C:\t\dalrelin.exe", "/pass", "abc"} gives skip = 1 and a two-slot
                // array. The loop then yields {"/pass", "[password]"}.
                var s = new string[ CommandLine.Length - skip ];

                // Replace file full path with file name.
                if ( this.CommandLine.Length > skip )
                {
                    s[ 0 ] = CommandLine[ skip ];
                }

                // Find data with password option, and replace it so it won't log.
                for ( int i = 1 + skip; i < CommandLine.Length; i++ )
                {
                    // Masking depends only on the preceding token. Any token that follows a
                    // password switch is masked, wherever it appears in the line.
                    var prev = CommandLine[ i - 1 ]; // Even numbered index is a option name, odd numbered index is a parameter.

                    // The comparison ignores case, so "/PASS" is matched as well.
                    if ( !_PasswordOptionStrs.Contains( prev, StringComparer.OrdinalIgnoreCase ) )
                    {
                        s[ i - skip ] = CommandLine[ i ]; // Copy string unless a password data.
                    }
                    else
                    {
                        s[ i - skip ] = "[password]"; // For security, replace string with "[password]"
                    }
                }

                return QuoteForCommandLine( s );
            }
        }

        private static readonly CmdLineOption[] _PasswordOptions = new CmdLineOption[] { CmdLineOption.pass, CmdLineOption.enforcedb };
        private static List<string> __PasswordOptionStrs; // To replace the password with "[password]" when logging when security.
        /// <summary>
        /// Built lazily on first use. For each password option it holds the bare name plus one
        /// entry per prefix mark, for example "pass", "-pass", "/pass" and the two dash forms,
        /// giving ten entries in all.
        /// </summary>
        private static List<string> _PasswordOptionStrs
        {
            get
            {
                if ( __PasswordOptionStrs != null )
                {
                    return __PasswordOptionStrs;
                }

                __PasswordOptionStrs = new List<string>();

                foreach ( var option in _PasswordOptions )
                {
                    var str = option.ToString();

                    // Let's cover weird usages
                    __PasswordOptionStrs.Add( str );
                    foreach ( var prefix in _prefixes )
                    {
                        __PasswordOptionStrs.Add( prefix + str );
                    }
                }

                return __PasswordOptionStrs;
            }
        }

        public void Reset(string[] commandLine)
        {
            // All parsed state is cleared first, so calling Reset again does not mix results from
            // an earlier argument array.
            this.CommandLine = null;
            this.CommandData = new string[] { };

            this.AllStatusType = Diag.Tables.SdRptTbl.StatusType.unknown;

            this._CmdLineList = new Diag.Framework.Var();
            this.OpenFilename = null;
            this.isUserNameProvided = false;
            this.isPasswordProvided = false;

            // Records the names already stored, so only the first occurrence of a repeated switch
            // and its data is kept.
            var added_command_list = new List<string>();

            for ( int i = 0; i < commandLine.Length; i++ )
            {
                // support language sent through Send To context menu [I.e. sdtool_InCore.exe ssdfdd.sdb –lang:ssdfdd]
                // Issue#325015: SD Tool resets selected language to English
                if ( i == 0 && IsOpenFilename( commandLine[ 0 ] ) )
                {
                    this.OpenFilename = commandLine[ 0 ];
                    continue;
                }

                // Issue#380659: SDCMPS.exe: Secondary/Tertiary DBs should not be set as readonly.
                if ( i == 2 && this.OpenFilename == null && IsOpenFilename( commandLine[ 2 ] ) ) // SDCMPS.exe secondary.sdb merge.sdb primary.sdb
                {
                    this.OpenFilename = commandLine[ 2 ];
                    continue;
                }

                string workOn = StripPrefix( commandLine[ i ] );
                string cmdDataOrig = "";

                // The "tempdir=path" form carries its value inside the token. A path that contains
                // another '=' splits into more than two parts, and the token is then stored
                // unchanged as the option name.
                if ( workOn.StartsWith( "tempdir=", StringComparison.OrdinalIgnoreCase ) )
                {
                    string[] sepOption = workOn.Split( '=' );

                    if ( sepOption.Length == 2 )
                    {
                        cmdDataOrig = sepOption[ 1 ];
                        workOn = "tempdir";
                    }
                }
                else if ( i + 1 < commandLine.Length )
                {
                    workOn = workOn.ToLowerInvariant(); // lower case for defined static string comparison

                    if ( HasParameter( workOn ) )
                    {
                        if ( workOn == CmdLineOption.user.ToString() )
                        {
                            this.isUserNameProvided = true;
                        }
                        else if ( workOn == CmdLineOption.pass.ToString() )
                        {
                            this.isPasswordProvided = true;
                        }

                        // we have specific cmd and value respectively
                        cmdDataOrig = commandLine[ i + 1 ];
                        i++; // skip to next index (value)
                    }
                    else if ( HasParametersToEndOfLine( workOn ) ) // DalreLin.exe /x mode
                    {
                        // For args {"/x", "a", "b"} at i = 0, skipLen is 2 and CommandData becomes
                        // {"a", "b"}. Setting i to Length then ends the loop, and "x" is still
                        // stored below with empty data.
                        int skipLen = commandLine.Length - (i + 1); // We skip iterator i and i+1. Skip commandLine[ i + 1 ] and beyond.
                        CommandData = new string[ skipLen ];
                        Array.Copy( commandLine, i + 1, CommandData, 0, skipLen );
                        i = commandLine.Length; // End of iteration
                    }
                }
                else
                {
                    workOn = workOn.ToLowerInvariant(); // lower case for defined static string comparison
                }

                if ( !added_command_list.Contains( workOn ) )
                {
                    added_command_list.Add( workOn );
                    _CmdLineList.Add( _VarListCmdLine + workOn, cmdDataOrig );
                }
            }

            // Assigned only after the loop, so CommandLine remains null while parsing is in
            // progress.
            this.CommandLine = commandLine;
            if (this.IsProxyCredentialsViaCmdLine)
            {
                // Any failure while building the secure strings is swallowed, and the proxy
                // settings are left as they were before.
                try
                {
                    Globals.ProxyProperties.Current.UserName = Diag.SdFactory.Create<SdSecureStringBase>( Diag.Framework.TranslationContext.Sdb ).SetFrom( GetFromCmdLine( CmdLineOption.user ) );
                    Globals.ProxyProperties.Current.Password = Diag.SdFactory.Create<SdSecureStringBase>( Diag.Framework.TranslationContext.Sdb ).SetFrom( GetFromCmdLine( CmdLineOption.pass ) );
                }
                catch
                {
                }
            }
            // Must run after _CmdLineList is filled, because it queries the list through
            // IsCmdLineOption.
            this.SetAllStatusType();
        }

        // non-null result
        public abstract string QuoteForCommandLine( params string[] args );
        public abstract string[] UnquoteCommandLine( string cmdline );

        /// <summary>
        /// Leaves CommandLine, OpenFilename and CommandData without parsed values until Reset is
        /// called.
        /// </summary>
        public CmdLine()
        {
            this.AllStatusType = Diag.Tables.SdRptTbl.StatusType.unknown;
            this._CmdLineList = new Diag.Framework.Var();
        }

        public CmdLine( string[] commandLine )
        {
            this.Reset( commandLine );
        }

        #endregion

        #region private

        /// <summary>
        /// Shared by Reset, which stores keys, and the query methods, which look them up. Both
        /// sides must use the same prefix.
        /// </summary>
        private const string _VarListCmdLine = "CmdLine.";
        private const string _VarListEscapeCmdLine = "CmdLine.Escape.";
        private const string _EscapeSpace = "{space}";

        protected Diag.Framework.Var _CmdLineList;
        private bool isUserNameProvided;
        private bool isPasswordProvided;

        private bool IsOpenFilename(string s)
        {
            // Lower-casing first makes the extension test case-insensitive, so "DATA.SDB" matches.
            s = s.ToLowerInvariant();

            return (s.EndsWith( ".sdb" ) || s.EndsWith( ".sddb" ) || s.EndsWith( ".sdbz" ));
        }

        private System.Security.SecureString GetFromCmdLine( CmdLineOption cmdOption )
        {
            System.Security.SecureString s = new System.Security.SecureString();

            // Only reached from Reset when both user and pass were given. Any exception raised
            // here is absorbed by Reset's catch.
            foreach ( char c in this.GetCmdOption<string>( cmdOption ).ToCharArray() )
            {
                s.AppendChar( c );
            }
            return s;
        }

        // Create a string with double-quoted strings to allow spaces in an elements.
        private string Escape(string[] commandLine)
        {
            StringBuilder b = new StringBuilder();

            foreach ( string e in commandLine )
            {
                b.AppendDelimited( e, _EscapeSpace );
            }

            return b.ToString();
        }

        private static string GetCmdLineStr(CmdLineOption cmdLine)
        {
            return _VarListCmdLine + cmdLine.ToString();
        }

        private static string StripPrefix(string s)
        {
            // Only one mark is removed, so "--lang" becomes "-lang" and no longer matches "lang".
            if ( s.Length > 0 && _prefixes.Contains( s[0] ) )
            {
                return s.Substring( 1 );
            }

            return s;
        }

        private static bool HasParameter(string s)
        {
            foreach ( var x in options_with_data )
            {
                // The comparison is exact, so callers must lower-case the token before calling
                // this.
                if ( s == x.ToString() )
                {
                    return true;
                }
            }


            return false;
        }

        private static bool HasParametersToEndOfLine(string s)
        {
            foreach ( var x in options_with_data_to_end_of_line )
            {
                if ( s == x.ToString() )
                {
                    return true;
                }
            }


            return false;
        }

        private void SetAllStatusType()
        {
            Dictionary<CmdLineOption, Diag.Tables.SdRptTbl.StatusType> cmdLine = new Dictionary<CmdLineOption, Diag.Tables.SdRptTbl.StatusType>();

            cmdLine.Add( CmdLineOption.allerror, Diag.Tables.SdRptTbl.StatusType.Error );
            cmdLine.Add( CmdLineOption.allmissing, Diag.Tables.SdRptTbl.StatusType.Missing );
            cmdLine.Add( CmdLineOption.allok, Diag.Tables.SdRptTbl.StatusType.OK );
            cmdLine.Add( CmdLineOption.allwarning, Diag.Tables.SdRptTbl.StatusType.Warning );

            // The loop stops at the first option found. If several all* options are given, only
            // one sets AllStatusType, and if none is present it stays unknown as set by Reset.
            foreach ( var entry in cmdLine )
            {
                if ( IsCmdLineOption( entry.Key ) )
                {
                    AllStatusType = entry.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// For each option listed here, Reset takes the token that follows as its value instead of
        /// treating it as a separate switch.
        /// </summary>
        private static CmdLineOption[] options_with_data = {
            CmdLineOption.dbstat, 
            CmdLineOption.lang, 
            CmdLineOption.iso, 
            CmdLineOption.open, 
            CmdLineOption.dest, 
            CmdLineOption.enforcedb, 
            CmdLineOption.logcmds, 
            CmdLineOption.logkbs, 
            CmdLineOption.mode, 
            CmdLineOption.relaunch, 
            CmdLineOption.relaunchsafemode, 
            CmdLineOption.user, 
            CmdLineOption.pass, 
            CmdLineOption.prod, 
            CmdLineOption.sqltimeout, 
            CmdLineOption.evt, 
            CmdLineOption.corrupt, 
            CmdLineOption.sepwppdebug, 
            CmdLineOption.debuglog, 
            CmdLineOption.collectpolicyviolator
        };

        private static CmdLineOption[] options_with_data_to_end_of_line = { CmdLineOption.x };

        /// <summary>
        /// A char list is needed because StripPrefix tests the first character of each token
        /// against these marks.
        /// </summary>
        private static List<char> _prefixes = new List<char>() { '-', '/', '–', '—' }; // commandline switch prefix marks. Also en/em dashes (' – ', ' — ').

        #endregion
    }
}
