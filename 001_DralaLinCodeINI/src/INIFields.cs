using System;
using System.Collections;

namespace DralaLin.Code.INI
{
	#region Fields

	/// <summary>
	/// A strong-type collection of IniField objects.
	/// </summary>
	[Serializable]
	public class IniFields:CollectionBase
	{
		#region Constructors

		/// <summary>
		/// Initializes an empty collection.
		/// </summary>
		public IniFields()
		{
		}
		
		/// <summary>
		/// Initializes a collection containing the elements of the specified source collection.
		/// </summary>
		/// <param name="value">A IniFields with which to initialize the collection.</param>
		public IniFields(IniFields value)
		{
			// Each element goes through Add, but no handler can be attached yet, so building a
			// copy never raises OnFieldAdded. A null source throws before anything is added.
			AddRange(value);
		}

		/// <summary>
		/// Initializes a collection containing the specified array of IniField objects.
		/// </summary>
		/// <param name="value">An array of IniField objects with which to initialize the collection.</param>
		public IniFields(IniField[] value)
		{
			AddRange(value);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains or sets the element at the specified index.
		/// </summary>
		public IniField this[int index]
		{
			get{return ((IniField) List[index]);}
			// Replacing an entry here raises neither OnFieldAdded nor OnFieldRemoved, so an owner
			// listening for changes does not see the swap.
			set{List[index] = value;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a IniField object to the end of the collection.
		/// </summary>
		/// <param name="value">The IniField object to be added to the end of the collection.</param>
		/// <returns>The position in the collection into which the new element was inserted.</returns>
		public int Add(IniField value)
		{
			// The event fires only after the entry is stored, so a handler already finds it at
			// idx. CollectionBase rejects null before any event, and duplicates are accepted.
			int idx = List.Add(value);
			if (OnFieldAdded != null)
				OnFieldAdded(this, value);
			return idx;
		}

		/// <summary>
		/// Copies the elements of the specified array to the end of the collection.
		/// </summary>
		/// <param name="value">An array of type IniField containing the objects to add to the collection.</param>
		public void AddRange(IniField[] value)
		{
			// Each element is added on its own, so OnFieldAdded fires once per element. If one add
			// throws, the elements added before it stay in the list.
			for (int i = 0; i < value.Length; i++)
				Add(value[i]);
		}

		/// <summary>
		/// Adds the contents of another IniField collection to the end of the collection.
		/// </summary>
		/// <param name="value">A IniFields object containing the objects to add to the collection.</param>
		public void AddRange(IniFields value)
		{
			for (int i = 0; i < value.Count; i++)
				Add(value[i]);
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains the specified IniField object.
		/// </summary>
		/// <param name="value">The IniField object to locate.</param>
		/// <returns><b>True</b> if the IniField object is found in the collection; otherwise, <b>false</b>.</returns>
		public bool Contains(IniField value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional array that is the destination of the elements copied from the collection. The array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(IniField[] array, int index)
		{
			((ICollection)List).CopyTo(array, index);
		}

		/// <summary>
		/// Searches for the specified IniField object and returns the zero-based index of the first occurrence within the entire collection. 
		/// </summary>
		/// <param name="value">The IniField object to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, -1.</returns>
		public int IndexOf(IniField value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The IniField object to insert.</param>
		public void Insert(int index, IniField value)
		{
			// Only Add raises OnFieldAdded. Inserting raises no event, and neither do RemoveAt and
			// Clear inherited from CollectionBase.
			List.Insert(index, value);
		}

		/// <summary>
		/// Remove a specified IniField object.
		/// </summary>
		/// <param name="value">The IniField object to remove from the collection.</param>
		public void Remove(IniField value)
		{
			// CollectionBase throws ArgumentException when the entry is absent, so OnFieldRemoved
			// is raised only after a real removal. Only the first equal entry is removed.
			List.Remove(value);
			if (OnFieldRemoved != null)
				OnFieldRemoved(this, value);
		}

		#endregion

		#region Events

		/// <summary>
		/// Represents the method that will handle the <see cref="OnFieldAdded"/> event of a <see cref="IniFields"/> object.
		/// </summary>
		public event FieldAddedHandler OnFieldAdded;

		/// <summary>
		/// Represents the method that will handle the <see cref="OnFieldRemoved"/> event of a <see cref="IniFields"/> object.
		/// </summary>
		public event FieldRemovedHandler OnFieldRemoved;

		#endregion
	}
	#endregion
}
