using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// One load-point test of a threat item as shown: its test, result and details (the value
    /// the test found) translated into the display language, and its score as text (bracketed
    /// when not counted).
    /// </summary>
    public class LpTest_Translated
    {
        public LtString Result { get; set; }
        public LtString Test { get; set; }
        public LtString Information { get; set; }
        public string Score { get; set; }

        public LpTest_Translated(string result, string test, string value, int score)
        {
            Result = Translate(result);
            Test = Translate(test);
            Information = Translate(value);
            Score = score.ToString();
        }

        static string Translate(string text)
        {
            return string.IsNullOrEmpty(text) ? (text ?? string.Empty) : LtStringEx.Translate(text);
        }
    }
}
