/*
 * Keeps child folders in order through CollectionBase's List, so Add returns the new index, and
 * Remove drops only the first entry equal to the given one.
 */
using System;
using System.Collections;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// A strong-type collection of LinkTree objects.
  /// </summary>
  [Serializable]
  public class LinkTrees : CollectionBase {
    public LinkTree this[int index] {
      get {
        return (LinkTree)List[index];
      }
      set {
        List[index]=value;
      }
    }
    public int Add(LinkTree value) {
      return List.Add(value);
    }
    public bool Contains(LinkTree value) {
      return List.Contains(value);
    }
    public void Remove(LinkTree value) {
      List.Remove(value);
    }
  }
}
