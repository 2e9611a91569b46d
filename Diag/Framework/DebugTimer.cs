/*
 * Measures successive intervals of one stopwatch that starts when the timer is created. Each
 * Checkpoint stores, under an operation name, the milliseconds since the previous checkpoint, or
 * since creation for the first one. ToString turns the list into "name - N ms" lines, and Report
 * passes that text to SdMessageBox.Show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Alvovio.Diag.Framework
{
	public class DebugTimer
	{
		Stopwatch watch = Stopwatch.StartNew();

        public List<KeyValuePair<string, long>> Durations = new List<KeyValuePair<string, long>>();
        private long last_elapsed;

        public void Checkpoint(string operation)
        {
            long elapsed = watch.ElapsedMilliseconds;
            // Example: checkpoints at 120 ms and 300 ms record 120 and 180.
            long operation_elapsed = elapsed - last_elapsed;
            last_elapsed = elapsed;
            Durations.Add(new KeyValuePair<string, long>(operation, operation_elapsed));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in Durations)
            {
                sb.AppendDelimited(item.Key + " - " + item.Value + " ms", Environment.NewLine);
            }
            return sb.ToString();
        }

        public void Report(string header = "")
        {
            // The newline is added only to a non-empty header, so an empty header adds no blank
            // first line.
            if (header != "")
                header += Environment.NewLine;
            SdMessageBox.Show(header + this.ToString());
        }
	}
}
