using System;
using System.Collections.Generic;
using System.Text;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// The where clause of a Sql statement: conditions joined by AND / OR in the order they are
	/// added. Values are bound as parameters when the statement runs, and written as escaped
	/// literals in its text form (ToString).
	/// </summary>
	public class SqlWhere
	{
		/// <summary>
		/// Comparison of a condition. Several names are spellings of one operator.
		/// </summary>
		public enum Operator
		{
			Equal, Equals = Equal, EqualTo = Equal, EQUALS = Equal, Eq = Equal, EQ = Equal, eq = Equal,
			EQUAL_TO = Equal, EQUAL = Equal, IsEqual = Equal, E = Equal,
			NotEqual, NotEquals = NotEqual, NotEq = NotEqual, NotEqualTo = NotEqual, NOT_EQUAL = NotEqual, IsNotEqual = NotEqual,
			Like, LIKE = Like, LikeLT = Like,
			GreaterThan, GreaterThanEqual, GE = GreaterThanEqual, LessThan, LessThanEqual,
			/// <summary>The value is an escaped value list (SqlBase.EscapeValues) or a collection.</summary>
			In, IsIn = In, InList = In, InString = In,
			/// <summary>The value is a Sql whose select is the list.</summary>
			InSelect,
			IsNull, NULL = IsNull,
			Is, IsNot,
		}

		class Condition
		{
			internal string Conjunction;
			internal string Field;
			internal Operator Op;
			internal object Value;
			internal string Raw;
		}

		readonly List<Condition> _Conditions = new List<Condition>();

		public SqlWhere()
		{
		}

		/// <summary>
		/// A where clause given as SQL text.
		/// </summary>
		public SqlWhere(string whereClause)
		{
			if (!string.IsNullOrEmpty(whereClause))
			{
				_Conditions.Add(new Condition { Raw = whereClause });
			}
		}

		public SqlWhere(SqlWhere where)
		{
			if (where != null)
			{
				_Conditions.AddRange(where._Conditions);
			}
		}

		public bool IsEmpty { get { return _Conditions.Count == 0; } }

		/// <summary>
		/// The texts as an escaped value list for Operator.In: {"a", "b"} gives "'a','b'".
		/// </summary>
		public static string InString(string[] values)
		{
			return SqlBase.EscapeValues(values);
		}

		public SqlWhere And(Field field, Operator op, object value) { return Add("AND", field.ToString(), op, value); }
		public SqlWhere And(string field, Operator op, object value) { return Add("AND", field, op, value); }
		public SqlWhere And<T>(Field field, Operator op, T value) { return Add("AND", field.ToString(), op, value); }
		public SqlWhere Or(Field field, Operator op, object value) { return Add("OR", field.ToString(), op, value); }
		public SqlWhere Or(string field, Operator op, object value) { return Add("OR", field, op, value); }
		public SqlWhere Or<T>(Field field, Operator op, T value) { return Add("OR", field.ToString(), op, value); }

		/// <summary>
		/// Adds another where clause as one parenthesised condition.
		/// </summary>
		public SqlWhere And(SqlWhere where) { return AddGroup("AND", where); }
		public SqlWhere Or(SqlWhere where) { return AddGroup("OR", where); }

		SqlWhere Add(string conjunction, string field, Operator op, object value)
		{
			_Conditions.Add(new Condition { Conjunction = conjunction, Field = field, Op = op, Value = value });
			return this;
		}

		SqlWhere AddGroup(string conjunction, SqlWhere where)
		{
			if (where != null && !where.IsEmpty)
			{
				_Conditions.Add(new Condition { Conjunction = conjunction, Value = where });
			}
			return this;
		}

		/// <summary>
		/// The clause text without "WHERE"; values become parameters added to parameters, or
		/// escaped literals when parameters is null.
		/// </summary>
		internal string Build(List<KeyValuePair<string, FieldValue>> parameters)
		{
			var sb = new StringBuilder();
			foreach (var c in _Conditions)
			{
				if (sb.Length > 0)
				{
					sb.Append(' ').Append(c.Conjunction ?? "AND").Append(' ');
				}
				if (c.Raw != null)
				{
					sb.Append('(').Append(c.Raw).Append(')');
				}
				else if (c.Field == null)
				{
					sb.Append('(').Append(((SqlWhere)c.Value).Build(parameters)).Append(')');
				}
				else
				{
					sb.Append(c.Field).Append(' ').Append(ConditionSql(c, parameters));
				}
			}
			return sb.ToString();
		}

		static string ConditionSql(Condition c, List<KeyValuePair<string, FieldValue>> parameters)
		{
			switch (c.Op)
			{
				case Operator.IsNull:
					return "IS NULL";
				case Operator.In:
					return string.Format("IN ({0})", ValueList(c.Value, parameters));
				case Operator.InSelect:
					var select = c.Value as SqlInst;
					return string.Format("IN ({0})", select != null ? select.SelectSql(parameters) : Convert.ToString(c.Value));
				default:
					return OperatorText(c.Op) + " " + Value(c.Value, parameters);
			}
		}

		static string OperatorText(Operator op)
		{
			switch (op)
			{
				case Operator.NotEqual: return "<>";
				case Operator.Like: return "LIKE";
				case Operator.GreaterThan: return ">";
				case Operator.GreaterThanEqual: return ">=";
				case Operator.LessThan: return "<";
				case Operator.LessThanEqual: return "<=";
				case Operator.Is: return "IS";
				case Operator.IsNot: return "IS NOT";
				default: return "=";
			}
		}

		/// <summary>
		/// A value list: text as given (already escaped SQL), a collection's items as parameters
		/// (literals when parameters is null).
		/// </summary>
		static string ValueList(object value, List<KeyValuePair<string, FieldValue>> parameters)
		{
			if (value is string) { return (string)value; }
			var list = value as System.Collections.IEnumerable;
			if (list == null) { return Value(value, parameters); }
			var parts = new List<string>();
			foreach (var item in list)
			{
				parts.Add(Value(item, parameters));
			}
			return string.Join(",", parts.ToArray());
		}

		internal static string Value(object value, List<KeyValuePair<string, FieldValue>> parameters)
		{
			if (parameters == null)
			{
				return SqlBase.Literal(value);
			}
			var fv = FieldValue.From(value);
			fv.ParamName = "@p" + parameters.Count;
			parameters.Add(new KeyValuePair<string, FieldValue>(fv.ParamName, fv));
			return fv.ParamName;
		}

		public override string ToString()
		{
			return Build(null);
		}
	}
}
