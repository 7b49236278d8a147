using System;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// Opens links.
  /// </summary>
  public class LinkUtility {
    public static void Execute(ShortCut sc) {
      sc.Execute();
    }
  }
}
