/*
 * Message box contract: Show overloads take button labels and return a string; Closing and
 * CloseWindow handle closing.
 */
using System;

namespace Alvovio.Diag.Factory
{
	public interface TCustomMessageBox
	{
		string Show(string text, string caption, params string[] buttons);
		string Show(Enum status, string statustext, string text, params string[] buttons);
		event EventHandler Closing;
		void CloseWindow();
	}
}
