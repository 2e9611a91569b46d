/*
 * Builds a language menu whose items each set the UI language: a static constructor creates one
 * LanguageMenuItem per code in a fixed list, and every LangMenu instance hands that same shared
 * item list to its base menu item. Each item lowercases its code, writes it to
 * UiProperties.Current.Iso when clicked, and shows as checked through a one-way binding on that
 * Iso value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Alvovio.Help.Data;
using Alvovio.Help.UI;
using System.Windows;
using System.Windows.Data;
using Alvovio.Diag.Ui.Net;

namespace Alvovio.Diag.Ui.Net3
{
    public class LangMenu : SdMenuItem
    {
        #region Public Constructors

        public LangMenu() : base("Lang_LT", m_items)
        {
        }

        #endregion Public Constructors

        #region Static Constructors

        /// <summary>
        /// Runs once before the first LangMenu is built, so m_items is ready when the instance
        /// constructor passes it to the base.
        /// </summary>
        static LangMenu()
        {
            // this is our initial list of languages.
            m_languages = new[]
                              { "EN", "DE", "ES", "FR", "IT", "PT", "JA", "ZH", "ZHT", "RU", "SV", "KO" };

            m_items = new List<SdMenuItem>();

            var xlat = new LangMenuNames();
            foreach (var iso in m_languages)
            {
                var dispname = xlat.Find(iso);
                m_items.Add(new LanguageMenuItem(dispname, iso));
            }
        }

        #endregion Static Constructors

        #region Private Fields

        private static string[] m_languages;

        private static List<SdMenuItem> m_items;

        #endregion Private Fields
    }

    internal class LanguageMenuItem : SdMenuItem
    {
        #region Private Fields

        private string _IsoName;

        #endregion Private Fields

        #region Public Constructors

        public LanguageMenuItem(string display_name, string iso_name)
        {
            Name = display_name;

            Command = new RelayCommand(o =>
                                           {
                                               UiProperties.Current.Iso = _IsoName;
                                           });

            // Stored lowercase, so "ZHT" becomes "zht". It must be set before SetBinding below,
            // because the binding takes its converter parameter value at that point, while the
            // command reads the field only when invoked.
            _IsoName = iso_name.ToLower();

            SetBinding(IsCheckedProperty, new Binding("Iso")
            {
                Source = UiProperties.Current,
                Mode = BindingMode.OneWay,
                Converter = new EqualityConverter(),
                ConverterParameter = _IsoName
            });
        }

        #endregion Public Constructors
    }
}
