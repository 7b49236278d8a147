/*
 * Holds one name/value pair of a query string; converting it to string yields only its Value.
 */
using System;

namespace DralaLin.Net
{
	/// <summary>
	/// Summary description for QueryStringField.
	/// </summary>
	[Serializable]
	public class QueryStringField
	{
		/// <summary>
		/// Both parts start empty, so QueryString writes such a field as "=".
		/// </summary>
		public QueryStringField()
		{
			this.name = "";
			this.val = "";
		}

		/// <summary>
		/// Value stays null until set; LoadFields sets it before adding the field.
		/// </summary>
		public QueryStringField(string name)
		{
			this.name = name;
		}

		public QueryStringField(string name, string val)
		{
			this.name = name;
			this.val = val;
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		public static implicit operator string(QueryStringField qsf)
		{
			return qsf.Value;
		}

		/// <summary>Vars.</summary>
		private string name;
		/// <summary>Vars.</summary>
		private string val;
	}
}
