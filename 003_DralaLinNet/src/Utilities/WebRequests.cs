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
			// The response object is never closed here, only its reader; a non-success status
			// throws WebException from GetResponse.
			HttpWebResponse response = (HttpWebResponse)req.GetResponse();
			// The response is read as ASCII regardless of its declared charset, so non-ASCII bytes
			// are lost.
			StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.ASCII);
			string result = sr.ReadToEnd();
			sr.Close();
			return result;
		}

		public static string Post(string url, string body)
		{
			string results = "";

			Uri postUrl = new Uri(url);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postUrl);
			req.Method = "POST";
			// The length is set from the character count while the writer encodes UTF-8 by
			// default, so a body with non-ASCII characters sends more bytes than declared.
			req.ContentLength = body.Length;
			// The body is sent as given; the caller must already have it form-encoded.
			req.ContentType = "application/x-www-form-urlencoded";

			// post the body
			StreamWriter sw = new StreamWriter(req.GetRequestStream());
			sw.Write(body);
			sw.Close();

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
