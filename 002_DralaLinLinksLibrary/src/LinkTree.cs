using System;
using System.Xml.Serialization;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// A folder of the library: its subfolders and its links.
  /// </summary>
  [Serializable]
  public class LinkTree {
    string name;
    LinkTree parent;
    LinkTrees childTrees=new LinkTrees();
    ShortCuts shortCuts=new ShortCuts();
    public LinkTree() : this("UnNamed") {
    }
    public LinkTree(string name) {
      this.name=name;
    }
    public string Name {
      get {
        return name;
      }
      set {
        name=value;
      }
    }
    [XmlIgnore]
    public LinkTree Parent {
      get {
        return parent;
      }
      set {
        parent=value;
      }
    }
    public LinkTrees ChildTrees {
      get {
        return childTrees;
      }
    }
    public ShortCuts ShortCuts {
      get {
        return shortCuts;
      }
    }
    /// <summary>
    /// A deep copy whose folders and links point at their new parents; the copy itself keeps
    /// this tree's parent until the caller reassigns it.
    /// </summary>
    public LinkTree Clone() {
      LinkTree res=new LinkTree(name);
      res.parent=parent;
      foreach (LinkTree t in childTrees) {
        LinkTree copy=t.Clone();
        copy.parent=res;
        res.childTrees.Add(copy);
      }
      foreach (ShortCut s in shortCuts) {
        ShortCut copy=s.Clone();
        copy.Parent=res;
        res.shortCuts.Add(copy);
      }
      return res;
    }
  }
}
