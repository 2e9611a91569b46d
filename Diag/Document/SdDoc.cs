/*
 * The root document: a collection of elements. BeforeSerialize finds every element of a display
 * that implements IBeforeSerialize and lets it prepare itself, such as a Finding running its test.
 * The parameterless overload does this for Display.All. GetItemsFor returns the elements that Find
 * yields for a display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.Reports;
using Newtonsoft.Json;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Items")]
    public class SdDoc : Collection<Element>
    {
        #region Methods

        public void BeforeSerialize(Display display)
        {
            if (Items == null) {
                return;
            }
            foreach (var item in this.Find<IBeforeSerialize>(display).Select(p => p))
            {
                item.BeforeSerialize();
            }
        }

        /// <summary>
        /// Prepares the items of every display for storing.
        /// </summary>
        public void BeforeSerialize()
        {
            BeforeSerialize(Display.All);
        }

        public IEnumerable<Element> GetItemsFor(Display display)
        {
            return this.Find<Element>(display);
        }
        #endregion Methods
    }
}
