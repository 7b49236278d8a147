using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DralaLin.LinksLibrary;
using LinksLibrarian2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormTests : IDisposable
{
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	Form1 form;
	string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

	public FormTests()
	{
		Directory.CreateDirectory(dir);
		form = Start(new Form1());
	}

	public void Dispose()
	{
		foreach (Form1 f in new Form1[] { form })
		{
			f.GetType().GetField("dirty", Private).SetValue(f, false);
			f.Close();
		}
	}

	static Form1 Start(Form1 f)
	{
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
		Get<MenuItem>(f, item).PerformClick();
		Application.DoEvents();
	}

	// Acts on the next modal window (a dialog or a message box) once it shows.
	static void OnModal(Action<Form> act)
	{
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f.Modal && f.Visible)
				{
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
			foreach (Control c in f.Controls)
				if (c is Button && c.Text.Replace("&", "") == button)
					((Button)c).PerformClick();
		});
	}

	static void Fill(Form dialog, params string[] fieldsAndValues)
	{
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
			Get<TextBox>(dialog, fieldsAndValues[i]).Text = fieldsAndValues[i + 1];
		Get<Button>(dialog, "btnOK").PerformClick();
	}

	TreeView Tree { get { return Get<TreeView>(form, "FolderBox"); } }
	ListView List { get { return Get<ListView>(form, "LinkBox"); } }
	TreeManager Manager { get { return Get<TreeManager>(form, "tree"); } }

	string Row(int i)
	{
		ListViewItem item = List.Items[i];
		return item.SubItems[0].Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text + "|" + item.SubItems[3].Text;
	}

	[Fact]
	public void Form1_StartsWithItsResourcesMenuImagesAndDefaultRoot()
	{
		Assert.Equal("Links Librarian", form.Text);
		Assert.Equal("Default", Tree.Nodes[0].Text);
		Assert.Same(Manager.Root, Tree.SelectedNode.Tag);
		Assert.Equal(13, Get<ImageList>(form, "menuImages").Images.Count);
		Assert.Equal(5, Get<ImageList>(form, "imageList1").Images.Count);
		Assert.NotNull(form.Icon);
		Assert.True(Get<MenuItem>(form, "mnuProject_Exit").OwnerDraw);
		Assert.True(Get<MenuItem>(form, "ctxLink_Edit").OwnerDraw);
		Assert.False(Get<MenuItem>(form, "mnuProject").OwnerDraw);
	}

	[Fact]
	public void WebLinkForm_RefusesAnEmptyNameOrBadAddressThenAddsAndEditsTheLink()
	{
		string errors = "";
		OnModal(delegate(Form dialog)
		{
			Fill(dialog, "txtName", "", "txtUrl", "http://127.0.0.1:8000/");
			errors += Get<Label>(dialog, "lblError").Text + ";";
			Fill(dialog, "txtName", "Home", "txtUrl", "not an address");
			errors += Get<Label>(dialog, "lblError").Text;
			Assert.True(dialog.Visible);
			Fill(dialog, "txtUrl", "http://127.0.0.1:8000/", "txtDescription", "local");
		});
		Click(form, "mnuLinks_NewWebLink");
		Assert.Equal("Please enter a name.;Please enter a web address, such as http://www.example.com/.", errors);
		Assert.Equal("Home|URL|http://127.0.0.1:8000/|local", Row(0));
		Assert.EndsWith(" *", form.Text);

		WebShortCut link = (WebShortCut)Manager.Root.ShortCuts[0];
		List.Items[0].Selected = true;
		OnModal(delegate(Form dialog)
		{
			Assert.Equal("http://127.0.0.1:8000/", Get<TextBox>(dialog, "txtUrl").Text);
			Fill(dialog, "txtName", "Start", "txtUrl", "https://127.0.0.1/a");
		});
		Click(form, "ctxLink_Edit");
		Assert.Same(link, Manager.Root.ShortCuts[0]);
		Assert.Equal("Start|URL|https://127.0.0.1/a|local", Row(0));
	}

	[Fact]
	public void ExeLinkForm_RefusesAnEmptyFileThenAddsAndEditsTheLink()
	{
		string error = null;
		OnModal(delegate(Form dialog)
		{
			Fill(dialog, "txtName", "Echo", "txtArguments", "-n  hello");
			error = Get<Label>(dialog, "lblError").Text;
			Fill(dialog, "txtFile", "/bin/echo");
		});
		Click(form, "mnuLinks_NewAppLink");
		Assert.Equal("Please enter the program file.", error);
		ExeShortCut link = (ExeShortCut)Manager.Root.ShortCuts[0];
		Assert.Equal("Echo|File|/bin/echo -n hello|", Row(0));
		Assert.Null(link.Login);
		Assert.Null(link.Password);

		List.Items[0].Selected = true;
		OnModal(delegate(Form dialog)
		{
			Assert.Equal("-n hello", Get<TextBox>(dialog, "txtArguments").Text);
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
}
