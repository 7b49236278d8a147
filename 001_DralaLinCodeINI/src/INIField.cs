using System;

namespace DralaLin.Code.INI
{
	#region Field

	/// <summary>
	/// A name=value field of an INI category.
	/// </summary>
	[Serializable]
	public class IniField
	{
		#region Constructors

		/// <summary>
		/// Initializes a field.
		/// </summary>
		/// <param name="name">The text before the first '='.</param>
		/// <param name="value">The text after the first '='.</param>
		public IniField(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains or sets the name of the field.
		/// </summary>
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		/// <summary>
		/// Obtains or sets the value of the field.
		/// </summary>
		public string Value
		{
			get{return this.value;}
			set{this.value = value;}
		}

		#endregion

		private string name;
		private string value;
	}

	/// <summary>
	/// Represents the method that handles the <see cref="IniFields.OnFieldAdded"/> event.
	/// </summary>
	public delegate void FieldAddedHandler(object sender, IniField field);

	/// <summary>
	/// Represents the method that handles the <see cref="IniFields.OnFieldRemoved"/> event.
	/// </summary>
	public delegate void FieldRemovedHandler(object sender, IniField field);

	#endregion
}
