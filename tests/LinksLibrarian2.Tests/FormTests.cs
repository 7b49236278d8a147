/*
 * xUnit tests that drive the main Form1 window as a user would, reaching its private fields, menu
 * items and event handlers by reflection. They pump messages with Application.DoEvents after each
 * action. Each test gets a fresh, shown Form1 and its own temporary folder, and Dispose clears the
 * form's dirty flag before closing it. Modal dialogs and message boxes block the call that opens
 * them, so a test arms OnModal or Answer first, and a timer acts on the window once it appears.
 * Parallel runs are turned off because the tests share the clipboard, Application.OpenForms, the
 * SHELLWINDOWS variable and the Form.config file.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DralaLin.LinksLibrary;
using LinksLibrarian2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormTests : IDisposable
{
	/// <summary>
	/// Private instance members only; used by Get, Call and the direct field writes.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	Form1 form;
	/// <summary>
	/// A fresh folder name per test instance, so the files one test drops or saves never meet
	/// another's.
	/// </summary>
	string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

	public FormTests()
	{
		Directory.CreateDirectory(dir);
		form = Start(new Form1());
	}

	public void Dispose()
	{
		// Without this, a test that left changes behind would make Close ask to save, and no
		// handler is armed to answer.
		form.GetType().GetField("dirty", Private).SetValue(form, false);
		form.Close();
	}

	static Form1 Start(Form1 f)
	{
		// DoEvents lets Load and the first layout run, so handles and tree nodes exist before the
		// test acts.
		f.Show();
		Application.DoEvents();
		return f;
	}

	static T Get<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, Private).GetValue(o);
	}

	static void Call(object o, string name, params object[] args)
	{
		o.GetType().GetMethod(name, Private).Invoke(o, args);
	}

	static void Click(Form1 f, string item)
	{
		// PerformClick runs the Click handler synchronously, including any dialog that handler
		// shows, so arm OnModal first.
		Get<MenuItem>(f, item).PerformClick();
		Application.DoEvents();
	}

	// Acts on the next modal window (a dialog or a message box) once it shows.
	static void OnModal(Action<Form> act)
	{
		// A Windows Forms timer ticks on the UI thread, and it keeps ticking inside a modal
		// window's own message loop.
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f.Modal && f.Visible)
				{
					// The timer stops before act runs, so one OnModal acts on one window and
					// leaves any later modal window to the next call.
					timer.Stop();
					act(f);
					return;
				}
			}
		};
		timer.Start();
	}

	static void Answer(string button)
	{
		OnModal(delegate(Form f)
		{
			// Mnemonic ampersands are removed, so "&No" matches "No".
			foreach (Control c in f.Controls)
				if (c is Button && c.Text.Replace("&", "") == button)
					((Button)c).PerformClick();
		});
	}

	static void Fill(Form dialog, params string[] fieldsAndValues)
	{
		// Arguments come in pairs, field name then value: ("txtName", "Home") sets txtName to
		// Home.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
			Get<TextBox>(dialog, fieldsAndValues[i]).Text = fieldsAndValues[i + 1];
		// If the dialog refuses the values it stays open, so a test can call Fill on it again.
		Get<Button>(dialog, "btnOK").PerformClick();
	}

	static string Shortcut(string dir, string target, string description, string arguments)
	{
		// A .lnk file as Windows writes it: header, LinkInfo with a local base path, then the strings.
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		byte[] path = Encoding.Default.GetBytes(target + "\0");
		w.Write(0x4C);
		w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
		// The flags ShellShortcut reads: LinkInfo, name and arguments present, with the strings in
		// UTF-16.
		w.Write(0x02 | 0x04 | 0x20 | 0x80);
		// Pads the header to 0x4C bytes, since 24 are already written: size 4, GUID 16, flags 4.
		w.Write(new byte[0x4C - 24]);
		// LinkInfo total size is a 28-byte header, 17 bytes of volume data, the path with its
		// zero, and one zero for the empty suffix. For "/bin/echo" that is 28 + 17 + 10 + 1 = 56.
		w.Write(0x1C + 17 + path.Length + 1);
		w.Write(0x1C);
		// LinkInfo flag 1 marks a local base path, the branch ShellShortcut.ReadLinkInfo takes.
		w.Write(1);
		// Offsets count from the start of LinkInfo: volume data at 0x1C, the path right after it,
		// no network part, and the suffix right after the path.
		w.Write(0x1C);
		w.Write(0x1C + 17);
		w.Write(0);
		w.Write(0x1C + 17 + path.Length);
		w.Write(new byte[] { 0x11, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0x10, 0, 0, 0, 0 });
		w.Write(path);
		w.Write((byte)0);
		foreach (string text in new string[] { description, arguments })
		{
			// A character count rather than a byte count, since the flags mark the strings as
			// UTF-16.
			w.Write((ushort)text.Length);
			w.Write(Encoding.Unicode.GetBytes(text));
		}
		string file = Path.Combine(dir, "echo.lnk");
		File.WriteAllBytes(file, ms.ToArray());
		return file;
	}

	Point Center(TreeNode node)
	{
		// A point 5 pixels into the node's label and halfway down it, in screen coordinates as
		// drag events carry them.
		return Tree.PointToScreen(new Point(node.Bounds.X + 5, node.Bounds.Y + node.Bounds.Height / 2));
	}

	void Select(string path)
	{
		Tree.SelectedNode = Find(Tree.Nodes[0], path);
		Application.DoEvents();
	}

	static TreeNode Find(TreeNode node, string path)
	{
		// Walks one level per segment, and a segment with no matching child leaves node where it
		// is. So "" returns the root, and "Work/Docs" returns Docs under Work.
		foreach (string name in path.Split('/'))
			foreach (TreeNode sub in node.Nodes)
				if (sub.Text == name)
				{
					node = sub;
					break;
				}
		return node;
	}

	// Types a new label into the edit box that BeginEdit opened, and ends the edit as Enter does.
	static void Rename(Control owner, Action endEdit, string label)
	{
		// The visible TextBox among the owner's children is taken to be the label editor.
		foreach (Control c in owner.Controls)
			if (c is TextBox && c.Visible)
				c.Text = label;
		endEdit();
		Application.DoEvents();
	}

	void RenameFolder(string path, string label)
	{
		TreeNode node = Find(Tree.Nodes[0], path);
		// EndEdit(false) commits the typed label instead of cancelling it.
		Rename(Tree, delegate { node.EndEdit(false); }, label);
	}

	// Presses the mouse on a folder, then drops it on another (key state 8: Ctrl held, a copy).
	void DragFolder(string from, string to, int keyState)
	{
		// MouseDown takes client coordinates, so the screen point is converted back; the drop
		// keeps screen coordinates.
		Point start = Tree.PointToClient(Center(Find(Tree.Nodes[0], from)));
		Point end = Center(Find(Tree.Nodes[0], to));
		// Both handlers are called directly, in the order a real drag raises them.
		Call(form, "FolderBox_MouseDown", Tree, new MouseEventArgs(MouseButtons.Left, 1, start.X, start.Y, 0));
		Call(form, "FolderBox_DragDrop", Tree, new DragEventArgs(new DataObject(Find(Tree.Nodes[0], from)), keyState, end.X, end.Y, DragDropEffects.All, DragDropEffects.Move));
		Application.DoEvents();
	}

	void Key(string handler, Keys keys)
	{
		Call(form, handler, Tree, new KeyEventArgs(keys));
		Application.DoEvents();
	}

	TreeView Tree { get { return Get<TreeView>(form, "FolderBox"); } }
	ListView List { get { return Get<ListView>(form, "LinkBox"); } }
	TreeManager Manager { get { return Get<TreeManager>(form, "tree"); } }

	string Row(int i)
	{
		ListViewItem item = List.Items[i];
		// Name, type, target and description columns, joined with '|'.
		return item.SubItems[0].Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text + "|" + item.SubItems[3].Text;
	}

	[Fact]
	public void Form1_StartsWithItsResourcesAndDefaultRoot()
	{
		// No " *" in the title while nothing has changed; the web link test shows it appear after
		// an edit.
		Assert.Equal("Links Librarian", form.Text);
		Assert.NotNull(form.Icon);
		Assert.Equal("Default", Tree.Nodes[0].Text);
		Assert.Same(Manager.Root, Tree.SelectedNode.Tag);
	}

	[Fact]
	public void WebLinkForm_RefusesAnEmptyNameOrBadAddressThenAddsAndEditsTheLink()
	{
		string errors = "";
		OnModal(delegate(Form dialog)
		{
			// The first Fill leaves the name empty and the second gives a bad address; each is
			// refused, keeping the dialog up with its error label set.
			Fill(dialog, "txtName", "", "txtUrl", "http://127.0.0.1:8000/");
			errors += Get<Label>(dialog, "lblError").Text + ";";
			Fill(dialog, "txtName", "Home", "txtUrl", "not an address");
			errors += Get<Label>(dialog, "lblError").Text;
			Assert.True(dialog.Visible);
			// txtName still holds Home from the previous Fill.
			Fill(dialog, "txtUrl", "http://127.0.0.1:8000/", "txtDescription", "local");
		});
		Click(form, "mnuLinks_NewWebLink");
		Assert.Equal("Please enter a name.;Please enter a full address, with its scheme.", errors);
		Assert.Equal("Home|URL|http://127.0.0.1:8000/|local", Row(0));
		Assert.EndsWith(" *", form.Text);

		// Kept to show that editing changes this object instead of replacing it.
		WebShortCut link = (WebShortCut)Manager.Root.ShortCuts[0];
		List.Items[0].Selected = true;
		OnModal(delegate(Form dialog)
		{
			Assert.Equal("http://127.0.0.1:8000/", Get<TextBox>(dialog, "txtUrl").Text);
			// A file: URL counts as a full address too.
			Fill(dialog, "txtName", "Start", "txtUrl", "file:///tmp/docs/");
		});
		Click(form, "ctxLink_Edit");
		Assert.Same(link, Manager.Root.ShortCuts[0]);
		Assert.Equal("Start|URL|file:///tmp/docs/|local", Row(0));
	}

	[Fact]
	public void ExeLinkForm_RefusesAnEmptyFileThenAddsAndEditsTheLink()
	{
		string error = null;
		OnModal(delegate(Form dialog)
		{
			// txtFile is left empty, so OK is refused.
			Fill(dialog, "txtName", "Echo", "txtArguments", "-n  hello");
			error = Get<Label>(dialog, "lblError").Text;
			Fill(dialog, "txtFile", "/bin/echo");
		});
		Click(form, "mnuLinks_NewAppLink");
		Assert.Equal("Please enter the program file.", error);
		ExeShortCut link = (ExeShortCut)Manager.Root.ShortCuts[0];
		// The two spaces typed between the arguments come back as one, here and in the dialog
		// below.
		Assert.Equal("Echo|File|/bin/echo -n hello|", Row(0));
		Assert.Null(link.Login);
		Assert.Null(link.Password);

		List.Items[0].Selected = true;
		OnModal(delegate(Form dialog)
		{
			Assert.Equal("-n hello", Get<TextBox>(dialog, "txtArguments").Text);
			// The password is stored on the link but shown in no column.
			Fill(dialog, "txtArguments", "bye", "txtLogin", "me", "txtPassword", "secret");
		});
		Click(form, "ctxLink_Edit");
		Assert.Same(link, Manager.Root.ShortCuts[0]);
		Assert.Equal("secret", link.Password);
		Assert.Equal("Echo|File|/bin/echo bye|", Row(0));
	}

	[Fact]
	public void FolderLinkForm_RefusesAnEmptyFolderThenAddsAndEditsTheLink()
	{
		string error = null;
		OnModal(delegate(Form dialog)
		{
			Fill(dialog, "txtName", "Temp");
			error = Get<Label>(dialog, "lblError").Text;
			Fill(dialog, "txtFolder", dir, "txtDescription", "work");
		});
		Click(form, "mnuLinks_NewFolderLink");
		Assert.Equal("Please enter the folder.", error);
		Assert.Equal("Temp|Folder|" + dir + "|work", Row(0));

		List.Items[0].Selected = true;
		OnModal(delegate(Form dialog) { Fill(dialog, "txtFolder", "/tmp"); });
		Click(form, "ctxLink_Edit");
		Assert.Equal("Temp|Folder|/tmp|work", Row(0));
	}

	// Types a file name into the Open dialog, then answers the box that follows.
	void OpenChosen(string file, string answer)
	{
		OnModal(delegate(Form dialog)
		{
			// The Open dialog's file name box is its DropDown-style combo.
			dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
			// Armed before Open is pressed, since the question or error box that follows appears
			// while the Click below is still blocked.
			Answer(answer);
			dialog.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
		});
		Click(form, "mnuProject_Open");
	}

	[Fact]
	public void Project_SavesOpensXmlAndBinaryLibrariesAndReportsOtherFiles()
	{
		Click(form, "mnuLinks_NewFolder");
		RenameFolder("New Folder", "Work");
		Select("Work");
		// Drops a program and a folder into Work, so the library has something to save.
		Call(form, "LinkBox_DragDrop", List, new DragEventArgs(new DataObject(System.Windows.Forms.DataFormats.FileDrop, new string[] { "/bin/echo", dir }), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
		string file = Path.Combine(dir, "lib.lnklib");
		// Sets the private filename so Save writes there without asking for a name.
		form.GetType().GetField("filename", Private).SetValue(form, file);
		Click(form, "mnuProject_Save");
		// A successful save clears the " *" mark.
		Assert.Equal("Links Librarian", form.Text);
		string caption = null;
		OnModal(delegate(Form box) { caption = box.Text; box.Close(); });
		// A file in a folder that does not exist makes the save fail with a box captioned Error.
		form.GetType().GetField("filename", Private).SetValue(form, Path.Combine(dir, "missing", "lib.lnklib"));
		Click(form, "mnuProject_Save");
		Assert.Equal("Error", caption);

		// A Form1 given a file name opens that library at start.
		Form1 opened = Start(new Form1(file));
		Get<TreeView>(opened, "FolderBox").SelectedNode = Find(Get<TreeView>(opened, "FolderBox").Nodes[0], "Work");
		ListView list = Get<ListView>(opened, "LinkBox");
		Assert.Equal("echo|File|/bin/echo|", list.Items[0].SubItems[0].Text + "|" + list.Items[0].SubItems[1].Text + "|" + list.Items[0].SubItems[2].Text + "|" + list.Items[0].SubItems[3].Text);
		list.Items[1].Selected = true;
		// Delete removes the selected second link, leaving one in Work.
		Call(opened, "LinkBox_KeyDown", list, new KeyEventArgs(Keys.Delete));
		Assert.Single(Get<TreeManager>(opened, "tree").Root.ChildTrees[0].ShortCuts);
		opened.Dispose();

		// A library in binary form, written with BinaryFormatter; OpenFile must read it as well as
		// XML.
		string binary = Path.Combine(dir, "old.lnklib");
		using (FileStream fs = File.Create(binary))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, new LinkTree("Old"));
		form.GetType().GetField("filename", Private).SetValue(form, binary);
		Answer("No");
		// Called directly, with filename already set, so no Open dialog is shown.
		Call(form, "OpenFile");
		Assert.Equal("Old", Tree.Nodes[0].Text);
		Assert.Same(Manager.Root, Tree.SelectedNode.Tag);

		caption = null;
		OnModal(delegate(Form box) { caption = box.Text; box.Close(); });
		form.GetType().GetField("filename", Private).SetValue(form, Path.Combine(dir, "missing.xml"));
		// A missing file reports Error and keeps the library that is already open.
		Call(form, "OpenFile");
		Assert.Equal("Error", caption);
		Assert.Equal("Old", Tree.Nodes[0].Text);

		// Changes saved on opening another library go to the library open now, not to the chosen one.
		Click(form, "mnuLinks_NewFolder");
		OpenChosen(file, "Yes");
		Assert.Equal("Default", Tree.Nodes[0].Text);
		// A file that fails to open is not the one that the next save writes.
		string notes = Path.Combine(dir, "notes.txt");
		File.WriteAllText(notes, "notes");
		// notes.txt is not a library, and its error box is answered with OK.
		OpenChosen(notes, "OK");
		Click(form, "mnuProject_Save");
		// The save that follows did not write into notes.txt.
		Assert.Equal("notes", File.ReadAllText(notes));
	}

	[Fact]
	public void Project_NewAsksToSaveThenEditsTheNewRootsLabel()
	{
		Click(form, "mnuLinks_NewFolder");
		string question = null;
		// Answers No to the save question, so the new library replaces the changed one without
		// saving it.
		OnModal(delegate(Form box) { question = box.Text; Answer("No"); });
		Click(form, "mnuProject_New");
		Assert.Equal("Save Changes", question);
		Assert.Equal("Link Library", Tree.Nodes[0].Text);
		Assert.Empty(Tree.Nodes[0].Nodes);
		// The new root is left open for label editing.
		Assert.True(Tree.Nodes[0].IsEditing);
		Assert.Same(Manager.Root, Tree.SelectedNode.Tag);
	}

	[Fact]
	public void Closing_CanBeCancelledAndKeepsThePlaceOfTheWindow()
	{
		string config = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Form.config");
		// Removed so that a window place kept by earlier runs cannot decide the bounds checked
		// below.
		File.Delete(config);
		Click(form, "mnuLinks_NewFolder");
		// Cancel on the save question keeps the window open.
		Answer("Cancel");
		form.Close();
		Assert.True(form.Visible);
		form.Location = new Point(30, 40);
		form.Size = new Size(500, 300);
		// No closes without saving, and the window's place is still kept on the way out.
		Answer("No");
		form.Close();
		Assert.False(form.Visible);
		form = Start(new Form1());
		// The new form comes back at the bounds the previous one had when it closed.
		Assert.Equal(new Rectangle(30, 40, 500, 300), form.Bounds);
		File.Delete(config);
	}

	[Fact]
	public void Folders_AreAddedRenamedDeletedAndDraggedOntoEachOther()
	{
		Click(form, "mnuLinks_NewFolder");
		Assert.True(Find(Tree.Nodes[0], "New Folder").IsEditing);
		RenameFolder("New Folder", "Work");
		Select("");
		Click(form, "mnuLinks_NewFolder");
		RenameFolder("New Folder", "Docs");
		Select("Docs");
		Click(form, "mnuLinks_NewFolder");
		// GetPath joins folder names from the root with backslashes.
		Assert.Equal("Default\\Docs\\New Folder", Manager.GetPath(Manager.Root.ChildTrees[1].ChildTrees[0]));

		// Key state 8 copies: Work now holds a copy of Docs with its New Folder.
		DragFolder("Docs", "Work", 8);
		Assert.Equal("New Folder", Find(Tree.Nodes[0], "Work/Docs/New Folder").Text);
		// A plain drop moves the root's Docs into Work, beside the copy.
		DragFolder("Docs", "Work", 0);
		// A folder dropped on its own subfolder stays where it was.
		DragFolder("Work", "Work/Docs", 0);
		// The root keeps only Work, which now holds both Docs folders.
		Assert.Single(Manager.Root.ChildTrees);
		Assert.Equal(2, Manager.Root.ChildTrees[0].ChildTrees.Count);

		Select("Work/Docs");
		// Deleting a folder leaves its parent selected.
		Key("FolderBox_KeyUp", Keys.Delete);
		Assert.Single(Manager.Root.ChildTrees[0].ChildTrees);
		Assert.Equal("Work", Tree.SelectedNode.Text);
	}

	void Drop(params string[] files)
	{
		Call(form, "LinkBox_DragDrop", List, new DragEventArgs(new DataObject(System.Windows.Forms.DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
	}

	[Fact]
	public void DroppedFilesAndAddressesBecomeLinksWithTheirIcons()
	{
		string url = Path.Combine(dir, "Home.url");
		// An Internet shortcut file, whose link takes the file's name without the extension.
		File.WriteAllText(url, "[InternetShortcut]\r\nURL=http://127.0.0.1:8000/docs/\r\n");
		string text = Path.Combine(dir, "notes.txt");
		File.WriteAllText(text, "notes");
		Drop(url, Shortcut(dir, "/bin/echo", "says hello", "-n hello"), dir, text);
		DataObject address = new DataObject();
		// An address dropped as a browser would: the URL as null-terminated ASCII in a stream.
		address.SetData("UniformResourceLocator", new MemoryStream(Encoding.ASCII.GetBytes("http://127.0.0.1:8000/a.htm\0")));
		Call(form, "LinkBox_DragDrop", List, new DragEventArgs(address, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
		Assert.Equal("Home|URL|http://127.0.0.1:8000/docs/|", Row(0));
		// The .lnk supplies the target, arguments and description, and the name comes from the
		// file name echo.lnk.
		Assert.Equal("echo|File|/bin/echo -n hello|says hello", Row(1));
		Assert.Equal(Path.GetFileName(dir) + "|Folder|" + dir + "|", Row(2));
		Assert.Equal("notes.txt|File|" + text + "|", Row(3));
		Assert.Equal("http://127.0.0.1:8000/a.htm", List.Items[4].Text);
		Assert.Equal(5, Manager.Root.ShortCuts.Count);
		// The folder and address links use images 2 and 4, and the text file's icon sits at index
		// 5 or later.
		Assert.Equal(2, List.Items[2].ImageIndex);
		Assert.Equal(4, List.Items[4].ImageIndex);
		Assert.True(List.Items[3].ImageIndex >= 5);

		Select("");
		Point root = Center(Tree.Nodes[0]);
		// Files dropped on a tree node become links in that folder.
		Call(form, "FolderBox_DragDrop", Tree, new DragEventArgs(new DataObject(System.Windows.Forms.DataFormats.FileDrop, new string[] { "/bin/echo" }), 0, root.X, root.Y, DragDropEffects.Link, DragDropEffects.Link));
		Assert.Equal("/bin/echo", Manager.Root.ShortCuts[5].ToString());
		// The name column is skipped; only type, target and description are checked.
		Assert.Equal("File|/bin/echo|", Row(5).Substring(Row(5).IndexOf('|') + 1));
	}

	[Fact]
	public void LinksAreRenamedDeletedSortedAndViewed()
	{
		Drop("/bin/sh", "/bin/echo", dir);
		Manager.Root.ShortCuts[2].Description = "a folder";
		List.Items[0].Selected = true;
		// Runs the list's Enter handler, as focusing the list would, before the Links menu's
		// Rename.
		Call(form, "LinkBox_Enter", List, EventArgs.Empty);
		Click(form, "mnuLinks_Rename");
		// A null label is a cancelled edit, so the name stays as it was.
		Call(form, "LinkBox_AfterLabelEdit", List, new LabelEditEventArgs(0));
		// Delete removes the still-selected first link, leaving two.
		Key("LinkBox_KeyDown", Keys.Delete);
		Assert.Equal(2, Manager.Root.ShortCuts.Count);
		List.Items[0].Selected = true;
		Click(form, "mnuLinks_Rename");
		Call(form, "LinkBox_AfterLabelEdit", List, new LabelEditEventArgs(0, "Zed"));
		Assert.Equal("Zed", Manager.Root.ShortCuts[0].Name);

		// menuItem4 and menuItem5 re-sort the list: after the first, Zed is second; after the
		// second, the folder link is.
		Click(form, "menuItem4");
		Assert.Equal("Zed", List.Items[1].Text);
		Click(form, "menuItem5");
		Assert.Equal("Folder", List.Items[1].SubItems[1].Text);
		// A click on column 3 sorts by description.
		Call(form, "listView1_ColumnClick", List, new ColumnClickEventArgs(3));
		Assert.Equal("a folder", List.Items[1].SubItems[3].Text);
		Click(form, "mnuView_List");
		Assert.Equal(View.List, List.View);
		// Choosing one view unchecks the others.
		Assert.False(Get<MenuItem>(form, "mnuView_Details").Checked);
		Click(form, "mnuView_SmallIcons");
		Assert.Equal(View.SmallIcon, List.View);
	}

	[Fact]
	public void LinksAreCopiedPastedSelectedAndDraggedToFolders()
	{
		Click(form, "mnuLinks_NewFolder");
		RenameFolder("New Folder", "Work");
		Select("");
		Drop("/bin/sh", "/bin/echo");
		// menuItem9 selects every link in the list.
		Click(form, "menuItem9");
		Assert.Equal(2, List.SelectedItems.Count);
		Key("LinkBox_KeyDown", Keys.Control | Keys.C);
		// Copy puts the targets on the clipboard as text, one per line.
		Assert.Equal("/bin\\sh\n/bin\\echo", Clipboard.GetDataObject().GetData(typeof(string)));
		// Pasted text becomes one link per line: the address turns into a URL link and the folder
		// path into a Folder link.
		Clipboard.SetDataObject("http://127.0.0.1:8000/\n" + dir + "\n");
		Select("Work");
		Key("LinkBox_KeyDown", Keys.Control | Keys.V);
		Assert.Equal("http://127.0.0.1:8000/|URL|http://127.0.0.1:8000/|", Row(0));
		Assert.Equal(Path.GetFileName(dir) + "|Folder|" + dir + "|", Row(1));

		Select("");
		Point work = Center(Find(Tree.Nodes[0], "Work"));
		List.Items[1].Selected = false;
		// Key state 8 copies the selected link into Work, so the root keeps its two and Work ends
		// with 3.
		Call(form, "FolderBox_DragDrop", Tree, new DragEventArgs(new DataObject(List.Items[0]), 8, work.X, work.Y, DragDropEffects.All, DragDropEffects.Copy));
		Assert.Equal(2, Manager.Root.ShortCuts.Count);
		Assert.Equal(3, Manager.Root.ChildTrees[0].ShortCuts.Count);
		Click(form, "menuItem9");
		// A plain drop moves every selected link, emptying the root and leaving 5 in Work.
		Call(form, "FolderBox_DragDrop", Tree, new DragEventArgs(new DataObject(List.Items[0]), 0, work.X, work.Y, DragDropEffects.All, DragDropEffects.Move));
		Assert.Empty(Manager.Root.ShortCuts);
		Assert.Equal(5, Manager.Root.ChildTrees[0].ShortCuts.Count);
	}

	[Fact]
	public void LinksOpenTheirProgramsAndShowWhatFails()
	{
		string prog = Path.Combine(dir, "prog");
		// The script writes its working folder and its arguments to out in that working folder,
		// and the assertion expects that to be the program's own folder.
		File.WriteAllText(prog, "#!/bin/sh\npwd > out; echo \"$@\" >> out\n");
		Process.Start("chmod", "+x " + prog).WaitForExit();
		OnModal(delegate(Form dialog) { Fill(dialog, "txtName", "prog", "txtFile", prog, "txtArguments", "a b"); });
		Click(form, "mnuLinks_NewAppLink");
		List.Items[0].Selected = true;
		Key("LinkBox_KeyDown", Keys.Enter);
		// Waits up to 5 s (100 × 50 ms) for out to appear, then 100 ms more so the second line is
		// written.
		for (int i = 0; i < 100 && !File.Exists(Path.Combine(dir, "out")); i++)
			System.Threading.Thread.Sleep(50);
		System.Threading.Thread.Sleep(100);
		Assert.Equal(dir + "\na b\n", File.ReadAllText(Path.Combine(dir, "out")));

		// A link to a file that does not exist; opening it shows a box captioned Error.
		Drop(Path.Combine(dir, "missing"));
		List.Items[0].Selected = false;
		List.Items[1].Selected = true;
		string caption = null;
		OnModal(delegate(Form box) { caption = box.Text; box.Close(); });
		Call(form, "LinkBox_DoubleClick", List, EventArgs.Empty);
		Assert.Equal("Error", caption);
	}

	[Fact]
	public void CaptureAddsShellWindowsAndProgramsToTheSelectedFolder()
	{
		// Saved so the finally block can put the variable back for other tests.
		string windows = Environment.GetEnvironmentVariable("SHELLWINDOWS");
		// Windows' "Computer" window and a blank page have no address.
		Environment.SetEnvironmentVariable("SHELLWINDOWS", "explorer.exe||Computer;C:\\Windows\\explorer.exe|file://" + dir + "|docs;iexplore.exe||Blank;iexplore.exe|http://127.0.0.1:8000/|Home");
		try
		{
			// Only the two listed windows that carry an address become links, one from each
			// capture command.
			Click(form, "mnuCapture_Folders");
			Click(form, "mnuCapture_IEs");
		}
		finally
		{
			Environment.SetEnvironmentVariable("SHELLWINDOWS", windows);
		}
		Assert.Equal("docs|Folder|" + dir + "|", Row(0));
		Assert.Equal("Home|URL|http://127.0.0.1:8000/|", Row(1));
		Assert.Equal(2, List.Items.Count);
		Click(form, "mnuCapture_All");
		// Capturing all programs adds this test process exactly once.
		Assert.Single(List.Items.Cast<ListViewItem>(), item => item.SubItems[2].Text == Process.GetCurrentProcess().MainModule.FileName);
	}

	[Fact]
	public void TrayIconHidesAndShowsTheWindow()
	{
		// A tray click hides a visible window and shows a hidden one.
		Call(form, "notifyIcon1_Click", form, EventArgs.Empty);
		Assert.False(form.Visible);
		Call(form, "notifyIcon1_Click", form, EventArgs.Empty);
		Assert.True(form.Visible);
		Click(form, "mnuCtx_Hide");
		Assert.False(form.Visible);
		Assert.True(Get<MenuItem>(form, "mnuCtx_Hide").Checked);
		Click(form, "mnuCtx_Show");
		Assert.True(form.Visible);
		// Message 0 carrying the minimize command is ignored; only WM_SYSCOMMAND (0x0112) with
		// SC_MINIMIZE (0xF020) hides the window.
		Call(form, "WndProc", new object[] { Message.Create(form.Handle, 0, (IntPtr)0xF020, IntPtr.Zero) });
		Assert.True(form.Visible);
		object[] minimize = { Message.Create(form.Handle, 0x0112, (IntPtr)0xF020, IntPtr.Zero) };
		Call(form, "WndProc", minimize);
		Assert.False(form.Visible);
	}
}
