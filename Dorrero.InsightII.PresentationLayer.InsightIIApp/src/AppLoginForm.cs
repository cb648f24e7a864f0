#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// The application login: the user picks one of the users of the user digest (one for each
    /// application level, named by the level's description) and enters its password. A successful
    /// login sets the application level.
    /// </summary>
    public class AppLoginForm : Form
    {
        #region Class Variables

        private readonly List<string> _userNames = new List<string>();
        private ComboBox cmbUsers;
        private TextBox txtPassword;
        private bool _autoLogin = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Lists the users of the user digest, the one of the current application level selected.
        /// </summary>
        public AppLoginForm()
        {
            UserManagementService.Instance.Initialize();
            InitializeComponent();

            Users users = UserManagementService.Instance.Users;
            for (int i = 0; i < users.Count; i++)
            {
                _userNames.Add(users[i].Name);
                cmbUsers.Items.Add(ResourceUtility.GetResource(users[i].Name.ToUpper()));
            }
            int current = _userNames.IndexOf(EnumDescConverter.GetEnumDescription(GlobalConstants.CURRENT_USER_LOGIN_LEVEL));
            cmbUsers.SelectedIndex = (current >= 0 || _userNames.Count == 0) ? current : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True (the default, at start-up) puts the focus on the password of the preselected user;
        /// false (changing the level) puts it on the user list.
        /// </summary>
        public bool AutoLogin
        {
            set { _autoLogin = value; }
        }

        /// <summary>
        /// The application level of the user who logged in.
        /// </summary>
        public LoginLevel ChosenLoginLevel { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The login level a user of the user digest stands for: its name is the description of
        /// the level.
        /// </summary>
        internal static LoginLevel GetUserLoginLevel(string userName)
        {
            return (LoginLevel)Enum.Parse(typeof(LoginLevel), EnumDescConverter.GetEnumName(typeof(LoginLevel), userName));
        }

        #endregion

        #region Event Handlers

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_autoLogin)
            {
                txtPassword.Focus();
            }
            else
            {
                cmbUsers.Focus();
            }
        }

        /// <summary>
        /// Authenticates the chosen user; a wrong password is refused and the form stays open.
        /// </summary>
        private void BtnLogin_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: AppLoginForm -> BtnLogin_Click");
            try
            {
                if (string.IsNullOrEmpty(txtPassword.Text))
                {
                    MessageBox.Show(CommonAppResources.PASSWORD_EMPTY, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                string userName = _userNames[cmbUsers.SelectedIndex];
                if (UserManagementService.Instance.Authenticate(userName, txtPassword.Text))
                {
                    ChosenLoginLevel = GetUserLoginLevel(userName);
                    GlobalConstants.CURRENT_USER_LOGIN_LEVEL = ChosenLoginLevel;
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show(CommonAppResources.PSWD_VALIDATION_FAILED, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtPassword.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtPassword.Text = string.Empty;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: AppLoginForm -> BtnLogin_Click");
            }
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, AppResources.INSIGHT_II, true);
            // At start-up there is no window yet to centre on.
            StartPosition = FormStartPosition.CenterScreen;
            cmbUsers = new ComboBox();
            cmbUsers.DropDownStyle = ComboBoxStyle.DropDownList;
            txtPassword = new TextBox();
            txtPassword.PasswordChar = '*';
            DialogLayout.AddRow(table, "User:", cmbUsers);
            DialogLayout.AddRow(table, "Password:", txtPassword);
            DialogLayout.AddButtons(this, table, "Login", BtnLogin_Click, "Cancel");
        }

        #endregion
    }

    /// <summary>
    /// Builds the code-made layouts of the application's small dialogs: a table of rows (caption
    /// and control, or the control alone) with the buttons under it, the dialog sized to fit.
    /// </summary>
    internal static class DialogLayout
    {
        /// <summary>
        /// Makes <paramref name="form"/> a fixed dialog titled <paramref name="title"/> and returns
        /// the table its rows go into: two columns when the rows have captions, else one.
        /// </summary>
        internal static TableLayoutPanel Create(Form form, string title, bool captioned)
        {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;

            TableLayoutPanel table = new TableLayoutPanel();
            table.ColumnCount = captioned ? 2 : 1;
            table.Location = new Point(8, 8);
            form.Controls.Add(table);
            return table;
        }

        /// <summary>
        /// Adds a row: the caption (in a captioned table) and the control. Input controls get a
        /// common width.
        /// </summary>
        internal static void AddRow(TableLayoutPanel table, string caption, Control control)
        {
            if (caption != null)
            {
                Label label = new Label();
                label.Text = caption;
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
                table.Controls.Add(label);
            }
            if (!(control is Label) && !(control is ButtonBase))
            {
                control.Width = Math.Max(control.Width, 260);
            }
            table.Controls.Add(control);
        }

        /// <summary>
        /// Adds the OK button (its click goes to <paramref name="okClick"/>, or closes the dialog
        /// with OK when that is null) and, unless <paramref name="cancelText"/> is null, a Cancel
        /// button, right-aligned under the table; then sizes the dialog. Returns the OK button.
        /// </summary>
        internal static Button AddButtons(Form form, TableLayoutPanel table, string okText, EventHandler okClick, string cancelText)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.WrapContents = false;

            if (cancelText != null)
            {
                Button cancel = new Button();
                cancel.Text = cancelText;
                cancel.DialogResult = DialogResult.Cancel;
                buttons.Controls.Add(cancel);
                form.CancelButton = cancel;
            }
            Button ok = new Button();
            ok.Text = okText;
            if (okClick != null)
            {
                ok.Click += okClick;
            }
            else
            {
                ok.DialogResult = DialogResult.OK;
            }
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            form.Controls.Add(buttons);

            table.Size = table.GetPreferredSize(Size.Empty);
            buttons.Size = buttons.GetPreferredSize(Size.Empty);
            int width = Math.Max(table.Width, buttons.Width);
            buttons.Location = new Point(8 + width - buttons.Width, table.Bottom + 4);
            form.ClientSize = new Size(width + 16, buttons.Bottom + 8);
            return ok;
        }
    }
}
