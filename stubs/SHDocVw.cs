// Stand-in for the Windows shell's SHDocVw ShellWindows and InternetExplorer, which this machine
// lacks: only the members that ProcessCapturer calls. The open windows are read from the
// environment variable SHELLWINDOWS: windows separated by ';', each "program|location URL|location name".
using System;
using System.Collections;

namespace SHDocVw {
  public class InternetExplorer {
    public string FullName;
    public string LocationURL;
    public string LocationName;
  }
  public class ShellWindows : IEnumerable {
    ArrayList windows=new ArrayList();
    public ShellWindows() {
      string list=Environment.GetEnvironmentVariable("SHELLWINDOWS");
      if (list==null) return;
      foreach (string window in list.Split(';')) {
        string[] parts=window.Split('|');
        if (parts.Length<3) continue;
        InternetExplorer ie=new InternetExplorer();
        ie.FullName=parts[0];
        ie.LocationURL=parts[1];
        ie.LocationName=parts[2];
        windows.Add(ie);
      }
    }
    public IEnumerator GetEnumerator() {
      return windows.GetEnumerator();
    }
  }
}
