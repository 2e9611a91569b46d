/*
 * Holds the program type and result filters, plus a score range, that decide which SmrLpFile rows
 * are displayed. The constructor builds both filter lists. SetLpFilters recounts them from every
 * row in the database, and SetMinMax reads the score range from the table. A row is hidden when
 * its program type or result filter is explicitly unselected, or when IsBetweenChecked is set and
 * its score lies outside ScoreMin to ScoreMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.Ui
{
	public class SmrItemFilters
	{
        # region <<Constructors>>
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SmrItemFilters"/> class.
		/// Constructor
		/// </summary>
		public SmrItemFilters()
		{
			// Score range filtering starts off, and both filter lists start with their default
			// selections.
			this.IsAllChecked = true;
			this.IsBetweenChecked = false;
			this.ProgramFilterList = CreateSmrProgramTypeFilterList();
			this.ResultFilterList = CreateSmrResultFilterList();
		}
        # endregion

        #region <<Properties>>
		public List<SmrProgramTypeFilter> ProgramFilterList
		{
			get;
			set;
		}

		public List<SmrResultFilter> ResultFilterList
		{
			get;
			set;
		}

		public bool AllFiles
		{
			get;
			set;
		}

		public string FileNameFilter
		{
			get;
			set;
		}

		public bool IsAllChecked
		{
			get;
			set;
		}

		public bool IsBetweenChecked
		{
			get;
			set;
		}

		public int ScoreMin
		{
			get;
			set;
		}

		public int ScoreMax
		{
			get;
			set;
		}
        #endregion

        #region <<Public Methods>>
		
		/// <summary>
		/// Method SetMinMax.
		/// </summary>
		public void SetMinMax()
		{
			// Does nothing when there is no current app, leaving the range unchanged.
			if (App.Current != null)
			{
				using (Framework.Db db = App.Current.Sdb.OpenDb())
				{
					this.ScoreMin = this.GetMinMax(db, "min");
					this.ScoreMax = this.GetMinMax(db, "max");
				}
			}
		}

		/// <summary>
		/// Method GetMinMax.
		/// </summary>
		/// <param name="db">A Common Db.</param>
		/// <param name="operation">A string.</param>
		/// <returns>An int.</returns>
		private int GetMinMax(Framework.Db db, string operation)
		{
			// Called only with "min" or "max"; any failure of the query gives 0.
			try
			{
				return Framework.Sql.ExecuteScalar<int>(db, string.Format("select {0}(score_lth) from SmrLpFileTbl", operation));
			}
			catch (Exception)
			{
			}
			return 0;
		}

		/// <summary>
		/// Method ResetFilterCounts.
		/// </summary>
		public void ResetFilterCounts()
		{
			// Only ProgramFilterList is checked for null; the constructor sets both lists.
			if (ProgramFilterList == null)
			{
				return;
			}
			foreach (SmrProgramTypeFilter smrProgramTypeFilter in this.ProgramFilterList)
			{
				smrProgramTypeFilter.Count = 0;
			}
			foreach (SmrResultFilter smrResultFilter in this.ResultFilterList)
			{
				smrResultFilter.Count = 0;
			}
		}

		/// <summary>
		/// Method AddFilterCounts.
		/// </summary>
		/// <param name="programType">A ProgramType.</param>
		/// <param name="resultType">A StatusType.</param>
		public void AddFilterCounts(ProgramType programType, SmrLpFileTbl.StatusType resultType)
		{
			// Program types without a filter are not counted.
			SmrProgramTypeFilter smrProgramTypeFilter = this.ProgramFilterList.Find((SmrProgramTypeFilter p) => p.ProgramType == programType);
			if (smrProgramTypeFilter != null)
			{
				smrProgramTypeFilter.Count++;
			}
			// There is no Submit result filter, so Submit rows are counted under Investigate.
			if (resultType == SmrLpFileTbl.StatusType.Submit)
			{
				resultType = SmrLpFileTbl.StatusType.Investigate;
			}
			SmrResultFilter smrResultFilter = this.ResultFilterList.Find((SmrResultFilter p) => p.Result == resultType);
			if (smrResultFilter != null)
			{
				smrResultFilter.Count++;
			}
		}

		/// <summary>
		/// Method SetLpFilters.
		/// </summary>
		public void SetLpFilters()
		{
			// Resets the counts first, so repeated calls do not add up.
			this.ResetFilterCounts();
			using (Framework.Db db = App.Current.Sdb.OpenDb())
			{
				foreach (SmrLpFile smrLpFile in SmrLpFile.LookupList(db))
				{
					this.AddFilterCounts(smrLpFile.FileType, smrLpFile.Status);
				}
			}
		}

		/// <summary>
		/// Method IsSmrProgramDisplayed.
		/// </summary>
		/// <param name="programType">A ProgramType.</param>
		/// <param name="resultType">A StatusType.</param>
		/// <returns>A bool.</returns>
		public bool IsSmrProgramDisplayed(ProgramType programType, SmrLpFileTbl.StatusType resultType)
		{
			// Submit is treated as Investigate here as well, matching the counting in
			// AddFilterCounts.
			if (resultType == SmrLpFileTbl.StatusType.Submit)
			{
				resultType = SmrLpFileTbl.StatusType.Investigate;
			}
			// Every ProgramType has a filter from CreateSmrProgramTypeFilterList; a type missing
			// from a replaced list would throw here. Only an explicit false hides the row; null
			// counts as selected.
			bool? isSelected = this.ProgramFilterList.Find((SmrProgramTypeFilter p) => p.ProgramType == programType).IsSelected;
			bool flag = false;
			if (isSelected.GetValueOrDefault() == flag && isSelected != null)
			{
				return false;
			}
			// A result with no filter does not hide the row.
			SmrResultFilter smrResultFilter = this.ResultFilterList.Find((SmrResultFilter p) => p.Result == resultType);
			if (smrResultFilter != null)
			{
				isSelected = smrResultFilter.IsSelected;
				flag = false;
				if (isSelected.GetValueOrDefault() == flag && isSelected != null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Method IsSmrProgramDisplayed.
		/// </summary>
		/// <param name="smrLpFile">A SmrLpFile.</param>
		/// <returns>A bool.</returns>
		public bool IsSmrProgramDisplayed(SmrLpFile smrLpFile)
		{
			// The score range is inclusive: with a range of 10 to 20, scores 10 and 20 show and 21
			// does not.
			return this.IsSmrProgramDisplayed(smrLpFile.FileType, smrLpFile.Status) && (!this.IsBetweenChecked || (smrLpFile.Score >= this.ScoreMin) & (smrLpFile.Score <= this.ScoreMax));
		}

		/// <summary>
		/// Method CreateSmrProgramTypeFilterList.
		/// </summary>
		/// <returns>A List&lt;SmrProgramTypeFilter&gt;.</returns>
		public static List<SmrProgramTypeFilter> CreateSmrProgramTypeFilterList()
		{
			List<SmrProgramTypeFilter> list = new List<SmrProgramTypeFilter>();
			string[] names = Enum.GetNames(typeof(ProgramType));
			// Filters are ordered by enum name rather than numeric value, and all of them start
			// selected.
			Array.Sort<string>(names);
			foreach (string text in names)
			{
				ProgramType enumItem = SdConvert.GetEnumItem<ProgramType>(text);
				SmrProgramTypeFilter smrProgramTypeFilter = new SmrProgramTypeFilter(enumItem);
				smrProgramTypeFilter.IsSelected = new bool?(true);
				list.Add(smrProgramTypeFilter);
			}
			return list;
		}

		/// <summary>
		/// Method CreateSmrResultFilterList.
		/// </summary>
		/// <returns>A List&lt;SmrResultFilter&gt;.</returns>
		public static List<SmrResultFilter> CreateSmrResultFilterList()
		{
			// Remove and Investigate start selected and Good does not.
			return new List<SmrResultFilter>
			{
				new SmrResultFilter(SmrLpFileTbl.StatusType.Remove, true),
				new SmrResultFilter(SmrLpFileTbl.StatusType.Investigate, true),
				new SmrResultFilter(SmrLpFileTbl.StatusType.Good, false)
			};
		}

		/// <summary>
		/// Method AreAllSelected.
		/// </summary>
		/// <param name="list">A List&lt;SmrItemFilter&gt;.</param>
		/// <returns>A bool.</returns>
		public static bool AreAllSelected(List<SmrItemFilter> list)
		{
			// Only an explicit false counts as unselected, so an empty list, or a list of null or
			// true entries, gives true.
			if (list.Find(delegate(SmrItemFilter p)
			{
				bool? isSelected = p.IsSelected;
				bool flag = false;
				return isSelected.GetValueOrDefault() == flag && isSelected != null;
			}) != null)
			{
				return false;
			}
			return true;
		}
        # endregion
    }
}
