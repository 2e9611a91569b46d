/*
 * Plain holder of five settable integer counters, split into running and stopped groups, with no
 * logic of its own.
 */
namespace Alvovio.Diag.Products
{
    internal class CorruptedLicDrivers
    {
        internal int Running { get; set; }

        internal int RunningWarning { get; set; }

        internal int Stopped { get; set; }

        internal int StoppedIssue { get; set; }

        internal int StoppedExit31 { get; set; }
    }
}
