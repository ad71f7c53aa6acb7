using ExceptionService = BranoLix.Exceptions.DortaRexExceptionService;
using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BranoLix.Proxy;
using dsDotNetUtils.Constants.Messages;
using UILabels = BranoLix.Resources.UILabels;

namespace BranoLix.UI.Forms
{
	/// <summary>
	/// A form by which the user can change the system-wide proxy settings.
	/// </summary>
	public partial class ProxyForm : DortaRexForm
	{
		#region Fields

		/// <summary>
		/// Use proxy settings before changing them.
		/// </summary>
		private readonly bool _originUseProxy;

		/// <summary>
		/// Auto detect before changing.
		/// </summary>
		private readonly bool _originAutoDetect;

		/// <summary>
		/// Proxy address before changing.
		/// </summary>
		private readonly string _originProxyAddress;

		/// <summary>
		/// Proxy port before changing.
		/// </summary>
		private readonly string _originProxyPort;

		/// <summary>
		/// Proxy user before changing.
		/// </summary>
		private readonly string _originProxyUserName;

		/// <summary>
		/// Proxy password before changing.
		/// </summary>
		private readonly string _originProxyPassword;

		/// <summary>
		/// Module tag in app.config-file for system proxy settings.
		/// </summary>
		private const string MODULE_TAG = "//system.net/defaultProxy/module";

		/// <summary>
		/// Default proxy tag in app.config-file for system proxy settings.
		/// </summary>
		private const string DEFAULT_PROXY_TAG = "//system.net/defaultProxy";

		/// <summary>
		/// BranoLix proxy class and assembly.
		/// </summary>
		private const string PROXYCLASS_AND_ASSEMBLY = "BranoLix.Proxy.Proxy, BranoLix";

		/// <summary>
		/// Enabled attribute.
		/// </summary>
		private const string ENABLED = "enabled";

		/// <summary>
		/// Module element.
		/// </summary>
		private const string MODULE = "module";

		/// <summary>
		/// Type attribute.
		/// </summary>
		private const string TYPE = "type";

		#endregion
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ProxyForm"/> class.
		/// </summary>
		public ProxyForm() : base(UILabels.ResourceManager)
		{
			InitializeComponent();
			SetLabelTexts();
			FormClosing += ProxyForm_FormClosing;

			// read current proxy settings
			_originUseProxy = Proxy.Proxy.ProxyCredentials.ProxyEnabled;
			_originAutoDetect = Proxy.Proxy.ProxyCredentials.ProxyAutoDetect;
			_originProxyAddress = Proxy.Proxy.ProxyCredentials.ProxyAddress;
			_originProxyPort = Proxy.Proxy.ProxyCredentials.ProxyPort;
			_originProxyUserName = Proxy.Proxy.ProxyCredentials.ProxyUserName;
			_originProxyPassword = Proxy.Proxy.ProxyCredentials.ProxyPassword;

			// set current proxy settings into text fields
			cbUseProxy.Checked = _originUseProxy;
			cbAutoDetect.Checked = _originAutoDetect;
			// Only a stored user name checks the box. A stored password without a user name leaves
			// it unchecked.
			cbProvideCredentials.Checked = !string.IsNullOrEmpty(Proxy.Proxy.ProxyCredentials.ProxyUserName); // check if there are user and password; if so, check the 'provideUser&PSWD' box
			// These assignments replace the designer placeholder texts.
			tbProxyAddress.Text = _originProxyAddress;
			tbProxyPort.Text = _originProxyPort;
			tbProxyUserName.Text = _originProxyUserName;
			tbProxyPassword.Text = _originProxyPassword;

			// The CheckedChanged handlers fired by the assignments above ran with partly set
			// state. This call applies the final combination.
			SetProxySettingsInputStatus();
		}

		#endregion
		#region Eventhandler

		private void cbUseProxy_CheckedChanged(object sender, EventArgs e)
		{
			SetProxySettingsInputStatus();
		}

		private void cbAutoDetect_CheckedChanged(object sender, EventArgs e)
		{
			SetProxySettingsInputStatus();
		}

		private void cbProvideCredentials_CheckedChanged(object sender, EventArgs e)
		{
			SetProxySettingsInputStatus();

			if (!cbProvideCredentials.Checked)
			{
				// clear out input fields
				tbProxyUserName.Text = String.Empty;
				// Save writes these texts as they are, so unchecking drops any stored credentials
				// on save.
				tbProxyPassword.Text = String.Empty;
			}
		}

		private void ProxyForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only Cancel restores. An OK result from Save keeps the new values.
			if (DialogResult != DialogResult.Cancel) return;

			// cancel -> back to origin
			SetOrigin();
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			Save();
		}

		#endregion
		#region Utility methods

		private void SetLabelTexts()
		{
			lblTitle.Text = UILabels.LabelChangeProxy;
			lblProxyAddress.Text = UILabels.LabelProxyAddress;
			lblProxyPort.Text = UILabels.LabelPort;
			lblProxyUserName.Text = UILabels.LabelUser;
			lblProxyPassword.Text = UILabels.LabelPassword;
			lblError.Text = string.Empty; // set label up so that measurements are correct when reposition this label
			cbUseProxy.Text = UILabels.CheckBoxUseProxy;
			cbAutoDetect.Text = UILabels.CheckBoxAutoDetect;
			cbProvideCredentials.Text = UILabels.CheckBoxProvideCredentials;
		}

		/// <summary>
		/// Set proxy settings to origin.
		/// </summary>
		private void SetOrigin()
		{
			Proxy.Proxy.ProxyCredentials.ProxyEnabled = _originUseProxy;
			Proxy.Proxy.ProxyCredentials.ProxyAutoDetect = _originAutoDetect;
			Proxy.Proxy.ProxyCredentials.ProxyAddress = _originProxyAddress;
			Proxy.Proxy.ProxyCredentials.ProxyPort = _originProxyPort;
			Proxy.Proxy.ProxyCredentials.ProxyUserName = _originProxyUserName;
			Proxy.Proxy.ProxyCredentials.ProxyPassword = _originProxyPassword;
		}

		private void Save()
		{
			try
			{
				// show waiting cursor
				Cursor = Cursors.WaitCursor;

				if (IsUserInputValid())
				{
					Proxy.Proxy.ProxyCredentials.ProxyEnabled = cbUseProxy.Checked;
					Proxy.Proxy.ProxyCredentials.ProxyAutoDetect = cbAutoDetect.Checked;
					Proxy.Proxy.ProxyCredentials.ProxyAddress = tbProxyAddress.Text;
					Proxy.Proxy.ProxyCredentials.ProxyPort = tbProxyPort.Text;
					Proxy.Proxy.ProxyCredentials.ProxyUserName = tbProxyUserName.Text;
					Proxy.Proxy.ProxyCredentials.ProxyPassword = tbProxyPassword.Text;

					// save proxy settings in app.config
					SetProxyAppConfigSettings();

					ExceptionService.MessageBoxService.Show(MessageType.Information, UILabels.ProxyRestart);
					// DialogResult must be OK before Close, because FormClosing restores the
					// original values on any Cancel result.
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			finally
			{
				// The cursor is reset even when validation fails or the configuration write
				// throws.
				Cursor = Cursors.Default;
			}
		}

		private bool IsUserInputValid()
		{
			var valid = false;

			// Fields are checked only for a manual proxy. With auto-detect or no proxy, whatever
			// text is in the boxes is still saved without checks.
			if (cbUseProxy.Checked && !cbAutoDetect.Checked)
			{
				// The checks short-circuit, so lblError shows the message of the first failing
				// check only.
				if (AddressAndPortGiven() && IsProxyAddressValid() && IsProxyPortValid())
				{
					if (cbProvideCredentials.Checked)
					{
						if (UserNameAndPasswordGiven())
						{
							valid = true;
						}
					}
					else
					{
						// credentials checkbox is not checked so there is no need to provide username and password
						valid = true;
					}
				}
			}
			else
			{
				// user wants to either: autodetect proxy settings or not use a proxy at all and in any case there is no need to provide proxy
				// information
				valid = true;
			}

			return valid;
		}

		private bool AddressAndPortGiven()
		{
			var valid = true;

			// Both empty is tested first so that a single combined message replaces the two
			// separate ones.
			if (string.IsNullOrEmpty(tbProxyAddress.Text) && string.IsNullOrEmpty(tbProxyPort.Text))
			{
				lblError.Text = UILabels.ProvideProxyUrlAndPort;
				valid = false;
			}
			else if (string.IsNullOrEmpty(tbProxyPort.Text))
			{
				lblError.Text = UILabels.ProvideProxyPort;
				valid = false;
			}
			else if (string.IsNullOrEmpty(tbProxyAddress.Text))
			{
				lblError.Text = UILabels.ProvideProxyUrl;
				valid = false;
			}

			return valid;
		}

		private bool IsProxyAddressValid()
		{
			var valid = true;

			// Either an IP address pattern or a hostname pattern is accepted.
			if (!ProxyUtils.ValidIpAddressRegex.IsMatch(tbProxyAddress.Text) && !ProxyUtils.ValidHostnameRegex.IsMatch(tbProxyAddress.Text))
			{
				lblError.Text = UILabels.ProvideValidProxyUrl;
				valid = false;
			}

			return valid;
		}

		private bool IsProxyPortValid()
		{
			var valid = true;

			// The default TryParse style allows surrounding whitespace and a sign. " 8080 " and
			// "+80" pass, while "0", "65536" and "80a" fail. The text is stored as typed, not as
			// the parsed number.
			if (!Int32.TryParse(tbProxyPort.Text, out int proxyPort) || (proxyPort < 1 || proxyPort > ProxyUtils.MAX_PORTNUMBER))
			{
				lblError.Text = UILabels.ProvideValidProxyPort;
				valid = false;
			}

			return valid;
		}

		private bool UserNameAndPasswordGiven()
		{
			var valid = true;

			// Same order as for address and port: both missing first, then each one alone.
			if (string.IsNullOrEmpty(tbProxyUserName.Text) && string.IsNullOrEmpty(tbProxyPassword.Text))
			{
				lblError.Text = UILabels.ProvideProxyUserNameAndPassword;
				valid = false;
			}
			else if (string.IsNullOrEmpty(tbProxyUserName.Text))
			{
				lblError.Text = UILabels.ProvideProxyUserName;
				valid = false;
			}
			else if (string.IsNullOrEmpty(tbProxyPassword.Text))
			{
				lblError.Text = UILabels.ProvideProxyPassword;
				valid = false;
			}

			return valid;
		}

		private void SetProxyAppConfigSettings()
		{
			var xmlDoc = new XmlDocument();
			// Without a resolver, Load fetches no external DTD or entity that the configuration
			// file may reference.
			xmlDoc.XmlResolver = null;
			// The file read and written here is the running AppDomain's configuration file.
			xmlDoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

			if (cbUseProxy.Checked)
			{
				if (cbAutoDetect.Checked)
				{
					SetXmlToProxyAutoDetect(xmlDoc);
				}
				else
				{
					SetXmlToUseProxy(xmlDoc);
				}
			}
			else
			{
				SetXmlToNotUseProxy(xmlDoc);
			}

			// The XML is written first. The Configuration save and RefreshSection follow so that
			// the next read of defaultProxy comes from disk rather than from the cache.
			xmlDoc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			config.Save(ConfigurationSaveMode.Modified);
			ConfigurationManager.RefreshSection(DEFAULT_PROXY_TAG.TrimStart('/'));
		}

		private void SetXmlToProxyAutoDetect(XmlDocument xmlDoc)
		{
			// remove module element if it exists
			if (xmlDoc.SelectSingleNode(MODULE_TAG) != null)
			{
				var moduleNode = xmlDoc.SelectSingleNode(MODULE_TAG);
				// With the module element gone, the section no longer names
				// PROXYCLASS_AND_ASSEMBLY as its proxy type.
				xmlDoc.SelectSingleNode(DEFAULT_PROXY_TAG)?.RemoveChild(moduleNode);
			}

			// set enabled="true"
			foreach (XmlAttribute xmlAttribute in xmlDoc.SelectSingleNode(DEFAULT_PROXY_TAG)?.Attributes.Cast<XmlAttribute>() ?? Enumerable.Empty<XmlAttribute>())
			{
				// Every attribute on defaultProxy is set, not only enabled. bool.ToString gives
				// "True", so it is lowered to "true".
				xmlAttribute.Value = true.ToString().ToLower();
			}
		}

		private void SetXmlToUseProxy(XmlDocument xmlDoc)
		{
			// set enabled="true"
			foreach (XmlAttribute xmlAttribute in xmlDoc.SelectSingleNode(DEFAULT_PROXY_TAG)?.Attributes.Cast<XmlAttribute>() ?? Enumerable.Empty<XmlAttribute>())
			{
				if (xmlAttribute.Name.Equals(ENABLED))
				{
					xmlAttribute.Value = true.ToString().ToLower();
				}
				else
				{ // set useSystemDefault="false"
					// Any attribute other than enabled, such as useSystemDefault, becomes "false".
					xmlAttribute.Value = false.ToString().ToLower();
				}
			}

			// if module exists replace it; otherwise add module element
			if (xmlDoc.SelectSingleNode(MODULE_TAG) != null)
			{
				// Only the first attribute of the existing module element is rewritten, on the
				// assumption that it is the type attribute.
				var xmlAttribute = xmlDoc.SelectSingleNode(MODULE_TAG)?.Attributes[0];
				if (xmlAttribute != null) xmlAttribute.Value = PROXYCLASS_AND_ASSEMBLY;
			}
			else
			{
				// The new element gets no namespace and becomes the last child of defaultProxy. If
				// defaultProxy is absent, nothing is appended.
				var newXmlElement = xmlDoc.CreateElement(MODULE);
				newXmlElement.SetAttribute(TYPE, PROXYCLASS_AND_ASSEMBLY);
				xmlDoc.SelectSingleNode(DEFAULT_PROXY_TAG)?.AppendChild(newXmlElement);
			}
		}

		private void SetXmlToNotUseProxy(XmlDocument xmlDoc)
		{
			// set enabled="false"
			foreach (XmlAttribute xmlAttribute in xmlDoc.SelectSingleNode(DEFAULT_PROXY_TAG)?.Attributes.Cast<XmlAttribute>() ?? Enumerable.Empty<XmlAttribute>())
			{
				xmlAttribute.Value = false.ToString().ToLower();
			}
		}

		private void SetProxySettingsInputStatus()
		{
			// Proxy off disables everything. Auto-detect enables only its own checkbox. Manual
			// mode enables address and port, and the credential fields only when their box is
			// checked.
			if (cbUseProxy.Checked)
			{
				if (cbAutoDetect.Checked)
				{
					EnableAutoDetectCheckBox();
				}
				else
				{
					if (cbProvideCredentials.Checked)
					{
						EnableAllElements(true, Color.Black);
					}
					else
					{
						DisableCredentialsElements();
					}
				}
			}
			else
			{
				// Checked states stay as they are while disabled, so they come back when the proxy
				// is turned on again.
				EnableAllElements(false, SystemColors.GrayText);
			}
		}

		#endregion
		#region Element handling

		private void EnableAllElements(bool enabled, Color fontColor)
		{
			cbAutoDetect.Enabled = enabled;
			cbProvideCredentials.Enabled = enabled;
			tbProxyAddress.Enabled = enabled;
			tbProxyPort.Enabled = enabled;
			tbProxyUserName.Enabled = enabled;
			tbProxyPassword.Enabled = enabled;
			lblProxyAddress.ForeColor = fontColor;
			lblProxyPort.ForeColor = fontColor;
			lblProxyUserName.ForeColor = fontColor;
			lblProxyPassword.ForeColor = fontColor;
		}

		private void EnableAutoDetectCheckBox()
		{
			cbAutoDetect.Enabled = true;
			cbProvideCredentials.Enabled = false;
			tbProxyAddress.Enabled = false;
			tbProxyPort.Enabled = false;
			tbProxyUserName.Enabled = false;
			tbProxyPassword.Enabled = false;
			lblProxyAddress.ForeColor = SystemColors.GrayText;
			lblProxyPort.ForeColor = SystemColors.GrayText;
			lblProxyUserName.ForeColor = SystemColors.GrayText;
			lblProxyPassword.ForeColor = SystemColors.GrayText;
		}

		private void DisableCredentialsElements()
		{
			cbAutoDetect.Enabled = true;
			cbProvideCredentials.Enabled = true;
			tbProxyAddress.Enabled = true;
			tbProxyPort.Enabled = true;
			tbProxyUserName.Enabled = false;
			tbProxyPassword.Enabled = false;
			lblProxyAddress.ForeColor = Color.Black;
			lblProxyPort.ForeColor = Color.Black;
			lblProxyUserName.ForeColor = SystemColors.GrayText;
			lblProxyPassword.ForeColor = SystemColors.GrayText;
		}

		#endregion
		#region Disposal

		/// <summary>
		/// Implements IDisposable.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing); // Disposes the resources of the Form itself.
		}

		#endregion
	}
}
