/*
 * Serves as a task sequence editor page for a custom reboot step: the user picks one of three
 * actions (set, reset, reboot), edits the step's name and description, and enters an account with
 * a password typed twice. The constructor sets up logging, builds the controls and fills in
 * defaults. The Load handler then copies the step's stored properties into the controls and only
 * afterwards sets IsInitialized, which every change handler checks before marking the page Dirty.
 * ApplyChanges validates the credentials, looks up a package ID by name through a WQL query, and
 * writes name, description, package, script command, action and account into PropertyManager
 * before handing off to the base class.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    [ToolboxItem(false)]
    public class HPClientCustomRebootTaskControl : SmsOsdEditorPageControl
    {
        /// <summary>
        /// Registry-backed kit settings, used here only for the log file path and the debug-level
        /// switch.
        /// </summary>
        private KitRegistryInfo kitRegInfo;
        /// <summary>
        /// Stays false until Control_Load has copied stored values into the controls. Until then,
        /// the TextChanged and CheckedChanged events raised by that filling neither set Dirty nor
        /// overwrite the loaded name and description with action defaults.
        /// </summary>
        private bool IsInitialized;
        private IContainer components;
        private Label TypeLabel;
        private Label NameLabel;
        private Label DescriptionLabel;
        private TextBox TypeBox;
        private TextBox NameBox;
        private TextBox DescriptionBox;
        private GroupBox Line;
        private RadioButton ActionSetButton;
        private RadioButton ActionResetButton;
        private RadioButton ActionRebootButton;
        private Label CredentialsNameLabel;
        private Label ActionLabel;
        private Label CredentialsLabel;
        private Label CredentialsPasswordLabel;
        private TextBox CredentialsNameBox;
        private TextBox CredentialsPasswordBox;
        private TextBox CredentialsPassword2Box;
        private ErrorProvider CredentialsNameError;
        private ErrorProvider CredentialsPasswordError;
        private Label CredentialsInfo;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Full path of this assembly's first module, written into the load log lines.
        /// </summary>
        private string Module = string.Empty;

        /// <summary>
        /// This constructor builds no controls and no logger, so every control field stays null.
        /// </summary>
        public HPClientCustomRebootTaskControl()
        {
        }

        public HPClientCustomRebootTaskControl(SmsPageData pageData)
            : base(pageData)
        {
            // Any failure here is logged rather than thrown. If the controls were created, the
            // editable ones are disabled so a half-built page cannot be edited.
            try
            {
                string error = string.Empty;
                kitRegInfo = new KitRegistryInfo();
                // GetLogFilePath reports problems through error. An empty path or a non-empty
                // error means no file logger is created and the problem goes only to the console.
                string logFilePath = kitRegInfo.GetLogFilePath("hpclient_customrebootcontrol.log", out error);
                if (logFilePath.Length == 0 || error.Length > 0)
                {
                    Console.WriteLine(FormatLogString.FormatErrorLine("HPClientCustomRebootTaskControl", "error", error));
                }
                else
                {
                    // The log level is Debug when the kit's registry debug switch is on, otherwise
                    // Information.
                    IXVEVO.Logging.Serilog.LogInit.CreateLogger(new NameValueCollection
                    {
                        { "logging:filePath", logFilePath },
                        { "logging:destination", "Files" },
                        { "logging:level", kitRegInfo.GetDebugLogValueBool() ? "Debug" : "Information" }
                    });
                }

                Module = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                Log.Information(string.Format("Load({0})", Module));

                InitializeComponent();

                // These defaults belong to the Set action, whose radio button the layout code also
                // checks. Control_Load may replace them with stored values.
                TypeBox.Text = Properties.Resources.HPClientRebootTask;
                NameBox.Text = Properties.Resources.ActionSet_Name;
                DescriptionBox.Text = Properties.Resources.ActionSet_Description;
                ActionSetButton.Checked = true;

                // Error icons sit 2 pixels to the right of each credentials box and do not blink.
                // The two Validate methods set or clear their text.
                CredentialsNameError.SetIconAlignment(CredentialsNameBox, ErrorIconAlignment.MiddleRight);
                CredentialsNameError.SetIconPadding(CredentialsNameBox, 2);
                CredentialsNameError.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                CredentialsPasswordError.SetIconAlignment(CredentialsPasswordBox, ErrorIconAlignment.MiddleRight);
                CredentialsPasswordError.SetIconPadding(CredentialsPasswordBox, 2);
                CredentialsPasswordError.BlinkStyle = ErrorBlinkStyle.NeverBlink;

                Log.Information(string.Format("Load({0}) = done", Module));
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                // CredentialsPassword2Box is created after every control disabled below, so a
                // non-null value proves all of them exist.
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

        /// <summary>
        /// Adds only logging around the base class's initialization.
        /// </summary>
        public override void InitializePageControl()
        {
            Log.Information("InitializePageControl()");
            base.InitializePageControl();
            Log.Information("InitializePageControl() = done");
        }

        /// <summary>
        /// Returns false on invalid credentials, a missing package or any exception, and in each of
        /// those paths leaves errorControl null and showError false. The user learns of the problem
        /// from the error icons or a message box, not from the base class.
        /// </summary>
        protected override bool ApplyChanges(out Control errorControl, out bool showError)
        {
            try
            {
                // Short-circuits: when the name is invalid the password check is skipped, so only
                // the name's error icon is refreshed here.
                if (!ValidateCredentialsName() || !ValidateCredentialsPassword())
                {
                    errorControl = null;
                    showError = false;
                    Log.Error(string.Format("ApplyChanges({0}, {1}, {2}) = failed to validate credentials",
                        NameBox.Text, DescriptionBox.Text,
                        ActionRebootButton.Checked ? "Reboot" : ActionResetButton.Checked ? "Reset" : "Set"));
                    return false;
                }

                // The step's PackageID comes from looking up the support tools package name in
                // SMS_Package. Null or empty means no exact-name match or a failed query, and
                // nothing is saved.
                string packageId = GetPackageId(KitSccmData.GetSupportToolsPackageName(), "SMS_Package");
                if (string.IsNullOrEmpty(packageId))
                {
                    MessageBox.Show(
                        string.Format(Properties.Resources.MessagePackageNotExist, KitSccmData.GetSupportToolsPackageName()),
                        Properties.Resources.HPClientRebootTask,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    errorControl = null;
                    showError = false;
                    Log.Error(string.Format("ApplyChanges({0}, {1}, {2}) = failed to get package id",
                        NameBox.Text, DescriptionBox.Text,
                        ActionRebootButton.Checked ? "Reboot" : ActionResetButton.Checked ? "Reset" : "Set"));
                    return false;
                }

                // Only reached with valid credentials and a package ID. The script command is
                // fixed, and the action follows the radio buttons with Reboot taking precedence
                // over Reset over Set, so with none checked the value is "set".
                PropertyManager["Name"].StringValue = NameBox.Text;
                PropertyManager["Description"].StringValue = DescriptionBox.Text;
                PropertyManager["PackageID"].StringValue = packageId;
                PropertyManager["Script"].StringValue = "cscript CustomReboot\\HPClientRebootScript.vbs";
                if (ActionRebootButton.Checked)
                {
                    PropertyManager["Action"].StringValue = "reboot";
                }
                else if (ActionResetButton.Checked)
                {
                    PropertyManager["Action"].StringValue = "reset";
                }
                else
                {
                    PropertyManager["Action"].StringValue = "set";
                }
                // The password is saved from the first box; validation has already required both
                // boxes to match.
                PropertyManager["UserAccount"].StringValue = CredentialsNameBox.Text;
                PropertyManager["UserPassword"].StringValue = CredentialsPasswordBox.Text;

                errorControl = null;
                showError = false;
                // The base ApplyChanges decides the final result and its own error outputs.
                return base.ApplyChanges(out errorControl, out showError);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                MessageBox.Show(ex.Message, Properties.Resources.HPClientRebootTask, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                errorControl = null;
                showError = false;
                return false;
            }
        }

        /// <summary>
        /// Runs on the Load event wired in InitializeComponent. A null Action property means a new
        /// step, so defaults are shown; otherwise the stored values are loaded. Both branches run
        /// the validators so the error icons match the boxes before IsInitialized is set.
        /// </summary>
        private void Control_Load(object sender, EventArgs e)
        {
            try
            {
                Log.Information("Control_Load()");
                if (PropertyManager["Action"].ObjectValue == null)
                {
                    NameBox.Text = Properties.Resources.ActionSet_Name;
                    DescriptionBox.Text = Properties.Resources.ActionSet_Description;
                    ActionSetButton.Checked = true;
                    ValidateCredentialsName();
                    ValidateCredentialsPassword();
                    IsInitialized = true;
                    Log.Information("Control_Load = default");
                    return;
                }

                string name = PropertyManager["Name"].StringValue;
                string description = PropertyManager["Description"].StringValue;
                // The action is lower-cased, so a stored "Reboot" selects the reboot button. A
                // value matching no case leaves whichever button was already checked.
                string action = PropertyManager["Action"].StringValue.ToLower();
                string userAccount = PropertyManager["UserAccount"].StringValue;
                string userPassword = PropertyManager["UserPassword"].StringValue;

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
                CredentialsNameBox.Text = userAccount;
                CredentialsPasswordBox.Text = userPassword;
                // Both password boxes get the stored password, so the match check passes for a
                // saved step.
                CredentialsPassword2Box.Text = userPassword;
                ValidateCredentialsName();
                ValidateCredentialsPassword();
                IsInitialized = true;
                Log.Information(string.Format("Control_Load() = {0}, {1}, {2}, {3}", name, description, action, userAccount));
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Marks the page changed only after loading has finished; earlier changes come from
        /// Control_Load itself.
        /// </summary>
        private void NameBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized)
                {
                    Dirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void DescriptionBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized)
                {
                    Dirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Choosing an action replaces the name and description with that action's defaults,
        /// discarding any edits. The Checked test skips the event raised by the button being
        /// unchecked. The Reset and Reboot handlers below follow the same pattern.
        /// </summary>
        private void ActionSetButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ActionSetButton.Checked)
                {
                    Dirty = true;
                    NameBox.Text = Properties.Resources.ActionSet_Name;
                    DescriptionBox.Text = Properties.Resources.ActionSet_Description;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void ActionResetButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ActionResetButton.Checked)
                {
                    Dirty = true;
                    NameBox.Text = Properties.Resources.ActionReset_Name;
                    DescriptionBox.Text = Properties.Resources.ActionReset_Description;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void ActionRebootButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ActionRebootButton.Checked)
                {
                    Dirty = true;
                    NameBox.Text = Properties.Resources.ActionReboot_Name;
                    DescriptionBox.Text = Properties.Resources.ActionReboot_Description;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Dirty is set only when the name validates, so an invalid edit updates the error icon but
        /// does not mark the page changed.
        /// </summary>
        private void CredentialsNameBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ValidateCredentialsName())
                {
                    Dirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void CredentialsPasswordBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ValidateCredentialsPassword())
                {
                    Dirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Either password box re-runs the shared check, since a change to one can make the pair
        /// match or mismatch.
        /// </summary>
        private void CredentialsPassword2Box_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsInitialized && ValidateCredentialsPassword())
                {
                    Dirty = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns true only for two parts joined by one backslash after trimming: 1 to 15
        /// characters before it with no space, 1 to 20 after it (spaces allowed), neither part
        /// containing the excluded punctuation, and no whitespace at the end. For example "
        /// CORP\admin " trims to CORP\admin, 4 and 5 characters, and passes; "admin" alone fails.
        /// </summary>
        private bool ValidateCredentialsName()
        {
            try
            {
                bool valid = true;
                string accountName = CredentialsNameBox.Text.Trim();
                if (string.IsNullOrEmpty(accountName) ||
                    !Regex.IsMatch(accountName, "^[^\\]\\\\\" /\\[:;|=,+*?<>]{1,15}\\\\[^\\]\\\\\"/\\[:;|=,+*?<>]{1,20}(?<=[^\\s])$"))
                {
                    CredentialsNameError.SetError(CredentialsNameBox, Properties.Resources.ValidateCredentialsName);
                    valid = false;
                }
                else
                {
                    CredentialsNameError.SetError(CredentialsNameBox, "");
                }
                return valid;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// If either box is empty, the first message is shown; if both are filled but differ, the
        /// second. Both messages attach to the first password box only.
        /// </summary>
        private bool ValidateCredentialsPassword()
        {
            try
            {
                bool valid = true;
                string password = CredentialsPasswordBox.Text;
                string passwordConfirm = CredentialsPassword2Box.Text;
                if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(passwordConfirm))
                {
                    CredentialsPasswordError.SetError(CredentialsPasswordBox, Properties.Resources.ValidateCredentialsPassword1);
                    valid = false;
                }
                else if (password != passwordConfirm)
                {
                    CredentialsPasswordError.SetError(CredentialsPasswordBox, Properties.Resources.ValidateCredentialsPassword2);
                    valid = false;
                }
                else
                {
                    CredentialsPasswordError.SetError(CredentialsPasswordBox, "");
                }
                return valid;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Builds the WQL query by concatenation: the class name goes in as given and only the name
        /// value is quote-escaped. Returns the first row whose PackageID is non-empty and whose
        /// Name equals packageName exactly, compared ordinally. No row, a null result or any
        /// exception yields null.
        /// </summary>
        private string GetPackageId(string packageName, string smsClass)
        {
            try
            {
                string query = "SELECT * FROM " + smsClass + " WHERE Name='" + WqlEscapeString(packageName) + "'";
                IResultObject results = ConnectionManager.QueryProcessor.ExecuteQuery(query);
                if (results == null)
                {
                    return null;
                }
                foreach (IResultObject result in results)
                {
                    string packageId = result["PackageID"].StringValue;
                    string name = result["Name"].StringValue;
                    Log.Information(string.Format("GetPackageId - found {0}, {1}", packageId, name));
                    if (!string.IsNullOrEmpty(packageId) && name == packageName)
                    {
                        return packageId;
                    }
                }
                return null;
            }
            catch (SmsQueryException ex)
            {
                // Query failures log the provider's error code, extended status code and details
                // before returning null.
                Log.Error(string.Format("{0}: {1}, {2}, {3}, {4}",
                    MethodBase.GetCurrentMethod().Name, ex.Message, ex.ErrorCode, ex.ExtendStatusErrorCode, ((SmsException)ex).Details));
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so the name fits inside the query's quoted literal, e.g. It's
        /// becomes It''s. Null and empty values come back unchanged.
        /// </summary>
        private string WqlEscapeString(string wqlStringText)
        {
            if (string.IsNullOrEmpty(wqlStringText))
            {
                return wqlStringText;
            }
            wqlStringText = wqlStringText.Replace("'", "''");
            return wqlStringText;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the two ErrorProviders, so disposing it frees them.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, checks the Set button, and places the credentials labels and
        /// boxes in a two-column, five-row table at the bottom. It also wires each change handler
        /// plus the Load event. The ErrorProviders are created on components so Dispose releases
        /// them, and the init and layout suspend/resume pairs make layout run once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.TypeLabel = new Label();
            this.NameLabel = new Label();
            this.DescriptionLabel = new Label();
            this.TypeBox = new TextBox();
            this.NameBox = new TextBox();
            this.DescriptionBox = new TextBox();
            this.Line = new GroupBox();
            this.ActionSetButton = new RadioButton();
            this.ActionResetButton = new RadioButton();
            this.ActionRebootButton = new RadioButton();
            this.CredentialsNameLabel = new Label();
            this.ActionLabel = new Label();
            this.CredentialsLabel = new Label();
            this.CredentialsPasswordLabel = new Label();
            this.CredentialsNameBox = new TextBox();
            this.CredentialsPasswordBox = new TextBox();
            this.CredentialsPassword2Box = new TextBox();
            this.CredentialsNameError = new ErrorProvider(this.components);
            this.CredentialsPasswordError = new ErrorProvider(this.components);
            this.CredentialsInfo = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)this.CredentialsNameError).BeginInit();
            ((ISupportInitialize)this.CredentialsPasswordError).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TypeLabel
            // 
            this.TypeLabel.AutoSize = true;
            this.TypeLabel.Location = new Point(13, 9);
            this.TypeLabel.Name = "TypeLabel";
            this.TypeLabel.Size = new Size(34, 13);
            this.TypeLabel.TabIndex = 0;
            this.TypeLabel.Text = "Type:";
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new Point(13, 35);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new Size(38, 13);
            this.NameLabel.TabIndex = 2;
            this.NameLabel.Text = "Name:";
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.Location = new Point(13, 61);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new Size(63, 13);
            this.DescriptionLabel.TabIndex = 4;
            this.DescriptionLabel.Text = "Description:";
            // 
            // TypeBox
            // 
            this.TypeBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TypeBox.Location = new Point(132, 6);
            this.TypeBox.Name = "TypeBox";
            this.TypeBox.ReadOnly = true;
            this.TypeBox.Size = new Size(289, 20);
            this.TypeBox.TabIndex = 1;
            // 
            // NameBox
            // 
            this.NameBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.NameBox.Location = new Point(132, 32);
            this.NameBox.Name = "NameBox";
            this.NameBox.Size = new Size(289, 20);
            this.NameBox.TabIndex = 3;
            this.NameBox.TextChanged += new EventHandler(this.NameBox_TextChanged);
            // 
            // DescriptionBox
            // 
            this.DescriptionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DescriptionBox.Location = new Point(132, 58);
            this.DescriptionBox.Multiline = true;
            this.DescriptionBox.Name = "DescriptionBox";
            this.DescriptionBox.ScrollBars = ScrollBars.Vertical;
            this.DescriptionBox.Size = new Size(289, 50);
            this.DescriptionBox.TabIndex = 5;
            this.DescriptionBox.TextChanged += new EventHandler(this.DescriptionBox_TextChanged);
            // 
            // Line
            // 
            this.Line.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Line.Location = new Point(13, 114);
            this.Line.Name = "Line";
            this.Line.Size = new Size(408, 3);
            this.Line.TabIndex = 6;
            this.Line.TabStop = false;
            // 
            // ActionSetButton
            // 
            this.ActionSetButton.AutoSize = true;
            this.ActionSetButton.Checked = true;
            this.ActionSetButton.Location = new Point(26, 142);
            this.ActionSetButton.Name = "ActionSetButton";
            this.ActionSetButton.Size = new Size(211, 17);
            this.ActionSetButton.TabIndex = 8;
            this.ActionSetButton.TabStop = true;
            this.ActionSetButton.Text = "Set/Increment the RebootStep variable";
            this.ActionSetButton.UseVisualStyleBackColor = true;
            this.ActionSetButton.CheckedChanged += new EventHandler(this.ActionSetButton_CheckedChanged);
            // 
            // ActionResetButton
            // 
            this.ActionResetButton.AutoSize = true;
            this.ActionResetButton.Location = new Point(26, 165);
            this.ActionResetButton.Name = "ActionResetButton";
            this.ActionResetButton.Size = new Size(171, 17);
            this.ActionResetButton.TabIndex = 9;
            this.ActionResetButton.Text = "Reset the RebootStep variable";
            this.ActionResetButton.UseVisualStyleBackColor = true;
            this.ActionResetButton.CheckedChanged += new EventHandler(this.ActionResetButton_CheckedChanged);
            // 
            // ActionRebootButton
            // 
            this.ActionRebootButton.AutoSize = true;
            this.ActionRebootButton.Location = new Point(26, 188);
            this.ActionRebootButton.Name = "ActionRebootButton";
            this.ActionRebootButton.Size = new Size(123, 17);
            this.ActionRebootButton.TabIndex = 10;
            this.ActionRebootButton.TabStop = true;
            this.ActionRebootButton.Text = "Reboot to PXE/USB";
            this.ActionRebootButton.UseVisualStyleBackColor = true;
            this.ActionRebootButton.CheckedChanged += new EventHandler(this.ActionRebootButton_CheckedChanged);
            // 
            // CredentialsNameLabel
            // 
            this.CredentialsNameLabel.AutoSize = true;
            this.CredentialsNameLabel.Location = new Point(3, 60);
            this.CredentialsNameLabel.Name = "CredentialsNameLabel";
            this.CredentialsNameLabel.Size = new Size(38, 13);
            this.CredentialsNameLabel.TabIndex = 13;
            this.CredentialsNameLabel.Text = "Name:";
            // 
            // ActionLabel
            // 
            this.ActionLabel.AutoSize = true;
            this.ActionLabel.Location = new Point(13, 123);
            this.ActionLabel.Name = "ActionLabel";
            this.ActionLabel.Size = new Size(40, 13);
            this.ActionLabel.TabIndex = 7;
            this.ActionLabel.Text = "Action:";
            // 
            // CredentialsLabel
            // 
            this.CredentialsLabel.AutoSize = true;
            this.CredentialsLabel.Location = new Point(3, 0);
            this.CredentialsLabel.Name = "CredentialsLabel";
            this.CredentialsLabel.Size = new Size(50, 13);
            this.CredentialsLabel.TabIndex = 11;
            this.CredentialsLabel.Text = "Account:";
            // 
            // CredentialsPasswordLabel
            // 
            this.CredentialsPasswordLabel.AutoSize = true;
            this.CredentialsPasswordLabel.Location = new Point(3, 86);
            this.CredentialsPasswordLabel.Name = "CredentialsPasswordLabel";
            this.CredentialsPasswordLabel.Size = new Size(56, 13);
            this.CredentialsPasswordLabel.TabIndex = 15;
            this.CredentialsPasswordLabel.Text = "Password:";
            // 
            // CredentialsNameBox
            // 
            this.CredentialsNameBox.Location = new Point(66, 63);
            this.CredentialsNameBox.Name = "CredentialsNameBox";
            this.CredentialsNameBox.Size = new Size(236, 20);
            this.CredentialsNameBox.TabIndex = 14;
            this.CredentialsNameBox.TextChanged += new EventHandler(this.CredentialsNameBox_TextChanged);
            // 
            // CredentialsPasswordBox
            // 
            this.CredentialsPasswordBox.Location = new Point(66, 89);
            this.CredentialsPasswordBox.Name = "CredentialsPasswordBox";
            this.CredentialsPasswordBox.Size = new Size(236, 20);
            this.CredentialsPasswordBox.TabIndex = 16;
            this.CredentialsPasswordBox.UseSystemPasswordChar = true;
            this.CredentialsPasswordBox.TextChanged += new EventHandler(this.CredentialsPasswordBox_TextChanged);
            // 
            // CredentialsPassword2Box
            // 
            this.CredentialsPassword2Box.Location = new Point(66, 113);
            this.CredentialsPassword2Box.Name = "CredentialsPassword2Box";
            this.CredentialsPassword2Box.Size = new Size(236, 20);
            this.CredentialsPassword2Box.TabIndex = 17;
            this.CredentialsPassword2Box.UseSystemPasswordChar = true;
            this.CredentialsPassword2Box.TextChanged += new EventHandler(this.CredentialsPassword2Box_TextChanged);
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
            this.CredentialsInfo.Dock = DockStyle.Fill;
            this.CredentialsInfo.Location = new Point(3, 19);
            this.CredentialsInfo.Name = "CredentialsInfo";
            this.CredentialsInfo.Padding = new Padding(10, 0, 0, 0);
            this.CredentialsInfo.Size = new Size(402, 41);
            this.CredentialsInfo.TabIndex = 12;
            this.CredentialsInfo.Text = "Enter administrator-level credentials to access shares and WMI on the site server.";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15.68627F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 84.31373F));
            this.tableLayoutPanel1.Controls.Add(this.CredentialsLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsPassword2Box, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsInfo, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsPasswordBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsNameLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsPasswordLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.CredentialsNameBox, 1, 2);
            this.tableLayoutPanel1.Location = new Point(13, 211);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 32.43243F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 67.56757F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new Size(408, 140);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // HPClientCustomRebootTaskControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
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
            this.Size = new Size(434, 354);
            this.Load += new EventHandler(this.Control_Load);
            ((ISupportInitialize)this.CredentialsNameError).EndInit();
            ((ISupportInitialize)this.CredentialsPasswordError).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
