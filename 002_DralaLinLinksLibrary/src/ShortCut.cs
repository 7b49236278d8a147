using System;
using System.Xml.Serialization;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// A link held by a LinkTree; XML marks each one with its kind.
  /// </summary>
  [Serializable]
  [XmlInclude(typeof(WebShortCut)),XmlInclude(typeof(ExeShortCut))]
  public abstract class ShortCut {
    string name;
    string description;
    LinkTree parent;
    public string Name {
      get {
        return name;
      }
      set {
        name=value;
      }
    }
    public string Description {
      get {
        return description;
      }
      set {
        description=value;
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
    public abstract ShortCut Clone();
    public abstract void Execute();
  }
}
