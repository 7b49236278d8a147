/*
 * A typed list of QueryStringField built on CollectionBase: each member forwards to the base List
 * and casts on the way out, and QueryString keeps its fields here in insertion order.
 */
using System.Collections;

namespace DralaLin.Net
{
	[System.Serializable]
	public class QueryStringFields : System.Collections.CollectionBase
	{
		public QueryStringFields() 
		{
		}

		/// <summary>
		/// Adds the same field objects, not copies, so editing a field through either collection
		/// shows in both.
		/// </summary>
		public QueryStringFields(QueryStringFields value) 
		{
			this.AddRange(value);
		}

		public QueryStringFields(QueryStringField[] value) 
		{
			this.AddRange(value);
		}

		public QueryStringField this[int index] 
		{
			get 
			{
				return ((QueryStringField)(this.List[index]));
			}
			set 
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the index the field was stored at, equal to Count before the add.
		/// </summary>
		public int Add(QueryStringField value) 
		{
			return (this.List.Add(value));
		}

		public void AddRange(QueryStringField[] value) 
		{
			for (int i = 0; (i < value.Length); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}

		public void AddRange(QueryStringFields value) 
		{
			for (int i = 0; (i < value.Count); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}

		public void CopyTo(QueryStringField[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}

		/// <summary>
		/// QueryStringField does not override Equals, so Contains, IndexOf and Remove compare by
		/// reference: a new field with the same name and value is not found.
		/// </summary>
		public bool Contains(QueryStringField value) 
		{
			return this.List.Contains(value);
		}

		public int IndexOf(QueryStringField value) 
		{
			return this.List.IndexOf(value);
		}

		public void Insert(int index, QueryStringField value) 
		{
			this.List.Insert(index, value);
		}

		/// <summary>
		/// Being private, it is reached only inside this class; a foreach elsewhere, as in
		/// QueryString, uses the enumerator inherited from CollectionBase.
		/// </summary>
		private new QueryStringFieldEnumerator GetEnumerator() 
		{
			return (new QueryStringFieldEnumerator(this));
		}

		public void Remove(QueryStringField value) 
		{
			this.List.Remove(value);
		}

		/// <summary>
		/// Wraps the base list's enumerator and casts Current to QueryStringField; every member
		/// forwards to that enumerator.
		/// </summary>
		private class QueryStringFieldEnumerator : System.Collections.IEnumerator 
		{
			private IEnumerator baseEnumerator;
			private IEnumerable temp;

			public QueryStringFieldEnumerator(QueryStringFields mappings) 
			{
				this.temp = ((IEnumerable)(mappings));
				this.baseEnumerator = temp.GetEnumerator();
			}

			public QueryStringField Current 
			{
				get 
				{
					return ((QueryStringField)(this.baseEnumerator.Current));
				}
			}

			object System.Collections.IEnumerator.Current 
			{
				get 
				{
					return (baseEnumerator.Current);
				}
			}

			public bool MoveNext() 
			{
				return (this.baseEnumerator.MoveNext());
			}

			bool System.Collections.IEnumerator.MoveNext() 
			{
				return (baseEnumerator.MoveNext());
			}

			public void Reset() 
			{
				this.baseEnumerator.Reset();
			}

			void System.Collections.IEnumerator.Reset() 
			{
				baseEnumerator.Reset();
			}
		}
	}
}
