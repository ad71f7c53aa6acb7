namespace jalteRex.UI.Controls
{
    partial class FileProtectionControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDays = new System.Windows.Forms.Label();
            this.lblValidUntilDays = new System.Windows.Forms.Label();
            this.numValidDate = new jalteRex.UI.Controls.SecureNumericUpDown();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.cbPassword = new System.Windows.Forms.CheckBox();
            this.gbProtectFile = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.numValidDate)).BeginInit();
            this.gbProtectFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDays
            // 
            this.lblDays.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDays.AutoSize = true;
            this.lblDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDays.Location = new System.Drawing.Point(303, 41);
            this.lblDays.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(47, 15);
            this.lblDays.TabIndex = 15;
            this.lblDays.Text = "lblDays";
            // 
            // lblValidUntilDays
            // 
            this.lblValidUntilDays.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblValidUntilDays.AutoSize = true;
            this.lblValidUntilDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValidUntilDays.Location = new System.Drawing.Point(254, 17);
            this.lblValidUntilDays.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.lblValidUntilDays.Name = "lblValidUntilDays";
            this.lblValidUntilDays.Size = new System.Drawing.Size(99, 15);
            this.lblValidUntilDays.TabIndex = 14;
            this.lblValidUntilDays.Text = "lblValidUntilDays";
            // 
            // numValidDate
            // 
            this.numValidDate.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.numValidDate.AutoSize = true;
            this.numValidDate.Location = new System.Drawing.Point(257, 39);
            this.numValidDate.Margin = new System.Windows.Forms.Padding(1);
            this.numValidDate.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.numValidDate.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numValidDate.Name = "numValidDate";
            this.numValidDate.Size = new System.Drawing.Size(44, 21);
            this.numValidDate.TabIndex = 13;
            this.numValidDate.TooBigMessage = global::jalteRex.Resources.Messages.LargeExpirationDateEntered;
            this.numValidDate.TooSmallMessage = global::jalteRex.Resources.Messages.SmallExpirationDateEntered;
            this.numValidDate.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbPassword.BackColor = System.Drawing.SystemColors.Control;
            this.tbPassword.Enabled = false;
            this.tbPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbPassword.Location = new System.Drawing.Point(11, 39);
            this.tbPassword.Margin = new System.Windows.Forms.Padding(1);
            this.tbPassword.MaximumSize = new System.Drawing.Size(253, 50);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(110, 21);
            this.tbPassword.TabIndex = 12;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // cbPassword
            // 
            this.cbPassword.AutoSize = true;
            this.cbPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbPassword.Location = new System.Drawing.Point(11, 18);
            this.cbPassword.Margin = new System.Windows.Forms.Padding(1);
            this.cbPassword.MaximumSize = new System.Drawing.Size(250, 30);
            this.cbPassword.Name = "cbPassword";
            this.cbPassword.Size = new System.Drawing.Size(93, 19);
            this.cbPassword.TabIndex = 11;
            this.cbPassword.Text = "cbPassword";
            this.cbPassword.UseVisualStyleBackColor = true;
            this.cbPassword.CheckedChanged += new System.EventHandler(this.cbPassword_CheckedChanged);
            // 
            // gbProtectFile
            // 
            this.gbProtectFile.Controls.Add(this.cbPassword);
            this.gbProtectFile.Controls.Add(this.lblValidUntilDays);
            this.gbProtectFile.Controls.Add(this.numValidDate);
            this.gbProtectFile.Controls.Add(this.lblDays);
            this.gbProtectFile.Controls.Add(this.tbPassword);
            this.gbProtectFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbProtectFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbProtectFile.Location = new System.Drawing.Point(0, 0);
            this.gbProtectFile.Margin = new System.Windows.Forms.Padding(1);
            this.gbProtectFile.MaximumSize = new System.Drawing.Size(600, 64);
            this.gbProtectFile.Name = "gbProtectFile";
            this.gbProtectFile.Padding = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.gbProtectFile.Size = new System.Drawing.Size(366, 64);
            this.gbProtectFile.TabIndex = 22;
            this.gbProtectFile.TabStop = false;
            this.gbProtectFile.Text = "gbProtectFile";
            this.gbProtectFile.Enter += new System.EventHandler(this.GbProtectFile_Enter);
            // 
            // FileProtectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.gbProtectFile);
            this.Location = new System.Drawing.Point(10, 0);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.MaximumSize = new System.Drawing.Size(600, 69);
            this.Name = "FileProtectionControl";
            this.Size = new System.Drawing.Size(366, 64);
            ((System.ComponentModel.ISupportInitialize)(this.numValidDate)).EndInit();
            this.gbProtectFile.ResumeLayout(false);
            this.gbProtectFile.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.Label lblValidUntilDays;
        private SecureNumericUpDown numValidDate;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.CheckBox cbPassword;
        private System.Windows.Forms.GroupBox gbProtectFile;
    }
}
