#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dorrero.InsightII.UserManagement;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Changes the password of an application user at or below the current application level.
    /// Closes with OK when the password was changed and with Abort when the change failed (a wrong
    /// old password included); the caller shows the result.
    /// </summary>
    public class ChangeApplicationPasswordForm : Form
    {
        #region Class Variables

        private readonly List<string> _userNames = new List<string>();
        private ComboBox cmbUsers;
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;
        private TextBox txtConfirmPassword;

        #endregion

        #region Constructors

        /// <summary>
        /// Lists the users up to the current application level, the current one selected.
        /// </summary>
        public ChangeApplicationPasswordForm()
        {
            UserManagementService.Instance.Initialize();
            InitializeComponent();

            Users users = UserManagementService.Instance.Users;
            for (int i = 0; i < users.Count; i++)
            {
                if (AppLoginForm.GetUserLoginLevel(users[i].Name) <= GlobalConstants.CURRENT_USER_LOGIN_LEVEL)
                {
                    _userNames.Add(users[i].Name);
                    cmbUsers.Items.Add(ResourceUtility.GetResource(users[i].Name.ToUpper()));
                }
            }
            int current = _userNames.IndexOf(EnumDescConverter.GetEnumDescription(GlobalConstants.CURRENT_USER_LOGIN_LEVEL));
            cmbUsers.SelectedIndex = (current >= 0 || _userNames.Count == 0) ? current : 0;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Updates the chosen user's password through the user management service.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: ChangeApplicationPasswordForm -> BtnOk_Click");
            try
            {
                if (string.IsNullOrEmpty(txtNewPassword.Text))
                {
                    MessageBox.Show(CommonAppResources.PASSWORD_EMPTY, CommonAppResources.CHANGE_APPLICATION_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (txtNewPassword.Text != txtConfirmPassword.Text)
                {
                    MessageBox.Show("The new passwords do not match.", CommonAppResources.CHANGE_APPLICATION_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                Users users = UserManagementService.Instance.Users;
                User user = users.GetUserByName(_userNames[cmbUsers.SelectedIndex]);
                DialogResult = users.Update(user, user.Name, user.Description, txtOldPassword.Text, txtNewPassword.Text)
                    ? DialogResult.OK : DialogResult.Abort;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                DialogResult = DialogResult.Abort;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: ChangeApplicationPasswordForm -> BtnOk_Click");
            }
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, CommonAppResources.CHANGE_APPLICATION_PASSWORD_TITLE, true);
            cmbUsers = new ComboBox();
            cmbUsers.DropDownStyle = ComboBoxStyle.DropDownList;
            txtOldPassword = new TextBox();
            txtNewPassword = new TextBox();
            txtConfirmPassword = new TextBox();
            txtOldPassword.PasswordChar = txtNewPassword.PasswordChar = txtConfirmPassword.PasswordChar = '*';
            DialogLayout.AddRow(table, "User:", cmbUsers);
            DialogLayout.AddRow(table, "Old password:", txtOldPassword);
            DialogLayout.AddRow(table, "New password:", txtNewPassword);
            DialogLayout.AddRow(table, "Confirm password:", txtConfirmPassword);
            DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
