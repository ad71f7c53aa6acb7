namespace jalteRex.UI.Controls
{
  partial class OptionControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cbWatch = new System.Windows.Forms.CheckBox();
      this.gbWatch = new System.Windows.Forms.GroupBox();
      this.gbWatch.SuspendLayout();
      this.SuspendLayout();
      // 
      // cbWatch
      // 
      this.cbWatch.AutoSize = true;
      this.cbWatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.cbWatch.Location = new System.Drawing.Point(10, 23);
      this.cbWatch.Margin = new System.Windows.Forms.Padding(2);
      this.cbWatch.Name = "cbWatch";
      this.cbWatch.Size = new System.Drawing.Size(73, 19);
      this.cbWatch.TabIndex = 11;
      this.cbWatch.Text = "cbWatch";
      this.cbWatch.UseVisualStyleBackColor = true;
      // 
      // gbWatch
      // 
      this.gbWatch.AutoSize = true;
      this.gbWatch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbWatch.Controls.Add(this.cbWatch);
      this.gbWatch.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbWatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.gbWatch.Location = new System.Drawing.Point(0, 0);
      this.gbWatch.Margin = new System.Windows.Forms.Padding(2);
      this.gbWatch.Name = "gbWatch";
      this.gbWatch.Padding = new System.Windows.Forms.Padding(10, 3, 3, 3);
      this.gbWatch.Size = new System.Drawing.Size(160, 64);
      this.gbWatch.TabIndex = 22;
      this.gbWatch.TabStop = false;
      this.gbWatch.Text = "gbWatch";
      // 
      // OptionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.gbWatch);
      this.Margin = new System.Windows.Forms.Padding(2);
      this.MaximumSize = new System.Drawing.Size(320, 64);
      this.Name = "OptionControl";
      this.Size = new System.Drawing.Size(160, 64);
      this.gbWatch.ResumeLayout(false);
      this.gbWatch.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.CheckBox cbWatch;
    private System.Windows.Forms.GroupBox gbWatch;
  }
}
