/*
 * Exposes the add-in's settings as typed properties on one shared instance. Every getter and
 * setter forwards to StorageUtils with a fixed key and an Outlook user-property type (yes/no,
 * integer or text), and each getter also passes a default. Nothing is cached here, so each read
 * goes back through StorageUtils.
 */
using jalteRex.Utils.Objects;
using Microsoft.Office.Interop.Outlook;

namespace jalteRex.Objects
{
	internal class AddInSettingStorage : ISettingStorage
	{

		/// <summary>
		/// Created on the first read of Instance; the private constructor leaves that getter as the
		/// only way to get an object.
		/// </summary>
		private static AddInSettingStorage _instance = null;
		private AddInSettingStorage() { }

		public static AddInSettingStorage Instance
		{
			// The instance is built only while _instance is null, and later reads return that same
			// object.
			get => _instance ?? (_instance = new AddInSettingStorage());
		}

		/// <summary>
		/// StorageUtils reads and writes each setting under these key names, so renaming one
		/// changes which stored value is found.
		/// </summary>
		private const string FIRST_USE = "firstUse";
		private const string VALID_UNTIL_DAYS = "validUntilDays";
		private const string USERNAME = "username";
		private const string PASSWORD = "password";
		private const string SERVER = "server";
		private const string ATTACHMENT_FOLDER = "attachmentFolder";
		private const string REPOSITORY_ID = "repositoryId";

		/// <summary>
		/// These defaults go to StorageUtils.GetProperty with each key, and their types match the
		/// properties they back.
		/// </summary>
		private const bool FIRST_USE_DEFAULT = true;
		private const int VALID_UNTIL_DAYS_DEFAULT = 7;
		private const string USERNAME_DEFAULT = "";
		private const string PASSWORD_DEFAULT = "";
		private const string SERVER_DEFAULT = "";
		private const string ATTACHMENT_FOLDER_DEFAULT = ".Outlook-Anhaenge";
		private const string REPOSITORY_ID_DEFAULT = "default";

		public bool FirstUse { 
			get => StorageUtils.GetProperty(FIRST_USE, OlUserPropertyType.olYesNo, FIRST_USE_DEFAULT); 
			set => StorageUtils.SetProperty(FIRST_USE, OlUserPropertyType.olYesNo, value); }

		public int ValidUntilDays { 
			get => StorageUtils.GetProperty(VALID_UNTIL_DAYS, OlUserPropertyType.olInteger, VALID_UNTIL_DAYS_DEFAULT); 
			set => StorageUtils.SetProperty(VALID_UNTIL_DAYS, OlUserPropertyType.olInteger, value); }

		public string Username { 
			get => StorageUtils.GetProperty(USERNAME, OlUserPropertyType.olText, USERNAME_DEFAULT); 
			set => StorageUtils.SetProperty(USERNAME, OlUserPropertyType.olText, value); }

		public string Password { 
			get => StorageUtils.GetProperty(PASSWORD, OlUserPropertyType.olText, PASSWORD_DEFAULT); 
			set => StorageUtils.SetProperty(PASSWORD, OlUserPropertyType.olText, value); }

		public string Server { 
			get => StorageUtils.GetProperty(SERVER, OlUserPropertyType.olText, SERVER_DEFAULT); 
			set => StorageUtils.SetProperty(SERVER, OlUserPropertyType.olText, value); }

		public string AttachmentFolder { 
			get => StorageUtils.GetProperty(ATTACHMENT_FOLDER, OlUserPropertyType.olText, ATTACHMENT_FOLDER_DEFAULT); 
			set => StorageUtils.SetProperty(ATTACHMENT_FOLDER, OlUserPropertyType.olText, value); }

		/// <summary>
		/// There is no setter, so this class never writes the repository id.
		/// </summary>
		public string RepositoryId => StorageUtils.GetProperty(REPOSITORY_ID, OlUserPropertyType.olText, REPOSITORY_ID_DEFAULT);
	}
}
