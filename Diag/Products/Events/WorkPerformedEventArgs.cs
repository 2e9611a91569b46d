/*
 * Carries the title, output lines and result type of one piece of work to work-performed event
 * handlers. The constructors either start a new output list, start one holding a single entry, or
 * keep a list passed in.
 */
using Alvovio.Diag.Framework;
using System;
using System.Collections.Generic;
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Products.Events
{
    /// <summary>
    /// The list of details we are tracking about a singl life cycle instance
    /// </summary>
    public class WorkPerformedEventArgs : EventArgs
    {
        public LtString Title;

        public List<LtString> Outputs;

        public AutofixResult.Type Result;

        /// <summary>
        /// The default constructor is purposely hidden
        /// </summary>
        private WorkPerformedEventArgs() { }

        public WorkPerformedEventArgs(LtString Title, AutofixResult.Type Result)
        {
            this.Title = Title;
            this.Result = Result;
            this.Outputs = new List<LtString>();
        }

        public WorkPerformedEventArgs(LtString Title, LtString Output, AutofixResult.Type Result)
        {
            this.Title = Title;
            this.Outputs = new List<LtString>();
            this.Outputs.Add(Output);
            this.Result = Result;
        }
        /// <summary>
        /// The caller's list is kept as is, not copied, so later AddOutput calls also change the
        /// caller's list.
        /// </summary>
        public WorkPerformedEventArgs(LtString Title, List<LtString> Outputs, AutofixResult.Type Result)
        {
            this.Title = Title;
            this.Outputs = Outputs;
            this.Result = Result;
        }

        /// <summary>
        /// The copy shares the same Outputs list with args.
        /// </summary>
        public WorkPerformedEventArgs(WorkPerformedEventArgs args)
        {
            this.Title = args.Title;
            this.Outputs = args.Outputs;
            this.Result = args.Result;
        }

        public void AddOutput(string Output)
        {
            // The string converts implicitly to LtString when added.
            this.Outputs.Add(Output);
        }
    };
}
