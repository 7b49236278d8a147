using System;

namespace DralaLin.Code.INI
{
	#region Category

	/// <summary>
	/// A named category of an INI file and its fields.
	/// </summary>
	[Serializable]
	public class IniCategory
	{
		#region Constructors

		/// <summary>
		/// Initializes an empty category.
		/// </summary>
		/// <param name="name">The name between the brackets.</param>
		public IniCategory(string name)
		{
			this.name = name;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains or sets the name of the category.
		/// </summary>
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		/// <summary>
		/// Obtains the fields of the category.
		/// </summary>
		public IniFields Fields
		{
			get{return fields;}
		}

		#endregion

		private string name;
		private IniFields fields = new IniFields();
	}
	#endregion
}
