using System;
using System.IO;
using System.Net;
using System.Text;

namespace DralaLin.Net.Utilities
{
	/// <summary>
	/// Summary description for WebRequests.
	/// </summary>
	public class WebRequests
	{
		public static string Get(string url)
		{
			Uri postUrl = new Uri(url);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postUrl);
			// A non-success status throws WebException from GetResponse.
			using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
			{
				StreamReader sr = new StreamReader(response.GetResponseStream());
				string result = sr.ReadToEnd();
				sr.Close();
				return result;
			}
		}

		public static string Post(string url, string body)
		{
			string results = "";

			Uri postUrl = new Uri(url);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postUrl);
			req.Method = "POST";
			// The writer encodes UTF-8 by default, so the length is that of the UTF-8 bytes.
			req.ContentLength = Encoding.UTF8.GetByteCount(body);
			// The body is sent as given; the caller must already have it form-encoded.
			req.ContentType = "application/x-www-form-urlencoded";

			// post the body
			using (StreamWriter sw = new StreamWriter(req.GetRequestStream()))
			{
				sw.Write(body);
				sw.Close();
			}

			// get the response
			HttpWebResponse response = (HttpWebResponse)req.GetResponse();
			using (StreamReader sr = new StreamReader(response.GetResponseStream()))
			{
				results = sr.ReadToEnd();
				sr.Close();
			}

			return results;
		}

	}
}
