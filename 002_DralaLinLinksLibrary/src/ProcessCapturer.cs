/*
 * Builds links from what is running now: programs from the process list, and Explorer folders and
 * Internet Explorer pages from the shell's window list. The three public process methods differ
 * only in which window state CaptureProcesses keeps. Each call returns a new ShortCuts whose links
 * have no Parent, so the caller attaches them to a tree.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// Makes links of the running programs and of the shell's Explorer and Internet Explorer windows.
  /// </summary>
  public class ProcessCapturer {
    public static ShortCuts CaptureAll() {
      return CaptureProcesses(true,true);
    }
    public static ShortCuts CaptureWindows() {
      return CaptureProcesses(true,false);
    }
    public static ShortCuts CaptureWindowless() {
      return CaptureProcesses(false,true);
    }
    public static ShortCuts CaptureFolders() {
      ShortCuts res=new ShortCuts();
      foreach (SHDocVw.InternetExplorer ie in new SHDocVw.ShellWindows()) {
        // Windows with no location are skipped; Uri.LocalPath turns the file URI into a disk path
        // so the ExeShortCut constructor can tell a folder from a file.
        if (ie.FullName.ToLower().EndsWith("explorer.exe") && ie.LocationURL.Length>0) 
          res.Add(new ExeShortCut(ie.LocationName,new Uri(ie.LocationURL).LocalPath));
      }
      return res;
    }
    public static ShortCuts CaptureIEs() {
      ShortCuts res=new ShortCuts();
      foreach (SHDocVw.InternetExplorer ie in new SHDocVw.ShellWindows()) {
        if (ie.FullName.ToLower().EndsWith("iexplore.exe") && ie.LocationURL.Length>0) 
          res.Add(new WebShortCut(ie.LocationName,ie.LocationURL));
      }
      return res;
    }
    /// <summary>
    /// One link per program file; processes that cannot be read or have no program file are skipped.
    /// </summary>
    static ShortCuts CaptureProcesses(bool windowed,bool windowless) {
      ShortCuts res=new ShortCuts();
      StringCollection files=new StringCollection();
      foreach (Process p in Process.GetProcesses()) {
        try {
          bool hasWindow=p.MainWindowHandle!=IntPtr.Zero;
          // With windowed true and windowless false, a process with no main window reaches
          // !windowless and is skipped.
          if (hasWindow?!windowed:!windowless) continue;
          string file=p.MainModule.FileName;
          // The files list keeps one link per program even when several processes run it.
          if (files.Contains(file) || !System.IO.File.Exists(file)) continue;
          files.Add(file);
          res.Add(new ExeShortCut(p.ProcessName,file));
        } catch {
        }
      }
      return res;
    }
  }
}
