/*
 * Gates console output behind one shared flag: each WriteLine prints only while IsDisplayed is
 * true.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public static class SdConsole
    {
        /// <summary>
        /// False by default, so output stays off until set.
        /// </summary>
        public static bool IsDisplayed { get; set; }

        public static void WriteLine()
        {
            if (IsDisplayed == true)
            {
                Console.WriteLine();
            }
        }

        public static void WriteLine(string value)
        {
            if (IsDisplayed == true)
            {
                Console.WriteLine(value);
            }
        }
    }
}
