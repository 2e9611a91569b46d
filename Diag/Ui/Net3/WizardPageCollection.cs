/*
 * A single-selection collection of wizard pages that numbers the visible pages 1, 2, 3 in
 * collection order. It renumbers them when a visible page is removed or when any page's IsVisible
 * changes.
 */
using Alvovio.Diag.Framework;
using System.ComponentModel;

namespace Alvovio.Diag.Ui.Net3
{
	public class WizardPageCollection : SingleSelectionCollection<IWizardPage>
	{
		public WizardPageCollection()
		{
			this.next_ordinal = 1;
		}
		protected override void OnItemAdded(IWizardPage item)
		{
			item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
			if (item.IsVisible)
			{
				item.Ordinal = next_ordinal;
				++next_ordinal;
			}
		}
		protected override void OnItemRemoved(IWizardPage item)
		{
			// A new delegate for the same method and target compares equal, so this detaches the
			// handler added on insertion.
			item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
			if (item.IsVisible)
			{
				RecalcOrdinals();
			}
		}
		void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				RecalcOrdinals();
			}
		}
		void RecalcOrdinals()
		{
			// Hidden pages keep their old Ordinal; with pages A, B and C and B hidden, A gets 1
			// and C gets 2.
			this.next_ordinal = 1;
			foreach (IWizardPage step in this)
			{
				if (step.IsVisible)
				{
					step.Ordinal = next_ordinal;
					++next_ordinal;
				}
			}
		}
		int next_ordinal;
	}
}
