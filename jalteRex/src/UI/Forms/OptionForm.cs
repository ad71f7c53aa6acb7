/*
 * Lets the user edit two settings in the shared configuration: the attachment folder name and the
 * number of days until expiry. The constructor takes a snapshot of both current values and loads
 * it into the text box and the numeric box. Saving writes each value to the configuration and
 * closes with OK only if both writes succeed. A cancelled close writes the snapshot back, which
 * undoes any value a failed save attempt has already stored.
 */
using BranoLix.UI.Forms;
using jalteRex.Resources;
using jalteRex.UI.Controls;
using Objects = jalteRex.Objects;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace jalteRex.UI.Forms
{
    public class OptionForm : DortaRexForm
    {
        #region Attributes
        /// <summary>
        /// The attribute that will stored the original FolderName, in case the user press the Cancel buttong.
        /// </summary>
        private readonly string _originFolderName;

        /// <summary>
        /// The attribute that will stored the original valid until days, in case the user press the Cancel buttong.
        /// </summary>
        private readonly int _originValidUntilDays;

        private TextBox tbFolder;
        private Label lblFolderName;
        private Label lblValidUntilDays;
        private SecureNumericUpDown numValidDate;
        private Label lblDays;
        private IContainer components = null;
        #endregion


        #region Constructors
        internal OptionForm()
            : base(Messages.ResourceManager)
        {
            InitializeComponent();
            SetLabelTexts();
            this.FormClosing += OptionForm_FormClosing;

            // The configured name must have at least one character, because Remove(0,1) throws on
            // an empty string. The snapshot kept here, and restored on cancel, is the name without
            // that first character.
            _originFolderName = Objects.Config.Instance.FolderNameOfAttachments.Remove(0,1); // remove the first leerzeichen, to prevent doble leerzeichen in UI
            _originValidUntilDays = Objects.Config.Instance.ValidUntilDays;

            tbFolder.Text = _originFolderName;
            numValidDate.Value = _originValidUntilDays;
        }
        #endregion


        #region Events
        private void OptionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close with any result other than Cancel leaves the configuration as the last save
            // left it.
            if (this.DialogResult == DialogResult.Cancel)
            {
                SetOrigin();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save();
        }
        #endregion


        #region Methods
        /// <summary>
        /// Sets the text of the form and its controls.
        /// </summary>
        private void SetLabelTexts()
        {
            this.Text = UILabels.TitleTabDortaRex;

            lblTitle.Text = UILabels.LabelChangeOptions;
            lblFolderName.Text = UILabels.LabelFolderName;
            lblValidUntilDays.Text = UILabels.LabelValidUntilDays;
            lblDays.Text = UILabels.LabelDays;
        }

        /// <summary>
        /// Sets the original Options.
        /// </summary>
        private void SetOrigin()
        {
            Objects.Config.Instance.SetFolderNameOfAttachments(_originFolderName);
            Objects.Config.Instance.ValidUntilDays = _originValidUntilDays;
        }

        /// <summary>
        /// Saves all Options and closes form successfull, if all saving options were successfull.
        /// </summary>
        private void Save()
        {
            // The single & runs both saves even when the first fails, so every warning appears at
            // once. For example, a rejected folder name with 30 days entered gives one warning and
            // keeps the form open, but 30 is already stored in the configuration until a cancel
            // restores the snapshot.
            bool success = SaveFolderNameOfAttachments() & SaveValidUntilDays();

            if  (success) 
            {
                CloseSuccessfull();
            } 
        }

        /// <summary>
        /// Saves the changed value for folder name of attachments.
        /// </summary>
        /// <returns>Whether the process was sucessfull.</returns>
        private bool SaveFolderNameOfAttachments()
		{
            bool isSuccessfull = true;

			// The input is trimmed before the configuration checks it. A rejected name brings up a
			// warning that lists the invalid folder names and the invalid characters, each joined
			// with commas.
			if (!Objects.Config.Instance.SetFolderNameOfAttachments(tbFolder.Text.Trim()))
			{
                isSuccessfull = false;
                Exceptions.DortaRexExceptionService.MessageBoxService.Show(
                    dsDotNetUtils.Constants.Messages.MessageType.Warning,
                    string.Format(
                        Messages.CheckFolderName,
                        Environment.NewLine,
                        string.Join(", ",General.DortaRexAgreements.InvalidFolderNames),
                        string.Join(", ", General.DortaRexAgreements.InvalidCharactersForCMIS)));
			} 

			return isSuccessfull;
		}

        /// <summary>
        /// Saves the changed value for valid until days.
        /// </summary>
        /// <returns>Whether the process was sucessfull.</returns>
        private bool SaveValidUntilDays()
		{
            bool isSuccessfull = true;

			// Text is empty when the user has cleared the box, even though Value still holds a
			// number. The designer limits Value to 1 through 365, so the conversion to int cannot
			// overflow.
			if (!string.IsNullOrEmpty(numValidDate.Text))
			{
				Objects.Config.Instance.ValidUntilDays = decimal.ToInt32(numValidDate.Value);
			}
			else
			{
                isSuccessfull = false;
                Exceptions.DortaRexExceptionService.MessageBoxService.Show(
                    dsDotNetUtils.Constants.Messages.MessageType.Warning,
                    Messages.EnterValidUntilDays);
			}
            return isSuccessfull;
		}
        
        /// <summary>
        /// Closes the form when the setings are saved.
        /// </summary>
        private void CloseSuccessfull()
		{
			// DialogResult is set to OK before Close, so the FormClosing handler does not restore
			// the snapshot.
			this.DialogResult = DialogResult.OK;
			this.Close();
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

        /// <summary>
        /// btnSave, btnCancel and lblTitle come from the base form; here they only get their tab
        /// order, and the save click is wired up. Each SetChildIndex call moves a control to index
        /// 0, the front of the z-order, so lblDays, set last, ends up in front. numValidDate starts
        /// at 7, and the constructor then overwrites that with the configured value.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbFolder = new TextBox();
            this.lblFolderName = new Label();
            this.lblValidUntilDays = new Label();
            this.numValidDate = new SecureNumericUpDown(
                Messages.SmallExpirationDateEntered,
                Messages.LargeExpirationDateEntered);
            this.lblDays = new Label();
            ((ISupportInitialize)this.numValidDate).BeginInit();
            this.SuspendLayout();

            // btnSave
            this.btnSave.TabIndex = 3;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);

            // btnCancel
            this.btnCancel.TabIndex = 4;

            // tbFolder
            this.tbFolder.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tbFolder.Location = new Point(58, 178);
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.Size = new Size(412, 20);
            this.tbFolder.TabIndex = 1;
            this.tbFolder.Text = "tbFolder";

            // lblFolderName
            this.lblFolderName.AutoSize = true;
            this.lblFolderName.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblFolderName.Location = new Point(55, 160);
            this.lblFolderName.Name = "lblFolderName";
            this.lblFolderName.Size = new Size(88, 15);
            this.lblFolderName.TabIndex = 6;
            this.lblFolderName.Text = "lblFolderName";

            // lblValidUntilDays
            this.lblValidUntilDays.AutoSize = true;
            this.lblValidUntilDays.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblValidUntilDays.Location = new Point(55, 220);
            this.lblValidUntilDays.Name = "lblValidUntilDays";
            this.lblValidUntilDays.Size = new Size(100, 15);
            this.lblValidUntilDays.TabIndex = 11;
            this.lblValidUntilDays.Text = "lblValidUntilDays";

            // numValidDate
            this.numValidDate.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.numValidDate.Location = new Point(58, 238);
            this.numValidDate.Maximum = 365m;
            this.numValidDate.Minimum = 1m;
            this.numValidDate.Name = "numValidDate";
            this.numValidDate.Size = new Size(60, 20);
            this.numValidDate.TabIndex = 2;
            this.numValidDate.Value = 7m;

            // lblDays
            this.lblDays.AutoSize = true;
            this.lblDays.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblDays.Location = new Point(124, 239);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new Size(48, 15);
            this.lblDays.TabIndex = 12;
            this.lblDays.Text = "lblDays";

            // OptionForm
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(530, 354);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.lblValidUntilDays);
            this.Controls.Add(this.numValidDate);
            this.Controls.Add(this.tbFolder);
            this.Controls.Add(this.lblFolderName);
            this.Name = "OptionForm";
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.lblFolderName, 0);
            this.Controls.SetChildIndex(this.tbFolder, 0);
            this.Controls.SetChildIndex(this.numValidDate, 0);
            this.Controls.SetChildIndex(this.lblValidUntilDays, 0);
            this.Controls.SetChildIndex(this.lblDays, 0);
            ((ISupportInitialize)this.numValidDate).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
