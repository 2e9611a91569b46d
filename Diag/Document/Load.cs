/*
 * A document element filled at load time by its Code object. All finds every Load in a document
 * and lets Code add elements to it. Failures are reported to the db without stopping the loop.
 */
using System;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Code")]
    public sealed class Load : Collection<Element>
    {
        #region Properties

        public ILoad Code { get; set; }

        #endregion Properties

        #region Methods

        public static void All(Db db, SdDoc sdDoc)
        {
            // A document with no items has nothing to find, so the call returns early.
            if (sdDoc.Items == null) {
                return;
            }
            foreach (var load in sdDoc.Find<Load>(Display.All).Select(p => p))
            {
                try
                {
                    if (load != null && load.Code != null) {
                        load.Code.AddTo(load);
                    }
                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.AlvovioAndDb, db);
                }
                finally
                {
                    // Code is cleared even after a failure, so a second All call leaves this Load
                    // alone.
                    if (load != null) {
                        load.Code = null;
                    }
                }
            }
        }

        #endregion Methods
    }
}
