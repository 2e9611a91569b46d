/*
 * Builds a WPF FlowDocument from an SdPsDoc when constructed. It first merges the resource
 * dictionaries and applies the document style and white background. It then renders the document's
 * top-level tables of contents for the PreSales display through the element formatters, in the
 * order figures, contents, tables.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows;
using Alvovio.Diag.Document.FlowDocUi3;
using Alvovio.Help;

#pragma warning disable 169

namespace Alvovio.Diag.Document.FlowDocUi3
{
	internal class SdPsFlowDoc : Framework.FlowDoc3
	{
		/// <summary>Initializes a new instance of the <see cref="SdPsFlowDoc" /> class.</summary>
		/// <param name="sdPsDoc">The sd ps doc.</param>
		public SdPsFlowDoc(SdPsDoc sdPsDoc) : base(new System.Windows.Documents.FlowDocument())
		{
			_SdPsDoc = sdPsDoc;
			CreateFrom();
		}

		/// <summary>Creates from.</summary>
		private void CreateFrom()
		{
			// Dictionaries are merged first so the SdFontStyle and ColorAlvovioYellow resource
			// references can resolve.
			SetResourceDictionary();
			FlowDocument.SetResourceReference(FrameworkContentElement.StyleProperty, "SdFontStyle");
			FlowDocument.Background = Brushes.White;
			// A single settings object is shared by all three passes, so they write into the same
			// FlowDocument in sequence.
			var flowDocSettings = new FlowDocSettings(FlowDocument, Display.PreSales);

			AddTocType(TableOfContent.TypeOf.ToF, flowDocSettings);
			AddTocType(TableOfContent.TypeOf.ToC, flowDocSettings);
			AddTocType(TableOfContent.TypeOf.ToT, flowDocSettings);
		}

		/// <summary>Sets the resource dictionary.</summary>
		private void SetResourceDictionary()
		{
			// The dictionaries are merged in this order, and for a key defined in both, WPF uses
			// the later one.
			FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary {Source = new System.Uri("/Alvovio;component/Resources/Dictionary.xaml", System.UriKind.RelativeOrAbsolute)});
			FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary {Source = new System.Uri("/Alvovio;component/Resources/NorthStarUi.xaml", System.UriKind.RelativeOrAbsolute)});
		}

		private void AddTocType(TableOfContent.TypeOf type, FlowDocSettings flowDocSettings)
		{
			// Only top-level contents elements of the requested kind that are displayed for these
			// settings are rendered, in the order FindTop returns them.
			var element = _SdPsDoc.FindTop<TableOfContent>(flowDocSettings.Display).Where(p => p.Type == type && p.IsDisplayed(flowDocSettings)).Select(p => p);
			foreach (var toc in element)
			{
				toc.AddToFlowDoc(flowDocSettings);
			}
		}

		private readonly SdPsDoc _SdPsDoc;
	}
}

#pragma warning restore 169
