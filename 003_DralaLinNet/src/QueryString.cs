/*
 * Parses a query string into an ordered list of name/value fields, lets callers read or replace
 * fields by position or by name, and writes them back as text. Parsing happens once, in the string
 * constructor through LoadFields. Lookups by name go through GetFromName, a linear search
 * returning the first exact, case-sensitive match.
 */
using System;
using System.Text;

namespace DralaLin.Net
{
	/// <summary>
	/// Summary description for QueryString.
	/// </summary>
	[Serializable]
	public class QueryString
	{
		public QueryString() 
		{
			this.fields = new QueryStringFields();
		}

		public QueryString(string querystring)
		{
			this.fields = new QueryStringFields();
			// Only one leading '?' is removed, so "?a=1" and "a=1" parse alike.
			if (querystring.StartsWith("?"))
				querystring = querystring.Substring(1, querystring.Length - 1);

			this.LoadFields(querystring);
		}

		public QueryStringField this[int ndx]
		{
			get { return this.fields[ndx]; }
			set { this.fields[ndx] = value; }
		}

		public QueryStringField this[string index]
		{
			get { return this.GetFromName(index); }
			// With no field of that name the value is appended; otherwise it replaces the first
			// match, found by reference through IndexOf, and keeps its own Name.
			set
			{
				QueryStringField field = this.GetFromName(index);
				if (field == null)
					this.fields.Add(value);
				else
					this.fields[this.fields.IndexOf(field)] = value;
			}
		}

		public QueryStringFields Fields
		{
			get { return this.fields; }
			set { this.fields = value; }
		}

		public static implicit operator string(QueryString qs)
		{
			return qs.ToString();
		}

		public static QueryString Parse(string querystring)
		{
			return new QueryString(querystring);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// An empty collection yields an empty string, so Url appends nothing.
			if (fields.Count > 0)
				sb.Append("?");
			bool first = true;
			foreach (QueryStringField field in this.Fields)
			{
				if (!first)
					sb.Append("&");

				sb.Append(field.Name);
				sb.Append("=");
				sb.Append(field.Value);

				first = false;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Loads the fields from the given querystring
		/// </summary>
		private void LoadFields(string fieldlist)
		{
			string[] lists = fieldlist.Split('&');

			foreach (string KeyValuePair in lists)
			{
				string[] splits = KeyValuePair.Split('=');
				
				if (splits.Length < 1)
					throw new System.ArgumentException("Invalid query string.");
			
				QueryStringField field = new QueryStringField(splits[0]);

				string val = "";
				if (splits.Length > 1)
				{
					// Every piece after the first '=' is rejoined, so "a=b=c" gives name "a" and
					// value "b=c"; a piece without '=' gets an empty value.
					for (int i = 1; i < splits.Length; i++)
					{
						if (i > 1) val += "=";
						val += splits[i];
					}
				}
				field.Value = val;

				fields.Add(field);
			}

		}

		private QueryStringField GetFromName(string name)
		{
			foreach (QueryStringField field in this.fields)
			{
				if (field.Name.Equals(name))
					return field;
			}
			return null;
		}

		// internal vars

		/// <summary>Vars.</summary>
		private QueryStringFields fields;
	}
}
