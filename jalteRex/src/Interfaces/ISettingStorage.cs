namespace jalteRex.Objects
{
    /// <summary>
    /// The add-in settings as the older versions kept them.
    /// </summary>
    interface ISettingStorage
    {
        bool FirstUse { get; set; }

        int ValidUntilDays { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        string Server { get; set; }

        string AttachmentFolder { get; set; }

        string RepositoryId { get; }
    }
}
