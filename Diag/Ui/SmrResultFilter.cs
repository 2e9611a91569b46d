using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.Ui
{
	[Language.Localize]
	public class SmrResultFilter : SmrItemFilter
	{
        # region <<Constructors>>
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SmrResultFilter"/> class.
		/// </summary>
		/// <param name="type">
		/// The type.
		/// </param>
		public SmrResultFilter(SmrLpFileTbl.StatusType type)
		{
			this.Result = type;
			base.DisplayName = this.Result.ToString().AppendLT();
		}

		public SmrResultFilter(SmrLpFileTbl.StatusType type, bool isSelected) : this(type)
		{
			base.IsSelected = new bool?(isSelected);
		}
        # endregion   

        #region <<Properties>>
		public SmrLpFileTbl.StatusType Result
		{
			get;
			set;
		}

        #endregion   

        #region <<Public Methods>>
		
		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return SmrItem.ConvertStatusType(this.Result);
		}
    # endregion   

    }
}
