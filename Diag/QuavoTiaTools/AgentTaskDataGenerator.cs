/*
 * Builds a plain-text summary of agent tasks: a fixed heading line, then for each task a blank
 * line followed by its name, output, status and modification date on separate lines. Task lines
 * end in CRLF through S_NEWLINE, while AppendLine uses Environment.NewLine, and an empty sequence
 * yields only the heading.
 */
using System.Collections.Generic;
using System.Security;
using System.Text;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.QuavoTiaTools
{
    internal class AgentTaskDataGenerator
    {
        private const string S_NEWLINE = "\r\n";
        public static string GenerateAgentTaskCaseComments(IEnumerable<AgentTask> tasks)
        {
            var taskComments = new StringBuilder();
            taskComments.AppendLine("Work performed by agent:");
            foreach (var task in tasks)
            {                
                taskComments.AppendLine();
                taskComments.AppendFormat ("Description: {0}{1}", task.Name, S_NEWLINE);
                taskComments.AppendFormat ("Output: {0}{1}", task.Output, S_NEWLINE);
                taskComments.AppendFormat("Status: {0}{1}", task.Status, S_NEWLINE);
                taskComments.AppendFormat("Date: {0}{1}", task.ModifiedOn, S_NEWLINE);
            }
            return taskComments.ToString();
        }
    }
}
