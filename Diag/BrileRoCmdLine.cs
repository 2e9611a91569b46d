/*
 * Joins arguments into one command line and splits one back into arguments, with the same
 * backslash and quote rules on both sides. An argument split from the joined text comes back as it
 * went in. For example, say "hi" is quoted as "say \"hi\"" and read back as say "hi".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Alvovio.Help;

namespace Alvovio.Diag
{
    /// <summary>
    /// The command line of this program, quoted and split by the Windows rules
    /// (CommandLineToArgvW): arguments are separated by white space, double quotes group, a
    /// backslash escapes a quote only when it precedes one.
    /// </summary>
    public class BrileRoCmdLine : CmdLine
    {
        public BrileRoCmdLine() : base() { }

        public BrileRoCmdLine(string[] commandLine) : base(commandLine) { }

        public override string QuoteForCommandLine(params string[] args)
        {
            StringBuilder b = new StringBuilder();
            foreach (string arg in args)
            {
                // A space goes only between arguments, never before the first one.
                if (b.Length > 0) b.Append(' ');
                string s = arg ?? string.Empty;
                // An argument with no space, tab or quote is written bare, and its backslashes are
                // left as they are. An empty or null argument falls through and becomes "".
                if (s.Length > 0 && s.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
                {
                    b.Append(s);
                    continue;
                }
                b.Append('"');
                int slashes = 0;
                foreach (char c in s)
                {
                    // Backslashes are held back until the next character shows how many to write.
                    // For x\" the quote gets 1*2+1 = 3 backslashes, giving "x\\\"".
                    if (c == '\\') { slashes++; continue; }
                    // Backslashes before a quote are doubled and the quote escaped.
                    b.Append('\\', c == '"' ? slashes * 2 + 1 : slashes);
                    slashes = 0;
                    b.Append(c);
                }
                // Backslashes before the closing quote are doubled.
                b.Append('\\', slashes * 2);
                b.Append('"');
            }
            return b.ToString();
        }

        public override string[] UnquoteCommandLine(string cmdline)
        {
            List<string> args = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool inQuotes = false, hasArg = false;
            int i = 0;
            while (i < cmdline.Length)
            {
                char c = cmdline[i];
                if (c == '\\')
                {
                    int n = 0;
                    // This consumes the whole run of backslashes. Only the character after the run
                    // decides how they are read.
                    while (i < cmdline.Length && cmdline[i] == '\\') { n++; i++; }
                    if (i < cmdline.Length && cmdline[i] == '"')
                    {
                        cur.Append('\\', n / 2);
                        // With an even count the quote is not consumed, so the next pass treats it
                        // as a grouping quote. For \\" this writes one backslash and then toggles
                        // quoting.
                        if (n % 2 == 1) { cur.Append('"'); i++; }
                    }
                    else
                    {
                        cur.Append('\\', n);
                    }
                    hasArg = true;
                    continue;
                }
                if (c == '"')
                {
                    // The quote itself is dropped. Setting hasArg here lets "" produce an empty
                    // argument.
                    inQuotes = !inQuotes;
                    hasArg = true;
                }
                else if ((c == ' ' || c == '\t') && !inQuotes)
                {
                    // Runs of white space outside quotes add nothing, because hasArg is already
                    // false after the first space.
                    if (hasArg) args.Add(cur.ToString());
                    cur.Length = 0;
                    hasArg = false;
                }
                else
                {
                    cur.Append(c);
                    hasArg = true;
                }
                i++;
            }
            if (hasArg) args.Add(cur.ToString());
            return args.ToArray();
        }
    }
}
