using System.Collections.Generic;

namespace Alvovio.Diag
{
	/// <summary>
	/// Credentials a product's scan needs for its database: the fields shown to the user, in the
	/// order they are shown, and the result of the last connection test. Each product's credential
	/// derives from it and implements the field interface its database access reads
	/// (IOracleCredentialFields ...).
	/// </summary>
	public abstract class DatabaseCredential
	{
		public enum StatusType { NotTested, Success, Error }

		protected DatabaseCredential(string forProduct)
		{
			ForProduct = forProduct;
			Items = new List<ICredField>();
		}

		/// <summary>Short name of the product whose scan uses the database.</summary>
		public string ForProduct { get; private set; }

		public List<ICredField> Items { get; private set; }

		public StatusType Status { get; protected set; }

		public string ErrorMesg { get; protected set; }

		/// <summary>True when no displayed field is left empty.</summary>
		public bool IsAllDataProvided
		{
			get { return Items.TrueForAll(f => !f.IsDisplayed || !f.IsEmpty); }
		}

		/// <summary>An error known before any test (e.g. the settings could not be read).</summary>
		public virtual bool HasInitialErrorState(out string errorMesg)
		{
			errorMesg = null;
			return false;
		}

		/// <summary>Connects with the fields' values; sets Status and ErrorMesg.</summary>
		public abstract void Test();

		/// <summary>Keeps the fields' values for the scan.</summary>
		public abstract void Save();

		/// <summary>A copy whose fields can be edited without touching this one.</summary>
		public virtual DatabaseCredential Clone()
		{
			var copy = (DatabaseCredential)MemberwiseClone();
			copy.Items = Items.ConvertAll(f => f.Clone());
			return copy;
		}
	}
}
