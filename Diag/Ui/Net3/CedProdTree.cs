/*
 * Reports a knowledge-base link click as a JSON telemetry ping once the link has been opened. Each
 * class parses its Url into a KbClickPing and copies that ping's error text, version and session
 * id into a UiActionProducts2 record, which is then sent. The two classes differ in how they get
 * the product short name and the category. CedUrlClicked finds the name through a chain of
 * fallbacks and always reports an undefined category. RptKbClicked takes the category, title and
 * product straight from its RptKb. Each class's SendUiAction is called by the base Display only
 * after the link has been launched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using static System.ExtensionMethods;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Diag.Global;
using Alvovio.Diag.Global.Help;
using Alvovio.Diag.Reporting;
using Alvovio.Help.Pings;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The click kind is supplied by the caller and is turned into a UI activity by
    /// ConvertKbClickType.
    /// </summary>
    public class CedUrlClicked : UrlClick
    {
        private readonly KbClickType _KbClickType;
        private readonly string _ShortName;
        private readonly global::Alvovio.Diag.Database.ProdScan.CategoryType _CategoryType;

        protected override KbClickType KbClickType
        {
            get { return _KbClickType; }
        }

        public CedUrlClicked(string cedUrl, KbClickType kbClickType, string shortName)
            : base(cedUrl)
        {
            _KbClickType = kbClickType;
            _ShortName = shortName;
            // The field is readonly and is set only here, so every ping from this class carries
            // CategoryType.Undefined.
            _CategoryType = CategoryType.Undefined;
        }

        protected override void SendUiAction()
        {
            // The ping parsed from Url supplies Error, Version and SessionId, and
            // GetProductShortName reads the same parsed object.
            var kbClickPing = new KbClickPing(Url);
            var uiActionProducts2 = new UiActionProducts2
            {
                Mode = UiModeType.OffLine,
                Activity = ConvertKbClickType(),
                Category = _CategoryType,
                Data = kbClickPing.Error,
                DataVersion = kbClickPing.Version,
                Products = new List<ProductShortName>
                {
                    new ProductShortName
                    {
                        ShortName = GetProductShortName(kbClickPing),
                        SessionId = kbClickPing.SessionId
                    }
                }
            };
            new JsonPing<UiActionProducts2>(uiActionProducts2).Send();
        }

        /// <summary>
        /// The name is chosen in this order: the short name given to the constructor, then a
        /// product marker found in the ping's error text, then the text before the first dot. For
        /// example, "ABC.x.y" with no known marker gives "ABC", while ".x.y" gives an empty string
        /// because its first segment is empty.
        /// </summary>
        private string GetProductShortName(KbClickPing kbClickPing)
        {
            if (!string.IsNullOrEmpty(_ShortName))
            {
                return _ShortName;
            }
            string productName = FindProductInUrl(kbClickPing.Error);
            if (!string.IsNullOrEmpty(productName))
            {
                return productName;
            }
            var splitErrorString = kbClickPing.Error.Split(new[] {'.'});
            if (0 == splitErrorString.Length)
            {
                return string.Empty;
            }
            if (0 != splitErrorString[0].Length)
            {
                return splitErrorString[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// The match ignores case and needs the marker to sit between dots. For example, "a.dlp.b"
        /// gives "EDPA". The two fixed markers are tested before any plugin, and among the plugins
        /// the first key in Keys order that matches wins.
        /// </summary>
        private string FindProductInUrl(string url)
        {
            if (url.Contains(".DLP.", StringComparison.InvariantCultureIgnoreCase))
            {
                return "EDPA";
            }
            if (url.Contains(".BE.", StringComparison.InvariantCultureIgnoreCase))
            {
                return "BE_RA";
            }
            foreach (string productName in App.Current.ProductPlugins.Keys)
            {
                if (url.Contains(string.Format(".{0}.", productName),
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return productName;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The activity is fixed to RptKbLink, and the title, category and product come from the RptKb
    /// rather than being parsed from the URL.
    /// </summary>
    public class RptKbClicked : UrlClick
    {
        private readonly RptKb _RptKb;

        protected override KbClickType KbClickType
        {
            get { return KbClickType.RptKbLink; }
        }

        public RptKbClicked(RptKb rptKb)
            : base(rptKb.Url)
        {
            _RptKb = rptKb;
        }

        protected override void SendUiAction()
        {
            var kbClickPing = new KbClickPing(Url);
            var uiActionProducts2 = new UiActionProducts2
            {
                Mode = UiModeType.OffLine,
                Activity = UiActivityType.RptKbLink,
                Category = _RptKb.Category,
                Data = kbClickPing.Error,
                Data2 = _RptKb.TitleForReporting,
                DataVersion = kbClickPing.Version,
                Products = new List<ProductShortName>
                {
                    new ProductShortName
                    {
                        // The product name is taken from the report entry, so no fallback search
                        // is done here.
                        ShortName = _RptKb.ProductShortName,
                        SessionId = kbClickPing.SessionId
                    }
                }
            };
            new JsonPing<UiActionProducts2>(uiActionProducts2).Send();
        }
    }
}
