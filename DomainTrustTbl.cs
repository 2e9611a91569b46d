/*
 * Describes the DomainTrustTbl table: Fields declares three columns with their field types, and
 * each static property builds a new Field for this table on every access.
 */
using Alvovio.Diag.Framework;

public class DomainTrustTbl : Table
{
	private const string _tableName = "DomainTrustTbl";
	/// <summary>
	/// Static and marked new, so DomainTrustTbl.ToString() returns the table name instead of
	/// calling object's ToString.
	/// </summary>
	public static new string ToString()
	{
		return _tableName;
	}
	public Fields Columns { get; private set; }

	public enum Fields
	{
		[FieldEnum(FieldType.STR)]
		TrustDomain_LTH,
		[FieldEnum(FieldType.INTX)]
		TrustDirection_LTHD,
		[FieldEnum(FieldType.INTX)]
		TrustType_LTHD
    }

	public DomainTrustTbl()
	{
    }
	public static Field TrustDomain_LTH
	{
		get { return new Field(_tableName, Fields.TrustDomain_LTH); }
	}
	public static Field TrustDirection_LTHD
	{
		get { return new Field(_tableName, Fields.TrustDirection_LTHD); }
	}
	public static Field TrustType_LTHD
	{
		get { return new Field(_tableName, Fields.TrustType_LTHD); }
	}
}
