using System;
using System.Diagnostics;

namespace DralaLin.LinksLibrary {
  /// <summary>
  /// Logs on to the network share that holds a path, as "net use" does.
  /// </summary>
  public class NetUse {
    public static void Logon(string path,string login,string password) {
      if (path==null || !path.StartsWith("\\\\")) return;
      string[] parts=path.Substring(2).Split('\\');
      if (parts.Length<2) return;
      ProcessStartInfo psi=new ProcessStartInfo("net","use \\\\"+parts[0]+"\\"+parts[1]+" "+password+" /user:"+login);
      psi.UseShellExecute=false;
      psi.CreateNoWindow=true;
      using (Process p=Process.Start(psi)) {
        p.WaitForExit();
        if (p.ExitCode!=0) 
          throw new ApplicationException("net use failed with exit code "+p.ExitCode);
      }
    }
  }
}
