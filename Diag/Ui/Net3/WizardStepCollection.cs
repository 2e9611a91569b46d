/*
 * Numbers visible wizard steps 1, 2, 3 in collection order and renumbers them when a visible step
 * is removed or when any step's IsVisible changes. It also finds the nearest visible step after or
 * before the selected step for navigation.
 */
using Alvovio.Diag.Framework;
using System.ComponentModel;

namespace Alvovio.Diag.Ui.Net3
{
	public class WizardStepCollection : SingleSelectionCollection<WizardStep>
	{
		public WizardStepCollection()
		{
			this.next_ordinal = 1;
		}
		protected override void OnItemAdded(WizardStep item)
		{
			item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
			if (item.IsVisible)
			{
				item.Ordinal = next_ordinal;
				++next_ordinal;
			}
		}
		protected override void OnItemRemoved(WizardStep item)
		{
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
			this.next_ordinal = 1;
			foreach (WizardStep step in this)
			{
				if (step.IsVisible)
				{
					step.Ordinal = next_ordinal;
					++next_ordinal;
				}
			}
		}
		/// <summary>
		/// With steps A, B (hidden) and C and A selected, this returns C. It returns null when the
		/// selected step is the last visible one or when no step is selected.
		/// </summary>
		public WizardStep NextVisibleStep
		{
			get
			{
				bool ret_next = false;
				foreach (WizardStep step in this)
				{
					if (ret_next == true && step.IsVisible)
					{
						return step;
					}
					if (object.ReferenceEquals(step, this.SelectedItem))
					{
						ret_next = true;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Only visible steps before the selection are remembered, so with C selected and B hidden
		/// this returns A. It returns null for the first visible step or when the selection is not
		/// in the collection.
		/// </summary>
		public WizardStep PreviousVisibleStep
		{
			get
			{
				WizardStep last = null;
				foreach (WizardStep step in this)
				{
					if (object.ReferenceEquals(step, this.SelectedItem))
					{
						return last;
					}
					else if (step.IsVisible == true)
					{
						last = step;
					}
				}
				return null;
			}
		}
		int next_ordinal;
	}
}
