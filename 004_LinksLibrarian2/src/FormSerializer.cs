namespace DralaLin.Forms.Serialization
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;

	/// <summary>
	/// Keeps a form's location, size and window state in an XML file.
	/// </summary>
	public class FormSerializer
	{
		public static void Serialize(Form form, string path)
		{
			Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("Form");
			root.SetAttribute("X", bounds.X.ToString());
			root.SetAttribute("Y", bounds.Y.ToString());
			root.SetAttribute("Width", bounds.Width.ToString());
			root.SetAttribute("Height", bounds.Height.ToString());
			root.SetAttribute("WindowState", form.WindowState.ToString());
			doc.AppendChild(root);
			doc.Save(path);
		}

		/// <summary>
		/// Puts back what Serialize wrote; does nothing when the file does not exist.
		/// </summary>
		public static void Deserialize(ref Form form, string path)
		{
			if(!File.Exists(path))
			{
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			XmlElement root = doc.DocumentElement;
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(int.Parse(root.GetAttribute("X")), int.Parse(root.GetAttribute("Y")));
			form.Size = new Size(int.Parse(root.GetAttribute("Width")), int.Parse(root.GetAttribute("Height")));
			form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), root.GetAttribute("WindowState"));
		}
	}
}
