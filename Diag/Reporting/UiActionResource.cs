/*
 * Adds a Link that ReportingColumn renames to Data.
 */
namespace Alvovio.Diag.Reporting
{
    public class UiActionResource : UiActionProducts, IUiActionResource
    {
        [ReportingColumn(Rename="Data")]
        public string Link { get; set; }
    }
}
