#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.Utilities;
using Dorrero.Resources;

#endregion

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    /// <summary>
    /// Changes the password the connected actuator keeps for one of its changeable login levels
    /// (user, service engineer), up to the level logged in with. The password logged in with must
    /// be given again.
    /// </summary>
    public class ChangeActuatorPasswordForm : Form
    {
        #region Class Variables

        /// <summary>
        /// The actuator keeps eight characters of password.
        /// </summary>
        private const int PASSWORD_LENGTH = 8;

        private static readonly LoginLevel[] CHANGEABLE_LEVELS = { LoginLevel.User, LoginLevel.ServiceEngineer };

        private readonly List<LoginLevel> _levels = new List<LoginLevel>();
        private readonly string _loginPassword;
        private ComboBox cmbLoginLevels;
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;
        private TextBox txtConfirmPassword;

        #endregion

        #region Constructors

        /// <summary>
        /// Offers the changeable levels at or below both the application level and the level the
        /// actuator is logged in with.
        /// </summary>
        /// <param name="applicationLevel">The application login level.</param>
        /// <param name="actuatorLevel">The level the actuator is logged in with.</param>
        /// <param name="password">The password the actuator is logged in with.</param>
        /// <param name="actuatorName">The actuator's name, shown in the title.</param>
        public ChangeActuatorPasswordForm(LoginLevel applicationLevel, LoginLevel actuatorLevel, string password, string actuatorName)
        {
            _loginPassword = password;
            InitializeComponent();
            Text = CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE + " - " + actuatorName.Trim();

            foreach (LoginLevel level in CHANGEABLE_LEVELS)
            {
                if (level <= applicationLevel && level <= actuatorLevel)
                {
                    _levels.Add(level);
                    cmbLoginLevels.Items.Add(ResourceUtility.GetResource(EnumDescConverter.GetEnumDescription(level).ToUpper()));
                }
            }
            if (_levels.Count > 0)
            {
                cmbLoginLevels.SelectedIndex = _levels.Count - 1;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Writes the new password of the chosen level to the actuator.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            LogWriter.Write(LogWriter.Level.WrkFlw, "IN: ChangeActuatorPasswordForm -> BtnOk_Click");
            try
            {
                if (cmbLoginLevels.SelectedIndex < 0)
                {
                    return;
                }
                if (txtOldPassword.Text != _loginPassword)
                {
                    MessageBox.Show("The current password is not correct.", CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (string.IsNullOrEmpty(txtNewPassword.Text))
                {
                    MessageBox.Show(CommonAppResources.PASSWORD_EMPTY, CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (txtNewPassword.Text != txtConfirmPassword.Text)
                {
                    MessageBox.Show("The new passwords do not match.", CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                UIControllerSingleton.DeviceManagement.ChangeActuatorPassword(txtNewPassword.Text, _levels[cmbLoginLevels.SelectedIndex]);
                MessageBox.Show("The password has been changed.", CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                MessageBox.Show(ex.Message, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.WrkFlw, "OUT: ChangeActuatorPasswordForm -> BtnOk_Click");
            }
        }

        #endregion

        #region Layout

        private void InitializeComponent()
        {
            TableLayoutPanel table = DialogLayout.Create(this, CommonAppResources.CHANGE_ACTUATOR_PASSWORD_TITLE, true);
            cmbLoginLevels = new ComboBox();
            cmbLoginLevels.DropDownStyle = ComboBoxStyle.DropDownList;
            txtOldPassword = new TextBox();
            txtNewPassword = new TextBox();
            txtConfirmPassword = new TextBox();
            foreach (TextBox box in new TextBox[] { txtOldPassword, txtNewPassword, txtConfirmPassword })
            {
                box.PasswordChar = '*';
                box.MaxLength = PASSWORD_LENGTH;
            }
            DialogLayout.AddRow(table, "Login level:", cmbLoginLevels);
            DialogLayout.AddRow(table, "Current password:", txtOldPassword);
            DialogLayout.AddRow(table, "New password:", txtNewPassword);
            DialogLayout.AddRow(table, "Confirm password:", txtConfirmPassword);
            DialogLayout.AddButtons(this, table, "OK", BtnOk_Click, "Cancel");
        }

        #endregion
    }
}
