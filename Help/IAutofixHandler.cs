/*
 * Fix handlers share IsCompleted; the background kind reports through properties and Completed,
 * the immediate kind returns from Fix.
 */
using System;
using Alvovio.Diag.Reporting;

namespace Alvovio.Help
{
	public interface IAutofixHandler
	{
		bool IsCompleted { get; }
	}

	public interface IAutofixHandlerBackground : IAutofixHandler
	{
		AutofixResult AutofixResult { get; set; }
		string ErrorMesg { get; set; }
		EventHandler Completed { get; set; }
		void Fix();
	}

	public interface IAutofixHandlerImmediate : IAutofixHandler
	{
		AutofixResult Fix(out string errorMsg);
	}
}
