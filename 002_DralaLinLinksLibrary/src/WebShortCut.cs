/*
 * A ShortCut that holds a web address as a Uri, writes it to XML as the url attribute text, and
 * opens it by passing that text to Process.Start.
 */
using System;
using System.Xml.Serialization;

namespace DralaLin.LinksLibrary {
  [Serializable]
  public class WebShortCut : ShortCut {
    Uri url;
    public override ShortCut Clone() {
      WebShortCut res=new WebShortCut();
      res.Name=this.Name;
      res.Description=this.Description;
      res.Url=this.url;
      res.Parent=this.Parent;
      return res;
    }
    public WebShortCut() {
      Name="UnNamed";
      url=new Uri("http://unNamed");
    }
    public WebShortCut(string name,Uri url) {
      Name=name;
      this.url=url;
    }
    public WebShortCut(string name,string url) {
      Name=name;
      this.url=new Uri(url);
    }
    [XmlIgnoreAttribute]
    public Uri Url {
      get {
				return url;
      }
      set {
				url=value;
      }
    }
    /// <summary>
    /// Setting this parses the text into a new Uri, so invalid text throws and the previous address
    /// is kept.
    /// </summary>
    [XmlAttribute("url")]
    public string UrlString {
      get {
				return url.ToString();
      }
      set {
				url=new Uri(value);
      }
    }
    public override void Execute() {
      System.Diagnostics.Process.Start(url.ToString());
    }
    public override string ToString() {
      return url.ToString();
    }
  }
}
