/*
 * A Windows Forms window for keeping a library of shortcuts in nested folders. The FolderBox tree
 * view mirrors a LinkTree hierarchy owned by a TreeManager, and the LinkBox list view shows the
 * shortcuts of the selected folder. Every change goes through the TreeManager. Its OnTreeChanged
 * event rebuilds the whole folder tree and reselects the folder held in lasttree, while single
 * added shortcuts are appended to the list directly. The dirty flag and a " *" title suffix track
 * unsaved work, and CheckSave gates New, Open and closing. Projects are written as XML and read by
 * trying XML first, then binary.
 */
namespace LinksLibrarian2
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DralaLin.Windows.Controls.Menus;
	using DralaLin.LinksLibrary;
	using DralaLin.Code.INI;
	using DralaLin.Forms.Serialization;

	public class Form1 : System.Windows.Forms.Form
	{
		#region private fields....

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ImageList menuImages;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem mnuProject;
		private System.Windows.Forms.MenuItem mnuProject_Open;
		private System.Windows.Forms.MenuItem mnuProject_New;
		private System.Windows.Forms.MenuItem mnuProject_Save;
		private System.Windows.Forms.MenuItem mnuProject_SaveAs;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnuProject_Exit;
		private System.Windows.Forms.MenuItem mnuLinks_NewFolder;
		private System.Windows.Forms.MenuItem mnuLinks_NewWebLink;
		private System.Windows.Forms.MenuItem mnuLinks_NewAppLink;
		private System.Windows.Forms.MenuItem mnuLinks_NewFolderLink;
		private System.Windows.Forms.MenuItem mnuLinks_Delete;
		private System.Windows.Forms.MenuItem mnuLinks_Rename;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuLinks;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem mnuCtx_Show;
		private System.Windows.Forms.MenuItem mnuCtx_Hide;
		private System.Windows.Forms.MenuItem mnuView_SmallIcons;
		private System.Windows.Forms.MenuItem mnuView_List;
		private System.Windows.Forms.MenuItem mnuView_Details;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.TreeView FolderBox;
		private System.Windows.Forms.ListView LinkBox;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.ContextMenu ctxLink;
		private System.Windows.Forms.MenuItem ctxLink_Delete;
		private System.Windows.Forms.MenuItem ctxLink_Rename;
		private System.Windows.Forms.MenuItem ctxLink_Edit;
		/// <summary>
		/// Paints images onto the main menu; built once in PaintMenu and kept for the form's
		/// lifetime.
		/// </summary>
		private DralaLin.Windows.Controls.Menus.MenuPainter mp;
		/// <summary>
		/// Owns the current project. It is replaced on New and Open, and each replacement must
		/// subscribe tree_OnTreeChanged again or the views stop following the model.
		/// </summary>
		private TreeManager tree;
		/// <summary>
		/// The folder to reselect after a rebuild, and the folder the sort commands act on. When it
		/// is null, LoadTree sets it to the root.
		/// </summary>
		private LinkTree lasttree = null;
		/// <summary>
		/// The node pressed last in FolderBox, or the folder LoadLinks last showed. Drops read it
		/// as the source folder of a drag.
		/// </summary>
		private TreeNode lastnode = null;
		/// <summary>
		/// The project file path. Null or empty makes Save go through SaveAs and makes OpenFile
		/// prompt first.
		/// </summary>
		private string filename;
		private System.Windows.Forms.MenuItem mnuCapture;
		private System.Windows.Forms.MenuItem mnuCapture_Windows;
		private System.Windows.Forms.MenuItem mnuCapture_Folders;
		private System.Windows.Forms.MenuItem mnuCapture_Applications;
		private System.Windows.Forms.MenuItem mnuCapture_All;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem mnuCapture_IEs;
		private System.Windows.Forms.MenuItem mnuLinks_DeleteFolder;
		/// <summary>
		/// Tracks whether the window is hidden to the tray, so a click on the tray icon can toggle
		/// it.
		/// </summary>
		private bool hidden = false;
		/// <summary>
		/// True when FolderBox had focus more recently than LinkBox. It decides whether Rename
		/// edits a folder or a link.
		/// </summary>
		private bool folderlast = true;
		/// <summary>
		/// True while a label edit is in progress. It blocks New Folder and the Enter and Delete
		/// keys in LinkBox so they do not act mid-edit.
		/// </summary>
		private bool changing = false;
		/// <summary>
		/// Cleared around each modal link dialog and set again when the dialog closes.
		/// </summary>
		private bool allowtray = true;
		/// <summary>
		/// Unsaved-changes flag. Mark keeps it in step with the " *" title suffix.
		/// </summary>
		private bool dirty = false;

		#endregion

		#region Constructor and destructor....

		/// <summary>
		/// Starts with an empty project whose root folder is named "Default".
		/// </summary>
		public Form1()
		{
			InitializeComponent();
			PaintMenu();
			filename = null;
			tree = new TreeManager(new LinkTree("Default"));
			tree.OnTreeChanged += new EventHandler(tree_OnTreeChanged);
			// Called by hand once to fill both views. It also marks the project dirty, which is
			// why Mark(true) follows.
			tree_OnTreeChanged(this, EventArgs.Empty);
			Mark(true);
		}

		/// <summary>
		/// Opens the given file. If the name is empty, OpenFile prompts with the open dialog
		/// instead.
		/// </summary>
		public Form1(string file)
		{
			InitializeComponent();
			PaintMenu();
			filename = file;
			OpenFile();
			Mark(true);
		}

		/// <summary>
		/// Sets dirty to the inverse of clean and adds or strips the " *" title suffix. The
		/// EndsWith checks keep it idempotent: marking "Links Librarian *" dirty again leaves one
		/// suffix, and marking it clean gives "Links Librarian".
		/// </summary>
		private void Mark(bool clean)
		{
			dirty = !clean;
			if(clean)
			{
				if(this.Text.EndsWith(" *"))
				{
					this.Text = this.Text.Substring(0, this.Text.Length-2);
				}
			}
			else
			{
				if(!this.Text.EndsWith(" *"))
				{
					this.Text += " *";
				}
			}
		}

		/// <summary>
		/// Returns whether the caller may discard the current project. That holds when nothing
		/// changed, when the user answers No, or when the user answers Yes and Save succeeds.
		/// Cancel or a failed save returns false.
		/// </summary>
		private bool CheckSave()
		{
			if(dirty)
			{
				DialogResult dr = MessageBox.Show(this, "Project has changed, whould you like to save?", "Save Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if(dr == DialogResult.Yes)
				{
					return Save();
				}
				if(dr == DialogResult.Cancel)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Writes tree.Root as XML. On success it clears dirty and returns true. On an exception it
		/// shows the message, stays dirty and returns false.
		/// </summary>
		private bool Save()
		{
			if(filename == null || filename.Equals(string.Empty))
			{
				// SaveAs sets filename and calls back here, so this branch is taken at most once
				// per save.
				return SaveAs();
			}
			try
			{
				LinkTreeXmlSerializer.WriteFile(filename, tree.Root);
				Mark(true);
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}

		/// <summary>
		/// If the dialog is cancelled, filename is left unchanged and false is returned.
		/// </summary>
		private bool SaveAs()
		{
			if(sfd.ShowDialog(this) == DialogResult.OK)
			{
				filename = sfd.FileName;
				return Save();
			}
			return false;
		}

		/// <summary>
		/// Loads filename into a new TreeManager after CheckSave allows it. The XML reader is tried
		/// first. If it throws, the binary reader is tried. Only when both fail is one message
		/// shown, holding every exception message from both attempts.
		/// </summary>
		private bool OpenFile()
		{
			if(!CheckSave())
			{
				return false;
			}
			if(filename == null || filename.Equals(string.Empty))
			{
				// The open handler sets filename from the dialog, then this method runs again with
				// it.
				mnuProject_Open_Click(this, EventArgs.Empty);
				return OpenFile();
			}
			// Collects error text across both attempts, for example "XML
			// read\r\n<message>\r\nBinary read\r\n<message>\r\n".
			string retex = string.Empty;
			try
			{
				LinkTree temp = LinkTreeXmlSerializer.ReadFile(filename);
				// Reset so that LoadTree makes the new root the folder to select.
				lasttree = null;
				tree = new TreeManager(temp);
				tree.OnTreeChanged += new EventHandler(tree_OnTreeChanged);
				tree_OnTreeChanged(this, EventArgs.Empty);
				Mark(true);
				return true;
			}
			catch(Exception e)
			{
				retex += "XML read\r\n";
				// Walks the InnerException chain so wrapped causes also reach the message.
				while(e != null)
				{
					retex += e.Message + "\r\n";
					e = e.InnerException;
				}
			}
			try
			{
				LinkTree temp = (LinkTree)LinkTreeBinarySerializer.ReadFile(filename);
				lasttree = null;
				tree = new TreeManager(temp);
				tree.OnTreeChanged += new EventHandler(tree_OnTreeChanged);
				tree_OnTreeChanged(this, EventArgs.Empty);
				Mark(true);
				return true;
			}
			catch(Exception e)
			{
				retex += "Binary read\r\n";
				while(e != null)
				{
					retex += e.Message + "\r\n";
					e = e.InnerException;
				}
			}
			MessageBox.Show(this, retex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
		#endregion

		#region WndProc/PaintMenu/Dispose...

		/// <summary>
		/// Turns the minimize system command into hiding to the tray. Returning without calling
		/// base.WndProc stops the normal minimize.
		/// </summary>
		protected override void WndProc( ref Message m ) 
		{
			const int WM_SYSCOMMAND = 0x0112;
			const int SC_MINIMIZE = 0xF020;

			if (m.Msg == WM_SYSCOMMAND && m.WParam.ToInt32() == SC_MINIMIZE) 
			{
				mnuCtx_Hide_Click(this, EventArgs.Empty);
				return;
			}

			base.WndProc( ref m );
		}

		/// <summary>
		/// Assigns each menu item an index into menuImages. Several items share an index, such as
		/// the three delete items, which use 8.
		/// </summary>
		private void PaintMenu()
		{
			mp = new MenuPainter(mainMenu1, menuImages);
			mp.SetMenuImage(mnuProject_New, 0);
			mp.SetMenuImage(mnuProject_Open, 1);
			mp.SetMenuImage(mnuProject_Save, 2);
			mp.SetMenuImage(mnuProject_SaveAs, 3);
			
			mp.SetMenuImage(mnuLinks_NewFolder, 4);
			mp.SetMenuImage(mnuLinks_NewWebLink, 5);
			mp.SetMenuImage(mnuLinks_NewAppLink, 6);
			mp.SetMenuImage(mnuLinks_NewFolderLink, 7);
			mp.SetMenuImage(mnuLinks_Delete, 8);
			mp.SetMenuImage(mnuLinks_DeleteFolder, 8);
			mp.SetMenuImage(ctxLink_Delete, 8);
			mp.SetMenuImage(ctxLink_Edit, 9);

			mp.SetMenuImage(mnuCapture_Windows, 12);
			mp.SetMenuImage(mnuCapture_Applications, 10);
			mp.SetMenuImage(mnuCapture_Folders, 4);
			mp.SetMenuImage(mnuCapture_IEs, 5);
			mp.SetMenuImage(mnuCapture_All, 11);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer-built layout. ctxLink_Delete and ctxLink_Rename reuse the main Links menu
		/// handlers. LinkBox starts in Details view, matching the checked View item. Its columns
		/// are ordered Name, Type, Path, Description, which is the order listView1_ColumnClick
		/// relies on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuProject = new System.Windows.Forms.MenuItem();
			this.mnuProject_New = new System.Windows.Forms.MenuItem();
			this.mnuProject_Open = new System.Windows.Forms.MenuItem();
			this.mnuProject_Save = new System.Windows.Forms.MenuItem();
			this.mnuProject_SaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnuProject_Exit = new System.Windows.Forms.MenuItem();
			this.mnuLinks = new System.Windows.Forms.MenuItem();
			this.mnuLinks_NewFolder = new System.Windows.Forms.MenuItem();
			this.mnuLinks_NewWebLink = new System.Windows.Forms.MenuItem();
			this.mnuLinks_NewAppLink = new System.Windows.Forms.MenuItem();
			this.mnuLinks_NewFolderLink = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuLinks_Delete = new System.Windows.Forms.MenuItem();
			this.mnuLinks_DeleteFolder = new System.Windows.Forms.MenuItem();
			this.mnuLinks_Rename = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuView_SmallIcons = new System.Windows.Forms.MenuItem();
			this.mnuView_List = new System.Windows.Forms.MenuItem();
			this.mnuView_Details = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnuCapture = new System.Windows.Forms.MenuItem();
			this.mnuCapture_Folders = new System.Windows.Forms.MenuItem();
			this.mnuCapture_IEs = new System.Windows.Forms.MenuItem();
			this.mnuCapture_Windows = new System.Windows.Forms.MenuItem();
			this.mnuCapture_Applications = new System.Windows.Forms.MenuItem();
			this.mnuCapture_All = new System.Windows.Forms.MenuItem();
			this.menuImages = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.LinkBox = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.ctxLink = new System.Windows.Forms.ContextMenu();
			this.ctxLink_Delete = new System.Windows.Forms.MenuItem();
			this.ctxLink_Rename = new System.Windows.Forms.MenuItem();
			this.ctxLink_Edit = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.FolderBox = new System.Windows.Forms.TreeView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mnuCtx_Show = new System.Windows.Forms.MenuItem();
			this.mnuCtx_Hide = new System.Windows.Forms.MenuItem();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuProject,
																					  this.mnuLinks,
																					  this.menuItem1,
																					  this.mnuCapture});
			// 
			// mnuProject
			// 
			this.mnuProject.Index = 0;
			this.mnuProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuProject_New,
																					   this.mnuProject_Open,
																					   this.mnuProject_Save,
																					   this.mnuProject_SaveAs,
																					   this.menuItem6,
																					   this.mnuProject_Exit});
			this.mnuProject.Text = "Project";
			// 
			// mnuProject_New
			// 
			this.mnuProject_New.Index = 0;
			this.mnuProject_New.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.mnuProject_New.Text = "&New";
			this.mnuProject_New.Click += new System.EventHandler(this.mnuProject_New_Click);
			// 
			// mnuProject_Open
			// 
			this.mnuProject_Open.Index = 1;
			this.mnuProject_Open.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.mnuProject_Open.Text = "&Open...";
			this.mnuProject_Open.Click += new System.EventHandler(this.mnuProject_Open_Click);
			// 
			// mnuProject_Save
			// 
			this.mnuProject_Save.Index = 2;
			this.mnuProject_Save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.mnuProject_Save.Text = "&Save";
			this.mnuProject_Save.Click += new System.EventHandler(this.mnuProject_Save_Click);
			// 
			// mnuProject_SaveAs
			// 
			this.mnuProject_SaveAs.Index = 3;
			this.mnuProject_SaveAs.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
			this.mnuProject_SaveAs.Text = "Save As...";
			this.mnuProject_SaveAs.Click += new System.EventHandler(this.mnuProject_SaveAs_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.Text = "-";
			// 
			// mnuProject_Exit
			// 
			this.mnuProject_Exit.Index = 5;
			this.mnuProject_Exit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.mnuProject_Exit.Text = "Exit";
			this.mnuProject_Exit.Click += new System.EventHandler(this.mnuProject_Exit_Click);
			// 
			// mnuLinks
			// 
			this.mnuLinks.Index = 1;
			this.mnuLinks.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuLinks_NewFolder,
																					  this.mnuLinks_NewWebLink,
																					  this.mnuLinks_NewAppLink,
																					  this.mnuLinks_NewFolderLink,
																					  this.menuItem2,
																					  this.mnuLinks_Delete,
																					  this.mnuLinks_DeleteFolder,
																					  this.mnuLinks_Rename});
			this.mnuLinks.Text = "Links";
			// 
			// mnuLinks_NewFolder
			// 
			this.mnuLinks_NewFolder.Index = 0;
			this.mnuLinks_NewFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftF;
			this.mnuLinks_NewFolder.Text = "New Folder";
			this.mnuLinks_NewFolder.Click += new System.EventHandler(this.mnuLinks_NewFolder_Click);
			// 
			// mnuLinks_NewWebLink
			// 
			this.mnuLinks_NewWebLink.Index = 1;
			this.mnuLinks_NewWebLink.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
			this.mnuLinks_NewWebLink.Text = "New Web Link";
			this.mnuLinks_NewWebLink.Click += new System.EventHandler(this.mnuLinks_NewWebLink_Click);
			// 
			// mnuLinks_NewAppLink
			// 
			this.mnuLinks_NewAppLink.Index = 2;
			this.mnuLinks_NewAppLink.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.mnuLinks_NewAppLink.Text = "New Exe Link";
			this.mnuLinks_NewAppLink.Click += new System.EventHandler(this.mnuLinks_NewAppLink_Click);
			// 
			// mnuLinks_NewFolderLink
			// 
			this.mnuLinks_NewFolderLink.Index = 3;
			this.mnuLinks_NewFolderLink.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.mnuLinks_NewFolderLink.Text = "New Folder Link";
			this.mnuLinks_NewFolderLink.Click += new System.EventHandler(this.mnuLinks_NewFolderLink_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// mnuLinks_Delete
			// 
			this.mnuLinks_Delete.Index = 5;
			this.mnuLinks_Delete.Text = "Delete Link";
			this.mnuLinks_Delete.Click += new System.EventHandler(this.mnuLinks_Delete_Click);
			// 
			// mnuLinks_DeleteFolder
			// 
			this.mnuLinks_DeleteFolder.Index = 6;
			this.mnuLinks_DeleteFolder.Text = "Delete Folder";
			this.mnuLinks_DeleteFolder.Click += new System.EventHandler(this.mnuLinks_DeleteFolder_Click);
			// 
			// mnuLinks_Rename
			// 
			this.mnuLinks_Rename.Index = 7;
			this.mnuLinks_Rename.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.mnuLinks_Rename.Text = "Rename";
			this.mnuLinks_Rename.Click += new System.EventHandler(this.mnuLinks_Rename_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuView_SmallIcons,
																					  this.mnuView_List,
																					  this.mnuView_Details,
																					  this.menuItem3});
			this.menuItem1.Text = "View";
			// 
			// mnuView_SmallIcons
			// 
			this.mnuView_SmallIcons.Index = 0;
			this.mnuView_SmallIcons.Text = "Small Icons";
			this.mnuView_SmallIcons.Click += new System.EventHandler(this.mnuView_SmallIcons_Click);
			// 
			// mnuView_List
			// 
			this.mnuView_List.Index = 1;
			this.mnuView_List.Text = "List";
			this.mnuView_List.Click += new System.EventHandler(this.mnuView_List_Click);
			// 
			// mnuView_Details
			// 
			this.mnuView_Details.Checked = true;
			this.mnuView_Details.Index = 2;
			this.mnuView_Details.Text = "Details";
			this.mnuView_Details.Click += new System.EventHandler(this.mnuView_Details_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem4,
																					  this.menuItem5,
																					  this.menuItem7,
																					  this.menuItem8});
			this.menuItem3.Text = "Arrange Icons";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "by Name";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "by Type";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.Text = "by Path";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "by Description";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// mnuCapture
			// 
			this.mnuCapture.Index = 3;
			this.mnuCapture.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuCapture_Folders,
																					   this.mnuCapture_IEs,
																					   this.mnuCapture_Windows,
																					   this.mnuCapture_Applications,
																					   this.mnuCapture_All});
			this.mnuCapture.Text = "Capture";
			// 
			// mnuCapture_Folders
			// 
			this.mnuCapture_Folders.Index = 0;
			this.mnuCapture_Folders.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.mnuCapture_Folders.Text = "Folders";
			this.mnuCapture_Folders.Click += new System.EventHandler(this.mnuCapture_Folders_Click);
			// 
			// mnuCapture_IEs
			// 
			this.mnuCapture_IEs.Index = 1;
			this.mnuCapture_IEs.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.mnuCapture_IEs.Text = "IE Instances";
			this.mnuCapture_IEs.Click += new System.EventHandler(this.mnuCapture_IEs_Click);
			// 
			// mnuCapture_Windows
			// 
			this.mnuCapture_Windows.Index = 2;
			this.mnuCapture_Windows.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.mnuCapture_Windows.Text = "All Windows";
			this.mnuCapture_Windows.Click += new System.EventHandler(this.mnuCapture_Windows_Click);
			// 
			// mnuCapture_Applications
			// 
			this.mnuCapture_Applications.Index = 3;
			this.mnuCapture_Applications.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.mnuCapture_Applications.Text = "Windowless";
			this.mnuCapture_Applications.Click += new System.EventHandler(this.mnuCapture_Applications_Click);
			// 
			// mnuCapture_All
			// 
			this.mnuCapture_All.Index = 4;
			this.mnuCapture_All.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.mnuCapture_All.Text = "All";
			this.mnuCapture_All.Click += new System.EventHandler(this.mnuCapture_All_Click);
			// 
			// menuImages
			// 
			this.menuImages.ImageSize = new System.Drawing.Size(16, 16);
			this.menuImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("menuImages.ImageStream")));
			this.menuImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.LinkBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(140, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(268, 257);
			this.panel1.TabIndex = 0;
			// 
			// LinkBox
			// 
			this.LinkBox.AllowColumnReorder = true;
			this.LinkBox.AllowDrop = true;
			this.LinkBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.LinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LinkBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.columnHeader1,
																					  this.columnHeader4,
																					  this.columnHeader2,
																					  this.columnHeader3});
			this.LinkBox.ContextMenu = this.ctxLink;
			this.LinkBox.FullRowSelect = true;
			this.LinkBox.HideSelection = false;
			this.LinkBox.LabelEdit = true;
			this.LinkBox.Location = new System.Drawing.Point(4, 0);
			this.LinkBox.Name = "LinkBox";
			this.LinkBox.Size = new System.Drawing.Size(264, 257);
			this.LinkBox.SmallImageList = this.imageList1;
			this.LinkBox.TabIndex = 0;
			this.LinkBox.View = System.Windows.Forms.View.Details;
			this.LinkBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LinkBox_KeyDown);
			this.LinkBox.DoubleClick += new System.EventHandler(this.LinkBox_DoubleClick);
			this.LinkBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.LinkBox_KeyUp);
			this.LinkBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.LinkBox_DragDrop);
			this.LinkBox.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.LinkBox_AfterLabelEdit);
			this.LinkBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.LinkBox_DragEnter);
			this.LinkBox.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
			this.LinkBox.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.LinkBox_ItemDrag);
			this.LinkBox.Enter += new System.EventHandler(this.LinkBox_Enter);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 90;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Type";
			this.columnHeader4.Width = 49;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Path";
			this.columnHeader2.Width = 99;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Description";
			this.columnHeader3.Width = 70;
			// 
			// ctxLink
			// 
			this.ctxLink.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.ctxLink_Delete,
																					this.ctxLink_Rename,
																					this.ctxLink_Edit,
																					this.menuItem9});
			this.ctxLink.Popup += new System.EventHandler(this.ctxLink_Popup);
			// 
			// ctxLink_Delete
			// 
			this.ctxLink_Delete.Index = 0;
			this.ctxLink_Delete.Text = "Delete";
			this.ctxLink_Delete.Click += new System.EventHandler(this.mnuLinks_Delete_Click);
			// 
			// ctxLink_Rename
			// 
			this.ctxLink_Rename.Index = 1;
			this.ctxLink_Rename.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.ctxLink_Rename.Text = "Rename";
			this.ctxLink_Rename.Click += new System.EventHandler(this.mnuLinks_Rename_Click);
			// 
			// ctxLink_Edit
			// 
			this.ctxLink_Edit.Index = 2;
			this.ctxLink_Edit.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			this.ctxLink_Edit.Text = "Edit";
			this.ctxLink_Edit.Click += new System.EventHandler(this.ctxLink_Edit_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menuItem9.Text = "Select All";
			this.menuItem9.Visible = false;
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FolderBox
			// 
			this.FolderBox.AllowDrop = true;
			this.FolderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FolderBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.FolderBox.HideSelection = false;
			this.FolderBox.ImageList = this.imageList1;
			this.FolderBox.LabelEdit = true;
			this.FolderBox.Location = new System.Drawing.Point(0, 0);
			this.FolderBox.Name = "FolderBox";
			this.FolderBox.ShowRootLines = false;
			this.FolderBox.Size = new System.Drawing.Size(140, 257);
			this.FolderBox.Sorted = true;
			this.FolderBox.TabIndex = 1;
			this.FolderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FolderBox_MouseDown);
			this.FolderBox.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.FolderBox_AfterExpand);
			this.FolderBox.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.FolderBox_AfterCollapse);
			this.FolderBox.DragOver += new System.Windows.Forms.DragEventHandler(this.FolderBox_DragOver);
			this.FolderBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FolderBox_KeyUp);
			this.FolderBox.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FolderBox_AfterSelect);
			this.FolderBox.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.FolderBox_AfterLabelEdit);
			this.FolderBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.FolderBox_DragEnter);
			this.FolderBox.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FolderBox_ItemDrag);
			this.FolderBox.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.FolderBox_BeforeLabelEdit);
			this.FolderBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.FolderBox_DragDrop);
			this.FolderBox.Enter += new System.EventHandler(this.FolderBox_Enter);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(140, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 257);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenu = this.contextMenu1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "Links Librarian";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuCtx_Show,
																						 this.mnuCtx_Hide});
			// 
			// mnuCtx_Show
			// 
			this.mnuCtx_Show.Checked = true;
			this.mnuCtx_Show.Index = 0;
			this.mnuCtx_Show.Text = "Show";
			this.mnuCtx_Show.Click += new System.EventHandler(this.mnuCtx_Show_Click);
			// 
			// mnuCtx_Hide
			// 
			this.mnuCtx_Hide.Index = 1;
			this.mnuCtx_Hide.Text = "Hide";
			this.mnuCtx_Hide.Click += new System.EventHandler(this.mnuCtx_Hide_Click);
			// 
			// ofd
			// 
			this.ofd.Filter = "LnkLib files|*.lnklib|XML files|*.xml|All files|*.*";
			// 
			// sfd
			// 
			this.sfd.Filter = "LnkLib files|*.lnklib|XML files|*.xml|All files|*.*";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 257);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.FolderBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "Links Librarian";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms clipboard and drag-and-drop calls need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// With no arguments an empty project opens. Otherwise the first argument is the
			// project file, and any further arguments are ignored.
			if(args.Length == 0)
			{
				Application.Run(new Form1());
			}
			else
			{
				Application.Run(new Form1(args[0]));
			}
		}
		
		#region Menu event handlers...

		/// <summary>
		/// A click on the tray icon toggles between hidden and shown.
		/// </summary>
		private void notifyIcon1_Click(object sender, System.EventArgs e)
		{
			if(!hidden)
			{
				mnuCtx_Hide_Click(sender, e);
			}
			else
			{
				mnuCtx_Show_Click(sender, e);
			}
		}

		private void mnuCtx_Show_Click(object sender, System.EventArgs e)
		{
			// Setting TopMost true and then false brings the window to the front without leaving
			// it always on top.
			this.Visible = true;
			this.TopMost = true;
			this.TopMost = false;
			this.Focus();
			hidden = false;
			mnuCtx_Show.Checked = true;
			mnuCtx_Hide.Checked = false;
		}

		private void mnuCtx_Hide_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
			hidden = true;
			mnuCtx_Show.Checked = false;
			mnuCtx_Hide.Checked = true;
		}

		/// <summary>
		/// Replaces the project only after CheckSave. Mark(true) is not called afterwards, so the
		/// new project stays dirty from the rebuild.
		/// </summary>
		private void mnuProject_New_Click(object sender, System.EventArgs e)
		{
			if(!CheckSave())
			{
				return;
			}
			filename = null;
			lasttree = null;
			tree = new TreeManager();
			tree.OnTreeChanged += new EventHandler(tree_OnTreeChanged);
			tree_OnTreeChanged(this, EventArgs.Empty);
			// After a rebuild, Nodes[0] is the root added by LoadTree. Editing starts at once so
			// the user can name the new project's root.
			FolderBox.Nodes[0].BeginEdit();
		}

		/// <summary>
		/// Shows the file dialog first and then asks about unsaved changes. Mark(true) clears dirty
		/// so the CheckSave inside OpenFile does not ask a second time. If the load fails, the
		/// previous filename is restored.
		/// </summary>
		private void mnuProject_Open_Click(object sender, System.EventArgs e)
		{
			if(ofd.ShowDialog(this) == DialogResult.OK && CheckSave())
			{
				Mark(true);
				string last = filename;
				filename = ofd.FileName;
				if(!OpenFile())
				{
					filename = last;
				}
			}
		}

		private void mnuProject_Save_Click(object sender, System.EventArgs e)
		{
			Save();
		}

		private void mnuProject_SaveAs_Click(object sender, System.EventArgs e)
		{
			SaveAs();
		}

		private void mnuProject_Exit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Adds a child named "New Folder" under the selected folder. lasttree is set to that
		/// parent so the rebuild handler finds the new child and starts its label edit.
		/// </summary>
		private void mnuLinks_NewFolder_Click(object sender, System.EventArgs e)
		{
			if(changing)
			{
				return;
			}
			TreeNode tvi = FolderBox.SelectedNode;
			if(tvi==null)
			{
				return;
			}
			LinkTree curtree = tvi.Tag as LinkTree;
			if(curtree==null)
			{
				return;
			}
			lasttree = curtree;
			tree.AddTree("New Folder", curtree);
			Mark(false);
		}

		private void mnuLinks_NewWebLink_Click(object sender, System.EventArgs e)
		{
			// Each new-link dialog returns its shortcut, which AddShortcut places in the folder
			// selected in FolderBox.
			WebLinkForm f = new WebLinkForm();
			allowtray = false;
			DialogResult dr = f.ShowDialog(this);
			allowtray = true;
			if(dr == DialogResult.OK)
			{
				AddShortcut(f.WebShortCut);
			}
		}

		private void mnuLinks_NewAppLink_Click(object sender, System.EventArgs e)
		{
			ExeLinkForm ef = new ExeLinkForm();
			allowtray = false;
			DialogResult dr = ef.ShowDialog(this);
			allowtray = true;
			if(dr == DialogResult.OK)
			{
				AddShortcut(ef.ExeShortCut);
			}
		}

		private void mnuLinks_NewFolderLink_Click(object sender, System.EventArgs e)
		{
			FolderLinkForm fl = new FolderLinkForm();
			allowtray = false;
			DialogResult dr = fl.ShowDialog(this);
			allowtray = true;
			if(dr == DialogResult.OK)
			{
				AddShortcut(fl.ExeShortCut);
			}
		}

		private void mnuLinks_Delete_Click(object sender, System.EventArgs e)
		{
			DeleteLink(sender, EventArgs.Empty);
		}
		
		private void mnuLinks_DeleteFolder_Click(object sender, System.EventArgs e)
		{
			DeleteFolder(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Starts a label edit on the selected folder or on the single selected link, depending on
		/// which pane last had focus. changing is set only when an edit starts. The AfterLabelEdit
		/// handlers clear it.
		/// </summary>
		private void mnuLinks_Rename_Click(object sender, System.EventArgs e)
		{
			if(folderlast)
			{
				TreeNode tvi = FolderBox.SelectedNode;
				if(tvi==null)
				{
					return;
				}
				tvi.BeginEdit();
			}
			else
			{
				if(LinkBox.SelectedItems == null || LinkBox.SelectedItems.Count != 1)
				{
					return;
				}
				LinkBox.SelectedItems[0].BeginEdit();
			}
			changing = true;
		}

		/// <summary>
		/// The three View items act as one radio group: each sets the view and checks only itself.
		/// </summary>
		private void mnuView_SmallIcons_Click(object sender, System.EventArgs e)
		{
			LinkBox.View = System.Windows.Forms.View.SmallIcon;
			mnuView_SmallIcons.Checked = true;
			mnuView_List.Checked = false;
			mnuView_Details.Checked = false;
		}

		private void mnuView_List_Click(object sender, System.EventArgs e)
		{
			LinkBox.View = System.Windows.Forms.View.List;
			mnuView_SmallIcons.Checked = false;
			mnuView_List.Checked = true;
			mnuView_Details.Checked = false;
		}

		private void mnuView_Details_Click(object sender, System.EventArgs e)
		{
			LinkBox.View = System.Windows.Forms.View.Details;
			mnuView_SmallIcons.Checked = false;
			mnuView_List.Checked = false;
			mnuView_Details.Checked = true;
		}
		#endregion

		/// <summary>
		/// Rebuilds FolderBox from the root and empties LinkBox. Selecting a node raises
		/// AfterSelect, which refills LinkBox. If the lasttree folder has a child labelled "New
		/// Folder", the first such child is shown, selected and put into label edit. Otherwise the
		/// lasttree folder itself is selected and expanded.
		/// </summary>
		private void tree_OnTreeChanged(object sender, EventArgs e)
		{
			FolderBox.Nodes.Clear();
			LinkBox.Items.Clear();
			LoadTree(tree.Root, null);
			// LoadTree always adds the root as the first top-level node, so index 0 exists here.
			FolderBox.Nodes[0].Expand();
			Mark(false);
			if(lasttree != null)
			{
				TreeNode tn = GetNode(lasttree);
				if(tn == null)
				{
					return;
				}
				foreach(TreeNode sub in tn.Nodes)
				{
					if(sub.Text.Equals("New Folder"))
					{
						sub.EnsureVisible();
						FolderBox.SelectedNode = sub;
						sub.BeginEdit();
						return;
					}
				}
				if(tn != null)
				{
					FolderBox.SelectedNode = tn;
					tn.Expand();
				}
			}
		}

		/// <summary>
		/// Returns null when the tree view has no nodes. Otherwise it searches from the root.
		/// </summary>
		private TreeNode GetNode(LinkTree tree)
		{
			if(FolderBox.Nodes == null || FolderBox.Nodes.Count < 1)
			{
				return null;
			}
			return GetNode(FolderBox.Nodes[0], tree);
		}

		/// <summary>
		/// Searches depth-first, preorder, and returns the first node whose Tag is the lasttree
		/// field; the parameter is only passed down. A node whose Tag is not a LinkTree ends the
		/// search below it.
		/// </summary>
		private TreeNode GetNode(TreeNode node, LinkTree tree)
		{
			LinkTree temp = node.Tag as LinkTree;
			if(temp == null)
			{
				return null;
			}
			if(temp == lasttree)
			{
				return node;
			}
			foreach(TreeNode tn in node.Nodes)
			{
				TreeNode rtn = GetNode(tn, tree);
				if(rtn != null)
				{
					return rtn;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds one node per LinkTree, recursing into ChildTrees. Every node starts with image 0.
		/// FolderBox.Sorted shows siblings alphabetically whatever the ChildTrees order is.
		/// </summary>
		private void LoadTree(LinkTree tree, TreeNode tvi)
		{
			TreeNode tn = new TreeNode(tree.Name, 0, 0);
			tn.Tag = tree;
			if(tvi == null)
			{
				FolderBox.Nodes.Add(tn);
				if(lasttree == null)
				{
					lasttree = tree;
				}
			}
			else
			{
				tvi.Nodes.Add(tn);
			}
			foreach(LinkTree sub in tree.ChildTrees)
			{
				LoadTree(sub, tn);
			}
		}

		/// <summary>
		/// Maps the clicked column to a comparison: 0 Name, 1 Type, 2 Path, 3 Description. Any
		/// other index keeps Name. It sorts the lasttree folder's shortcuts in place and redisplays
		/// them.
		/// </summary>
		private void listView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			TypeOfComparison type = TypeOfComparison.Name;
			switch(e.Column)
			{
				case 0:
					type = TypeOfComparison.Name;
					break;
				case 1:
					type = TypeOfComparison.Type;
					break;
				case 2:
					type = TypeOfComparison.Path;
					break;
				case 3:
					type = TypeOfComparison.Description;
					break;
			}
			lasttree.ShortCuts.Sort(type);
			LoadLinks();
		}

		/// <summary>
		/// Refills LinkBox from the selected folder and records that node in lastnode. Web links
		/// show their URL. Other shortcuts are treated as ExeShortCut and show as Folder or File.
		/// Each item's Tag holds its ShortCut, which the edit, delete, copy and drag code read
		/// back.
		/// </summary>
		private void LoadLinks()
		{
			TreeNode tnode = FolderBox.SelectedNode;
			if(tnode==null)
			{
				return;
			}
			LinkTree tree = tnode.Tag as LinkTree;
			LinkBox.Items.Clear();
			lastnode = tnode;
			if(tree==null || tree.ShortCuts == null)
			{
				return;
			}
			// Drops the per-file icons added by earlier loads so imageList1 does not grow with
			// each reload.
			this.ClearExtraImages();
			foreach(ShortCut sc in tree.ShortCuts)
			{
				string link = string.Empty;
				string type = string.Empty;
				if(sc is WebShortCut)
				{
					link = ((WebShortCut)sc).Url.ToString();
					type = "URL";
				}
				else
				{
					ExeShortCut ec = sc as ExeShortCut;
					// When the shortcut carries credentials, a network logon to its path is tried
					// before the icon lookup touches it. Any failure is ignored.
					if(ec.Login != null && ec.Password != null)
					{
						try
						{
							NetUse.Logon(ec.Path, ec.Login, ec.Password);
						}
						catch
						{
						}
					}
					if(ec.IsDirectory)
					{
						link = ec.Path;
						type = "Folder";
					}
					else
					{
						// For a file shortcut, the icon lookup uses the folder and file name
						// joined, for example "dir" and "a.exe" become "dir\a.exe".
						link = System.IO.Path.Combine(ec.Path, ec.File);
						type = "File";
					}
				}
				int index = AddIcon(link);
				ListViewItem lvi = new ListViewItem(sc.Name, index);
				lvi.SubItems.Add(type);
				lvi.SubItems.Add(sc.ToString());
				lvi.SubItems.Add(sc.Description == null || sc.Description.Equals(string.Empty) ? string.Empty : sc.Description);
				lvi.Tag = sc;
				LinkBox.Items.Add(lvi);
			}
		}

		/// <summary>
		/// Keeps only the first five images, the fixed indices 0 to 4 used by the folder nodes and
		/// AddIcon. Every image after them is removed.
		/// </summary>
		private void ClearExtraImages()
		{
			Image[] images = new Image[5];
			for(int i=0; i<imageList1.Images.Count; i++)
			{
				if(i < 5)
				{
					images[i] = imageList1.Images[i];
				}
			}
			imageList1.Images.Clear();
			foreach(Image img in images)
			{
				imageList1.Images.Add(img);
			}
		}

		/// <summary>
		/// Chooses an imageList1 index for a path. A path containing "://" gets 4, and an existing
		/// directory gets 2. Otherwise the shell icon is appended and its new index returned: with
		/// only the five base images present, that is 5. If extraction throws, 3 is returned.
		/// </summary>
		private int AddIcon(string path)
		{
			if(path.IndexOf("://") > -1)
			{
				return 4;
			}
			if(System.IO.Directory.Exists(path))
			{
				return 2;
			}
			try
			{
				Icon extracted = ShellIcon.GetIcon(path, true);
				imageList1.Images.Add(extracted);
				return imageList1.Images.Count-1;
			}
			catch
			{
			}
			return 3;
		}

		/// <summary>
		/// Launches every selected shortcut in turn. An item without a ShortCut tag ends the loop.
		/// A launch error shows a message and the loop carries on with the next item.
		/// </summary>
		private void LinkBox_DoubleClick(object sender, System.EventArgs e)
		{
			if(LinkBox.SelectedItems == null || LinkBox.SelectedItems.Count < 1)
			{
				return;
			}
			foreach(ListViewItem lvi in LinkBox.SelectedItems)
			{
				ShortCut sc = lvi.Tag as ShortCut;
				if(sc == null)
				{
					return;
				}
				try
				{
					LinkUtility.Execute(sc);
				}
				catch(Exception ex)
				{
					MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		#region Drag drop events...

		/// <summary>
		/// Handles three kinds of data dropped on the list. Dropped files become shortcuts in the
		/// selected folder. Browser URL data becomes a web link. A ListViewItem dragged within the
		/// list is copied into the selected folder again. If no folder is selected, the handler
		/// returns and skips the remaining dropped files.
		/// </summary>
		private void LinkBox_DragDrop(object sender, DragEventArgs e)
		{
			// If the item is a file:
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop,true);
				foreach(string file in filenames)
				{
					// EndsWith is case-sensitive, so "A.URL" takes the generic file branch
					// instead.
					if(file.EndsWith(".url"))
					{
						// A .url file is read as INI text. The value of its "url" key in the
						// "internetshortcut" section is taken, both names matched
						// case-insensitively. The shortcut is named after the file without its
						// extension.
						IniFile ini = IniFile.ReadFile(file);
						string name = System.IO.Path.GetFileNameWithoutExtension(file);
						// Stays empty when the file has no such section or key.
						string url = "";
						foreach(IniCategory cat in ini.Categories)
						{
							if(cat.Name.ToLower().Equals("internetshortcut"))
							{
								foreach(IniField field in cat.Fields)
								{
									if(field.Name.ToLower().Equals("url"))
									{
										url = field.Value;
										break;
									}
								}
								break;
							}
						}
						WebShortCut lf = new WebShortCut(name, url);
						TreeNode tnode = FolderBox.SelectedNode;
						if(tnode==null)
						{
							return;
						}
						LinkTree tree = tnode.Tag as LinkTree;
						if(tree==null)
						{
							return;
						}
						this.tree.AddShortCut(lf, tree);
						Mark(false);
						// Get item icon
						int index = AddIcon(file);
						// Create list view item
						ListViewItem lvi = new ListViewItem(lf.Name, index);
						lvi.SubItems.Add("URL");
						lvi.SubItems.Add(lf.ToString());
						lvi.SubItems.Add(lf.Description == null || lf.Description.Equals(string.Empty) ? string.Empty : lf.Description);
						lvi.Tag = lf;
						LinkBox.Items.Add(lvi);
					}
					else if(file.EndsWith(".lnk"))
					{
						string name = System.IO.Path.GetFileNameWithoutExtension(file);
						string path = "";
						string arguments = "";
						string description = null;

						// The using block disposes the shell link object as soon as its target,
						// arguments and description are read.
						using ( ShellShortcut shortcut = new ShellShortcut( file ) )
						{
							path = shortcut.Path;
							arguments = shortcut.Arguments;
							description = shortcut.Description;
						}						

						// Arguments are split on single spaces, so quoted arguments are split as
						// well. "-a  b" gives "-a", "" and "b", and empty arguments give one empty
						// entry.
						System.Collections.Specialized.StringCollection args = new System.Collections.Specialized.StringCollection();
						foreach( string s in arguments.Split(' ') )
							args.Add(s);
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(name, path, args);
						elf.Description = description;
						TreeNode tnode = FolderBox.SelectedNode;
						if(tnode==null)
						{
							return;
						}
						LinkTree tree = tnode.Tag as LinkTree;
						if(tree==null)
						{
							return;
						}
						this.tree.AddShortCut(elf, tree);
						Mark(false);
						// Get item icon
						int index = AddIcon(path);
						// Create list view item
						ListViewItem lvi = new ListViewItem(elf.Name, index);
						lvi.SubItems.Add(elf.IsDirectory ? "Folder" : "File");
						lvi.SubItems.Add(elf.ToString());
						lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? "" : elf.Description);
						lvi.Tag = elf;
						LinkBox.Items.Add(lvi);
					}
					else
					{
						// Any other dropped file or directory becomes a shortcut named after its
						// last path component.
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(System.IO.Path.GetFileName(file), file);
						TreeNode tnode = FolderBox.SelectedNode;
						if(tnode==null)
						{
							return;
						}
						LinkTree tree = tnode.Tag as LinkTree;
						if(tree==null)
						{
							return;
						}
						this.tree.AddShortCut(elf, tree);
						Mark(false);
						// Get item icon
						int index = AddIcon(elf.IsDirectory ? elf.Path : System.IO.Path.Combine(elf.Path, elf.File));
						// Create list view item
						ListViewItem lvi = new ListViewItem(elf.Name, index);
						lvi.SubItems.Add(elf.IsDirectory ? "Folder" : "File");
						lvi.SubItems.Add(elf.ToString());
						lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? string.Empty : elf.Description);
						lvi.Tag = elf;
						LinkBox.Items.Add(lvi);
					}
				}
			}
			else if(e.Data.GetDataPresent(DataFormats.UniformResourceLocator))
			{
				// The URL data is read one byte per character up to the first NUL byte or the end
				// of the stream.
				System.IO.MemoryStream ms = (System.IO.MemoryStream)e.Data.GetData(DataFormats.UniformResourceLocator, true);
				string url = string.Empty;
				while(ms.Position < ms.Length)
				{
					char cur = System.Convert.ToChar((byte)ms.ReadByte());
					if(cur == '\0')
					{
						break;
					}
					url += cur;
				}
				// The URL text serves as both name and address.
				WebShortCut lf = new WebShortCut(url, url);
				TreeNode tnode = FolderBox.SelectedNode;
				if(tnode==null)
				{
					return;
				}
				LinkTree tree = tnode.Tag as LinkTree;
				if(tree==null)
				{
					return;
				}
				this.tree.AddShortCut(lf, tree);
				Mark(false);
				// Get item icon
				int index = 4;
				// Create list view item
				ListViewItem lvi = new ListViewItem(lf.Name, index);
				lvi.SubItems.Add("URL");
				// This item gets only two subitems. The Path column shows the description if there
				// is one, otherwise the URL, and the Description column stays empty.
				lvi.SubItems.Add(lf.Description == null || lf.Description.Equals(string.Empty) ? lf.ToString() : lf.Description);
				lvi.Tag = lf;
				LinkBox.Items.Add(lvi);
			}
			else if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false))
			{
				TreeNode tnode = FolderBox.SelectedNode;
				if(tnode==null)
				{
					return;
				}
				LinkTree tree = tnode.Tag as LinkTree;
				
				// With several items selected, the current selection is copied rather than the
				// single item carried by the drag data.
				if(this.LinkBox.SelectedItems != null && this.LinkBox.SelectedItems.Count > 1)
				{
					ShortCuts shortcuts = new ShortCuts();
					foreach(ListViewItem selected in this.LinkBox.SelectedItems)
					{
						ShortCut eld = selected.Tag as ShortCut;
						if(eld != null)
						{
							shortcuts.Add(eld);
						}
					}
					if(tree == null)
					{
						return;
					}
					foreach(ShortCut shortcut in shortcuts)
					{
						ShortCut lf = null;
						if(shortcut is ExeShortCut)
						{
							ExeShortCut e2 = (ExeShortCut)shortcut;
							// The new object copies Name, Description, Arguments, File and Path
							// from the original.
							lf = new ExeShortCut(((ExeShortCut)e2).Name, e2.File);
							lf.Description = e2.Description;
							((ExeShortCut)lf).Arguments = e2.Arguments;
							((ExeShortCut)lf).File = e2.File;
							((ExeShortCut)lf).Path = e2.Path;
						}
						else
						{
							WebShortCut w = (WebShortCut)shortcut;
							lf = new WebShortCut(w.Name, w.Url);
							lf.Description = w.Description;
						}
						if(lf == null)
						{
							return;
						}
						if(lf is WebShortCut)
						{
							AddShortcut((WebShortCut)lf);
						}
						else
						{
							AddShortcut((ExeShortCut)lf);
						}
					}
				}
				else
				{
					ListViewItem item = (ListViewItem)e.Data.GetData("System.Windows.Forms.ListViewItem");
					ShortCut eld = item.Tag as ShortCut;
					if(tree == null || eld == null)
					{
						return;
					}
					ShortCut lf = null;
					if(eld is ExeShortCut)
					{
						ExeShortCut e2 = (ExeShortCut)eld;
						lf = new ExeShortCut(((ExeShortCut)e2).Name, e2.File);
						lf.Description = e2.Description;
						((ExeShortCut)lf).Arguments = e2.Arguments;
						((ExeShortCut)lf).File = e2.File;
						((ExeShortCut)lf).Path = e2.Path;
					}
					else
					{
						WebShortCut w = (WebShortCut)eld;
						lf = new WebShortCut(w.Name, w.Url);
						lf.Description = w.Description;
					}
					if(lf == null)
					{
						return;
					}
					if(lf is WebShortCut)
					{
						AddShortcut((WebShortCut)lf);
					}
					else
					{
						AddShortcut((ExeShortCut)lf);
					}
				}
			}
		}

		/// <summary>
		/// The final if/else decides the effect: Copy for ListViewItem data, Link for anything
		/// else.
		/// </summary>
		private void LinkBox_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent("FileName") || e.Data.GetDataPresent("FileNameW") || e.Data.GetDataPresent(DataFormats.UniformResourceLocator))
			{
				e.Effect = DragDropEffects.Link;
			}
			if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.Link;
			}
		}

		#endregion
		
		#region Other event handlers...
		/// <summary>
		/// Records that the list had focus last, so Rename edits a link.
		/// </summary>
		private void LinkBox_Enter(object sender, System.EventArgs e)
		{
			folderlast = false;
		}

		private void LinkBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		/// <summary>
		/// Ctrl+C copies and Ctrl+V pastes. Enter launches the selection and Delete removes it, but
		/// neither acts while a label edit is in progress.
		/// </summary>
		private void LinkBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Control)
			{
				if(e.KeyCode == Keys.C)
				{
					Copy();
				}
				else if(e.KeyCode == Keys.V)
				{
					Paste();
				}
			}
			if(e.KeyCode == Keys.Enter && !changing)
			{
				LinkBox_DoubleClick(sender, EventArgs.Empty);
			}
			else if(e.KeyCode == Keys.Delete && !changing)
			{
				DeleteLink(sender, EventArgs.Empty);
			}
		}

		/// <summary>
		/// e.Label is null when the edit made no change. Both paths clear changing so the Enter and
		/// Delete keys work again.
		/// </summary>
		private void LinkBox_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			ShortCut lf = LinkBox.Items[e.Item].Tag as ShortCut;
			if(lf == null || e.Label == null)
			{
				e.CancelEdit = true;
				changing = false;
				return;
			}
			lf.Name = e.Label;
			changing = false;
			Mark(false);
		}

		/// <summary>
		/// Drags the ListViewItem itself. Drop handlers test for its
		/// "System.Windows.Forms.ListViewItem" data format.
		/// </summary>
		private void LinkBox_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			base.DoDragDrop(e.Item, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
		}

		/// <summary>
		/// Also covers edits the tree view starts on its own, such as a click on a selected node,
		/// which do not go through Rename.
		/// </summary>
		private void FolderBox_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			changing = true;
		}

		/// <summary>
		/// Writes the new label into the folder model. lasttree is set to the renamed folder so the
		/// sort commands target it.
		/// </summary>
		private void FolderBox_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			LinkTree ctree = e.Node.Tag as LinkTree;
			if(ctree == null || e.Label == null)
			{
				e.CancelEdit = true;
				changing = false;
				return;
			}
			lasttree = ctree;
			ctree.Name = e.Label;
			changing = false;
			FolderBox.Refresh();
			Mark(false);
		}

		/// <summary>
		/// Records the node under the pointer, which may be null. FolderBox_DragDrop reads it as
		/// the source folder of a folder drag.
		/// </summary>
		private void FolderBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeView t = sender as TreeView;			
			lastnode = t.GetNodeAt(new Point(e.X, e.Y));
		}

		/// <summary>
		/// Bit 8 of KeyState is the Ctrl key: held down it means copy, otherwise move.
		/// </summary>
		private void FolderBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{			
			if(e.Data.GetDataPresent(typeof(ListViewItem)))
			{
				if((e.KeyState & 8) != 0)
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.Move;
				}
			}
			else
			{
				e.Effect = DragDropEffects.Link;
			}
		}

		/// <summary>
		/// Re-evaluated on every pointer move. Tree nodes and list items copy or move, external
		/// files and URLs link, and anything else is refused.
		/// </summary>
		private void FolderBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{				
			if(e.Data.GetDataPresent(typeof(ListViewItem)) || e.Data.GetDataPresent(typeof(TreeNode)))
			{
				if((e.KeyState & 8) != 0)
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.Move;
				}
			}
			else if(e.Data.GetDataPresent("FileName") || e.Data.GetDataPresent("FileNameW") || e.Data.GetDataPresent(DataFormats.UniformResourceLocator) || e.Data.GetDataPresent(typeof(string)))
			{
				e.Effect = DragDropEffects.Link;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Finds the target folder under the drop point, converted from screen to client
		/// coordinates, or uses the selected node when the drop lands on empty space. Then it
		/// copies or moves folders or shortcuts, or adds external files and URLs to that folder.
		/// </summary>
		private void FolderBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{			
			Point pt = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode tar = ((TreeView)sender).GetNodeAt(pt);
			if(tar == null)
			{
				tar = FolderBox.SelectedNode;
			}
			LinkTree tartree = tar.Tag as LinkTree;

			// Process a TreeNode drop
			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
			{
				TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
				// Nodes is the top-level collection, so dragging the root is ignored, as is
				// dropping a node on itself.
				if(!tar.TreeView.Nodes.Contains(node) && tar != node)
				{
					// The source folder comes from lastnode, which MouseDown set to the pressed
					// node. lasttree points at it so the rebuild reselects it.
					LinkTree fromtree = lastnode.Tag as LinkTree;
					lasttree = fromtree;
					if(tartree == null || fromtree == null)
					{
						return;
					}
					if((e.KeyState & 8) != 0)
					{
						tree.CopyTree(fromtree, tartree);
					}
					else
					{
						tree.MoveTree(fromtree, tartree);
					}
					Mark(false);
				}
			}
			else if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false))
			{
				// The source folder is lastnode, normally the folder LoadLinks last showed in
				// LinkBox.
				LinkTree ftree = lastnode.Tag as LinkTree;
				lasttree = ftree;
				
				if(this.LinkBox.SelectedItems != null && this.LinkBox.SelectedItems.Count > 1)
				{
					ShortCuts shortcuts = new ShortCuts();
					foreach(ListViewItem item in this.LinkBox.SelectedItems)
					{
						ShortCut eld = item.Tag as ShortCut;
						if(eld != null)
						{
							shortcuts.Add(eld);
						}
					}
					if(tartree == null || ftree == null)
					{
						return;
					}
					if((e.KeyState & 8) != 0)
					{
						tree.CopyShortCuts(ftree, tartree, shortcuts);
					}
					else
					{
						tree.MoveShortCuts(ftree, tartree, shortcuts);
					}
					Mark(false);
				}
				else
				{
					ListViewItem item = (ListViewItem)e.Data.GetData("System.Windows.Forms.ListViewItem");
					ShortCut eld = item.Tag as ShortCut;
					if(tartree == null || ftree == null || eld == null)
					{
						return;
					}
					if((e.KeyState & 8) != 0)
					{
						tree.CopyShortCut(ftree, tartree, eld);
					}
					else
					{
						tree.MoveShortCut(ftree, tartree, eld);
					}
					Mark(false);
				}
				return;
			}
			else if(e.Data.GetDataPresent(DataFormats.FileDrop, false))
			{
				// Files were copied from outside explorer onto the tree
				string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop,true);
				// Each file is added to the target folder. An item is added to LinkBox only when
				// the target is the selected folder, so the list never shows another folder's
				// links.
				foreach(string file in filenames)
				{
					if(file.EndsWith(".url"))
					{
						IniFile ini = IniFile.ReadFile(file);
						string name = System.IO.Path.GetFileNameWithoutExtension(file);
						string url = "";
						foreach(IniCategory cat in ini.Categories)
						{
							if(cat.Name.ToLower().Equals("internetshortcut"))
							{
								foreach(IniField field in cat.Fields)
								{
									if(field.Name.ToLower().Equals("url"))
									{
										url = field.Value;
										break;
									}
								}
								break;
							}
						}
						WebShortCut lf = new WebShortCut(name, url);
						tree.AddShortCut(lf, tartree);
						Mark(false);
						if(FolderBox.SelectedNode != null)
						{
							if(FolderBox.SelectedNode == tar)
							{
								// Get item icon
								int index = AddIcon(file);
								// Create list view item
								ListViewItem lvi = new ListViewItem(lf.Name, index);
								lvi.SubItems.Add("URL");
								lvi.SubItems.Add(lf.ToString());
								lvi.SubItems.Add(lf.Description == null || lf.Description.Equals(string.Empty) ? string.Empty : lf.Description);
								lvi.Tag = lf;
								LinkBox.Items.Add(lvi);
							}
						}
					}
					else if(file.EndsWith(".lnk"))
					{
						string name = System.IO.Path.GetFileNameWithoutExtension(file);
						string path = "";
						string arguments = "";
						string description = null;

						using ( ShellShortcut shortcut = new ShellShortcut( file ) )
						{
							path = shortcut.Path;
							arguments = shortcut.Arguments;
							description = shortcut.Description;
						}						
						System.Collections.Specialized.StringCollection args = new System.Collections.Specialized.StringCollection();
						foreach( string s in arguments.Split(' ') )
							args.Add(s);
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(name, path, args);
						elf.Description = description;
						tree.AddShortCut(elf, tartree);
						Mark(false);
						if(FolderBox.SelectedNode != null)
						{
							if(FolderBox.SelectedNode == tar)
							{
								// Get item icon
								int index = AddIcon(elf.IsDirectory ? elf.Path : System.IO.Path.Combine(elf.Path, elf.File));
								// Create list view item
								ListViewItem lvi = new ListViewItem(elf.Name, index);
								lvi.SubItems.Add(elf.IsDirectory ? "Folder" : "File");
								lvi.SubItems.Add(elf.ToString());
								lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? "" : elf.Description);
								lvi.Tag = elf;
								LinkBox.Items.Add(lvi);
							}
						}
					}
					else
					{
						// The name is the text after the last backslash, or the whole string if
						// there is none.
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(file.Substring(file.LastIndexOf("\\")+1), file);
						tree.AddShortCut(elf, tartree);
						Mark(false);
						if(FolderBox.SelectedNode != null)
						{
							if(FolderBox.SelectedNode == tar)
							{
								// Get item icon
								int index = AddIcon(elf.IsDirectory ? elf.Path : System.IO.Path.Combine(elf.Path, elf.File));
								// Create list view item
								ListViewItem lvi = new ListViewItem(elf.Name, index);
								lvi.SubItems.Add(elf.IsDirectory ? "Folder" : "File");
								lvi.SubItems.Add(elf.ToString());
								lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? string.Empty : elf.Description);
								lvi.Tag = elf;
								LinkBox.Items.Add(lvi);
							}
						}
					}
				}
			}
			else if(e.Data.GetDataPresent(DataFormats.UniformResourceLocator))
			{
				System.IO.MemoryStream ms = (System.IO.MemoryStream)e.Data.GetData(DataFormats.UniformResourceLocator, true);
				string url = string.Empty;
				while(ms.Position < ms.Length)
				{
					char cur = System.Convert.ToChar((byte)ms.ReadByte());
					if(cur == '\0')
					{
						break;
					}
					url += cur;
				}
				WebShortCut lf = new WebShortCut(url, url);
				tree.AddShortCut(lf, tartree);
				Mark(false);
				if(FolderBox.SelectedNode != null)
				{
					if(FolderBox.SelectedNode == tar)
					{
						// Get item icon
						int index = 4;
						// Create list view item
						ListViewItem lvi = new ListViewItem(lf.Name, index);
						lvi.SubItems.Add("URL");
						lvi.SubItems.Add(lf.Description == null || lf.Description.Equals(string.Empty) ? lf.ToString() : lf.Description);
						lvi.Tag = lf;
						LinkBox.Items.Add(lvi);
					}
				}
			}
			else if(e.Data.GetDataPresent(typeof(string)))
			{
				// Dropped plain text is only written to the console.
				System.Console.WriteLine("string dropped");
			}
			else
			{
				// Anything else is read as "FileName" data and each entry is written to the
				// console.
				string[] temp = (string[])e.Data.GetData("FileName", false);
				foreach(string t in temp)
				{
					System.Console.WriteLine(t);
				}
			}
		}

		/// <summary>
		/// lasttree follows the selection before LoadLinks refills the list.
		/// </summary>
		private void FolderBox_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			LinkTree curtree = e.Node.Tag as LinkTree;
			if(curtree == null)
			{
				return;
			}
			lasttree = curtree;
			LoadLinks();
		}

		/// <summary>
		/// Image 1 marks an expanded node and image 0 a collapsed one, for both normal and selected
		/// states.
		/// </summary>
		private void FolderBox_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			e.Node.ImageIndex = 1;
			e.Node.SelectedImageIndex = 1;
		}

		private void FolderBox_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			e.Node.ImageIndex = 0;
			e.Node.SelectedImageIndex = 0;
		}

		/// <summary>
		/// Drags the TreeNode itself. FolderBox_DragDrop tests for its
		/// "System.Windows.Forms.TreeNode" format.
		/// </summary>
		private void FolderBox_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			base.DoDragDrop(e.Item, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
		}


		private void FolderBox_Enter(object sender, System.EventArgs e)
		{
			folderlast = true;
		}

		/// <summary>
		/// Delete removes the selected folder through DeleteFolder.
		/// </summary>
		private void FolderBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				DeleteFolder(sender, EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Each Arrange Icons item sorts the lasttree folder's shortcuts by one key, marks the
		/// project dirty and redisplays the selected folder.
		/// </summary>
		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			TypeOfComparison type = TypeOfComparison.Description;
			lasttree.ShortCuts.Sort(type);
			Mark(false);
			LoadLinks();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			TypeOfComparison type = TypeOfComparison.Path;
			lasttree.ShortCuts.Sort(type);
			Mark(false);
			LoadLinks();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			TypeOfComparison type = TypeOfComparison.Type;
			lasttree.ShortCuts.Sort(type);
			Mark(false);
			LoadLinks();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			TypeOfComparison type = TypeOfComparison.Name;
			lasttree.ShortCuts.Sort(type);
			Mark(false);
			LoadLinks();
		}

		/// <summary>
		/// Adds to the selected folder with the fixed image index 2. The Path column shows the
		/// description if there is one, otherwise the shortcut text.
		/// </summary>
		private void AddFolderShortcut(ExeShortCut elf)
		{
			TreeNode tnode = FolderBox.SelectedNode;
			if(tnode==null)
			{
				return;
			}
			LinkTree tree = tnode.Tag as LinkTree;
			if(tree==null)
			{
				return;
			}
			this.tree.AddShortCut(elf, tree);
			Mark(false);
			ListViewItem lvi = new ListViewItem(elf.Name, 2);
			lvi.SubItems.Add("Folder");
			lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? elf.ToString() : elf.Description);
			lvi.Tag = elf;
			LinkBox.Items.Add(lvi);
		}
		
		/// <summary>
		/// Adds the shortcut to the folder selected in FolderBox and appends its list item without
		/// reloading. The icon comes from the directory path, or from the folder and file name
		/// joined.
		/// </summary>
		private void AddShortcut(ExeShortCut elf)
		{
			TreeNode tnode = FolderBox.SelectedNode;
			if(tnode==null)
			{
				return;
			}
			LinkTree tree = tnode.Tag as LinkTree;
			if(tree==null)
			{
				return;
			}
			this.tree.AddShortCut(elf, tree);
			Mark(false);
			// Get item icon
			int index = AddIcon(elf.IsDirectory ? elf.Path : System.IO.Path.Combine(elf.Path, elf.File));
			// Create list view item
			ListViewItem lvi = new ListViewItem(elf.Name, index);
			lvi.SubItems.Add(elf.IsDirectory ? "Folder" : "File");
			lvi.SubItems.Add(elf.ToString());
			lvi.SubItems.Add(elf.Description == null || elf.Description.Equals(string.Empty) ? string.Empty : elf.Description);
			lvi.Tag = elf;
			LinkBox.Items.Add(lvi);
		}

		/// <summary>
		/// Same as the executable overload, but the icon index is always 4 and the Type column
		/// reads "URL".
		/// </summary>
		private void AddShortcut(WebShortCut wlf)
		{
			TreeNode tnode = FolderBox.SelectedNode;
			if(tnode==null)
			{
				return;
			}
			LinkTree tree = tnode.Tag as LinkTree;
			if(tree==null)
			{
				return;
			}
			this.tree.AddShortCut(wlf, tree);
			Mark(false);
			ListViewItem lvi = new ListViewItem(wlf.Name, 4);
			lvi.SubItems.Add("URL");
			lvi.SubItems.Add(wlf.ToString());
			lvi.SubItems.Add(wlf.Description == null || wlf.Description.Equals(string.Empty) ? string.Empty : wlf.Description);
			lvi.Tag = wlf;
			LinkBox.Items.Add(lvi);
		}

		/// <summary>
		/// Before removal, lastnode and lasttree are pointed at the parent so the rebuild reselects
		/// it. For the root, both become null.
		/// </summary>
		private void DeleteFolder(object sender, System.EventArgs e)
		{
			TreeNode tnode = FolderBox.SelectedNode;
			if(tnode==null)
			{
				return;
			}
			LinkTree tree = tnode.Tag as LinkTree;
			if(tree==null)
			{
				return;
			}
			lastnode = tnode.Parent;
			lasttree = tree.Parent;
			this.tree.Remove(tree);
			Mark(false);
		}

		/// <summary>
		/// Removes each selected shortcut from the model and its item from LinkBox, marking the
		/// project dirty for each removed item.
		/// </summary>
		private void DeleteLink(object sender, System.EventArgs e)
		{
			if(LinkBox.SelectedItems == null || LinkBox.SelectedItems.Count < 1)
			{
				return;
			}
			foreach(ListViewItem lvi in LinkBox.SelectedItems)
			{
				ShortCut sc = lvi.Tag as ShortCut;
				if(sc != null)
				{
					tree.Remove(sc);
					LinkBox.Items.Remove(lvi);
					Mark(false);
				}
			}
		}

		/// <summary>
		/// Same steps as mnuLinks_NewFolder_Click.
		/// </summary>
		private void CreateFolder(object sender, System.EventArgs e)
		{
			if(changing)
			{
				return;
			}
			TreeNode tvi = FolderBox.SelectedNode;
			if(tvi==null)
			{
				return;
			}
			LinkTree curtree = tvi.Tag as LinkTree;
			if(curtree==null)
			{
				return;
			}
			lasttree = curtree;
			tree.AddTree("New Folder", curtree);
			Mark(false);
		}

		#region Edit specific methods
		
		/// <summary>
		/// Puts the selection on the clipboard as newline-separated text. An executable becomes
		/// Path + "\" + File, and a web link becomes its Url. A directory with an empty File ends
		/// in "\", which Paste strips when naming.
		/// </summary>
		private void Copy()
		{
			ShortCut s2 = null;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if(LinkBox.SelectedItems != null && LinkBox.SelectedItems.Count > 0)
			{
				bool first = true;
				foreach(ListViewItem item in this.LinkBox.SelectedItems)
				{
					object o = item.Tag;
					s2 = o as ShortCut;
					if(!first)
					{
						sb.Append("\n");
					}
					if(s2 is ExeShortCut)
					{
						sb.Append(((ExeShortCut)s2).Path + "\\" + ((ExeShortCut)s2).File);
					}
					else
					{
						sb.Append(((WebShortCut)s2).Url);
					}
					first = false;
				}
			}
			string send = sb.ToString();
			if(send.Length > 0)
			{
				Clipboard.SetDataObject(send);
			}
		}

		/// <summary>
		/// Adds clipboard text lines or copied files to the selected folder and does nothing
		/// without one. An entry containing "://" becomes a web link. Any other entry becomes a
		/// shortcut named by its last path segment: "D:\Docs\" gives "Docs".
		/// </summary>
		private void Paste()
		{
			TreeNode tvi = FolderBox.SelectedNode;
			if(tvi==null)
			{
				return;
			}

			if(Clipboard.GetDataObject().GetDataPresent(typeof(string)))
			{
				string cc = Clipboard.GetDataObject().GetData(typeof(string)).ToString();
				if(cc == null || cc.Equals(string.Empty))
				{
					return;
				}
				// Empty lines are dropped, so a trailing newline adds nothing.
				string[] tosend = cc.Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
				foreach(string s in tosend)
				{
					if(s.IndexOf("://") > -1)
					{
						DralaLin.LinksLibrary.WebShortCut lf = new DralaLin.LinksLibrary.WebShortCut(s, s);
						this.AddShortcut(lf);
					}
					else
					{
						string title = System.IO.Path.GetFileName(s.EndsWith("\\") ? s.Substring(0, s.Length-1) : s);
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(title, s);
						this.AddShortcut(elf);
					}
				}
			}
			else if(Clipboard.GetDataObject().GetDataPresent(DataFormats.FileDrop))
			{
				string[] filenames = (string[])Clipboard.GetDataObject().GetData(DataFormats.FileDrop,true);
				foreach(string s in filenames)
				{
					if(s.IndexOf("://") > -1)
					{
						DralaLin.LinksLibrary.WebShortCut lf = new DralaLin.LinksLibrary.WebShortCut(s, s);
						this.AddShortcut(lf);
					}
					else
					{
						string title = System.IO.Path.GetFileName(s.EndsWith("\\") ? s.Substring(0, s.Length-1) : s);
						DralaLin.LinksLibrary.ExeShortCut elf = new DralaLin.LinksLibrary.ExeShortCut(title, s);
						this.AddShortcut(elf);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Delete needs at least one selected item, while Rename and Edit need exactly one.
		/// </summary>
		private void ctxLink_Popup(object sender, System.EventArgs e)
		{
			ctxLink_Delete.Enabled = LinkBox.SelectedItems.Count > 0;
			ctxLink_Rename.Enabled = LinkBox.SelectedItems.Count == 1;
			ctxLink_Edit.Enabled = LinkBox.SelectedItems.Count == 1;
		}

		/// <summary>
		/// Opens the dialog for the shortcut's kind with the existing shortcut: web, folder or
		/// executable. On OK the list is reloaded from the model. The assignment to sc changes only
		/// the local variable.
		/// </summary>
		private void ctxLink_Edit_Click(object sender, System.EventArgs e)
		{
			if(LinkBox.SelectedItems == null || LinkBox.SelectedItems.Count != 1)
			{
				return;
			}
			ListViewItem lvi = LinkBox.SelectedItems[0];
			ShortCut sc = lvi.Tag as ShortCut;
			if(sc == null)
			{
				return;
			}
			if(sc is WebShortCut)
			{
				WebLinkForm wlf = new WebLinkForm(sc as WebShortCut);
				allowtray = false;
				DialogResult dr = wlf.ShowDialog(this);
				allowtray = true;
				if(dr == DialogResult.OK)
				{
					sc = wlf.WebShortCut;
					lasttree = FolderBox.SelectedNode.Tag as LinkTree;
					Mark(false);
					LoadLinks();
				}
			}
			else
			{
				ExeShortCut exe = sc as ExeShortCut;
				if(exe.IsDirectory)
				{
					FolderLinkForm flf = new FolderLinkForm(exe);
					allowtray = false;
					DialogResult dr = flf.ShowDialog(this);
					allowtray = true;
					if(dr == DialogResult.OK)
					{
						sc = flf.ExeShortCut;
						lasttree = FolderBox.SelectedNode.Tag as LinkTree;
						Mark(false);
						LoadLinks();
					}
				}
				else
				{
					ExeLinkForm elf = new ExeLinkForm(exe);
					allowtray = false;
					DialogResult dr = elf.ShowDialog(this);
					allowtray = true;
					if(dr == DialogResult.OK)
					{
						sc = elf.ExeShortCut;
						lasttree = FolderBox.SelectedNode.Tag as LinkTree;
						Mark(false);
						LoadLinks();
					}
				}
			}
		}

		#region Capturing methods
		/// <summary>
		/// Each Capture item passes the shortcuts from one ProcessCapturer call to AddShortCuts,
		/// which adds them to the selected folder.
		/// </summary>
		private void mnuCapture_Windows_Click(object sender, System.EventArgs e)
		{
			this.AddShortCuts(ProcessCapturer.CaptureWindows());
		}

		private void mnuCapture_Applications_Click(object sender, System.EventArgs e)
		{
			this.AddShortCuts(ProcessCapturer.CaptureWindowless());
		}

		private void mnuCapture_All_Click(object sender, System.EventArgs e)
		{
			this.AddShortCuts(ProcessCapturer.CaptureAll());
		}

		private void mnuCapture_Folders_Click(object sender, System.EventArgs e)
		{
			this.AddShortCuts(ProcessCapturer.CaptureFolders());
		}

		private void mnuCapture_IEs_Click(object sender, System.EventArgs e)
		{
			this.AddShortCuts(ProcessCapturer.CaptureIEs());
		}

		/// <summary>
		/// Any shortcut that is not an ExeShortCut is treated as a WebShortCut.
		/// </summary>
		private void AddShortCuts(ShortCuts scs)
		{
			foreach(ShortCut sc in scs)
			{
				if(sc is ExeShortCut)
				{
					this.AddShortcut(sc as ExeShortCut);
				}
				else
				{
					this.AddShortcut(sc as WebShortCut);
				}
			}
		}
		#endregion

		/// <summary>
		/// Selects every item in LinkBox.
		/// </summary>
		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in LinkBox.Items)
			{
				item.Selected = true;
			}
		}

		/// <summary>
		/// Cancels closing when CheckSave refuses. The window layout is still written to
		/// Form.config beside the executable, even when closing is cancelled.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !CheckSave();
			string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			path = System.IO.Path.Combine(path, "Form.config");
			FormSerializer.Serialize(this, path);
		}

		/// <summary>
		/// Restores the window layout from the Form.config that the Closing handler writes.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Form form = this;
			string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			path = System.IO.Path.Combine(path, "Form.config");
			FormSerializer.Deserialize(ref form, path);
		}
	}
}
