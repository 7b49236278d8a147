/*
 * Holds a folder's links in order and sorts them in place with a case-insensitive comparer chosen
 * by TypeOfComparison. Sorting goes through InnerList, so CollectionBase's change hooks are not
 * called.
 */
using System;
using System.Collections;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// A strong-type collection of ShortCut objects.
  /// </summary>
  [Serializable]
  public class ShortCuts : CollectionBase {
    public ShortCut this[int index] {
      get {
        return (ShortCut)List[index];
      }
      set {
        List[index]=value;
      }
    }
    public int Add(ShortCut value) {
      return List.Add(value);
    }
    public bool Contains(ShortCut value) {
      return List.Contains(value);
    }
    public void Remove(ShortCut value) {
      List.Remove(value);
    }
    /// <summary>
    /// Sorts by the chosen field, ignoring case; a missing description counts as empty.
    /// </summary>
    public void Sort(TypeOfComparison type) {
      InnerList.Sort(new ShortCutComparer(type));
    }
    [Serializable]
    class ShortCutComparer : IComparer {
      TypeOfComparison type;
      public ShortCutComparer(TypeOfComparison type) {
        this.type=type;
      }
      public int Compare(object x,object y) {
        return String.Compare(Field((ShortCut)x),Field((ShortCut)y),true);
      }
      string Field(ShortCut s) {
        switch (type) {
          case TypeOfComparison.Type:
            // Any link that is not a WebShortCut is cast to ExeShortCut, so another ShortCut kind
            // would throw here; by type the order comes out File, Folder, URL.
            if (s is WebShortCut) return "URL";
            return ((ExeShortCut)s).IsDirectory?"Folder":"File";
          case TypeOfComparison.Path:
            return s.ToString();
          case TypeOfComparison.Description:
            return s.Description==null?String.Empty:s.Description;
          // Any value not listed above sorts by Name.
          default:
            return s.Name;
        }
      }
    }
  }
}
