/*
 * Sends a UI action ping for a click on a proactive services link. The constructor keeps the click
 * type, product short name and two data strings. SendUiAction then reparses the URL held by the
 * base class with KbClickPing to add its version and session values, and posts one
 * UiActionProducts2 record as JSON.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>Reports a click on a proactive services link as a UI action ping.
    /// </summary>
    public class ProactiveServicesClicked : UrlClick
    {
        #region Private Fields

        private readonly Reporting.KbClickType _KbClickType;
        private readonly string _ShortName;
        private readonly Database.ProdScan.CategoryType _CategoryType;
        private readonly string _Data;
        private readonly string _Data2;

        #endregion Private Fields

        #region Protected Properties

        protected override Reporting.KbClickType KbClickType
        {
            get
            {
                return _KbClickType;
            }
        }

        #endregion Protected Properties

        #region Public Constructors

        public ProactiveServicesClicked(string cedUrl, Reporting.KbClickType kbClickType,
                                        string shortName, string data, string data2) : base(cedUrl)
        {
            _KbClickType = kbClickType;
            _ShortName = shortName;
            _Data = data;
            _Data2 = data2;
            // Category is fixed to Proactive for every instance rather than taken from a
            // constructor argument.
            _CategoryType = Database.ProdScan.CategoryType.Proactive;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override void SendUiAction()
        {
            // The payload's DataVersion is the URL's version parameter and the product SessionId
            // is its build parameter, each an empty string when absent.
            var kb = new KbClickPing(Url);
            // The record lists exactly one product, built from the short name passed to the
            // constructor; Mode is always Panel, and Activity comes from the base class's
            // ConvertKbClickType.
            var ps = new Reporting.UiActionProducts2
                         {
                             Mode = Reporting.UiModeType.Panel,
                             Activity = ConvertKbClickType(),
                             Category = _CategoryType,
                             Data = _Data,
                             Data2 = _Data2,
                             DataVersion = kb.Version,
                             Products = new System.Collections.Generic.List<Reporting.ProductShortName>()
                                        {
                                            new Reporting.ProductShortName()
                                                {
                                                    ShortName = _ShortName,
                                                    SessionId = kb.SessionId
                                                }
                                        }
                         };

            new Help.Pings.JsonPing<Reporting.UiActionProducts2>(ps).Send();
        }

        #endregion Protected Methods
    }
}
