/*
 * Adds one navigation page per proactive service to the UI. A static list of source class names,
 * shared by every call, stops a repeat call from adding a page twice; the list is emptied when a
 * report is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Ui.UserControls;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3
{
    public class ProactiveServiceTabs
    {
        static readonly List<string> _Tabs = new List<string>();

        public static void Add(AppUi3 ui3, bool onReportOpened)
        {
            if (onReportOpened)
            {
                _Tabs.Clear();
            }

            using (var db = Globals.UserSdb.Current.OpenDb())
            {
                foreach (var ps in ProactiveService.Lookup(db))
                {
                    // Services with an empty tab name get no page, and a later service with an
                    // already listed source class name is skipped.
                    if (!_Tabs.Contains(ps.SourceClassName) && !String.IsNullOrEmpty(ps.UiStrings.NameInUiTab))
                    {
                        ui3.AddPage(new PsNavBarPage(ps));
                        _Tabs.Add(ps.SourceClassName);
                    }
                }
            }
        }
    }
}
