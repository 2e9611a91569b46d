/*
 * Puts data on the Windows Forms clipboard and does nothing on Unix-type systems. Each write is
 * tried up to five times on the calling thread. If the last failure was a ThreadStateException,
 * which Windows Forms raises when the clipboard is used from a non-STA thread, the write is
 * repeated on the UI thread. Any failure left after that is passed to ReportToUser with a
 * translated message instead of being thrown.
 */
using System;
using Alvovio.Diag;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public class SdClipboard
    {
        public static void SetData(string format, object data)
        {
            if (Alvovio.Help.Globals.OsProperties.Current.IsUnixType)
            {
                return;
            }

            Exception ex;

            // ex holds only the last attempt's error; it is null after a success or after the
            // bad-data case.
            DoSetData(format, data, out ex);

            if (ex is System.Threading.ThreadStateException)
            {
                // Cleared so that an error is reported only if the UI-thread attempt fails too.
                ex = null;

                try
                {
                    // The lambda writes the captured ex, so an error from the UI-thread attempt is
                    // seen below.
                    SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().InvokeUiThread(() => DoSetData(format, data, out ex), true);
                }
                catch (Exception err)
                {
                    // Errors from dispatching to the UI thread are reported the same way as
                    // clipboard errors.
                    ex = err;
                }
            }

            if (ex != null)
            {
                ex.ReportToUser(LtStringEx.Translate("SdClipboardAccessError_LT"), false);
            }

        }

        private static void DoSetData(string format, object data, out Exception ex)
        {
            ex = null;

            for (int i = 0; i < 5; i++)
            {
                // Cleared on each pass so a later success leaves no error behind.
                ex = null;

                try
                {
                    System.Windows.Forms.Clipboard.SetData(format, data);
                    break;
                }
                catch (Exception err)
                {
                    var com_err = err as System.Runtime.InteropServices.COMException;
                    // Giving up here leaves ex null, so this case is not reported to the user.
                    if (com_err != null && com_err.ErrorCode == -2147221040 /* CLIPBRD_E_BAD_DATA */)
                    {
                        // Can't do much here, it seems that the Clipboard is not in a good state, give up
                        break;
                    }

                    ex = err;
                    // Short pause before retrying, since another process can hold the clipboard
                    // open briefly. After five failures the last error is returned.
                    System.Threading.Thread.Sleep(10);
                }
            }
        }

        public static void SetText(string text)
        {
            SetData(System.Windows.Forms.DataFormats.UnicodeText, text);
        }

        public static void SetDataObject(object data, bool copy)
        {
            if (Alvovio.Help.Globals.OsProperties.Current.IsUnixType)
            {
                return;
            }

            Exception ex;

            DoSetDataObject(data, copy, out ex);

            // Same UI-thread fallback as in SetData.
            if (ex is System.Threading.ThreadStateException)
            {
                ex = null;

                try
                {
                    SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().InvokeUiThread(() => DoSetDataObject(data, copy, out ex), true);
                }
                catch (Exception err)
                {
                    ex = err;
                }
            }

            if (ex != null)
            {
                ex.ReportToUser(LtStringEx.Translate("SdClipboardAccessError_LT"), false);
            }
        }

        private static void DoSetDataObject(object data, bool copy, out Exception ex)
        {
            ex = null;

            for (int i = 0; i < 5; i++)
            {
                ex = null;

                try
                {
                    System.Windows.Forms.Clipboard.SetDataObject(data, copy);
                    break;
                }
                catch (Exception err)
                {
                    var com_err = err as System.Runtime.InteropServices.COMException;
                    if (com_err != null && com_err.ErrorCode == -2147221040 /* CLIPBRD_E_BAD_DATA */)
                    {
                        // Can't do much here, it seems that the Clipboard is not in a good state, give up
                        break;
                    }

                    ex = err;
                    System.Threading.Thread.Sleep(10);
                }
            }
        }
    }
}
