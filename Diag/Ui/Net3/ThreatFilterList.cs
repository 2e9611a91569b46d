/*
 * Shows a list of selectable entries, one row per bound item: a checkbox bound to the item's
 * IsSelected and labelled with its DisplayName, and the item's Count right-aligned beside it. The
 * row template is built in code with FrameworkElementFactory on first use and then kept in a
 * static field, so every instance shares one DataTemplate. Each list is its own shared-size scope,
 * which lines up the label column across its rows.
 */
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Alvovio.Diag.ComponentRegistry;
using static Alvovio.Diag.Framework.Language;

namespace Alvovio.Diag.Ui.Net3
{
    internal class ThreatFilterList : ItemsControl
    {
        public ThreatFilterList()
        {
            // Makes this control the scope for the "FirstColumn" shared size group, so all rows in
            // one list share the width of their widest label, without affecting other lists.
            SetValue(Grid.IsSharedSizeScopeProperty, true);
            ItemTemplate = CreateTemplate();
        }

        static DataTemplate _Template;

        private static DataTemplate CreateTemplate()
        {
            // Built only on the first call; later calls and later instances get the same cached
            // template.
            if (_Template == null)
            {
                var container = new FrameworkElementFactory(typeof(Grid));
                container.SetValue(Grid.MarginProperty, new Thickness(5, 2, 5, 2));

                var colDef = new FrameworkElementFactory(typeof(ColumnDefinition));
                // A default GridLength is Auto, so this column fits its content and then widens to
                // the largest member of the shared group.
                colDef.SetValue(ColumnDefinition.WidthProperty, new GridLength());
                colDef.SetValue(ColumnDefinition.SharedSizeGroupProperty, "FirstColumn");
                container.AppendChild(colDef);

                colDef = new FrameworkElementFactory(typeof(ColumnDefinition));
                colDef.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
                container.AppendChild(colDef);

                var checkBox = new FrameworkElementFactory(typeof(CheckBox));
                checkBox.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
                checkBox.SetBinding(CheckBox.IsCheckedProperty,
                                    new Binding("IsSelected"));

                var txtName = new FrameworkElementFactory(typeof(TextBlock));
                txtName.SetBinding(TextBlock.TextProperty,
                                   new Binding("DisplayName"));

                // The name is the checkbox's content, so clicking the text also toggles
                // IsSelected.
                checkBox.AppendChild(txtName);
                container.AppendChild(checkBox);

                var dataCount = new FrameworkElementFactory(typeof(TextBlock));
                dataCount.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                dataCount.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                dataCount.SetValue(TextBlock.MarginProperty, new Thickness(10, 0, 0, 0));
                // The count goes in the star-sized second column, taking the remaining width, and
                // is right-aligned within it.
                dataCount.SetValue(Grid.ColumnProperty, 1);
                dataCount.SetBinding(TextBlock.TextProperty,
                                     new Binding("Count"));

                container.AppendChild(dataCount);

                _Template = new DataTemplate() { VisualTree = container };
            }

            return _Template;
        }
    }
}
