using System;
using System.Collections;

namespace DralaLin.Code.INI
{
	#region Categories

	/// <summary>
	/// A strong-type collection of IniCategory objects.
	/// </summary>
	[Serializable]
	public class IniCategories:CollectionBase
	{
		#region Constructors

		/// <summary>
		/// Initializes an empty collection.
		/// </summary>
		public IniCategories()
		{
		}
		
		/// <summary>
		/// Initializes a collection containing the elements of the specified source collection.
		/// </summary>
		/// <param name="value">A IniCategories with which to initialize the collection.</param>
		public IniCategories(IniCategories value)
		{
			// Categories are added one by one through Add. A null source throws at value.Count
			// before anything is added.
			AddRange(value);
		}

		/// <summary>
		/// Initializes a collection containing the specified array of IniCategory objects.
		/// </summary>
		/// <param name="value">An array of IniCategory objects with which to initialize the collection.</param>
		public IniCategories(IniCategory[] value)
		{
			AddRange(value);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains or sets the element at the specified index.
		/// </summary>
		public IniCategory this[int index]
		{
			// Unlike IniFields, this list raises no events, so categories can be added, replaced
			// or removed without any notification.
			get{return ((IniCategory) List[index]);}
			set{List[index] = value;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a IniCategory object to the end of the collection.
		/// </summary>
		/// <param name="value">The IniCategory object to be added to the end of the collection.</param>
		/// <returns>The position in the collection into which the new element was inserted.</returns>
		public int Add(IniCategory value)
		{
			// CollectionBase rejects null here. Nothing checks for duplicates, so the same
			// category may appear more than once.
			int idx = List.Add(value);
			return idx;
		}

		/// <summary>
		/// Copies the elements of the specified array to the end of the collection.
		/// </summary>
		/// <param name="value">An array of type IniCategory containing the objects to add to the collection.</param>
		public void AddRange(IniCategory[] value)
		{
			// A null array throws at value.Length. If one Add throws, the elements added before it
			// stay in the list.
			for (int i = 0; i < value.Length; i++)
				Add(value[i]);
		}

		/// <summary>
		/// Adds the contents of another IniCategory collection to the end of the collection.
		/// </summary>
		/// <param name="value">A IniCategories object containing the objects to add to the collection.</param>
		public void AddRange(IniCategories value)
		{
			for (int i = 0; i < value.Count; i++)
				Add(value[i]);
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains the specified IniCategory object.
		/// </summary>
		/// <param name="value">The IniCategory object to locate.</param>
		/// <returns><b>True</b> if the IniCategory object is found in the collection; otherwise, <b>false</b>.</returns>
		public bool Contains(IniCategory value)
		{
			// Contains and IndexOf match by the elements' Equals, so a match depends on how
			// IniCategory defines equality.
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(IniCategory[] array, int index)
		{
			((ICollection)List).CopyTo(array, index);
		}

		/// <summary>
		/// Searches for the specified IniCategory object and returns the zero-based index of the first occurrence within the entire collection. 
		/// </summary>
		/// <param name="value">The IniCategory object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, -1.</returns>
		public int IndexOf(IniCategory value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The IniCategory object to insert.</param>
		public void Insert(int index, IniCategory value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Remove a specified IniCategory object.
		/// </summary>
		/// <param name="value">The IniCategory object to remove from the collection.</param>
		public void Remove(IniCategory value)
		{
			// CollectionBase throws ArgumentException when the category is absent. Only the first
			// equal occurrence is removed.
			List.Remove(value);
		}

		#endregion
	}
	#endregion
}
