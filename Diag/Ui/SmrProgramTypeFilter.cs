using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
namespace Alvovio.Diag.Ui
{
	[Language.Localize]
	public class SmrProgramTypeFilter : SmrItemFilter
	{
        # region <<Data Members>>
		public ProgramType ProgramType
		{
			get;
			set;
		}
        # endregion

        # region <<Constructors>>
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SmrProgramTypeFilter"/> class.
		/// </summary>
		/// <param name="type">
		/// The type.
		/// </param>
		public SmrProgramTypeFilter(ProgramType type)
		{
			this.ProgramType = type;
			base.DisplayName = Framework.Smr.Convert(this.ProgramType);
		}
        # endregion   

        #region <<Public Methods>>
		
		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return Framework.Smr.Convert(this.ProgramType);
		}
    # endregion
    }
}
