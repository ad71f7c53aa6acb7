using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BranoLix.UI.Forms
{
	public partial class ProxyForm
	{
		#region Controls

		private CheckBox cbUseProxy;
		private CheckBox cbAutoDetect;
		private TextBox tbProxyAddress;
		private TextBox tbProxyPort;
		private Label lblProxyAddress;
		private Label lblProxyPort;
		private TextBox tbProxyUserName;
		private TextBox tbProxyPassword;
		private Label lblProxyUserName;
		private Label lblProxyPassword;
		private CheckBox cbProvideCredentials;
		private Label lblError;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		#endregion
		#region Designer layout

		private void InitializeComponent()
		{
			cbUseProxy = new CheckBox();
			cbAutoDetect = new CheckBox();
			tbProxyAddress = new TextBox();
			tbProxyPort = new TextBox();
			lblProxyAddress = new Label();
			lblProxyPort = new Label();
			tbProxyUserName = new TextBox();
			tbProxyPassword = new TextBox();
			lblProxyUserName = new Label();
			lblProxyPassword = new Label();
			cbProvideCredentials = new CheckBox();
			lblError = new Label();
			SuspendLayout();

			// btnSave
			btnSave.Click += btnSave_Click;

			// cbUseProxy
			cbUseProxy.AutoSize = true;
			cbUseProxy.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
			cbUseProxy.Location = new Point(60, 174);
			cbUseProxy.Name = "cbUseProxy";
			cbUseProxy.Size = new Size(91, 19);
			cbUseProxy.TabIndex = 0;
			cbUseProxy.Text = "cbUseProxy";
			cbUseProxy.UseVisualStyleBackColor = true;
			cbUseProxy.CheckedChanged += cbUseProxy_CheckedChanged;

			// cbAutoDetect
			cbAutoDetect.AutoSize = true;
			cbAutoDetect.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
			cbAutoDetect.Location = new Point(60, 207);
			cbAutoDetect.Name = "cbAutoDetect";
			cbAutoDetect.Size = new Size(98, 19);
			cbAutoDetect.TabIndex = 1;
			cbAutoDetect.Text = "cbAutoDetect";
			cbAutoDetect.UseVisualStyleBackColor = true;
			cbAutoDetect.CheckedChanged += cbAutoDetect_CheckedChanged;

			// tbProxyAddress
			tbProxyAddress.Location = new Point(57, 254);
			tbProxyAddress.Name = "tbProxyAddress";
			tbProxyAddress.Size = new Size(200, 20);
			tbProxyAddress.TabIndex = 2;
			tbProxyAddress.Text = "tbProxyAddress";

			// tbProxyPort
			tbProxyPort.Location = new Point(269, 254);
			tbProxyPort.Name = "tbProxyPort";
			tbProxyPort.Size = new Size(200, 20);
			tbProxyPort.TabIndex = 3;
			tbProxyPort.Text = "tbProxyPort";

			// lblProxyAddress
			lblProxyAddress.AutoSize = true;
			lblProxyAddress.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblProxyAddress.Location = new Point(54, 234);
			lblProxyAddress.Name = "lblProxyAddress";
			lblProxyAddress.Size = new Size(101, 15);
			lblProxyAddress.TabIndex = 8;
			lblProxyAddress.Text = "lblProxyAddress";

			// lblProxyPort
			lblProxyPort.AutoSize = true;
			lblProxyPort.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblProxyPort.Location = new Point(266, 234);
			lblProxyPort.Name = "lblProxyPort";
			lblProxyPort.Size = new Size(77, 15);
			lblProxyPort.TabIndex = 9;
			lblProxyPort.Text = "lblProxyPort";

			// tbProxyUserName
			tbProxyUserName.Location = new Point(57, 334);
			tbProxyUserName.Name = "tbProxyUserName";
			tbProxyUserName.Size = new Size(201, 20);
			tbProxyUserName.TabIndex = 5;
			tbProxyUserName.Text = "tbProxyUserName";

			// tbProxyPassword
			tbProxyPassword.Location = new Point(269, 334);
			tbProxyPassword.Name = "tbProxyPassword";
			tbProxyPassword.Size = new Size(200, 20);
			tbProxyPassword.TabIndex = 6;
			tbProxyPassword.Text = "tbProxyPassword";
			tbProxyPassword.UseSystemPasswordChar = true;

			// lblProxyUserName
			lblProxyUserName.AutoSize = true;
			lblProxyUserName.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblProxyUserName.Location = new Point(57, 314);
			lblProxyUserName.Name = "lblProxyUserName";
			lblProxyUserName.Size = new Size(113, 15);
			lblProxyUserName.TabIndex = 12;
			lblProxyUserName.Text = "lblProxyUserName";

			// lblProxyPassword
			lblProxyPassword.AutoSize = true;
			lblProxyPassword.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblProxyPassword.Location = new Point(266, 314);
			lblProxyPassword.Name = "lblProxyPassword";
			lblProxyPassword.Size = new Size(111, 15);
			lblProxyPassword.TabIndex = 13;
			lblProxyPassword.Text = "lblProxyPassword";

			// cbProvideCredentials
			cbProvideCredentials.AutoSize = true;
			cbProvideCredentials.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
			cbProvideCredentials.Location = new Point(60, 287);
			cbProvideCredentials.Name = "cbProvideCredentials";
			cbProvideCredentials.Size = new Size(144, 19);
			cbProvideCredentials.TabIndex = 4;
			cbProvideCredentials.Text = "cbProvideCredentials";
			cbProvideCredentials.UseVisualStyleBackColor = true;
			cbProvideCredentials.CheckedChanged += cbProvideCredentials_CheckedChanged;

			// lblError
			lblError.AutoSize = true;
			lblError.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblError.ForeColor = Color.Red;
			lblError.Location = new Point(57, 367);
			lblError.Name = "lblError";
			lblError.Size = new Size(49, 15);
			lblError.TabIndex = 14;
			lblError.Text = "lblError";

			// ProxyForm
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(530, 462);
			Controls.Add(lblError);
			Controls.Add(cbProvideCredentials);
			Controls.Add(lblProxyPassword);
			Controls.Add(lblProxyUserName);
			Controls.Add(tbProxyPassword);
			Controls.Add(tbProxyUserName);
			Controls.Add(lblProxyPort);
			Controls.Add(lblProxyAddress);
			Controls.Add(tbProxyPort);
			Controls.Add(tbProxyAddress);
			Controls.Add(cbAutoDetect);
			Controls.Add(cbUseProxy);
			Name = "ProxyForm";
			Controls.SetChildIndex(lblTitle, 0);
			Controls.SetChildIndex(cbUseProxy, 0);
			Controls.SetChildIndex(cbAutoDetect, 0);
			Controls.SetChildIndex(tbProxyAddress, 0);
			Controls.SetChildIndex(tbProxyPort, 0);
			Controls.SetChildIndex(lblProxyAddress, 0);
			Controls.SetChildIndex(lblProxyPort, 0);
			Controls.SetChildIndex(tbProxyUserName, 0);
			Controls.SetChildIndex(tbProxyPassword, 0);
			Controls.SetChildIndex(lblProxyUserName, 0);
			Controls.SetChildIndex(lblProxyPassword, 0);
			Controls.SetChildIndex(cbProvideCredentials, 0);
			Controls.SetChildIndex(lblError, 0);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
