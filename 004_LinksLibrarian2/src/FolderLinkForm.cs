/*
 * Dialog like the program link form but for folders: it shows Path and lets the user pick a
 * folder. On OK it stores the folder in Path with an empty File, so the link counts as a folder.
 * Given a link, it edits that object in place; without one, it creates an ExeShortCut only once
 * the name and folder checks pass.
 */
namespace LinksLibrarian2
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DralaLin.LinksLibrary;

	/// <summary>
	/// Makes a new folder link, or edits the one it is given.
	/// </summary>
	public class FolderLinkForm : System.Windows.Forms.Form
	{
		#region private fields....

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblLogin;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblError;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.FolderBrowserDialog fbd;
		/// <summary>
		/// Null without a passed link until OK succeeds; otherwise it is the caller's own object.
		/// </summary>
		private ExeShortCut link;

		#endregion

		#region Constructors....

		public FolderLinkForm()
		{
			InitializeComponent();
		}

		public FolderLinkForm(ExeShortCut link)
		{
			InitializeComponent();
			this.link = link;
			txtName.Text = link.Name;
			// Only Path is shown, and OK clears File, so a program link edited here becomes a link
			// to its own folder.
			txtFolder.Text = link.Path;
			txtDescription.Text = link.Description;
			txtLogin.Text = link.Login;
			txtPassword.Text = link.Password;
		}

		#endregion

		#region Properties....

		public ExeShortCut ExeShortCut
		{
			get { return link; }
		}

		#endregion

		#region InitializeComponent....

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblFolder = new System.Windows.Forms.Label();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblLogin = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblError = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.fbd = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Size = new System.Drawing.Size(80, 20);
			this.lblName.Text = "&Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(90, 10);
			this.txtName.Size = new System.Drawing.Size(260, 20);
			this.txtName.TabIndex = 0;
			// 
			// lblFolder
			// 
			this.lblFolder.Location = new System.Drawing.Point(8, 40);
			this.lblFolder.Size = new System.Drawing.Size(80, 20);
			this.lblFolder.Text = "&Folder:";
			// 
			// txtFolder
			// 
			this.txtFolder.Location = new System.Drawing.Point(90, 38);
			this.txtFolder.Size = new System.Drawing.Size(226, 20);
			this.txtFolder.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(322, 37);
			this.btnBrowse.Size = new System.Drawing.Size(28, 22);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 68);
			this.lblDescription.Size = new System.Drawing.Size(80, 20);
			this.lblDescription.Text = "&Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(90, 66);
			this.txtDescription.Size = new System.Drawing.Size(260, 20);
			this.txtDescription.TabIndex = 3;
			// 
			// lblLogin
			// 
			this.lblLogin.Location = new System.Drawing.Point(8, 96);
			this.lblLogin.Size = new System.Drawing.Size(80, 20);
			this.lblLogin.Text = "&Login:";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(90, 94);
			this.txtLogin.Size = new System.Drawing.Size(260, 20);
			this.txtLogin.TabIndex = 4;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 124);
			this.lblPassword.Size = new System.Drawing.Size(80, 20);
			this.lblPassword.Text = "Pass&word:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(90, 122);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(260, 20);
			this.txtPassword.TabIndex = 5;
			// 
			// lblError
			// 
			this.lblError.ForeColor = System.Drawing.Color.Red;
			this.lblError.Location = new System.Drawing.Point(8, 152);
			this.lblError.Size = new System.Drawing.Size(342, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 178);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(275, 178);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// FolderLinkForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 210);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblName, this.txtName,
																		  this.lblFolder, this.txtFolder, this.btnBrowse,
																		  this.lblDescription, this.txtDescription,
																		  this.lblLogin, this.txtLogin,
																		  this.lblPassword, this.txtPassword,
																		  this.lblError, this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Folder Link";
			this.ResumeLayout(false);
		}

		#endregion

		#region Event handlers....

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(fbd.ShowDialog(this) == DialogResult.OK)
			{
				txtFolder.Text = fbd.SelectedPath;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The folder is not checked on disk; any non-empty text is stored.
			string folder = txtFolder.Text.Trim();
			if(txtName.Text.Trim().Length == 0)
			{
				lblError.Text = "Please enter a name.";
				return;
			}
			if(folder.Length == 0)
			{
				lblError.Text = "Please enter the folder.";
				return;
			}
			if(link == null)
			{
				link = new ExeShortCut();
			}
			link.Name = txtName.Text.Trim();
			// Arguments are left as they were; Execute ignores them because IsDirectory is true
			// once File is empty.
			link.Path = folder;
			link.File = string.Empty;
			link.Description = txtDescription.Text;
			// Empty boxes store null, as on a link that never had a login.
			link.Login = txtLogin.Text.Length > 0 ? txtLogin.Text : null;
			link.Password = txtPassword.Text.Length > 0 ? txtPassword.Text : null;
			this.DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
