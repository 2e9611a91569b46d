/*
 * Creating an instance shows the exception's source, message and stack trace, but only when
 * isDisplayError is true.
 */
using System;
using System.Linq;

namespace Alvovio.Diag.Framework
{
	public class DisplayExceptionError<T> where T : Exception
	{
		public DisplayExceptionError(T toDisplay, bool isDisplayError)
		{
			if (isDisplayError)
				SdMessageBox.Show(string.Format("Error from: {0}.\nMessage: {1}\nStackTrace: {2}", toDisplay.Source, toDisplay.Message, toDisplay.StackTrace));
		}
	}
}
