/*
 * Builds a fixed-size, centered dialog base with a gray title over a thin line and a bottom-docked
 * panel holding Save and Cancel. Their captions come from the given resources. Enter triggers
 * Save, and Escape triggers Cancel.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace BranoLix.UI.Forms
{
	/// <summary>
	/// Base of the settings forms: a title at the top and Save and Cancel in a bottom panel.
	/// Cancel closes with DialogResult.Cancel, so the forms restore their values on it.
	/// </summary>
	public class DortaRexForm : Form
	{
		#region Fields

		protected Label lblTitle;
		protected Button btnSave;
		protected Button btnCancel;
		private Label Line;
		private Panel panel1;

		#endregion
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DortaRexForm"/> class.
		/// </summary>
		/// <param name="resourceManager">The resources holding "ButtonSave" and "ButtonCancel".</param>
		public DortaRexForm(ResourceManager resourceManager)
		{
			// The buttons exist only after InitializeComponent, so their texts are set afterwards.
			InitializeComponent();
			btnSave.Text = resourceManager.GetString("ButtonSave");
			btnCancel.Text = resourceManager.GetString("ButtonCancel");
		}

		#endregion
		#region Designer

		private void InitializeComponent()
		{
			lblTitle = new Label();
			Line = new Label();
			panel1 = new Panel();
			btnSave = new Button();
			btnCancel = new Button();
			panel1.SuspendLayout();
			SuspendLayout();

			// lblTitle
			lblTitle.AutoSize = true;
			lblTitle.Font = new Font("Arial", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblTitle.ForeColor = Color.Gray;
			lblTitle.Location = new Point(53, 115);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new Size(64, 22);
			lblTitle.TabIndex = 20;
			lblTitle.Text = "lblTitle";

			// Line
			Line.BorderStyle = BorderStyle.FixedSingle;
			Line.ForeColor = Color.LightGray;
			Line.Location = new Point(58, 142);
			Line.Name = "Line";
			Line.Size = new Size(412, 2);
			Line.TabIndex = 21;

			// panel1
			panel1.BackColor = Color.FromArgb(224, 224, 224);
			panel1.Controls.Add(btnSave);
			panel1.Controls.Add(btnCancel);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(0, 250);
			panel1.Name = "panel1";
			panel1.Size = new Size(530, 50);
			panel1.TabIndex = 22;

			// btnSave
			btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnSave.AutoSize = true;
			btnSave.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnSave.Location = new Point(360, 11);
			btnSave.Name = "btnSave";
			btnSave.Size = new Size(76, 27);
			btnSave.TabIndex = 0;
			btnSave.Text = "btnSave";
			btnSave.UseVisualStyleBackColor = true;

			// btnCancel
			btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnCancel.AutoSize = true;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnCancel.Location = new Point(442, 11);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(76, 27);
			btnCancel.TabIndex = 1;
			btnCancel.Text = "btnCancel";
			btnCancel.UseVisualStyleBackColor = true;

			// DortaRexForm
			AcceptButton = btnSave;
			BackColor = Color.White;
			CancelButton = btnCancel;
			ClientSize = new Size(530, 300);
			Controls.Add(panel1);
			Controls.Add(Line);
			Controls.Add(lblTitle);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			Name = "DortaRexForm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "dortaRexForm";
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
