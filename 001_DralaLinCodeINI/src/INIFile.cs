using System;
using System.IO;

namespace DralaLin.Code.INI
{
	#region File

	/// <summary>
	/// An INI file read into its categories and fields.
	/// </summary>
	[Serializable]
	public class IniFile
	{
		#region Constructors

		/// <summary>
		/// Initializes a file with no categories.
		/// </summary>
		public IniFile()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Obtains the categories of the file in the order they were read.
		/// </summary>
		public IniCategories Categories
		{
			get{return categories;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads an INI file. A [name] line starts a category, a name=value line is a field of the
		/// category above it; blank lines, ';' comments and lines before the first category are skipped.
		/// </summary>
		/// <param name="path">The path of the file to read.</param>
		/// <returns>The IniFile holding the categories of the file.</returns>
		public static IniFile ReadFile(string path)
		{
			IniFile ini = new IniFile();
			IniCategory category = null;
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith(";"))
					continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					category = new IniCategory(line.Substring(1, line.Length - 2).Trim());
					ini.Categories.Add(category);
					continue;
				}
				int pos = line.IndexOf("=");
				if (pos > 0 && category != null)
					category.Fields.Add(new IniField(line.Substring(0, pos).Trim(), line.Substring(pos + 1)));
			}
			return ini;
		}

		#endregion

		private IniCategories categories = new IniCategories();
	}
	#endregion
}
