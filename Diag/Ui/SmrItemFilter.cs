/*
 * Base for a filter entry with a three-state selection, a count and a display name. Changing the
 * selection through IsSelected raises a property change notification and calls the Changed
 * callback.
 */
using System;
using Alvovio.Diag.Framework;
namespace Alvovio.Diag.Ui
{
	[Language.Localize]
	public abstract class SmrItemFilter : NotifyPropertyChanged
	{
		private bool? _IsSelected;

        # region <<Constructors>>
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SmrItemFilter"/> class.
		/// Constructor.
		/// </summary>
		public SmrItemFilter()
		{
			this.IsSelected = new bool?(false);
			this.Count = 0;
		}
        # endregion   
        #region <<Properties>>
		public bool? IsSelected
		{
			get
			{
				return this._IsSelected;
			}
			// Acts only when the value really changes, including a change between null and
			// non-null. SetIsSelected updates and notifies without calling Changed.
			set
			{
				bool? isSelected = this._IsSelected;
				bool? flag = value;
				if (isSelected.GetValueOrDefault() != flag.GetValueOrDefault() || (isSelected == null != (flag == null)))
				{
					this.SetIsSelected(value);
					if (this.Changed != null)
					{
						this.Changed(value);
					}
				}
			}
		}

		public int Count
		{
			get;
			set;
		}

        public LtString DisplayName
		{
			get;
			set;
		}

		public Action<bool?> Changed
		{
			get;
			set;
		}

		# endregion   

        #region <<Public Methods>>
		public void SetIsSelected(bool? value)
		{
			this._IsSelected = value;
			base.OnPropertyChanged("IsSelected");
		}
        #endregion   

    }
}
