/*
 * Stores a launchable link as a folder plus a file name, with arguments and optional login
 * details, where an empty file name marks a folder link. The constructor picks the split by
 * checking the disk. Execute and ToString both rebuild the full path from the two parts. Clone
 * builds a new argument collection so the copy can be edited apart from the original.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// A link to a program or a file (Path is its folder, File its name) or to a folder (File empty).
  /// </summary>
  [Serializable]
  public class ExeShortCut : ShortCut {
    string path;
    string file;
    StringCollection arguments;
    string login;
    string password;
    /// <summary>
    /// Leaves Login and Password null and Path and File empty, so a fresh instance counts as a
    /// folder link until File is set.
    /// </summary>
    public ExeShortCut() {
      Name="UnNamed";
      path=String.Empty;
      file=String.Empty;
      arguments=new StringCollection();
    }
    public ExeShortCut(string name,string path) : this(name,path,new StringCollection()) {
    }
    /// <summary>
    /// An existing folder becomes Path whole; anything else is split, so C:\Tools\app.exe gives
    /// Path C:\Tools and File app.exe, and a folder that does not exist yet is stored as a file
    /// link.
    /// </summary>
    public ExeShortCut(string name,string path,StringCollection arguments) {
      Name=name;
      if (Directory.Exists(path)) {
        this.path=path;
        file=String.Empty;
      } else {
        this.path=System.IO.Path.GetDirectoryName(path);
        file=System.IO.Path.GetFileName(path);
      }
      this.arguments=arguments;
    }
    public string Path {
      get {
        return path;
      }
      set {
        path=value;
      }
    }
    public string File {
      get {
        return file;
      }
      set {
        file=value;
      }
    }
    public StringCollection Arguments {
      get {
        return arguments;
      }
      set {
        arguments=value;
      }
    }
    public string Login {
      get {
        return login;
      }
      set {
        login=value;
      }
    }
    public string Password {
      get {
        return password;
      }
      set {
        password=value;
      }
    }
    /// <summary>
    /// A File of null or String.Empty both count as a folder.
    /// </summary>
    public bool IsDirectory {
      get {
        return file==null || file.Length==0;
      }
    }
    /// <summary>
    /// The arguments as one line, separated by spaces.
    /// </summary>
    public string ArgumentLine {
      // With entries "a" and "b c" the result is "a b c"; an empty collection gives an empty
      // string.
      get {
        string[] args=new string[arguments.Count];
        arguments.CopyTo(args,0);
        return String.Join(" ",args).Trim();
      }
    }
    /// <summary>
    /// The copy shares this link's Parent; LinkTree.Clone reassigns it afterwards.
    /// </summary>
    public override ShortCut Clone() {
      ExeShortCut res=new ExeShortCut();
      res.Name=Name;
      res.Description=Description;
      res.path=path;
      res.file=file;
      foreach (string arg in arguments)
        res.arguments.Add(arg);
      res.login=login;
      res.password=password;
      res.Parent=Parent;
      return res;
    }
    /// <summary>
    /// A folder opens in Explorer with its path quoted; a program starts with its own folder as
    /// working directory. Login and Password are not used here.
    /// </summary>
    public override void Execute() {
      if (IsDirectory) {
        Process.Start("explorer.exe","\""+path+"\"");
        return;
      }
      ProcessStartInfo psi=new ProcessStartInfo(System.IO.Path.Combine(path,file),ArgumentLine);
      psi.WorkingDirectory=path;
      Process.Start(psi);
    }
    /// <summary>
    /// TrimEnd drops the trailing space left when there are no arguments; ShortCuts sorts by this
    /// text for Path.
    /// </summary>
    public override string ToString() {
      if (IsDirectory) 
        return path;
      return (System.IO.Path.Combine(path,file)+" "+ArgumentLine).TrimEnd();
    }
  }
}
