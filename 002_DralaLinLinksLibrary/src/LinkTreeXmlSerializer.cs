using System;
using System.IO;
using System.Xml.Serialization;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// Writes and reads a library as XML.
  /// </summary>
  public class LinkTreeXmlSerializer {
    public static void WriteFile(string filename,LinkTree tree) {
      using (StreamWriter sw=new StreamWriter(filename)) {
        new XmlSerializer(typeof(LinkTree)).Serialize(sw,tree);
      }
    }
    public static LinkTree ReadFile(string filename) {
      LinkTree tree;
      using (FileStream fs=new FileStream(filename,FileMode.Open,FileAccess.Read)) {
        tree=(LinkTree)new XmlSerializer(typeof(LinkTree)).Deserialize(fs);
      }
      SetParents(tree);
      return tree;
    }
    /// <summary>
    /// XML does not carry Parent, so every folder and link is pointed at its holder again.
    /// </summary>
    static void SetParents(LinkTree tree) {
      foreach (LinkTree t in tree.ChildTrees) {
        t.Parent=tree;
        SetParents(t);
      }
      foreach (ShortCut s in tree.ShortCuts) 
        s.Parent=tree;
    }
  }
}
