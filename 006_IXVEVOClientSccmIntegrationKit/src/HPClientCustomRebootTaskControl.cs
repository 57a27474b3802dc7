/*
 * Provides an editor page for a step that picks one of three actions (set, reset or reboot) and
 * takes an account and a password. The PageData constructor builds the controls and the log.
 * Control_Load then fills the controls from the step's stored properties or from resource
 * defaults, and only afterwards sets IsInitialized, which every change handler checks before
 * marking the page dirty. Choosing an action overwrites Name and Description with that action's
 * resource texts. ApplyChanges validates the credentials, looks up the support tools package ID
 * through a WQL query, writes the step properties and then hands over to the base page.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider;

using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;

namespace IXVEVO.Client.SccmIntegrationKit
{
	/// <summary>
	/// Hidden from the designer toolbox, because the page is created with SmsPageData rather than
	/// dropped onto a form.
	/// </summary>
	[ToolboxItem(false)]
	public class HPClientCustomRebootTaskControl : SmsOsdEditorPageControl
	{
		private SimpleLog log = null;
		private SccmBase sccmBase = null;
		/// <summary>
		/// Stays false until Control_Load has filled the controls, so the text and radio events
		/// raised while loading neither set the dirty flag nor replace the loaded Name and
		/// Description.
		/// </summary>
		private bool IsInitialized = false;
		/// <summary>
		/// Fully qualified name of the first module of the executing assembly, used only in the
		/// load log lines.
		/// </summary>
		private string Module = String.Empty;

		/// <summary>
		/// Owns both ErrorProviders, which are created with this container, so Dispose frees them
		/// with it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label TypeLabel;
		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.Label DescriptionLabel;
		private System.Windows.Forms.TextBox TypeBox;
		private System.Windows.Forms.TextBox NameBox;
		private System.Windows.Forms.TextBox DescriptionBox;
		private System.Windows.Forms.GroupBox Line;
		private System.Windows.Forms.RadioButton ActionSetButton;
		private System.Windows.Forms.RadioButton ActionResetButton;
		private System.Windows.Forms.RadioButton ActionRebootButton;
		private System.Windows.Forms.Label CredentialsNameLabel;
		private System.Windows.Forms.Label ActionLabel;
		private System.Windows.Forms.Label CredentialsLabel;
		private System.Windows.Forms.Label CredentialsPasswordLabel;
		private System.Windows.Forms.TextBox CredentialsNameBox;
		private System.Windows.Forms.TextBox CredentialsPasswordBox;
		/// <summary>
		/// Confirmation box, compared with CredentialsPasswordBox; its errors are shown on
		/// CredentialsPasswordBox.
		/// </summary>
		private System.Windows.Forms.TextBox CredentialsPassword2Box;
		private System.Windows.Forms.ErrorProvider CredentialsNameError;
		private System.Windows.Forms.ErrorProvider CredentialsPasswordError;
		private System.Windows.Forms.Label CredentialsInfo;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		#region Initialize
		/// <summary>
		/// Builds no controls, so every control field stays null; only the PageData constructor
		/// calls InitializeComponent.
		/// </summary>
		public HPClientCustomRebootTaskControl()
		{
		}

		public HPClientCustomRebootTaskControl(SmsPageData PageData)
			: base(PageData)
		{
			try
			{
				sccmBase = new Sccm2007();
				string error = String.Empty;
				string tempPath = sccmBase.GetLogFilePath("hpclient_customrebootcontrol.log", out error);
				// Without a log path, log stays null and the page is built without a log.
				if (tempPath.Length == 0 || error.Length > 0)
				{
					System.Console.WriteLine(FormatLogString.FormatErrorLine("HPClientCustomRebootTaskControl", "error", error));
				}
				else
				{
					// Debug logging is switched on only when GetDebugLogValue returns exactly 1.
					log = new SimpleLog(tempPath, sccmBase.GetDebugLogValue() == 1 ? true : false);
				}

				Module = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
				SimpleLog.WriteDebugLog(string.Format("Load({0})", Module), log);

				// Must run before the lines below, which set text on the controls it creates.
				InitializeComponent();

				TypeBox.Text = Properties.Resources.HPClientRebootTask;
				NameBox.Text = Properties.Resources.ActionSet_Name;
				DescriptionBox.Text = Properties.Resources.ActionSet_Description;
				// The page starts on the set action, so Control_Load keeps this choice when a
				// stored action matches no known case.
				ActionSetButton.Checked = true;

				//Enable support for credentials validation
				CredentialsNameError.SetIconAlignment(CredentialsNameBox, ErrorIconAlignment.MiddleRight);
				CredentialsNameError.SetIconPadding(CredentialsNameBox, 2);
				CredentialsNameError.BlinkStyle = ErrorBlinkStyle.NeverBlink;

				CredentialsPasswordError.SetIconAlignment(CredentialsPasswordBox, ErrorIconAlignment.MiddleRight);
				CredentialsPasswordError.SetIconPadding(CredentialsPasswordBox, 2);
				CredentialsPasswordError.BlinkStyle = ErrorBlinkStyle.NeverBlink;

				SimpleLog.WriteDebugLog(string.Format("Load({0}) = done", Module), log);
			}
			catch (Exception E)
			{
				if(log != null)
				{
					SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
				}

				//Disable all the controls
				if (CredentialsPassword2Box != null)
				{
					NameBox.Enabled = false;
					DescriptionBox.Enabled = false;
					ActionSetButton.Enabled = false;
					ActionResetButton.Enabled = false;
					ActionRebootButton.Enabled = false;
					CredentialsNameBox.Enabled = false;
					CredentialsPasswordBox.Enabled = false;
					CredentialsPassword2Box.Enabled = false;
				}
			}
		}

		public override void InitializePageControl()
		{
			SimpleLog.WriteDebugLog("InitializePageControl()", log);
			base.InitializePageControl();
			SimpleLog.WriteDebugLog("InitializePageControl() = done", log);
		}
		#endregion

		#region Save
		/// <summary>
		/// The || short-circuits, so when the name fails, the password is not checked and its error
		/// icon is not refreshed on this pass. Either failure, or a missing package, returns false
		/// without touching PropertyManager.
		/// </summary>
		protected override bool ApplyChanges(out Control errorControl, out bool showError)
		{
			try
			{
				if (!ValidateCredentialsName() || !ValidateCredentialsPassword())
				{
					errorControl = null;
					showError = false;
					// The action label checks Reboot first, then Reset, and otherwise falls back
					// to Set.
					SimpleLog.WriteLog(String.Format("ApplyChanges({0}, {1}, {2}) = failed to validate credentials",
						NameBox.Text, DescriptionBox.Text, ActionRebootButton.Checked ? "Reboot" : ActionResetButton.Checked ? "Reset" : "Set"), log);
					return false;
				}

				// A null or empty ID, which GetPackageId also returns after any query error, stops
				// the save.
				string packageId = this.GetPackageId(KitSccmData.GetSupportToolsPackageName(), "SMS_Package");
				if (String.IsNullOrEmpty(packageId))
				{
					System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.MessagePackageNotExist,
						KitSccmData.GetSupportToolsPackageName(),
						Properties.Resources.HPClientRebootTask,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error));
					errorControl = null;
					showError = false;
					SimpleLog.WriteLog(String.Format("ApplyChanges({0}, {1}, {2}) = failed to get package id",
						NameBox.Text, DescriptionBox.Text, ActionRebootButton.Checked ? "Reboot" : ActionResetButton.Checked ? "Reset" : "Set"), log);
					return false;
				}

				this.PropertyManager["Name"].StringValue = NameBox.Text;
				this.PropertyManager["Description"].StringValue = DescriptionBox.Text;
				this.PropertyManager["PackageID"].StringValue = packageId;
				// The script path is fixed and does not depend on the chosen action.
				this.PropertyManager["Script"].StringValue = "cscript CustomReboot\\HPClientRebootScript.vbs";
				// Only one radio button is checked at a time, so exactly one of the three
				// lowercase action strings is stored; Control_Load reads it back through ToLower.
				if (ActionRebootButton.Checked)
				{
					this.PropertyManager["Action"].StringValue = "reboot";
				}
				else if (ActionResetButton.Checked)
				{
					this.PropertyManager["Action"].StringValue = "reset";
				}
				else
				{
					this.PropertyManager["Action"].StringValue = "set";
				}
				this.PropertyManager["UserAccount"].StringValue = CredentialsNameBox.Text;
				this.PropertyManager["UserPassword"].StringValue = CredentialsPasswordBox.Text;

				errorControl = null;
				showError = false;
				// The out values are set first because C# requires out parameters to be assigned
				// on every path before the base call overwrites them.
				return base.ApplyChanges(out errorControl, out showError);
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
				System.Windows.Forms.MessageBox.Show(E.Message,
					Properties.Resources.HPClientRebootTask,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				errorControl = null;
				showError = false;
				return false;
			}
		}
		#endregion

		#region Logging
		/// <summary>
		/// These wrappers skip the SimpleLog call when log is null, while other methods pass log
		/// straight to SimpleLog.
		/// </summary>
		private void WriteLog(String message)
		{
			if (log != null)
			{
				SimpleLog.WriteLog(message, log);
			}
		}
		private void WriteDebugLog(String message)
		{
			if (log != null)
			{
				SimpleLog.WriteDebugLog(message, log);
			}
		}
		#endregion

		#region Event handlers 
		private void Control_Load(object sender, EventArgs e)
		{
			try
			{
				SimpleLog.WriteDebugLog("Control_Load()", log);

				// A null Action means the step has never been saved, so resource defaults are
				// shown; the validations run at once so empty credentials show their error icons.
				if (this.PropertyManager["Action"].ObjectValue == null)
				{
					NameBox.Text = Properties.Resources.ActionSet_Name;
					DescriptionBox.Text = Properties.Resources.ActionSet_Description;
					ActionSetButton.Checked = true;
					ValidateCredentialsName();
					ValidateCredentialsPassword();
					IsInitialized = true;
					SimpleLog.WriteDebugLog("Control_Load = default", log);
					return;
				}

				string name = this.PropertyManager["Name"].StringValue;
				string description = this.PropertyManager["Description"].StringValue;
				// Lowercased so that a stored "Reboot" or "REBOOT" still selects the right button.
				string action = this.PropertyManager["Action"].StringValue.ToLower();
				string account = this.PropertyManager["UserAccount"].StringValue;
				string password = this.PropertyManager["UserPassword"].StringValue;

				NameBox.Text = name;
				DescriptionBox.Text = description;
				switch (action)
				{
					case "reboot":
						ActionRebootButton.Checked = true;
						break;
					case "reset":
						ActionResetButton.Checked = true;
						break;
					case "set":
						ActionSetButton.Checked = true;
						break;
				}
				CredentialsNameBox.Text = account;
				CredentialsPasswordBox.Text = password;
				// The stored password fills both boxes, so a saved step passes the match check on
				// reload.
				CredentialsPassword2Box.Text = password;

				ValidateCredentialsName();
				ValidateCredentialsPassword();

				// Set last, after all control updates, so the handlers fired by those updates took
				// no action.
				IsInitialized = true;
				SimpleLog.WriteDebugLog(String.Format("Control_Load() = {0}, {1}, {2}, {3}", name, description, action, account), log);
			}
			catch (Exception E)
			{
				SimpleLog.WriteDebugLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		/// <summary>
		/// Any edit after load marks the page dirty, whatever the text.
		/// </summary>
		private void NameBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized)
				{
					SetDirtyFlag(true);
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		private void DescriptionBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized)
				{
					SetDirtyFlag(true);
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		/// <summary>
		/// CheckedChanged also fires on the button being unchecked, so the Checked test keeps only
		/// the newly selected one. Typing over Name or Description and then changing action
		/// discards the typed text.
		/// </summary>
		private void ActionSetButton_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ActionSetButton.Checked)
				{
					SetDirtyFlag(true);
					NameBox.Text = Properties.Resources.ActionSet_Name;
					DescriptionBox.Text = Properties.Resources.ActionSet_Description;
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		private void ActionResetButton_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ActionResetButton.Checked)
				{
					SetDirtyFlag(true);
					NameBox.Text = Properties.Resources.ActionReset_Name;
					DescriptionBox.Text = Properties.Resources.ActionReset_Description;
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		private void ActionRebootButton_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ActionRebootButton.Checked)
				{
					SetDirtyFlag(true);
					NameBox.Text = Properties.Resources.ActionReboot_Name;
					DescriptionBox.Text = Properties.Resources.ActionReboot_Description;
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		/// <summary>
		/// Validation runs on every change and refreshes the icon, but the page is marked dirty
		/// only when the name passes.
		/// </summary>
		private void CredentialsNameBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ValidateCredentialsName())
				{
					SetDirtyFlag(true);
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		private void CredentialsPasswordBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ValidateCredentialsPassword())
				{
					SetDirtyFlag(true);
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}

		/// <summary>
		/// Both password boxes share one validation, so fixing either box can clear the mismatch
		/// error.
		/// </summary>
		private void CredentialsPassword2Box_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (IsInitialized && ValidateCredentialsPassword())
				{
					SetDirtyFlag(true);
				}
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// The name is trimmed and then must be a prefix of 1 to 15 characters, a backslash and a
		/// second part of 1 to 20 characters. Neither part may contain ] \ " / [ : ; | = , + * ?
		/// &lt; &gt;, the prefix may not contain a space, and the last character may not be
		/// whitespace. For example, "CORP\admin" passes, while "admin" (no backslash) and "COR
		/// P\admin" (space in the prefix) fail.
		/// </summary>
		private bool ValidateCredentialsName()
		{
			try
			{
				bool result = true;

				string name = CredentialsNameBox.Text.Trim();
				if (String.IsNullOrEmpty(name) ||
					!Regex.IsMatch(name, @"^[^\]\\"" /\[:;|=,+*?<>]{1,15}\\[^\]\\""/\[:;|=,+*?<>]{1,20}(?<=[^\s])$"))
				{
					CredentialsNameError.SetError(CredentialsNameBox, Properties.Resources.ValidateCredentialsName);
					result = false;
				}
				else
				{
					CredentialsNameError.SetError(CredentialsNameBox, String.Empty);
				}

				return result;
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
				return false;
			}
		}

		/// <summary>
		/// Empty is checked before equality, so two empty boxes report the empty message rather
		/// than a mismatch. The equality test is ordinal and case-sensitive.
		/// </summary>
		private bool ValidateCredentialsPassword()
		{
			try
			{
				bool result = true;

				string password1 = CredentialsPasswordBox.Text;
				string password2 = CredentialsPassword2Box.Text;
				if (String.IsNullOrEmpty(password1) || String.IsNullOrEmpty(password2))
				{
					CredentialsPasswordError.SetError(CredentialsPasswordBox, Properties.Resources.ValidateCredentialsPassword1);
					result = false;
				}
				else if (password1 != password2)
				{
					CredentialsPasswordError.SetError(CredentialsPasswordBox, Properties.Resources.ValidateCredentialsPassword2);
					result = false;
				}
				else
				{
					CredentialsPasswordError.SetError(CredentialsPasswordBox, String.Empty);
				}

				return result;
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
				return false;
			}
		}
		#endregion

		#region Helper functions
		/// <summary>
		/// Returns the PackageID of the first returned row whose Name equals packageName exactly
		/// (ordinal, case-sensitive) and whose PackageID is not empty. It returns null when there
		/// are no results, when no row matches or when any exception occurs; SmsQueryException also
		/// logs its error codes and details. Every row found is logged.
		/// </summary>
		private string GetPackageId(string packageName, string smsClass)
		{
			try
			{
				string query = "SELECT * FROM " + smsClass + " WHERE Name='" + WqlEscapeString(packageName) + "'";
				IResultObject results = this.ConnectionManager.QueryProcessor.ExecuteQuery(query);
				if (null == results)
				{
					return null;
				}
				foreach (IResultObject item in results)
				{
					string packageId = item["PackageID"].StringValue;
					string foundPackageName = item["Name"].StringValue;
					SimpleLog.WriteLog(String.Format("GetPackageId - found {0}, {1}", packageId, foundPackageName), log);
					if (!string.IsNullOrEmpty(packageId) && foundPackageName == packageName)
					{
						return packageId;
					}
				}

				return null;
			}
			catch (SmsQueryException E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}, {2}, {3}, {4}",
					MethodBase.GetCurrentMethod().Name, E.Message, E.ErrorCode, E.ExtendStatusErrorCode, E.Details), log);
				return null;
			}
			catch (Exception E)
			{
				SimpleLog.WriteLog(String.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, E.Message), log);
				return null;
			}
		}

		/// <summary>
		/// Called only by GetPackageId to embed a name inside single quotes in WQL.
		/// </summary>
		private string WqlEscapeString(string wqlStringText)
		{
			if (string.IsNullOrEmpty(wqlStringText))
			{
				return wqlStringText;
			}
			// "Tools 'A'\B" becomes "Tools ''A''\\B". An empty or null
			// input is returned unchanged.
			wqlStringText = wqlStringText.Replace("\\", "\\\\");
			wqlStringText = wqlStringText.Replace("'", "''");

			return wqlStringText;
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Disposes the components container, which holds the two ErrorProviders, before the base
		/// dispose releases the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Places the type, name and description fields, the three action buttons and a five-row
		/// table holding the credential fields; CredentialsPassword2Box sits in the last row
		/// without its own label. It wires each box and button to its change handler and the Load
		/// event to Control_Load.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.TypeLabel = new System.Windows.Forms.Label();
			this.NameLabel = new System.Windows.Forms.Label();
			this.DescriptionLabel = new System.Windows.Forms.Label();
			this.TypeBox = new System.Windows.Forms.TextBox();
			this.NameBox = new System.Windows.Forms.TextBox();
			this.DescriptionBox = new System.Windows.Forms.TextBox();
			this.Line = new System.Windows.Forms.GroupBox();
			this.ActionSetButton = new System.Windows.Forms.RadioButton();
			this.ActionResetButton = new System.Windows.Forms.RadioButton();
			this.ActionRebootButton = new System.Windows.Forms.RadioButton();
			this.CredentialsNameLabel = new System.Windows.Forms.Label();
			this.ActionLabel = new System.Windows.Forms.Label();
			this.CredentialsLabel = new System.Windows.Forms.Label();
			this.CredentialsPasswordLabel = new System.Windows.Forms.Label();
			this.CredentialsNameBox = new System.Windows.Forms.TextBox();
			this.CredentialsPasswordBox = new System.Windows.Forms.TextBox();
			this.CredentialsPassword2Box = new System.Windows.Forms.TextBox();
			this.CredentialsNameError = new System.Windows.Forms.ErrorProvider(this.components);
			this.CredentialsPasswordError = new System.Windows.Forms.ErrorProvider(this.components);
			this.CredentialsInfo = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.CredentialsNameError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CredentialsPasswordError)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// TypeLabel
			// 
			this.TypeLabel.AutoSize = true;
			this.TypeLabel.Location = new System.Drawing.Point(13, 9);
			this.TypeLabel.Name = "TypeLabel";
			this.TypeLabel.Size = new System.Drawing.Size(34, 13);
			this.TypeLabel.TabIndex = 0;
			this.TypeLabel.Text = "Type:";
			// 
			// NameLabel
			// 
			this.NameLabel.AutoSize = true;
			this.NameLabel.Location = new System.Drawing.Point(13, 35);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(38, 13);
			this.NameLabel.TabIndex = 2;
			this.NameLabel.Text = "Name:";
			// 
			// DescriptionLabel
			// 
			this.DescriptionLabel.AutoSize = true;
			this.DescriptionLabel.Location = new System.Drawing.Point(13, 61);
			this.DescriptionLabel.Name = "DescriptionLabel";
			this.DescriptionLabel.Size = new System.Drawing.Size(63, 13);
			this.DescriptionLabel.TabIndex = 4;
			this.DescriptionLabel.Text = "Description:";
			// 
			// TypeBox
			// 
			this.TypeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.TypeBox.Location = new System.Drawing.Point(132, 6);
			this.TypeBox.Name = "TypeBox";
			this.TypeBox.ReadOnly = true;
			this.TypeBox.Size = new System.Drawing.Size(289, 20);
			this.TypeBox.TabIndex = 1;
			// 
			// NameBox
			// 
			this.NameBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.NameBox.Location = new System.Drawing.Point(132, 32);
			this.NameBox.Name = "NameBox";
			this.NameBox.Size = new System.Drawing.Size(289, 20);
			this.NameBox.TabIndex = 3;
			this.NameBox.TextChanged += new System.EventHandler(this.NameBox_TextChanged);
			// 
			// DescriptionBox
			// 
			this.DescriptionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.DescriptionBox.Location = new System.Drawing.Point(132, 58);
			this.DescriptionBox.Multiline = true;
			this.DescriptionBox.Name = "DescriptionBox";
			this.DescriptionBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.DescriptionBox.Size = new System.Drawing.Size(289, 50);
			this.DescriptionBox.TabIndex = 5;
			this.DescriptionBox.TextChanged += new System.EventHandler(this.DescriptionBox_TextChanged);
			// 
			// Line
			// 
			this.Line.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.Line.Location = new System.Drawing.Point(13, 114);
			this.Line.Name = "Line";
			this.Line.Size = new System.Drawing.Size(408, 3);
			this.Line.TabIndex = 6;
			this.Line.TabStop = false;
			// 
			// ActionSetButton
			// 
			this.ActionSetButton.AutoSize = true;
			this.ActionSetButton.Checked = true;
			this.ActionSetButton.Location = new System.Drawing.Point(26, 142);
			this.ActionSetButton.Name = "ActionSetButton";
			this.ActionSetButton.Size = new System.Drawing.Size(211, 17);
			this.ActionSetButton.TabIndex = 8;
			this.ActionSetButton.TabStop = true;
			this.ActionSetButton.Text = "Set/Increment the RebootStep variable";
			this.ActionSetButton.UseVisualStyleBackColor = true;
			this.ActionSetButton.CheckedChanged += new System.EventHandler(this.ActionSetButton_CheckedChanged);
			// 
			// ActionResetButton
			// 
			this.ActionResetButton.AutoSize = true;
			this.ActionResetButton.Location = new System.Drawing.Point(26, 165);
			this.ActionResetButton.Name = "ActionResetButton";
			this.ActionResetButton.Size = new System.Drawing.Size(171, 17);
			this.ActionResetButton.TabIndex = 9;
			this.ActionResetButton.Text = "Reset the RebootStep variable";
			this.ActionResetButton.UseVisualStyleBackColor = true;
			this.ActionResetButton.CheckedChanged += new System.EventHandler(this.ActionResetButton_CheckedChanged);
			// 
			// ActionRebootButton
			// 
			this.ActionRebootButton.AutoSize = true;
			this.ActionRebootButton.Location = new System.Drawing.Point(26, 188);
			this.ActionRebootButton.Name = "ActionRebootButton";
			this.ActionRebootButton.Size = new System.Drawing.Size(123, 17);
			this.ActionRebootButton.TabIndex = 10;
			this.ActionRebootButton.TabStop = true;
			this.ActionRebootButton.Text = "Reboot to PXE/USB";
			this.ActionRebootButton.UseVisualStyleBackColor = true;
			this.ActionRebootButton.CheckedChanged += new System.EventHandler(this.ActionRebootButton_CheckedChanged);
			// 
			// CredentialsNameLabel
			// 
			this.CredentialsNameLabel.AutoSize = true;
			this.CredentialsNameLabel.Location = new System.Drawing.Point(3, 60);
			this.CredentialsNameLabel.Name = "CredentialsNameLabel";
			this.CredentialsNameLabel.Size = new System.Drawing.Size(38, 13);
			this.CredentialsNameLabel.TabIndex = 13;
			this.CredentialsNameLabel.Text = "Name:";
			// 
			// ActionLabel
			// 
			this.ActionLabel.AutoSize = true;
			this.ActionLabel.Location = new System.Drawing.Point(13, 123);
			this.ActionLabel.Name = "ActionLabel";
			this.ActionLabel.Size = new System.Drawing.Size(40, 13);
			this.ActionLabel.TabIndex = 7;
			this.ActionLabel.Text = "Action:";
			// 
			// CredentialsLabel
			// 
			this.CredentialsLabel.AutoSize = true;
			this.CredentialsLabel.Location = new System.Drawing.Point(3, 0);
			this.CredentialsLabel.Name = "CredentialsLabel";
			this.CredentialsLabel.Size = new System.Drawing.Size(50, 13);
			this.CredentialsLabel.TabIndex = 11;
			this.CredentialsLabel.Text = "Account:";
			// 
			// CredentialsPasswordLabel
			// 
			this.CredentialsPasswordLabel.AutoSize = true;
			this.CredentialsPasswordLabel.Location = new System.Drawing.Point(3, 86);
			this.CredentialsPasswordLabel.Name = "CredentialsPasswordLabel";
			this.CredentialsPasswordLabel.Size = new System.Drawing.Size(56, 13);
			this.CredentialsPasswordLabel.TabIndex = 15;
			this.CredentialsPasswordLabel.Text = "Password:";
			// 
			// CredentialsNameBox
			// 
			this.CredentialsNameBox.Location = new System.Drawing.Point(66, 63);
			this.CredentialsNameBox.Name = "CredentialsNameBox";
			this.CredentialsNameBox.Size = new System.Drawing.Size(236, 20);
			this.CredentialsNameBox.TabIndex = 14;
			this.CredentialsNameBox.TextChanged += new System.EventHandler(this.CredentialsNameBox_TextChanged);
			// 
			// CredentialsPasswordBox
			// 
			this.CredentialsPasswordBox.Location = new System.Drawing.Point(66, 89);
			this.CredentialsPasswordBox.Name = "CredentialsPasswordBox";
			this.CredentialsPasswordBox.Size = new System.Drawing.Size(236, 20);
			this.CredentialsPasswordBox.TabIndex = 16;
			this.CredentialsPasswordBox.UseSystemPasswordChar = true;
			this.CredentialsPasswordBox.TextChanged += new System.EventHandler(this.CredentialsPasswordBox_TextChanged);
			// 
			// CredentialsPassword2Box
			// 
			this.CredentialsPassword2Box.Location = new System.Drawing.Point(66, 113);
			this.CredentialsPassword2Box.Name = "CredentialsPassword2Box";
			this.CredentialsPassword2Box.Size = new System.Drawing.Size(236, 20);
			this.CredentialsPassword2Box.TabIndex = 17;
			this.CredentialsPassword2Box.UseSystemPasswordChar = true;
			this.CredentialsPassword2Box.TextChanged += new System.EventHandler(this.CredentialsPassword2Box_TextChanged);
			// 
			// CredentialsNameError
			// 
			this.CredentialsNameError.ContainerControl = this;
			// 
			// CredentialsPasswordError
			// 
			this.CredentialsPasswordError.ContainerControl = this;
			// 
			// CredentialsInfo
			// 
			this.CredentialsInfo.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this.CredentialsInfo, 2);
			this.CredentialsInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CredentialsInfo.Location = new System.Drawing.Point(3, 19);
			this.CredentialsInfo.Name = "CredentialsInfo";
			this.CredentialsInfo.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.CredentialsInfo.Size = new System.Drawing.Size(402, 41);
			this.CredentialsInfo.TabIndex = 12;
			this.CredentialsInfo.Text = "Enter administrator-level credentials to access shares and WMI on the site server.";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15.68627F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 84.31373F));
			this.tableLayoutPanel1.Controls.Add(this.CredentialsLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsPassword2Box, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsInfo, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsPasswordBox, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsNameLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsPasswordLabel, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.CredentialsNameBox, 1, 2);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(13, 211);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32.43243F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 67.56757F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(408, 140);
			this.tableLayoutPanel1.TabIndex = 18;
			// 
			// HPClientCustomRebootTaskControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.ActionLabel);
			this.Controls.Add(this.ActionRebootButton);
			this.Controls.Add(this.ActionResetButton);
			this.Controls.Add(this.ActionSetButton);
			this.Controls.Add(this.Line);
			this.Controls.Add(this.DescriptionBox);
			this.Controls.Add(this.NameBox);
			this.Controls.Add(this.TypeBox);
			this.Controls.Add(this.DescriptionLabel);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.TypeLabel);
			this.Name = "HPClientCustomRebootTaskControl";
			this.Size = new System.Drawing.Size(434, 354);
			this.Load += new System.EventHandler(this.Control_Load);
			((System.ComponentModel.ISupportInitialize)(this.CredentialsNameError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CredentialsPasswordError)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
