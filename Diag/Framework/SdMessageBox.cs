using System;
using System.Text;
using System.Windows.Forms;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Routes to a real message box, or to the console when IsDisplayedByConsole is true.
    /// </summary>
    public static class SdMessageBox
    {
        public static bool IsDisplayedByConsole { get; set; }

        /// <summary>
        /// Identical to MessageBox,Show but use console if needed
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult Show(string text)
        {
            if (IsDisplayedByConsole == false)
            {
                return MessageBox.Show(text);
            }

            return WriteLine(text);
        }

        /// <summary>
        /// Identical to MessageBox,Show but use console if needed
        /// </summary>
        public static DialogResult Show(string text, string caption)
        {
            if (IsDisplayedByConsole == false)
            {
                return MessageBox.Show(text, caption);
            }

            return WriteLine(caption, text);
        }

        /// <summary>
        /// Identical to MessageBox,Show but use console if needed
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <returns></returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            if (IsDisplayedByConsole == false)
            {
                return MessageBox.Show(text, caption, buttons);
            }

            // In console mode buttons and icon are ignored; only caption and text are written.
            return WriteLine(caption, text);
        }

        /// <summary>
        /// Identical to MessageBox,Show but use console if needed
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (IsDisplayedByConsole == false)
            {
                return MessageBox.Show(text, caption, buttons, icon);
            }

            return WriteLine(caption, text);
        }

        private static DialogResult WriteLine(params string[] texts)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string text in texts)
            {
                sb.AppendLine(text);
            }

            Console.Write(sb.ToString());

            // Always OK in console mode, so callers checking for Yes or Cancel never see them.
            return DialogResult.OK;
        }
    }
}
