namespace jalteRex.UI.RibbonFunctionality
{
    internal partial class SendableItemFacade
    {
        public ThisAddIn ParentAddIn { get; }

        private void AddEvents()
        {
            BaseSendItem.BeforeSend += SendItem_Send;
            BaseSendItem.BeforeClose += SendItem_Close;
        }

        private void RemoveEvents()
        {
            BaseSendItem.BeforeSend -= SendItem_Send;
            BaseSendItem.BeforeClose -= SendItem_Close;
        }

        /// <summary>
        /// The user closed the pane: its files are dropped from the server, and the next attach
        /// starts with a new folder.
        /// </summary>
        private void TaskPaneFacade_TaskPaneClosed()
        {
            CancelUploading();
            PrepareDeleting();
            _uploadFolder = null;
        }
    }
}
