using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Base of every table declaration. A table class is named as its table and holds a Fields
	/// enum whose members, marked with FieldEnumAttribute, are its columns; CreateDb makes the
	/// table from that enum.
	/// </summary>
	public abstract class Table
	{
	}

	/// <summary>
	/// A view CreateDb creates after all tables.
	/// </summary>
	public interface IDbView
	{
		string ViewSql { get; }
	}

	/// <summary>
	/// Thrown when a lookup finds no row. Callers catch it by this name or as the
	/// NullReferenceException a missing row gives.
	/// </summary>
	public class FieldNotFound : NullReferenceException
	{
		public FieldNotFound(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Version of the report tables a collector writes; one attribute per change.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DbSchemaVersionAttribute : Attribute
	{
		public string Version { get; private set; }

		public DbSchemaVersionAttribute(string version)
		{
			Version = version;
		}
	}

	/// <summary>
	/// Marks a class or property whose texts are translated through the language database.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class LocalizeAttribute : Language.LocalizeAttribute
	{
	}
}
