/*
 * Holds a flow document for a proactive service, with merged resource dictionaries from which
 * named styles are looked up, and appends blocks built by the element creators. A static table
 * pairs each element type with its creator type. Add(PsElement) asks the type factory for the
 * mapped creator and lets it build the block, which comes back through Add(Block, styleName). Each
 * appended block reports progress on the optional background worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    public class ProactiveServiceFlowDoc : FlowDoc3
    {
        /// <summary>
        /// Pairs each element type with its creator type; an element type with no entry gets no
        /// creator and is skipped by Add(PsElement).
        /// </summary>
        static readonly List<KeyValuePair<Type, Type>> _TypeMappings = new List<KeyValuePair<Type, Type>>()
        {
            new KeyValuePair<Type, Type>(typeof(PsText), typeof(PsTextInFlowDoc)),
            new KeyValuePair<Type, Type>(typeof(PsTextHeader), typeof(PsTextHeaderInFlowDoc)),
            new KeyValuePair<Type, Type>(typeof(PsTextSubheader), typeof(PsTextSubheaderInFlowDoc)),
            new KeyValuePair<Type, Type>(typeof(PsSqlTable), typeof(PsSqlTableInFlowDoc)),
            new KeyValuePair<Type, Type>(typeof(PsTextTable), typeof(PsTextTableInFlowDoc))
        };
        static readonly Help.Factory.TypeFactory _FlowDocCreateTypes = new Help.Factory.TypeFactory(_TypeMappings);
        readonly BackgroundWorker _BackgroundWorker;

        public PsStyles PsStyles { get; protected set; }

        /// <summary>
        /// The document starts with an empty resource dictionary that merges the two pack-URI
        /// dictionaries; GetStyle resolves names against these.
        /// </summary>
        public ProactiveServiceFlowDoc(BackgroundWorker backgroundWorker)
            : base(new FlowDocument())
        {
            _BackgroundWorker = backgroundWorker;

            FlowDocument.Resources = new ResourceDictionary();
            FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Alvovio;component/Resources/Dictionary.xaml", UriKind.RelativeOrAbsolute),
            });
            FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Alvovio;component/Resources/ExpanderTemplates/ButtonExpander.xaml", UriKind.RelativeOrAbsolute),
            });
        }

        /// <summary>
        /// A null or empty style name keeps the block's own style.
        /// </summary>
        internal void Add(Block block, string styleName = null)
        {
            if (!String.IsNullOrEmpty(styleName))
            {
                block.Style = GetStyle(styleName);
            }
            FlowDocument.Blocks.Add(block);
            // Reports progress once per block. A non-null worker needs WorkerReportsProgress set,
            // since ReportProgress throws otherwise.
            if (_BackgroundWorker != null)
            {
                _BackgroundWorker.ReportProgress(1);
            }
        }

        internal Style GetStyle(string styleName)
        {
            // Returns null when the key is not found or its resource is not a Style.
            return FlowDocument.Resources[styleName] as Style;
        }

        /// <summary>
        /// Table-definition elements are skipped, and so is any element whose mapped result is not
        /// an IFlowDocCreate.
        /// </summary>
        void Add(PsElement psElement)
        {
            // Ignore table definitions
            if (psElement.Type == PsElement.DocType.Table)
                return;

            var flowDocCreate = _FlowDocCreateTypes.ReturnMapped(psElement.GetType()) as IFlowDocCreate;
            if (flowDocCreate == null)
                return;

            flowDocCreate.Add(this, PsStyles, psElement);
        }

        /// <summary>
        /// Marked obsolete as an error, so direct calls do not compile; a call through the base
        /// type still reaches this override and throws.
        /// </summary>
        [Obsolete("Use CreateDoc(string) or CreateDoc(ProactiveService)", true)]
        public override void CreateDoc()
        {
            throw new NotSupportedException("Use CreateDoc(string) or CreateDoc(ProactiveService)");
        }

        public void CreateDoc(string className)
        {
            throw new NotSupportedException("No longer supported");
        }
    }
}
