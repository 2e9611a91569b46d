using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.Ui
{
	[Language.Localize]
	public class SmrResultFilter2 : SmrResultFilter
	{
        # region <<Constructors>>
        /// <summary>
		/// Initializes a new instance of the <see cref="SmrResultFilter2"/> class.
		/// </summary>
		/// <param name="type">
		/// The type.
		/// </param>
		public SmrResultFilter2(SmrLpFileTbl.StatusType type, bool isSigned = false) : base(type)
		{
			this.Result = type;
			this.IsSigned = isSigned;
			if (type == SmrLpFileTbl.StatusType.Good)
			{
				if (isSigned)
				{
					base.DisplayName = "GoodSigned_LT";
				}
				else
				{
					base.DisplayName = "GoodUnsigned_LT";
				}
			}
			else
			{
				base.DisplayName = this.Result.ToString().AppendLT();
			}
		}

		public SmrResultFilter2(SmrLpFileTbl.StatusType type, bool isSelected, bool isSigned = false) : this(type, isSigned)
		{
			base.IsSelected = new bool?(isSelected);
		}
        # endregion   

        #region <<Properties>>
		
		/// <summary>
		/// Gets or sets a value indicating whether is signed.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is signed; otherwise, <c>false</c>.
		/// </value>
		public bool IsSigned
		{
			get;
			set;
		}
        #endregion   
    }
}
