namespace Alvovio.Diag.Reporting
{
    public class UiAction : JsonPingVersion, IUiAction
    {
        /// <summary>
        /// Records a UI mode, an activity and a scan category, at JSON version 0.
        /// </summary>
        public UiModeType Mode { get; set; }
        public UiActivityType Activity { get; set; }
        public Database.ProdScan.CategoryType Category { get; set; }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }
    }
}
