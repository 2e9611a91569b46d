/*
 * Holds the pair of texts shown when a requirement is met or not met.
 */
namespace Alvovio.Diag.Reports
{
    class TitleName
    {
        internal string Meets { get; set; }
        internal string DoesNotMeet { get; set; }

        internal TitleName(string meets, string doesNotMeet)
        {
            Meets = meets;
            DoesNotMeet = doesNotMeet;
        }
    }
}
