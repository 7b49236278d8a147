/*
 * Keeps an ordered list of Url objects on CollectionBase, with a typed indexer, adding, inserting,
 * searching and removal that forward to the base List and cast results back to Url.
 */
namespace DralaLin.Net
{
	[System.Serializable]
	public class Urls : System.Collections.CollectionBase
	{
		public Urls() 
		{
		}

		/// <summary>
		/// Shares the Url objects with value; changing one's Domain shows in both collections.
		/// </summary>
		public Urls(Urls value) 
		{
			this.AddRange(value);
		}

		public Urls(Url[] value) 
		{
			this.AddRange(value);
		}

		public Url this[int index] 
		{
			get 
			{
				return ((Url)(this.List[index]));
			}
			set 
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the new item's index, equal to Count before the add.
		/// </summary>
		public int Add(Url value) 
		{
			return (this.List.Add(value));
		}

		public void AddRange(Url[] value) 
		{
			for (int i = 0; (i < value.Length); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}

		public void AddRange(Urls value) 
		{
			for (int i = 0; (i < value.Count); i = (i + 1)) 
			{
				this.Add(value[i]);
			}
		}

		public void CopyTo(Url[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}

		/// <summary>
		/// Url does not override Equals, so two Url objects parsed from the same string are not
		/// matched here, nor by IndexOf or Remove.
		/// </summary>
		public bool Contains(Url value) 
		{
			return this.List.Contains(value);
		}

		public int IndexOf(Url value) 
		{
			return this.List.IndexOf(value);
		}

		public void Insert(int index, Url value) 
		{
			this.List.Insert(index, value);
		}

		private new UrlEnumerator GetEnumerator() 
		{
			return (new UrlEnumerator(this));
		}

		public void Remove(Url value) 
		{
			this.List.Remove(value);
		}

		/// <summary>
		/// Forwards each call to the base list's enumerator; only the typed Current differs,
		/// casting the item to Url.
		/// </summary>
		private class UrlEnumerator : System.Collections.IEnumerator 
		{
			private System.Collections.IEnumerator baseEnumerator;
			private System.Collections.IEnumerable temp;

			public UrlEnumerator(Urls mappings) 
			{
				this.temp = ((System.Collections.IEnumerable)(mappings));
				this.baseEnumerator = this.temp.GetEnumerator();
			}

			public Url Current 
			{
				get 
				{
					return ((Url)(this.baseEnumerator.Current));
				}
			}

			object System.Collections.IEnumerator.Current 
			{
				get 
				{
					return (this.baseEnumerator.Current);
				}
			}

			public bool MoveNext() 
			{
				return (this.baseEnumerator.MoveNext());
			}

			bool System.Collections.IEnumerator.MoveNext() 
			{
				return (this.baseEnumerator.MoveNext());
			}

			public void Reset() 
			{
				this.baseEnumerator.Reset();
			}

			void System.Collections.IEnumerator.Reset() 
			{
				this.baseEnumerator.Reset();
			}
		}
	}
}
