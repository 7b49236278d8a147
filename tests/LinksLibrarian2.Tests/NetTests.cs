/*
 * Tests the URL and query-string parsers and the HTTP helper. The URL tests parse several
 * addresses into a Urls list, read back each part and check that the written form round-trips. The
 * query-string test indexes fields by position and by name. The web test runs a local HttpListener
 * on a background thread and checks that text survives a GET and a POST as UTF-8.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using DralaLin.Net;
using DralaLin.Net.Utilities;
using Xunit;

public class NetTests
{
	[Fact]
	public void Url_ParsesEveryPartAndWritesItBack()
	{
		Urls urls = new Urls();
		// Worked example: the directory "d/e" has no outer slashes, "f.htm" splits into file "f"
		// and extension "htm", and "y=a=b" keeps "a=b" as its value.
		urls.Add(Url.Parse("http://www.a.com:8080/d/e/f.htm?x=1&y=a=b#top"));
		urls.Add(Url.Parse("https://a.com/d/f.htm?next=/x/y"));
		// A URL without a path is expected to gain a trailing slash when written back.
		urls.Add(Url.Parse("http://127.0.0.1:8000"));
		urls.Add(Url.Parse("http://127.0.0.1:8000/dir/README?x=1"));
		Url url = urls[0];
		Assert.Equal("http", url.Protocol);
		Assert.Equal("www.a.com", url.Domain);
		Assert.Equal(8080, url.Port);
		Assert.Equal("d/e", url.Directory);
		Assert.Equal("f", url.File);
		Assert.Equal("htm", url.Extension);
		Assert.Equal("a=b", url.QueryString["y"].Value);
		Assert.Equal("top", url.Locator);
		Assert.Equal("http://www.a.com:8080/d/e/f.htm?x=1&y=a=b#top", url.ToString());
		Assert.Equal("d", urls[1].Directory);
		Assert.Equal("f", urls[1].File);
		Assert.Equal("/x/y", urls[1].QueryString["next"].Value);
		// The explicit string conversion is expected to give the same text as ToString.
		Assert.Equal("https://a.com/d/f.htm?next=/x/y", (string)urls[1]);
		Assert.Equal("127.0.0.1", urls[2].Domain);
		Assert.Equal(8000, urls[2].Port);
		Assert.Equal("http://127.0.0.1:8000/", urls[2].ToString());
		Assert.Equal("README", urls[3].File);
		Assert.Equal("", urls[3].Extension);
		Assert.Equal("http://127.0.0.1:8000/dir/README?x=1", urls[3].ToString());
	}

	[Fact]
	public void Url_RefusesAddressesItCannotParse()
	{
		// A missing protocol and an empty path segment throw ArgumentException, while a
		// non-numeric port fails with FormatException.
		Assert.Throws<ArgumentException>(() => Url.Parse("www.a.com/f.htm"));
		Assert.Throws<ArgumentException>(() => Url.Parse("http://a.com//f.htm"));
		Assert.Throws<FormatException>(() => Url.Parse("http://a.com:port/f.htm"));
	}

	[Fact]
	public void QueryString_ParsesLooksUpAndReplacesFields()
	{
		QueryString qs = QueryString.Parse("?a=1&b=2");
		Assert.Equal("b", qs[1].Name);
		Assert.Equal("1", qs["a"].Value);
		Assert.Null(qs["c"]);
		// Setting an existing name replaces that field in place, and an unknown name is appended,
		// giving the order a, b, c.
		qs["a"] = new QueryStringField("a", "9");
		qs["c"] = new QueryStringField("c", "3");
		Assert.Equal("?a=9&b=2&c=3", qs.ToString());
	}

	[Fact]
	public void WebRequests_GetAndPostKeepUtf8Text()
	{
		HttpListener listener = new HttpListener();
		string prefix = "http://127.0.0.1:" + new Random().Next(20000, 30000) + "/";
		listener.Prefixes.Add(prefix);
		listener.Start();
		// The server answers exactly two requests, echoing the method, a non-ASCII word and the
		// request body as UTF-8. The results therefore show that Get and Post decode replies and
		// that Post encodes its body as UTF-8.
		Thread server = new Thread(delegate()
		{
			for (int i = 0; i < 2; i++)
			{
				HttpListenerContext ctx = listener.GetContext();
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				byte[] answer = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " café " + body);
				ctx.Response.OutputStream.Write(answer, 0, answer.Length);
				ctx.Response.Close();
			}
		});
		server.Start();
		try
		{
			Assert.Equal("GET café ", WebRequests.Get(prefix + "page.htm"));
			Assert.Equal("POST café name=é", WebRequests.Post(prefix + "form.htm", "name=é"));
		}
		finally
		{
			// The join is bounded to five seconds so a failed request cannot hang the test, and
			// Stop frees the port.
			server.Join(5000);
			listener.Stop();
		}
	}
}
