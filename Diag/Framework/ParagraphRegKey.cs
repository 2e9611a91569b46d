/*
 * A paragraph that, on its first Loaded, looks up a registry key by Key and View in a database it
 * opens itself. It then appends the key name in bold and an italic status line. The status reports
 * one of three cases: the key was not collected, was not found or gave an access error. Otherwise
 * it gives the key's age in days, noting when no values were collected.
 */
using System;
using System.Windows.Documents;
using System.Windows;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Framework
{
    public class ParagraphRegKey : System.Windows.Documents.Paragraph
    {
        public StRegKey RegKey { get; private set; }
        public string Key { get; set; }
        public SystemView View { get; set; }

        /// <summary>
        /// Key and View must be set before Loaded fires, because the handler reads them only at
        /// that point.
        /// </summary>
        public ParagraphRegKey()
        {
            Loaded += new RoutedEventHandler(ParagraphRegKey_LoadedNoDb);
        }

        public ParagraphRegKey(Db db, string key, SystemView view)
        {
            Key = key;
            View = view;
            Loaded += new RoutedEventHandler(ParagraphRegKey_LoadedNoDb);
        }

        void ParagraphRegKey_LoadedNoDb(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself, so a later Loaded does not append a second name and
            // status.
            Loaded -= new RoutedEventHandler(ParagraphRegKey_LoadedNoDb);

            using (Db db = App.Current.Sdb.OpenDb())
            {
                RegKey = StRegKey.LookupByPath(db, Key, View);
                AddKeyName();
            }
        }

        private void AddKeyName()
        {
            Span span = new Span() { FontWeight = FontWeights.Bold };
            span.Inlines.Add(Key);
            Inlines.Add(span);

            span = new Span() { FontStyle = FontStyles.Italic, FontSize = 11 };

            if(RegKey == null)
            {
                span.Inlines.Add(Environment.NewLine + "Registry key was not collected");
            }
            else if(!RegKey.Exists)
            {
                span.Inlines.Add(Environment.NewLine + "Registry key was not found");
            }
            else if(RegKey.Error != Win.WinError.OK)
            {
                span.Inlines.Add(Environment.NewLine + "Error accessing registry key: " + RegKey.Error.ToString());
            }
            else
            {
                // Whole calendar days are counted from dates only. A key modified yesterday at
                // 23:59 and read now at 00:01 shows 1 day.
                long days = (DateTime.Now.Date - RegKey.LastModifiedTime.Date).Days;
                span.Inlines.Add(Environment.NewLine + "Key last modified " + days + " days ago (" + RegKey.LastModifiedTime.ToString() + ")");

                if(RegKey.GetValues().Count == 0)
                {
                    span.Inlines.Add(Environment.NewLine + "No values were collected for this key");
                }
            }

            Inlines.Add(span);
        }
    }
}
