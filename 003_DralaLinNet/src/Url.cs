using System;
using System.Text;

namespace DralaLin.Net
{
	/// <summary>
	/// Summary description for Url.
	/// </summary>
	[Serializable]
	public class Url
	{
		public Url()
		{
			
		}

		public Url(string url)
		{
			this.LoadUrl(url);
		}

		public string Protocol
		{
			get { return this.protocol;	}
			set { this.protocol = value; }
		}

		public string Domain
		{
			get { return this.domain; }
			// Leading and trailing '/' are trimmed once each so ToString can add its own
			// separators.
			set { this.domain = value != null ? CleanEnds(value) : null; }
		}

		public string Directory
		{
			get { return this.directory; }
			set { this.directory = value != null ? CleanEnds(value) : null; }
		}

		public string File
		{
			get { return this.file; }
			set { this.file = value; }
		}

		public string Extension
		{
			get { return this.extension; }
			set { this.extension = value; }
		}

		public QueryString QueryString
		{
			get { return this.querystring;}
			set { this.querystring = value; }
		}

		public string Locator
		{
			get { return this.locator; }
			set { this.locator = value; }
		}

		public int Port
		{
			get { return this.port; }
			set { this.port = value; }
		}

		public static implicit operator string(Url qs)
		{
			return qs.ToString();
		}

		public static Url Parse(string url)
		{
			return new Url(url);
		}

		public override string ToString()
		{
			StringBuilder url = new StringBuilder();
			// A null protocol or domain makes the whole result null rather than a partial address.
			if (this.protocol == null || this.domain == null) return null;

			url.Append(this.protocol);
			url.Append("://");
			url.Append(this.domain);
			if (this.port > 0)
			{
				url.Append(":");
				url.Append(this.port.ToString());
			}
			url.Append("/");

			if (this.directory != null && this.directory.Length > 0)
			{
				url.Append(this.directory);
				url.Append("/");
			}

			// The file name is written when it is non-empty, and its extension after a '.' when
			// that is non-empty too.
			if (this.file != null && this.file.Length > 0)
			{
				url.Append(this.file);
				if (this.extension != null && this.extension.Length > 0)
				{
					url.Append(".");
					url.Append(this.extension);
				}
			}

			if (this.querystring != null)
				url.Append((string)this.querystring);

			if (this.locator != null && this.locator.Length > 0)
			{
				url.Append("#");
				url.Append(this.locator);
			}

			return url.ToString();
		}

		/// <summary>
		/// Loads the specified url into the member fields.
		/// </summary>
		/// <param name="url">Url to load.</param>
		private void LoadUrl(string url)
		{
			// first get protocol
			int pos = url.IndexOf("://");
			if (pos < 3) throw new System.ArgumentException("Invalid url protocol.");
			this.protocol = url.Substring(0, pos);

			url = url.Substring(pos + 3);

			// Any "//" after the scheme is refused, which also rules out empty path segments.
			if (url.IndexOf("//") > -1) throw new System.ArgumentException("Invalid url.");

			pos = url.IndexOf("/");
			if (pos < 0) pos = url.Length;
			this.domain = url.Substring(0, pos);
			url = url.Substring(Math.Min(pos + 1, url.Length));

			// A port is taken only when exactly one ':' is present; int.Parse throws on a
			// non-numeric port.
			string[] dport = this.domain.Split(':');
			if (dport.Length == 2)
			{
				// has port
				this.port = int.Parse(dport[1]);
				this.domain = dport[0];
			}

			// The anchor is cut before the query, so "f.htm?x=1#top" gives anchor "top" and query
			// "?x=1".
			pos = url.IndexOf("#");
			if (pos > -1)
			{
				this.locator = url.Substring(pos + 1);
				url = url.Substring(0, pos);
			}

			// parse out querystring
			pos = url.IndexOf("?");
			if (pos > -1)
			{
				this.querystring = QueryString.Parse(url.Substring(pos));
				url = url.Substring(0, pos);
			}

			// Everything before the last '/' is the directory, so "a/b/c.htm?x=1" gives directory
			// "a/b". The anchor and query are already cut off, so a '/' inside them stays there.
			pos = url.LastIndexOf("/");
			if (pos > -1)
			{
				this.directory = url.Substring(0, pos);
				url = url.Substring(pos + 1);
			}

			// filename and extension
			pos = url.IndexOf(".");
			if (pos < 0)
			{
				this.file = url;
				return;
			}

			this.file = url.Substring(0, pos);
			this.extension = url.Substring(pos + 1);
		}

		private string CleanEnds(string val)
		{
			if (val.StartsWith("/")) val = val.Substring(1);
			if (val.EndsWith("/")) val = val.Substring(0, val.Length - 1);

			return val;
		}

		// internal vars
		/// <summary>Vars.</summary>
		private string protocol = "";
		/// <summary>Vars.</summary>
		private string domain = "";
		/// <summary>Vars.</summary>
		private string directory = "";
		/// <summary>Vars.</summary>
		private string file = "";
		/// <summary>Vars.</summary>
		private string extension = "";
		/// <summary>Vars.</summary>
		private QueryString querystring = new QueryString();
		/// <summary>Vars.</summary>
		private string locator = "";
		/// <summary>Vars.</summary>
		private int port = 0;
	}
}
