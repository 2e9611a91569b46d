/*
 * Renders the diagnostic document model into a WPF FlowDocument. ElementExtension finds a
 * formatter for each element by walking up its base types to a registered entry, applies the
 * current style stack, and passes the element to that formatter. FlowDocSettings holds the target
 * FlowDocument and the WPF paragraph being filled. ParagraphFormatter starts a new paragraph and
 * stores it there, and TextFormatter appends runs to it, so text must come after a paragraph in
 * the same settings. Tables, lists and contents titles go straight into the document's blocks.
 * Findings are rebuilt as model paragraphs and rendered through the same path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using SharedUi3.Properties;
using SymHelpShared;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net4;
using Alvovio.Help;
using Alvovio.Sylnk;
using Block = System.Windows.Documents.Block;
using List = System.Windows.Documents.List;
using Point = System.Windows.Point;
using TableCell = System.Windows.Documents.TableCell;
using TableRow = System.Windows.Documents.TableRow;
using Thickness = System.Windows.Thickness;

namespace Alvovio.Diag.Document.FlowDocUi3
{
	internal static class FlowDocExtensions
	{
		[SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "SymHelpShared.SdString.Format(System.String,System.String)")]
		internal static void Append(this System.Windows.Documents.Paragraph paragraph, Text text, FlowDocSettings flowDocSettings)
		{
			Run run;
			// Link elements add nothing and return before the paragraph is touched; any other Text
			// becomes one Run holding its translated string.
			if (!(text is Link))
			{
				run = new Run(text.GetTranslated());
			}
			else
			{
				return;
			}
			if (text.FontStyle != null)
			{
				var style = text.FontStyle.Value;
				// Each flag is tested on its own, so combinations stack: Bold|Underline gives a
				// bold, underlined run with the normal font style.
				if ((style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
				{
					run.FontWeight = System.Windows.FontWeights.Bold;
				}
				if ((style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
				{
					run.FontStyle = System.Windows.FontStyles.Italic;
				}
				if ((style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
				{
					run.TextDecorations = System.Windows.TextDecorations.Underline;
				}
			}
			if (text.FontSize != null)
			{
				// A zero or negative size is ignored and the run keeps the size it inherits from
				// the paragraph and document.
				if (text.FontSize.Value > 0)
				{
					run.FontSize = System.Convert.ToDouble(text.FontSize);
				}
			}
			paragraph.Inlines.Add((System.Windows.Documents.Inline) run);
		}
	}

	internal class FlowDocSettings : Settings
	{
		internal FlowDocSettings(System.Windows.Documents.FlowDocument flowDocument, Display display)
			: base(display, Output.FlowDoc, null)
		{
			FlowDocument = flowDocument;
		}

		/// <summary>
		/// Child settings start from the parent's current paragraph, but assigning Paragraph on the
		/// copy does not change the parent's.
		/// </summary>
		internal FlowDocSettings(FlowDocSettings settings)
			: base(settings)
		{
			FlowDocument = settings.FlowDocument;
			Paragraph = settings.Paragraph;
		}

		internal System.Windows.Documents.FlowDocument FlowDocument { get; private set; }
		/// <summary>
		/// Left null until a ParagraphFormatter runs; appending non-link text while it is null
		/// throws a NullReferenceException.
		/// </summary>
		internal System.Windows.Documents.Paragraph Paragraph { get; set; }
	}

	internal static class ElementExtension
	{
		internal static FlowDocSettings ItemsSettings(this Element element, FlowDocSettings flowDocSettings)
		{
			// An unmapped element keeps its parent's settings unchanged, and AddToFlowDoc below
			// renders nothing for it.
			var formatter = GetFormatter(element.GetType());
			if (formatter == null)
			{
				return flowDocSettings;
			}
			return formatter.ItemsSettings(element, flowDocSettings);
		}

		internal static void AddToFlowDoc(this Element element, FlowDocSettings flowDocSettings)
		{
			var formatter = GetFormatter(element.GetType());
			if (formatter == null)
			{
				return;
			}
			// The element resolves its style from the stack before its formatter runs, so the
			// formatter sees the styled values.
			element.SetStyle(flowDocSettings.Styles);
			formatter.AddToFlowDoc(element, flowDocSettings);
		}

		private static IFormatter GetFormatter(System.Type t)
		{
			// The walk stops at the first registered ancestor, so a subclass of Text uses
			// TextFormatter unless it has its own entry; reaching object returns null.
			for (; t != null && t != typeof (object); t = t.BaseType)
			{
				IFormatter formatter;
				if (_TypeMappings.TryGetValue(t, out formatter))
				{
					return formatter;
				}
			}

			return null;
		}

		/// <summary>
		/// One formatter instance per type is shared by every call, so per-render state lives in
		/// FlowDocSettings rather than in the formatters.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<System.Type, IFormatter> _TypeMappings = new System.Collections.Generic.Dictionary<System.Type, IFormatter>
		                                                                                                       	{
		                                                                                                       		{typeof (Paragraph), new ParagraphFormatter()},
		                                                                                                       		{typeof (TableOfContent), new TableOfContentFormatter()},
		                                                                                                       		{typeof (Text), new TextFormatter()},
		                                                                                                       		{typeof (Finding), new FindingFormatter()},
		                                                                                                       		{typeof (Table), new TableFormatter()},
		                                                                                                       		{typeof (TextList), new TextListFormatter()},
		                                                                                                       		{typeof (Load), new NoFormatter()},
		                                                                                                       		{typeof (LoadResource), new NoFormatter()},
		                                                                                                       	};
	}

	internal abstract partial class Formatter<T> : IFormatter where T : Element
	{
		protected abstract void OnAdd(T element, FlowDocSettings flowDocSettings);

		protected virtual FlowDocSettings OnItemsSettings(T element, FlowDocSettings flowDocSettings)
		{
			return flowDocSettings;
		}

		/// <summary>
		/// The element's own style is pushed only while its displayed children render and is popped
		/// afterwards, so it covers the children and not later siblings. Each child gets the
		/// settings its own formatter derives.
		/// </summary>
		private void AddItems(T element, FlowDocSettings flowDocSettings)
		{
			var collection = element as Collection<Element>;
			if (collection == null)
			{
				return;
			}

			if (element.Style != null)
			{
				flowDocSettings.Styles.Push(element.Style);
			}
			foreach (var child in collection.Items.FindAll(p => p.IsDisplayed(flowDocSettings)))
			{
				var childFlowDocSettings = child.ItemsSettings(flowDocSettings);
				child.AddToFlowDoc(childFlowDocSettings);
			}
			if (element.Style != null)
			{
				flowDocSettings.Styles.Pop();
			}
		}
	}

	internal class FindingFormatter : Formatter<Finding>
	{
		protected override void OnAdd(Finding element, FlowDocSettings flowDocSettings)
		{
			// Findings with no data or marked to skip produce no output at all.
			switch (element.Status)
			{
				case Status.NoDataFound:
				case Status.Skip: return;
			}
			// The finding is rebuilt as a model paragraph, one labelled section per non-empty
			// part, then rendered through the normal formatter path.
			var paragraph = new Paragraph();
			Add(paragraph, LtString.Format("{1}: ", "Finding_LT"), element.Text);
			Add(paragraph, LtString.Format("{1}: ", "PotentialImpacts_LT"), element.Impact);
			Add(paragraph, LtString.Format("{1}: ", "Recommendation_LT"), element.Recommendation);
			Add(paragraph, LtString.Format("{1}: ", "Note_LT"), element.Notes);
			if (element.Tests != null)
			{
				paragraph.Items.Add(new Paragraph(element.Tests));
			}
			paragraph.AddToFlowDoc(flowDocSettings);
		}

		/// <summary>
		/// Modifies the passed paragraph in place: it gets a paragraph style with KeepWithNext and
		/// a bold label as its first item. Null or empty paragraphs are skipped, so no label
		/// appears without content.
		/// </summary>
		private void Add(Paragraph p0, string item, Paragraph itemTxt)
		{
			if (itemTxt == null || itemTxt.Items == null || itemTxt.Items.Count == 0)
			{
				return;
			}

			if (itemTxt.Style == null)
			{
				itemTxt.Style = CreateStyle();
			}
			else
			{
				// If the paragraph has a style but none for the Paragraph type, a new one is
				// added. If one exists without KeepWithNext, the setter is added to it. An
				// existing setter is left as it is.
				var style = itemTxt.Style.Styles.FirstOrDefault(p => p.Type == typeof (Paragraph));
				if (style == null)
				{
					itemTxt.Style.Items.Add(CreateStyle());
				}
				else
				{
					if (style.Setters.FirstOrDefault(p => p.Property == "KeepWithNext") == null)
					{
						AddStyleSetter(style);
					}
				}
			}
			var itemText = new Text(item, new Style(typeof (Text), new StyleSetter("FontStyle", System.Drawing.FontStyle.Bold)));
			itemTxt.InsertFirst(itemText);
			p0.Items.Add(itemTxt);
		}

		private Style CreateStyle()
		{
			var style = new Style(typeof (Paragraph));
			AddStyleSetter(style);
			return style;
		}

		private void AddStyleSetter(Style style)
		{
			style.Setters.Add(new StyleSetter("KeepWithNext", true));
		}
	}

	internal class NoFormatter : Formatter<Element>
	{
		protected override void OnAdd(Element element, FlowDocSettings flowDocSettings)
		{
		}
	}

	internal class ParagraphFormatter : Formatter<Paragraph>
	{
		protected override void OnAdd(Paragraph element, FlowDocSettings flowDocSettings)
		{
			var paragraph = new System.Windows.Documents.Paragraph();
			flowDocSettings.FlowDocument.Blocks.Add(paragraph);
			// KeepWithNext sets both WPF flags, so the paragraph is neither split across pages nor
			// separated from the block after it.
			if (element.KeepWithNext)
			{
				paragraph.KeepTogether = true;
				paragraph.KeepWithNext = true;
			}
			// Later Text elements that share these settings append their runs to this paragraph.
			flowDocSettings.Paragraph = paragraph;
		}
	}

	internal class TableFormatter : Formatter<Table>
	{
		protected override void OnAdd(Table element, FlowDocSettings flowDocSettings)
		{
			AddTitle(element, flowDocSettings);
			var fitTable = new FitTable {CellSpacing = 0};
			var rows = new System.Collections.Generic.List<TableRow>();
			// The header row is added first, so the rows list always starts with it and
			// FormatCells treats it as row zero.
			var translatedColumns = AddColumns(element, fitTable, rows, flowDocSettings);
			if (element.DataTable.Rows.Count == 0)
			{
				AddNoRows(fitTable, rows, flowDocSettings);
			}
			else
			{
				AddRows(element, translatedColumns, rows, flowDocSettings);
			}
			var rowgroup = new TableRowGroup();
			foreach (var row in rows)
			{
				rowgroup.Rows.Add(row);
			}
			FormatCells(rowgroup, element);
			fitTable.RowGroups.Add(rowgroup);
			flowDocSettings.FlowDocument.Blocks.Add(fitTable);
		}

		private void AddTitle(Table table, FlowDocSettings flowDocSettings)
		{
		}

		private System.Collections.Generic.Set<int> AddColumns(Table table, FitTable fitTable, System.Collections.Generic.List<TableRow> rows, FlowDocSettings flowDocSettings)
		{
			var translatedColumns = new System.Collections.Generic.Set<int>();
			var row = new TableRow();
			var i = 0;
			foreach (System.Data.DataColumn column in table.DataTable.Columns)
			{
				// Column indices match DataTable column order, and AddRows relies on this when it
				// pairs ItemArray positions with translated columns.
				fitTable.Columns.Add(new TableColumn());
				row.Cells.Add(CreateHeaderCell(column.ColumnName, flowDocSettings));
				if (column.ColumnName.EndsWith("_LTHD"))
				{
					translatedColumns.Add(i);
				}
				i++;
			}
			// The table always has one more column than the data, e.g. three data columns give
			// four table columns.
			fitTable.Columns.Add(new TableColumn()); // Last column is a spacer column
			rows.Add(row);
			return translatedColumns;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "SymHelpShared.SdString.Format(System.String,System.Object[])")]
		private TableCell CreateHeaderCell(string str, FlowDocSettings flowDocSettings, int columnspan = 1)
		{
			return CreateCell((Text) str, flowDocSettings, columnspan);
		}

		private void AddNoRows(FitTable fitTable, System.Collections.Generic.List<TableRow> rows, FlowDocSettings flowDocSettings)
		{
			var row = new TableRow();
			var text = new Text("NoDataFound_LT") {FontStyle = System.Drawing.FontStyle.Italic};
			// At least two columns are guaranteed so the message can span every column but the
			// spacer. With three data columns, four columns exist and the span is three; with
			// none, a second column is added and the span is one.
			while (fitTable.Columns.Count < 2)
			{
				fitTable.Columns.Add(new TableColumn());
			}
			row.Cells.Add(CreateCell(text, flowDocSettings, fitTable.Columns.Count - 1));
			rows.Add(row);
		}

		private void AddRows(Table table, System.Collections.Generic.Set<int> translatedColumns, System.Collections.Generic.List<TableRow> rows, FlowDocSettings flowDocSettings)
		{
			foreach (System.Data.DataRow sdRow in table.DataTable.Rows)
			{
				var row = new TableRow();
				var col = 0;
				foreach (var item in sdRow.ItemArray)
				{
					// Only columns whose header name ends in _LTHD have their plain cell values
					// translated.
					var translate = translatedColumns.Contains(col);
					row.Cells.Add(CreateCell(item, flowDocSettings, 1, translate));
					col++;
				}
				rows.Add(row);
			}
		}

		private TableCell CreateCell(Text text, FlowDocSettings flowDocSettings, int columnspan = 1)
		{
			var paragraph = new System.Windows.Documents.Paragraph();
			paragraph.Append(text, flowDocSettings);
			return new TableCell
			       {
			       	Padding = new Thickness(2),
			       	ColumnSpan = columnspan,
			       	Blocks = {paragraph}
			       };
		}

		private TableCell CreateCell(object o, FlowDocSettings flowDocSettings, int columnspan = 1, bool translate = false)
		{
			var paragraph = new System.Windows.Documents.Paragraph();
			// Values that are already Text keep their own translation setting. Anything else is
			// converted with ToString, which throws for a null value.
			var text = o as Text;
			if (text == null)
			{
				text = new Text(o.ToString());
				if (!translate)
				{
					text.Translation = TranslationContext.NoTranslation;
				}
			}
			paragraph.Append(text, flowDocSettings);
			return new TableCell
			       {
			       	Padding = new Thickness(2),
			       	ColumnSpan = columnspan,
			       	Blocks = {paragraph}
			       };
		}

		private void FormatCells(TableRowGroup rowgroup, Table table)
		{
			var useHeader = false;
			var first = true;
			// With useHeader false, mod starts at -1, so only the first (header) row is shaded
			// grey, bold and centred; from the second row on, mod is zero or more.
			var mod = useHeader ? -2 : -1;
			foreach (TableRow row in rowgroup.Rows)
			{
				var firstCell = true;
				foreach (TableCell cell in row.Cells)
				{
					int top = first ? 1 : 0;
					int left = firstCell ? 1 : 0;
					cell.BorderBrush = System.Windows.Media.Brushes.Black;
					// Only the first row gets a top border and only the first cell a left border.
					// Every cell draws right and bottom, so neighbours share single one-unit
					// lines.
					cell.BorderThickness = new System.Windows.Thickness(left, top, 1, 1);
					if (mod < 0)
					{
						cell.Background = System.Windows.Media.Brushes.LightGray;
						cell.FontWeight = System.Windows.FontWeights.Bold;
						cell.TextAlignment = System.Windows.TextAlignment.Center;
					}
					firstCell = false;
				}
				first = false;
				mod++;
			}
		}
	}

	internal class TableOfContentFormatter : Formatter<TableOfContent>
	{
		/// <summary>
		/// Children render on a copy whose level is one deeper; the parent's settings keep their
		/// level.
		/// </summary>
		protected override FlowDocSettings OnItemsSettings(TableOfContent element, FlowDocSettings flowDocSettings)
		{
			var childFlowDocSettings = new FlowDocSettings(flowDocSettings);
			childFlowDocSettings.IncrementTocLevel();
			return childFlowDocSettings;
		}

		protected override void OnAdd(TableOfContent element, FlowDocSettings flowDocSettings)
		{
			// The three list kinds render the same title. Empty renders nothing, and any other
			// value throws.
			switch (element.Type)
			{
				case TableOfContent.TypeOf.ToC:
					Add(element, flowDocSettings);
					break;
				case TableOfContent.TypeOf.ToF:
					Add(element, flowDocSettings);
					break;
				case TableOfContent.TypeOf.ToT:
					Add(element, flowDocSettings);
					break;
				case TableOfContent.TypeOf.Empty:
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		private void Add(TableOfContent tocElement, FlowDocSettings flowDocSettings)
		{
			AddTocTitle(flowDocSettings, tocElement.Title.GetTranslated());
		}

		private void AddTocTitle(FlowDocSettings flowDocSettings, string titleText)
		{
			var paragraph = new System.Windows.Documents.Paragraph
			                	{
			                		Margin = new Thickness(0, 10, 0, 0),
			                		Padding = new Thickness(0, 0, 0, 2)
			                	};
			var text = new Text(titleText) {FontStyle = System.Drawing.FontStyle.Bold};
			// Level 0 uses a 14-point title on the yellow resource background, level 1 a 14-point
			// title, and deeper levels the default size with a 2-unit bottom margin.
			switch (flowDocSettings.TocLevel)
			{
				case 0:
					text.FontSize = 14;
					paragraph.SetResourceReference(TextElement.BackgroundProperty, "ColorAlvovioYellow");
					break;
				case 1:
					paragraph.Margin = new Thickness(0, 10, 0, 0);
					text.FontSize = 14;
					break;
				default:
					paragraph.Margin = new Thickness(0, 10, 0, 2);
					break;
			}
			paragraph.Append(text, flowDocSettings);
			flowDocSettings.FlowDocument.Blocks.Add(paragraph);
			// Levels 0 and 1 get a 0.5-thick black line after the title, stretched to fill its
			// container. At level 0 it also sits on the yellow background.
			if (flowDocSettings.TocLevel < 2)
			{
				var blockUiContainer = new BlockUIContainer(
					new System.Windows.Shapes.Line
						{
							X1 = 0,
							Y1 = 0,
							X2 = 1,
							Y2 = 1,
							Stroke = System.Windows.Media.Brushes.Black,
							StrokeThickness = 0.5,
							Stretch = Stretch.Fill,
							SnapsToDevicePixels = true
						});
				if (flowDocSettings.TocLevel < 1)
				{
					blockUiContainer.SetResourceReference(TextElement.BackgroundProperty, "ColorAlvovioYellow");
				}

				flowDocSettings.FlowDocument.Blocks.Add(blockUiContainer);
			}
		}
	}

	internal class TextFormatter : Formatter<Text>
	{
		protected override void OnAdd(Text element, FlowDocSettings flowDocSettings)
		{
			// Requires a current paragraph in these settings, set by an earlier
			// ParagraphFormatter.
			flowDocSettings.Paragraph.Append(element, flowDocSettings);
		}
	}

	internal class TextListFormatter : Formatter<TextList>
	{
		protected override void OnAdd(TextList element, FlowDocSettings flowDocSettings)
		{
			var list = new List {MarkerStyle = System.Windows.TextMarkerStyle.Disc};
			// Each displayed child becomes its own bulleted item holding a single paragraph. A
			// Link child yields an empty item, because Append adds nothing for links.
			foreach (var child in element.Items.FindAll(p => p.IsDisplayed(flowDocSettings)))
			{
				var ListItem = new System.Windows.Documents.ListItem();
				var paragraph = new System.Windows.Documents.Paragraph();
				paragraph.Append(child, flowDocSettings);
				ListItem.Blocks.Add(paragraph);
				list.ListItems.Add(ListItem);
			}
			flowDocSettings.FlowDocument.Blocks.Add(list);
		}
	}
}
