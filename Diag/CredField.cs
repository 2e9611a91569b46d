using Alvovio.Help;

namespace Alvovio.Diag
{
	/// <summary>
	/// One credential field holding a value of type T; a field is empty while its value is the
	/// type's default (or an empty text).
	/// </summary>
	public abstract class CredField<T> : ICredField
	{
		protected CredField(string id, string name)
		{
			Id = id;
			Name = name;
			IsDisplayed = true;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public bool IsLocked { get; set; }
		public bool IsDisplayed { get; set; }
		public T Value { get; set; }
		public virtual bool IsEmpty { get { return Equals(Value, default(T)); } }

		public ICredField Clone()
		{
			return (ICredField)MemberwiseClone();
		}
	}

	public class CredFieldString : CredField<string>
	{
		public CredFieldString(string id, string name) : base(id, name) { }
		public override bool IsEmpty { get { return string.IsNullOrEmpty(Value); } }
	}

	/// <summary>A text field shown over several lines (a whole connection string).</summary>
	public class CredFieldLongString : CredFieldString
	{
		public CredFieldLongString(string id, string name) : base(id, name) { }
	}

	public class CredFieldInt : CredField<int>
	{
		public CredFieldInt(string id, string name) : base(id, name) { }
	}

	public class CredFieldSecureString : CredField<SdSecureStringBase>
	{
		public CredFieldSecureString(string id, string name) : base(id, name) { }
		public override bool IsEmpty { get { return SdSecureStringBase.IsNullOrEmpty(Value); } }
	}
}
