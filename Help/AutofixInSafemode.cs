using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;

namespace Alvovio.Help
{
	/// <summary>
	/// A fix that runs after a reboot into safe mode, with data saved for it before the reboot.
	/// </summary>
	public abstract class AutofixInSafemode<TData> : IAutofixInSafemode
	{
		public string AutofixId { get; set; }
		public AutofixResult AutofixResult { get; set; }
		public string ErrorMesg { get; set; }
		public EventHandler Completed { get; set; }

		/// <summary>
		/// True once Fix has given a result.
		/// </summary>
		public bool IsCompleted { get { return AutofixResult != null; } }

		public TData FixData { get; private set; }

		public void SetFixData(object fixData)
		{
			FixData = (TData)fixData;
		}

		public abstract void Fix();
	}

	/// <summary>
	/// A safe-mode fix and its data, written to the report database before the reboot so that the
	/// relaunched program can run it: the data as its own row, and under "AutofixInSafemode" the
	/// fix's id, its type and the data row.
	/// </summary>
	public class AutofixInSafemode<TData, TFix>
		where TData : DbVarClass<TData>
		where TFix : AutofixInSafemode<TData>
	{
		public TData DataForFix { get; set; }
		public TFix AutoFix { get; set; }

		public void Write(Db db)
		{
			long dataRowId = DataForFix.Write(db);
			DbVar.Set(db, "AutofixInSafemode", string.Format("{0}|{1}|{2}", AutoFix.AutofixId, typeof(TFix).AssemblyQualifiedName, dataRowId), new ObjectName(this));
		}
	}
}
