/*
 * Scores a file for having more than one extension within the last ten characters of its name.
 * IsFileDoubleExt counts the dots there and returns an SmrLpTest for the file. A count above one
 * gives score LP_FILE_EXT_BAD (-105) and Yes_LT; otherwise the score is 0 and the result is No_LT.
 * The count goes into the description.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Smr
{
    public class LpaTests
    {
        #region Constants

        private const int LP_FILE_NOGUID = -300;

        private const int LP_FILE_CERT_BAD = -200;

        private const int LP_CHK_FILE_LASTDAYS = -60;

        private const int LP_FILE_CERT_NONE = -50;

        private const int LP_FILE_SIZE_BAD = -50;

        private const int LP_FILE_VERS_NONE = -50;

        private const int LP_FILE_VERS_1 = -30;

        private const int LP_FILE_COMPANY_BAD = -50;

        public const int LP_FILE_EXT_BAD = -105;

        private const int RepUnproven = 0;

        private const int RepTrustSome = 200;

        private const int RepAlvovioTrusted = 300;

        private const int RepNoTrustSome = -400;

        private const int RepNoTrustMany = -500;

        private const int LP_REGVALUE_POS = -20;

        private const int LP_FILE_PROTECTED = 250;

        private const int LP_FILE_CERT_GOOD = 300;

        private const int LP_FILE_SIZE_GOOD = 0;

        private const int LP_FILE_SIZE_GOOD_SMALL = 100;

        private const int LP_CHK_FILE_GREATER_LASTDAYS = 150;

        private const int LP_CHK_FILE_LASTGOODDAYS = 60;

        public const string LpTestYes = "Yes_LT";
        public const string LpTestNo = "No_LT";
        #endregion

        [TESTED]
        public Diag.Tables.SmrLpTest IsFileDoubleExt(IFileInfo file)
        {
            int score = 0;
            string pass = LpTestNo;
            int nExt = CountExtensions(file.Name);
            string desc = LtString.Format("SmrTestNExtensions_LT", nExt);
            // A single extension or none scores 0; two or more score -105.
            if( nExt > 1)
            {
                score = LP_FILE_EXT_BAD;
                pass = LpTestYes;
            }

            return new Diag.Tables.SmrLpTest(file.UID, score, "SmrTestMultipleExtensions_LT", desc, pass);
        }

        public static int CountExtensions(string filename)
        {
            // Names shorter than ten characters are used whole; longer ones keep only their last
            // ten, so earlier dots are ignored. Example: "report.pdf.exe" (14 characters) becomes
            // "rt.pdf.exe", which has 2 dots, so the count is 2. A null name throws.
            var sFilename = filename.Length < 10 ? filename : filename.Substring(filename.Length - 10);
            return sFilename.Split('.').Length - 1;
        }
    }
}
