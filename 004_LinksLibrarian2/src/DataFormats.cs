namespace LinksLibrarian2
{
	/// <summary>
	/// The clipboard and drag and drop formats that Form1 reads: the file list of Windows Forms, and
	/// the format in which a browser drags a web address.
	/// </summary>
	public class DataFormats
	{
		public static readonly string FileDrop = System.Windows.Forms.DataFormats.FileDrop;
		public static readonly string UniformResourceLocator = "UniformResourceLocator";
	}
}
