namespace LinksLibrarian2
{
	using System;
	using System.Drawing;

	/// <summary>
	/// The icon that the system associates with a file.
	/// </summary>
	public class ShellIcon
	{
		/// <summary>
		/// Throws for a missing file.
		/// </summary>
		public static Icon GetIcon(string path, bool small)
		{
			Icon icon = Icon.ExtractAssociatedIcon(path);
			return small ? new Icon(icon, 16, 16) : icon;
		}
	}
}
