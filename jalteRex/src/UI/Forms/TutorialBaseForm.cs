/*
 * Shows a tutorial as a chain of pages. Each page gives a title, a description, an image and two
 * button captions, and links to its previous and next page. The back and next buttons replace the
 * current page with the linked one and redraw the form. When the current page becomes null,
 * whether it was null at the start or the user stepped past either end of the chain, the form
 * closes and disposes itself. The navigation and display methods are virtual, so subclasses can
 * change them.
 */
using jalteRex.Objects;
using jalteRex.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace jalteRex.UI.Forms
{
	public class TutorialBaseForm : Form
	{
		#region Fields

		protected ITutorialPage CurrentPage;

		private PictureBox pictureBox1;
		protected Label lblTitle;
		private Label Line;
		private Panel panel1;
		protected Label lblContent;
		private PictureBox pbContent;
		protected Button btnNext;
		protected Button btnBack;
		private IContainer components = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of the Tutorial UserControl.
		/// </summary>
		/// <param name="startPage"></param>
		public TutorialBaseForm(ITutorialPage startPage)
		{
			InitializeComponent();

			CurrentPage = startPage;

			SetLabelTexts();
			ShowPage();
		}

		#endregion

		#region Events

		/// <summary>
		/// Navigates to the Previous Page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBack_Click(object sender, EventArgs e)
		{
			NavigateToBackPage();
		}

		/// <summary>
		/// Navigates to the Next Page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnNext_Click(object sender, EventArgs e)
		{
			NavigateToNextPage();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the Information of the current form.
		/// </summary>
		protected virtual void ShowPage()
		{
			if (!CloseIfNoCurrentPage())
			{
				// The first caption goes on the back button and the second on the next button, so
				// each page supplies its own labels for them.
				btnBack.Text = CurrentPage.TextFirstButton;
				btnNext.Text = CurrentPage.TextSecondButton;
				lblTitle.Text = CurrentPage.Title;
				lblContent.Text = CurrentPage.Description;
				pbContent.Image = CurrentPage.Image;
			}
		}

		/// <summary>
		/// Navigates to the Previous Page.
		/// </summary>
		protected virtual void NavigateToBackPage()
		{
			CurrentPage = CurrentPage.PreviousPage;
			ShowPage();
		}

		/// <summary>
		/// Navigates to the Next Page.
		/// </summary>
		protected virtual void NavigateToNextPage()
		{
			CurrentPage = CurrentPage.NextPage;
			ShowPage();
		}

		/// <summary>
		/// Sets the Text of the form.
		/// </summary>
		private void SetLabelTexts()
		{
			Text = UILabels.TitleDortaRex;
		}

		/// <summary>
		/// Closes the form if no page is selected.
		/// </summary>
		/// <returns>If the form is closed</returns>
		private bool CloseIfNoCurrentPage()
		{
			var emptyPage = CurrentPage is null;
			if (emptyPage)
			{
				// Dispose follows Close, so the form cannot be shown again once the chain has run
				// out.
				Close();
				Dispose();
			}
			return emptyPage;
		}
		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(TutorialBaseForm));
			this.lblTitle = new Label();
			this.Line = new Label();
			this.panel1 = new Panel();
			this.btnNext = new Button();
			this.btnBack = new Button();
			this.pictureBox1 = new PictureBox();
			this.lblContent = new Label();
			this.pbContent = new PictureBox();
			this.panel1.SuspendLayout();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			((ISupportInitialize)this.pbContent).BeginInit();
			this.SuspendLayout();

			// lblTitle
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new Font("Arial", 14f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblTitle.ForeColor = Color.Gray;
			this.lblTitle.Location = new Point(53, 115);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(64, 22);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "lblTitle";

			// Line
			this.Line.BorderStyle = BorderStyle.FixedSingle;
			this.Line.ForeColor = Color.LightGray;
			this.Line.Location = new Point(58, 142);
			this.Line.Name = "Line";
			this.Line.Size = new Size(480, 2);
			this.Line.TabIndex = 0;

			// panel1
			this.panel1.BackColor = Color.FromArgb(224, 224, 224);
			this.panel1.Controls.Add(this.btnNext);
			this.panel1.Controls.Add(this.btnBack);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 513);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(597, 50);
			this.panel1.TabIndex = 3;

			// btnNext
			this.btnNext.AutoSize = true;
			this.btnNext.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnNext.Location = new Point(509, 11);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new Size(76, 27);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "btnNext";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);

			// btnBack
			this.btnBack.AutoSize = true;
			this.btnBack.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnBack.Location = new Point(427, 11);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(76, 27);
			this.btnBack.TabIndex = 1;
			this.btnBack.Text = "btnBack";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new EventHandler(this.btnBack_Click);

			// pictureBox1
			this.pictureBox1.Image = FileResources.logo_ds_business_filemanager_rgb_276;
			this.pictureBox1.Location = new Point(57, 25);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(276, 77);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;

			// lblContent
			this.lblContent.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblContent.ForeColor = Color.Gray;
			this.lblContent.Location = new Point(55, 155);
			this.lblContent.Name = "lblContent";
			this.lblContent.Size = new Size(483, 49);
			this.lblContent.TabIndex = 4;
			this.lblContent.Text = "lblContent";

			// pbContent
			this.pbContent.Location = new Point(57, 208);
			this.pbContent.Name = "pbContent";
			this.pbContent.Size = new Size(481, 280);
			this.pbContent.TabIndex = 5;
			this.pbContent.TabStop = false;

			// TutorialBaseForm
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new Size(597, 563);
			this.Controls.Add(this.pbContent);
			this.Controls.Add(this.lblContent);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.Line);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Name = "TutorialBaseForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "dortaRexForm";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)this.pictureBox1).EndInit();
			((ISupportInitialize)this.pbContent).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}

}
