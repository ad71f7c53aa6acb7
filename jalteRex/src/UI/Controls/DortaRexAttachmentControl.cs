using jalteRex.DotCMIS;
using jalteRex.Objects;
using jalteRex.UI.RibbonFunctionality;
using DotCMIS.Client;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace jalteRex.UI.Controls
{
    /// <summary>
    /// UserControl for the CustomTaskPane, that is used for DortaRex.
    /// </summary>
    internal class DortaRexAttachmentControl : UserControl
    {
        #region Fields & Constants

        /// <summary>
        /// The verticial and horizontal space between the controls.
        /// </summary>
        private const int CONTROL_SPACING = 5;
        /// <summary>
        /// The Height of the CustomTasPane.
        /// </summary>
        private const int CUSTOMTASKPANE_TITLE_HEIGHT = 60;

        private IContainer components = null;

        #endregion

        #region Constructor


        /// <summary>
        /// Constructor of the UserControl for the DortaRex CustomTaskPane.
        /// </summary>
        /// <param name="parentTaskPane">The reference to the CustomTaskPaneFacade.</param>
        /// <param name="cmisSession">The Session to the CMIS Service.</param>
        public DortaRexAttachmentControl(
            CustomTaskPaneFacade parentTaskPane,
            ISession cmisSession)
		{
            InitializeComponent();

            ParentTaskPane = parentTaskPane;
            // Checked once per control. The OptionControl is added or left out for this control's
            // whole lifetime.
            IsWatchPluginInstalled = WatchUtils.IsWatchPluginInstalled(cmisSession);

            // The order of adding is a rule: the properties read Controls[0], [1] and [2] by
            // position. Reordering these adds breaks AttachmentPanel, FileProtectionControl and
            // OptionControl.
            this.Controls.Add(new AttachmentPanel(this));

            FileProtectionControl fileProtectionControl = new FileProtectionControl();
            fileProtectionControl.NumValidUntilDays = Config.Instance.ValidUntilDays;
            this.Controls.Add(fileProtectionControl);

            if (IsWatchPluginInstalled) 
            {
                // Index 2 exists only in this branch. OptionControl must not be read unless
                // IsWatchPluginInstalled is true, because the index would be out of range.
                this.Controls.Add(new OptionControl());
            } 

            // Subscribed after the adds, because AttachmentPanel resolves to Controls[0].
            this.AttachmentPanel.SizeChanged += new EventHandler(AttachmentPanel_SizeChanged);
            this.SizeChanged += new EventHandler(DortaRexAttachmentControl_SizeChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Property for the reference of the <see cref="CustomTaskPaneFacade"/>.
        /// </summary>
        public CustomTaskPaneFacade ParentTaskPane { get; }

        /// <summary>
        /// Property of the <see cref="AttachmentPanel"/>.
        /// It uses the first <see cref="Control"/>.
        /// </summary>
        public AttachmentPanel AttachmentPanel => Controls[0] as AttachmentPanel;

        /// <summary>
		/// Returns the FileProtectionControl from the Controls.
		/// </summary>
		public FileProtectionControl FileProtectionControl => Controls[1] as FileProtectionControl;

        /// <summary>
        /// Property if the Watch Plugin is installed.
        /// </summary>
        public bool IsWatchPluginInstalled { get; }

        /// <summary>
		/// Returns the OptionControl from the Controls.
		/// </summary>
		public OptionControl OptionControl => Controls[2] as OptionControl;

        #endregion

        #region Events

        /// <summary>
		/// Triggers when the size of this control changes. This will change the with of the <see cref="CustomTaskPaneFacade"/>.
		/// </summary>
		private void DortaRexAttachmentControl_SizeChanged(object sender, EventArgs e)
        {
            // The panel width follows this control only once the task pane exists.
            if (ParentTaskPane.BaseCustomTaskPane != null) 
            {
                this.AttachmentPanel.Width = this.Width;
            }
        }

        /// <summary>
        /// Triggers when the size of the <see cref="AttachmentPanel"/> is changed.
        /// This Event will then change the location of the controls and resize the with and height of the <see cref="CustomTaskPaneFacade"/>.
        /// </summary>
        private void AttachmentPanel_SizeChanged(object sender, EventArgs e)
        {
            SetLocationOfControls();
            SetHeightOfCustomTaskPane();
        }

        #endregion

        #region Methods

        /// <summary>
		/// Sets the Location of the <see cref="FileProtectionControl"/> and <see cref="OptionControl"/>.
		/// </summary>
		private void SetLocationOfControls()
        {
            // X is kept and only Y moves to just below the panel. For a panel height of 100, Y is
            // 105.
            this.FileProtectionControl.Location = new Point(
                this.FileProtectionControl.Location.X,
                this.AttachmentPanel.Height + CONTROL_SPACING);

            if (IsWatchPluginInstalled) 
            {
                // Placed on the same row, to the right of FileProtectionControl with the same
                // spacing.
                this.OptionControl.Location = new Point(
                    this.FileProtectionControl.Location.X + this.FileProtectionControl.Width + CONTROL_SPACING,
                    this.AttachmentPanel.Height + CONTROL_SPACING);
            }
        }

        /// <summary>
        /// Sets the Height of the <see cref="CustomTaskPaneFacade"/>.
        /// </summary>
        private void SetHeightOfCustomTaskPane()
		{
            // Any exception is dropped, including a null BaseCustomTaskPane; the pane height is
            // then left as it was.
            try
			{
                // OptionControl shares a row with FileProtectionControl, so only one of them adds
                // height. For a panel of 100 and a FileProtectionControl of 40, the height is 60 +
                // 100 + 5 + 40 = 205.
                int height = 
                    CUSTOMTASKPANE_TITLE_HEIGHT + 
                    this.AttachmentPanel.Height + 
                    CONTROL_SPACING + 
                    this.FileProtectionControl.Height;

                ParentTaskPane.BaseCustomTaskPane.Height = height;
            } catch {}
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
            this.SuspendLayout();

            // DortaRexAttachmentControl
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Margin = new Padding(5, 5, 5, 11);
            this.Name = "DortaRexAttachmentControl";
            this.Size = new Size(138, 137);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
