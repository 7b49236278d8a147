/*
 * Dialog that fills its boxes from an ExeShortCut when given one and writes them back on OK. The
 * OK handler checks the name and program, then updates the given link in place, or creates one
 * when none was given. The caller reads the result through the ExeShortCut property. Cancel closes
 * with DialogResult.Cancel and leaves the link untouched.
 */
namespace LinksLibrarian2
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DralaLin.LinksLibrary;

	/// <summary>
	/// Makes a new program link, or edits the one it is given.
	/// </summary>
	public class ExeLinkForm : System.Windows.Forms.Form
	{
		#region private fields....

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblArguments;
		private System.Windows.Forms.TextBox txtArguments;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblLogin;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblError;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.OpenFileDialog ofd;
		/// <summary>
		/// Stays null without a passed link until OK succeeds; otherwise it is the caller's own
		/// object.
		/// </summary>
		private ExeShortCut link;

		#endregion

		#region Constructors....

		public ExeLinkForm()
		{
			InitializeComponent();
		}

		public ExeLinkForm(ExeShortCut link)
		{
			InitializeComponent();
			this.link = link;
			txtName.Text = link.Name;
			// For a folder link File is empty, so Path.Combine returns just the folder.
			txtFile.Text = System.IO.Path.Combine(link.Path, link.File);
			txtArguments.Text = link.ArgumentLine;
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
			this.lblFile = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblArguments = new System.Windows.Forms.Label();
			this.txtArguments = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblLogin = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblError = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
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
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(8, 40);
			this.lblFile.Size = new System.Drawing.Size(80, 20);
			this.lblFile.Text = "&Program:";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(90, 38);
			this.txtFile.Size = new System.Drawing.Size(226, 20);
			this.txtFile.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(322, 37);
			this.btnBrowse.Size = new System.Drawing.Size(28, 22);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblArguments
			// 
			this.lblArguments.Location = new System.Drawing.Point(8, 68);
			this.lblArguments.Size = new System.Drawing.Size(80, 20);
			this.lblArguments.Text = "&Arguments:";
			// 
			// txtArguments
			// 
			this.txtArguments.Location = new System.Drawing.Point(90, 66);
			this.txtArguments.Size = new System.Drawing.Size(260, 20);
			this.txtArguments.TabIndex = 3;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 96);
			this.lblDescription.Size = new System.Drawing.Size(80, 20);
			this.lblDescription.Text = "&Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(90, 94);
			this.txtDescription.Size = new System.Drawing.Size(260, 20);
			this.txtDescription.TabIndex = 4;
			// 
			// lblLogin
			// 
			this.lblLogin.Location = new System.Drawing.Point(8, 124);
			this.lblLogin.Size = new System.Drawing.Size(80, 20);
			this.lblLogin.Text = "&Login:";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(90, 122);
			this.txtLogin.Size = new System.Drawing.Size(260, 20);
			this.txtLogin.TabIndex = 5;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 152);
			this.lblPassword.Size = new System.Drawing.Size(80, 20);
			this.lblPassword.Text = "Pass&word:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(90, 150);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(260, 20);
			this.txtPassword.TabIndex = 6;
			// 
			// lblError
			// 
			this.lblError.ForeColor = System.Drawing.Color.Red;
			this.lblError.Location = new System.Drawing.Point(8, 180);
			this.lblError.Size = new System.Drawing.Size(342, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 206);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(275, 206);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			// 
			// ofd
			// 
			this.ofd.Filter = "Programs|*.exe;*.com;*.bat;*.cmd|All files|*.*";
			// 
			// ExeLinkForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 238);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblName, this.txtName,
																		  this.lblFile, this.txtFile, this.btnBrowse,
																		  this.lblArguments, this.txtArguments,
																		  this.lblDescription, this.txtDescription,
																		  this.lblLogin, this.txtLogin,
																		  this.lblPassword, this.txtPassword,
																		  this.lblError, this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Exe Link";
			this.ResumeLayout(false);
		}

		#endregion

		#region Event handlers....

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(ofd.ShowDialog(this) == DialogResult.OK)
			{
				txtFile.Text = ofd.FileName;
			}
		}

		/// <summary>
		/// DialogResult is set only at the end, so the form stays open while lblError shows a
		/// message.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string file = txtFile.Text.Trim();
			if(txtName.Text.Trim().Length == 0)
			{
				lblError.Text = "Please enter a name.";
				return;
			}
			if(file.Length == 0)
			{
				lblError.Text = "Please enter the program file.";
				return;
			}
			if(link == null)
			{
				link = new ExeShortCut();
			}
			link.Name = txtName.Text.Trim();
			// C:\Tools\app.exe gives Path C:\Tools and File app.exe; a bare app.exe gives an empty
			// Path.
			link.Path = System.IO.Path.GetDirectoryName(file);
			link.File = System.IO.Path.GetFileName(file);
			// A new collection replaces the old one. Runs of spaces split into empty pieces, which
			// are dropped, so "a  b" gives two arguments.
			link.Arguments = new System.Collections.Specialized.StringCollection();
			foreach(string arg in txtArguments.Text.Split(' '))
			{
				if(arg.Length > 0)
				{
					link.Arguments.Add(arg);
				}
			}
			link.Description = txtDescription.Text;
			// Empty boxes store null, as on a link that never had a login.
			link.Login = txtLogin.Text.Length > 0 ? txtLogin.Text : null;
			link.Password = txtPassword.Text.Length > 0 ? txtPassword.Text : null;
			this.DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
