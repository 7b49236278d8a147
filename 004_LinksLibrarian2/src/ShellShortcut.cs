/*
 * Parses a shell link file's bytes in the constructor and keeps three strings from it: the target
 * from the LinkInfo block, the name string as Description, and the arguments string. The sections
 * follow a fixed order after the 0x4C-byte header, and each one the flags mark as present is read
 * or skipped in turn. A section read with the wrong length therefore shifts every section after
 * it. Dispose does nothing.
 */
namespace LinksLibrarian2
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Reads the target, arguments and description of a Windows shortcut (.lnk) file from its
	/// own binary format (MS-SHLLINK).
	/// </summary>
	public class ShellShortcut : IDisposable
	{
		#region private fields....

		private const int HasLinkTargetIDList = 0x01;
		private const int HasLinkInfo = 0x02;
		private const int HasName = 0x04;
		private const int HasRelativePath = 0x08;
		private const int HasWorkingDir = 0x10;
		private const int HasArguments = 0x20;
		private const int IsUnicode = 0x80;
		private string path = string.Empty;
		private string arguments = string.Empty;
		private string description = string.Empty;

		#endregion

		#region Constructor and destructor....

		public ShellShortcut(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			// Rejects a file shorter than the header, or one whose first int, the header size, is
			// not 0x4C.
			if(data.Length < 0x4C || BitConverter.ToInt32(data, 0) != 0x4C)
			{
				throw new InvalidDataException(file + " is not a shortcut file.");
			}
			int flags = BitConverter.ToInt32(data, 20);
			int pos = 0x4C;
			if((flags & HasLinkTargetIDList) != 0)
			{
				// The ID list starts with its own byte count, which does not include those two
				// bytes.
				pos += 2 + BitConverter.ToUInt16(data, pos);
			}
			if((flags & HasLinkInfo) != 0)
			{
				path = ReadLinkInfo(data, pos);
				// LinkInfo's first int is its total size, so this skips the whole block whatever
				// ReadLinkInfo took from it.
				pos += BitConverter.ToInt32(data, pos);
			}
			bool unicode = (flags & IsUnicode) != 0;
			if((flags & HasName) != 0)
			{
				description = ReadStringData(data, ref pos, unicode);
			}
			if((flags & HasRelativePath) != 0)
			{
				// Relative path and working directory are read only to move pos past them.
				ReadStringData(data, ref pos, unicode);
			}
			if((flags & HasWorkingDir) != 0)
			{
				ReadStringData(data, ref pos, unicode);
			}
			if((flags & HasArguments) != 0)
			{
				arguments = ReadStringData(data, ref pos, unicode);
			}
		}

		public void Dispose()
		{
		}

		#endregion

		#region Properties....

		public string Path
		{
			get { return path; }
		}

		public string Arguments
		{
			get { return arguments; }
		}

		public string Description
		{
			get { return description; }
		}

		#endregion

		#region Reading....

		/// <summary>
		/// The target: the local base path, or the share's name, followed by the common path suffix.
		/// </summary>
		private static string ReadLinkInfo(byte[] data, int start)
		{
			int infoFlags = BitConverter.ToInt32(data, start + 8);
			string suffix = ReadAnsi(data, start + BitConverter.ToInt32(data, start + 24));
			if((infoFlags & 1) != 0)
			{
				// Flag bit 1: the local base path plus the suffix. For example, "/bin/echo" plus
				// "" gives "/bin/echo".
				return ReadAnsi(data, start + BitConverter.ToInt32(data, start + 16)) + suffix;
			}
			if((infoFlags & 2) != 0)
			{
				int network = start + BitConverter.ToInt32(data, start + 20);
				string share = ReadAnsi(data, network + BitConverter.ToInt32(data, network + 8));
				// Share name and suffix joined with a backslash, or the share alone when the
				// suffix is empty.
				return suffix.Length > 0 ? share + "\\" + suffix : share;
			}
			return string.Empty;
		}

		private static string ReadAnsi(byte[] data, int start)
		{
			// The string runs up to the next zero byte.
			int end = Array.IndexOf(data, (byte)0, start);
			return Encoding.Default.GetString(data, start, end - start);
		}

		private static string ReadStringData(byte[] data, ref int pos, bool unicode)
		{
			int count = BitConverter.ToUInt16(data, pos);
			pos += 2;
			// The count is in characters, and Unicode doubles it, so "says hello" takes 20 bytes.
			int length = unicode ? count * 2 : count;
			string res = (unicode ? Encoding.Unicode : Encoding.Default).GetString(data, pos, length);
			pos += length;
			return res;
		}

		#endregion
	}
}
