/*
 * A named test outcome that can carry a Tests object whose status feeds its own. It copies itself
 * through Create, which subclasses override to copy their extra fields.
 */
using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class TestResult
	{
		private Tests _Tests;
        
		public virtual string Id { get; set; }
		public SdRptTbl.StatusType Status { get; set; }
		public string Result { get; set; }
		public virtual Tests Tests 
		{
			get { return _Tests; }
			// Setting Tests folds its status into this result's status; the value must not be
			// null.
			set
			{
				_Tests = value;
				Status = SdRptTbl.UpdateStatus(Status, _Tests.Status);
			}
		}
		public virtual List<ResultTitle> TitleList { get; set; }
        
		public TestResult()
		{
			Status = SdRptTbl.StatusType.Empty;
			// Id defaults to the runtime type name, so a result without an id is identified by its
			// class.
			Id = GetType().Name;
		}

		public TestResult(string id) : this()
		{
			Id = id;
		}

		public TestResult(string id, SdRptTbl.StatusType status, string result)
			: this(id)
		{
			Status = status;
			Result = result;
		}

		public TestResult(string id, SdRptTbl.StatusType status, string result, Tests tests)
			: this(id, status, result)
		{
			Tests = tests;
		}

		/// <summary>
		/// Copies into a new plain TestResult; subclasses override this to return their own type.
		/// </summary>
		public virtual TestResult Create()
		{
			var sm = new TestResult();
			Create(sm);
			return sm;
		}

		protected void Create(TestResult result)
		{
			// An Empty status is first replaced by the Tests status, on this object as well as on
			// the copy; this step needs Tests to be set.
			if (Status == SdRptTbl.StatusType.Empty)
			{
				Status = Tests.Status;
			}
			result.Id = Id;
			result.Result = Result;
			result.Status = Status;
			// Assigning Tests on the copy runs the setter, which folds the Tests status into the
			// copy's status once more.
			result.Tests = Tests;
			result.TitleList = TitleList;
		}
	}
}
