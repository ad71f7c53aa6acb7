/*
 * Edits the connection settings shared through Config.Instance. The constructor records the
 * current server, user name, password and Azure AD flag and fills the fields from them. Save
 * stores the server first, then either signs in through AzureAdAuthenticator or stores the typed
 * account and checks the connection, clears the session and closes with OK. A close whose
 * DialogResult is Cancel writes the recorded values back, which also undoes whatever a failed Save
 * had already stored.
 */
using BranoLix.UI.Forms;
using DotCMIS.Exceptions;
using jalteRex.Exceptions;
using jalteRex.Resources;
using Objects = jalteRex.Objects;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace jalteRex.UI.Forms
{
    /// <summary>
    /// Form to change the server and the account the add-in signs in with.
    /// </summary>
    public class ConnectionForm : DortaRexForm
    {
        #region Attributes
        /// <summary>
        /// Read once in the constructor. SetOrigin writes them back, because Save changes
        /// Config.Instance before any check can fail.
        /// </summary>
        private readonly Uri _originServer;
        private readonly string _originUsername;
        private readonly string _originPassword;
        private readonly bool _originWithAzureAd;

        private TextBox tbServer;
        private TextBox tbUser;
        private TextBox tbPassword;
        private CheckBox cbAzureAd;
        private Label lblServer;
        private Label lblUser;
        private Label lblPassword;
        #endregion


        #region Constructors
        internal ConnectionForm()
            : base(Messages.ResourceManager)
        {
            InitializeComponent();
            SetLabelTexts();
            this.FormClosing += ConnectionForm_FormClosing;

            _originServer = Objects.Config.Instance.Server;
            _originUsername = Objects.Config.Instance.Username;
            _originPassword = Objects.Config.Instance.Password;
            _originWithAzureAd = Objects.Config.Instance.WithAzureAd;

            // Config.Instance.Server is expected to be set, since AbsoluteUri is read from it.
            tbServer.Text = _originServer.AbsoluteUri;
            tbUser.Text = _originUsername;
            tbPassword.Text = _originPassword;
            // Checked starts false, so setting true here raises CheckedChanged and disables the
            // user and password boxes from the start.
            cbAzureAd.Checked = _originWithAzureAd;
        }
        #endregion


        #region Events
        private void ConnectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only Cancel restores; a successful save sets OK before closing.
            if (this.DialogResult == DialogResult.Cancel)
            {
                SetOrigin();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void cbAzureAd_CheckedChanged(object sender, EventArgs e)
        {
            // With Azure AD the account comes from the sign-in.
            tbUser.Enabled = !cbAzureAd.Checked;
            tbPassword.Enabled = !cbAzureAd.Checked;
        }
        #endregion


        #region Methods
        private void SetLabelTexts()
        {
            this.Text = UILabels.TitleTabDortaRex;

            lblTitle.Text = UILabels.LabelChangeServer;
            lblServer.Text = UILabels.LabelServer;
            lblUser.Text = UILabels.LabelUser;
            lblPassword.Text = UILabels.LabelPassword;
            cbAzureAd.Text = UILabels.CheckBoxAzureAd;
        }

        private void SetOrigin()
        {
            Objects.Config.Instance.Server = _originServer;
            Objects.Config.Instance.Username = _originUsername;
            Objects.Config.Instance.Password = _originPassword;
            Objects.Config.Instance.WithAzureAd = _originWithAzureAd;
        }

        /// <summary>
        /// Stores the server, checks the connection with what was entered and closes the form; a
        /// failed check shows its message and keeps the form open.
        /// </summary>
        private void Save()
        {
            // TrySetServer both checks and stores the trimmed address. On false the message quotes
            // the untrimmed text and the form stays open.
            if (!Objects.Config.Instance.TrySetServer(tbServer.Text.Trim()))
            {
                DortaRexExceptionService.MessageBoxService.Show(
                    dsDotNetUtils.Constants.Messages.MessageType.Warning,
                    string.Format(Messages.InvalidServerAddress, tbServer.Text));
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                if (cbAzureAd.Checked)
                {
                    // Run off the UI thread, so the sign-in's continuations do not wait for it.
                    var authenticator = new Objects.AzureAdAuthenticator(Objects.Config.Instance.Server.AbsoluteUri);
                    // Result blocks until the sign-in finishes. A fault surfaces as an
                    // AggregateException, which the first catch below handles.
                    Objects.Config.Instance.Username = Task.Run(() => authenticator.GetUsername()).Result;
                    // The password is left as it was; only the account name comes from the
                    // sign-in.
                    Objects.Config.Instance.WithAzureAd = true;
                }
                else
                {
                    Objects.Config.Instance.Username = tbUser.Text.Trim();
                    Objects.Config.Instance.Password = tbPassword.Text;
                    Objects.Config.Instance.WithAzureAd = false;
                    // The account is stored before the check, so a failing check leaves it in
                    // Config until a Cancel restores the recorded values.
                    Objects.Config.Instance.CheckConnection();
                }

                // The next attach opens a session with the new account.
                Objects.Config.Instance.ClearSession();
                // DialogResult is set before Close, so FormClosing sees OK and skips the restore.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (AggregateException e)
            {
                // GetBaseException gives the innermost exception, whose message is shown instead
                // of the wrapper's.
                DortaRexExceptionService.MessageBoxService.Show(
                    dsDotNetUtils.Constants.Messages.MessageType.Warning,
                    string.Format(Messages.AzureAdSignInFailed, e.GetBaseException().Message));
            }
            catch (CmisNotSupportedException e)
            {
                // The server did not open a repository for these credentials. The exception shows
                // its message as it is created.
                new DortaRexCredentialsException(e);
            }
            catch (Exception e)
            {
                // In every catch the form stays open with DialogResult unchanged, so the user can
                // correct the entry or cancel.
                new DortaRexGeneralException(e);
            }
            finally
            {
                // Runs on every path, including the successful Close.
                Cursor = Cursors.Default;
            }
        }
        #endregion


        #region Designer
        /// <summary>
        /// btnSave, btnCancel and lblTitle are not declared here; only their tab order and the save
        /// handler are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbServer = new TextBox();
            this.tbUser = new TextBox();
            this.tbPassword = new TextBox();
            this.cbAzureAd = new CheckBox();
            this.lblServer = new Label();
            this.lblUser = new Label();
            this.lblPassword = new Label();
            this.SuspendLayout();

            // btnSave
            this.btnSave.TabIndex = 5;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);

            // btnCancel
            this.btnCancel.TabIndex = 6;

            // lblServer
            this.lblServer.AutoSize = true;
            this.lblServer.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblServer.Location = new Point(55, 160);
            this.lblServer.Name = "lblServer";

            // tbServer
            this.tbServer.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tbServer.Location = new Point(58, 178);
            this.tbServer.Name = "tbServer";
            this.tbServer.Size = new Size(412, 20);
            this.tbServer.TabIndex = 1;

            // cbAzureAd
            this.cbAzureAd.AutoSize = true;
            this.cbAzureAd.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cbAzureAd.Location = new Point(58, 208);
            this.cbAzureAd.Name = "cbAzureAd";
            this.cbAzureAd.TabIndex = 2;
            this.cbAzureAd.CheckedChanged += new EventHandler(this.cbAzureAd_CheckedChanged);

            // lblUser
            this.lblUser.AutoSize = true;
            this.lblUser.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblUser.Location = new Point(55, 240);
            this.lblUser.Name = "lblUser";

            // tbUser
            this.tbUser.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tbUser.Location = new Point(58, 258);
            this.tbUser.Name = "tbUser";
            this.tbUser.Size = new Size(200, 20);
            this.tbUser.TabIndex = 3;

            // lblPassword
            this.lblPassword.AutoSize = true;
            this.lblPassword.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblPassword.Location = new Point(267, 240);
            this.lblPassword.Name = "lblPassword";

            // tbPassword
            this.tbPassword.Font = new Font("Arial", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tbPassword.Location = new Point(270, 258);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(200, 20);
            this.tbPassword.TabIndex = 4;
            this.tbPassword.UseSystemPasswordChar = true;

            // ConnectionForm
            this.ClientSize = new Size(530, 354);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.tbServer);
            this.Controls.Add(this.cbAzureAd);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbPassword);
            this.Name = "ConnectionForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
