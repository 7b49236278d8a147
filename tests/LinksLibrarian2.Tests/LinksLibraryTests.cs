/*
 * Tests the link library end to end. Each test builds a small tree of folders and shortcuts
 * through TreeManager, then checks renaming, path lookup, moving and copying, XML and binary
 * storage, and shortcut sorting. The last test puts recording shell scripts first on PATH to see
 * which commands the links start. The helpers create a fresh temporary directory per test, so
 * files from one test never meet another's.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using DralaLin.LinksLibrary;
using Xunit;

public class LinksLibraryTests
{
	static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// The shebang line and the chmod call are both needed before Process.Start can run the script
	/// by its name.
	/// </summary>
	static string Script(string dir, string name, string body)
	{
		string file = Path.Combine(dir, name);
		File.WriteAllText(file, "#!/bin/sh\n" + body + "\n");
		Process.Start("chmod", "+x " + file).WaitForExit();
		return file;
	}

	/// <summary>
	/// Polls up to 100 times at 50 ms, about five seconds, for a file written by a started process.
	/// It then waits another 100 ms so the writer can finish the line.
	/// </summary>
	static void WaitFor(string file)
	{
		for (int i = 0; i < 100 && !File.Exists(file); i++)
			Thread.Sleep(50);
		Thread.Sleep(100);
	}

	/// <summary>
	/// Builds Default &gt; Work &gt; Docs. Work holds a web link and an echo command with two
	/// arguments, and Docs holds a link to the given directory.
	/// </summary>
	static TreeManager Library(string dir)
	{
		TreeManager tm = new TreeManager(new LinkTree("Default"));
		LinkTree work = tm.AddTree("Work", tm.Root);
		LinkTree docs = tm.AddTree("Docs", work);
		WebShortCut web = new WebShortCut("Home", "http://127.0.0.1:8000/index.htm");
		web.Description = "start page";
		tm.AddShortCut(web, work);
		StringCollection args = new StringCollection();
		args.AddRange(new string[] { "-n", "hello" });
		tm.AddShortCut(new ExeShortCut("Echo", "/bin/echo", args), work);
		tm.AddShortCut(new ExeShortCut("Folder", dir), docs);
		return tm;
	}

	[Fact]
	public void Library_SavedAsXmlReadsBackWithParentsSoItCanBeEditedAtOnce()
	{
		string dir = TempDir();
		TreeManager tm = Library(dir);
		int changes = 0;
		tm.OnTreeChanged += delegate { changes++; };
		// The path is given in mixed case, so the test expects lookup to ignore case; the rename
		// raises OnTreeChanged exactly once.
		tm.Rename(tm.GetTree("default\\WORK\\docs"), "Papers");
		Assert.Equal(1, changes);
		Assert.Equal("Default\\Work\\Papers", tm.GetPath(tm[0].ChildTrees[0]));
		// A doubled separator makes an empty segment, which is expected to match no folder.
		Assert.Null(tm.GetTree("Default\\\\Work"));
		string file = Path.Combine(dir, "lib.xml");
		LinkTreeXmlSerializer.WriteFile(file, tm.Root);

		TreeManager read = new TreeManager(LinkTreeXmlSerializer.ReadFile(file));
		LinkTree work = read.GetTree("Default\\Work");
		LinkTree papers = read.GetTree("Default\\Work\\Papers");
		WebShortCut web = (WebShortCut)work.ShortCuts[0];
		ExeShortCut echo = (ExeShortCut)work.ShortCuts[1];
		ExeShortCut folder = (ExeShortCut)papers.ShortCuts[0];
		Assert.Equal("http://127.0.0.1:8000/index.htm", web.Url.ToString());
		Assert.Equal("start page", web.Description);
		Assert.Equal("/bin/echo -n hello", echo.ToString());
		// File is expected to be the bare name without its directory, while ToString gives the
		// full command line.
		Assert.Equal("echo", echo.File);
		Assert.True(folder.IsDirectory);
		Assert.Equal(dir, folder.ToString());

		// After the move, Papers holds Folder and Echo. CopyTree puts a copy of Papers under the
		// root as its second child, and the copied shortcuts are new objects whose Parent is the
		// copy. Removing Echo and then Papers leaves Papers detached with its one remaining
		// shortcut, and leaves the root with Work and the copy.
		Assert.True(read.MoveShortCut(work, papers, echo));
		Assert.Same(papers, echo.Parent);
		Assert.True(read.CopyTree(papers, read.Root));
		LinkTree copy = read.Root.ChildTrees[1];
		Assert.Same(copy, copy.ShortCuts[1].Parent);
		Assert.NotSame(echo, copy.ShortCuts[1]);
		read.Remove(echo);
		read.Remove(papers);
		Assert.Single(papers.ShortCuts);
		Assert.Empty(work.ChildTrees);
		Assert.Equal(2, read.Root.ChildTrees.Count);
	}

	[Fact]
	public void TreeManager_RefusesMovesThatCannotBeMade()
	{
		TreeManager tm = Library(TempDir());
		LinkTree work = tm.Root.ChildTrees[0];
		LinkTree docs = work.ChildTrees[0];
		ShortCut web = work.ShortCuts[0];
		// Moving the root into its own descendant is refused, and so is moving a shortcut out of a
		// folder that does not hold it or into its own folder.
		Assert.False(tm.MoveTree(tm.Root, docs));
		Assert.False(tm.MoveShortCut(docs, work, web));
		Assert.True(tm.CopyShortCut(work, docs, web));
		Assert.False(tm.MoveShortCut(work, work, web));
		ShortCuts both = new ShortCuts();
		both.Add(web);
		both.Add(docs.ShortCuts[0]);
		// The set holds a shortcut that Work does not contain, so the call is expected to return
		// false.
		Assert.False(tm.MoveShortCuts(work, docs, both));
		Assert.Same(docs, web.Parent);
		Assert.Single(work.ShortCuts);
		// Moving Docs to the root reparents it and leaves Work without child folders.
		Assert.True(tm.MoveTree(docs, tm.Root));
		Assert.Same(tm.Root, docs.Parent);
		Assert.Empty(work.ChildTrees);
	}

	[Fact]
	public void Serializers_ReadTheOlderBinaryFormatAndRefuseOtherFiles()
	{
		string dir = TempDir();
		string file = Path.Combine(dir, "old.lnklib");
		using (FileStream fs = File.Create(file))
			new BinaryFormatter().Serialize(fs, Library(dir).Root);
		LinkTree root = LinkTreeBinarySerializer.ReadFile(file);
		LinkTree work = root.ChildTrees[0];
		Assert.Same(work, work.ShortCuts[1].Parent);
		Assert.Equal("/bin/echo -n hello", work.ShortCuts[1].ToString());
		Assert.Equal("http://127.0.0.1:8000/index.htm", work.ShortCuts[0].ToString());
		// Each reader refuses a file of the other format, or of neither: the XML reader with
		// InvalidOperationException, the binary reader with SerializationException.
		Assert.Throws<InvalidOperationException>(() => LinkTreeXmlSerializer.ReadFile(file));

		string text = Path.Combine(dir, "notes.txt");
		File.WriteAllText(text, "neither format");
		Assert.Throws<InvalidOperationException>(() => LinkTreeXmlSerializer.ReadFile(text));
		Assert.Throws<SerializationException>(() => LinkTreeBinarySerializer.ReadFile(text));
	}

	[Fact]
	public void ShortCuts_SortByEachFieldIgnoringCase()
	{
		string dir = TempDir();
		ShortCuts scs = new ShortCuts();
		scs.Add(new WebShortCut("b", "http://127.0.0.1/"));
		scs.Add(new ExeShortCut("C", "/bin/echo"));
		scs.Add(new ExeShortCut("a", dir));
		scs[1].Description = "Z";
		scs[2].Description = "y";
		Func<string> order = () => scs[0].Name + scs[1].Name + scs[2].Name;
		// Worked example for Description: b has none and comes first, then a with "y", then C with
		// "Z". An ordinal comparison would have put "Z" before "y". Name gives a, b, C in the same
		// case-blind way.
		scs.Sort(TypeOfComparison.Name);
		Assert.Equal("abC", order());
		scs.Sort(TypeOfComparison.Type);
		Assert.Equal("Cab", order());
		scs.Sort(TypeOfComparison.Path);
		Assert.Equal("Cab", order());
		scs.Sort(TypeOfComparison.Description);
		Assert.Equal("baC", order());
	}

	[Fact]
	public void Links_OpenTheirFolderAndLogOnToTheirShare()
	{
		string dir = TempDir();
		string log = Path.Combine(dir, "log");
		// The scripts named net and explorer.exe append their arguments to the log, so the test
		// sees the commands started without running real ones.
		Script(dir, "net", "echo net \"$@\" >> " + log);
		Script(dir, "explorer.exe", "echo explorer \"$@\" >> " + log);
		string path = Environment.GetEnvironmentVariable("PATH");
		Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
		try
		{
			LinkUtility.Execute(new ExeShortCut("folder", dir));
			WaitFor(log);
			// Only two log lines are expected, so the UNC path leads to net use for the share
			// while the Unix path starts nothing.
			NetUse.Logon("\\\\server\\share\\dir\\app.exe", "me", "secret");
			NetUse.Logon("/usr/bin/app", "me", "secret");
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
		}
		string[] lines = File.ReadAllLines(log);
		Assert.Equal(2, lines.Length);
		Assert.Equal("explorer " + dir, lines[0]);
		// Mono parses the argument line as a shell does, so the share's backslashes do not all reach net.
		Assert.Matches("^net use .*server.*share secret /user:me$", lines[1]);
	}
}
