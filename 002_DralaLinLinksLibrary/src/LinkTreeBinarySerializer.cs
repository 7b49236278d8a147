using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// Reads a library of the older format, written with BinaryFormatter.
  /// </summary>
  public class LinkTreeBinarySerializer {
    public static LinkTree ReadFile(string filename) {
      using (FileStream fs=new FileStream(filename,FileMode.Open,FileAccess.Read)) {
        return (LinkTree)new BinaryFormatter().Deserialize(fs);
      }
    }
  }
}
