/*
 * Parses the first argument with Url.Parse and prints each part the Url object exposes. It then
 * GETs the address, or POSTs the third argument to it, when asked. Missing arguments and argument,
 * format or network errors give exit code 1; success gives 0.
 */
using System;
using DralaLin.Net;
using DralaLin.Net.Utilities;

namespace DralaLin.Net.Example
{
	/// <summary>
	/// Prints the parts of a web address, and with "get" or "post BODY" what the address answers.
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("usage: example URL [get | post BODY]");
				return 1;
			}
			try
			{
				Url url = Url.Parse(args[0]);
				Console.WriteLine("protocol:  " + url.Protocol);
				Console.WriteLine("domain:    " + url.Domain);
				Console.WriteLine("port:      " + url.Port);
				Console.WriteLine("directory: " + url.Directory);
				Console.WriteLine("file:      " + url.File);
				Console.WriteLine("extension: " + url.Extension);
				foreach (QueryStringField field in url.QueryString.Fields)
					Console.WriteLine("query:     " + field.Name + " = " + field.Value);
				Console.WriteLine("anchor:    " + url.Locator);
				Console.WriteLine("address:   " + url.ToString());
				// Requests use the raw argument, not url.ToString(); "post" with no body falls
				// through, and only the parts are printed.
				if (args.Length > 1 && args[1] == "get")
					Console.WriteLine(WebRequests.Get(args[0]));
				else if (args.Length > 2 && args[1] == "post")
					Console.WriteLine(WebRequests.Post(args[0], args[2]));
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is System.Net.WebException)
			{
				Console.Error.WriteLine("error: " + e.Message);
				return 1;
			}
			return 0;
		}
	}
}
