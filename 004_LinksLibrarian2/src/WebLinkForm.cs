/*
 * Dialog that edits a WebShortCut. The constructor that takes a link copies its name, address and
 * description into the text boxes, and OK checks them before writing them back. An edited link is
 * changed in place, while a new one is created only on the first accepted OK. WebShortCut stays
 * null when nothing was accepted.
 */
namespace LinksLibrarian2
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DralaLin.LinksLibrary;

	/// <summary>
	/// Makes a new web link, or edits the one it is given.
	/// </summary>
	public class WebLinkForm : System.Windows.Forms.Form
	{
		#region private fields....

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.TextBox txtUrl;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblError;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private WebShortCut link;

		#endregion

		#region Constructors....

		public WebLinkForm()
		{
			InitializeComponent();
		}

		public WebLinkForm(WebShortCut link)
		{
			InitializeComponent();
			this.link = link;
			txtName.Text = link.Name;
			txtUrl.Text = link.ToString();
			txtDescription.Text = link.Description;
		}

		#endregion

		#region Properties....

		public WebShortCut WebShortCut
		{
			get { return link; }
		}

		#endregion

		#region InitializeComponent....

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblUrl = new System.Windows.Forms.Label();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblError = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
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
			// lblUrl
			// 
			this.lblUrl.Location = new System.Drawing.Point(8, 40);
			this.lblUrl.Size = new System.Drawing.Size(80, 20);
			this.lblUrl.Text = "&Address:";
			// 
			// txtUrl
			// 
			this.txtUrl.Location = new System.Drawing.Point(90, 38);
			this.txtUrl.Size = new System.Drawing.Size(260, 20);
			this.txtUrl.TabIndex = 1;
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
			this.txtDescription.TabIndex = 2;
			// 
			// lblError
			// 
			this.lblError.ForeColor = System.Drawing.Color.Red;
			this.lblError.Location = new System.Drawing.Point(8, 96);
			this.lblError.Size = new System.Drawing.Size(342, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(194, 122);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(275, 122);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// WebLinkForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 154);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblName, this.txtName,
																		  this.lblUrl, this.txtUrl,
																		  this.lblDescription, this.txtDescription,
																		  this.lblError, this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Link";
			this.ResumeLayout(false);
		}

		#endregion

		#region Event handlers....

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Uri url;
			// Each failed check shows its message and returns without setting DialogResult, so the
			// dialog stays open for another try.
			if(txtName.Text.Trim().Length == 0)
			{
				lblError.Text = "Please enter a name.";
				return;
			}
			if(!Uri.TryCreate(txtUrl.Text.Trim(), UriKind.Absolute, out url))
			{
				lblError.Text = "Please enter a full address, with its scheme.";
				return;
			}
			if(link == null)
			{
				link = new WebShortCut();
			}
			link.Name = txtName.Text.Trim();
			link.Url = url;
			// The description is kept untrimmed, unlike the name.
			link.Description = txtDescription.Text;
			this.DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
