using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.PresentationLayer.UIController;
using Dorrero.InsightII.Utilities;
using Dorrero.InsightII.Resources;
using Dorrero.InsightII.UserManagement;
using Dorrero.Resources;

namespace Dorrero.InsightII.PresentationLayer.InsightIIApp
{
    public class ActuatorLoginFormNew : Form
    {
        #region Class Variables

        private string _encryptionKey = "<encryption-key>";
        private string _serialNo = string.Empty;

        #endregion

        #region Constructors and Destructors

        public ActuatorLoginFormNew(LoginLevel desiredLoginLevel)
        {
            this.InitializeComponent();
            this.ApplyColorScheme();

            if ((desiredLoginLevel == LoginLevel.Manufacturer) || (desiredLoginLevel == LoginLevel.Manufactory))
            {
                string engName = GetCultureSpecificString(GlobalConstants.ENGINEER);
                this.cmbLoginLevels.Items.Add(engName);
            }
            else
            {
                this.cmbLoginLevels.Items.Add(GetCultureSpecificString(desiredLoginLevel.ToString()));
            }

            this.cmbLoginLevels.SelectedIndex = 0;
        }

        private void ApplyColorScheme()
        {
            this.Text = AppResources.ACTUATOR_LOGIN_FORM_TITLE;
        }

        public ActuatorLoginFormNew(string serialNo)
        {
            this.InitializeComponent();
            this.ApplyColorScheme();
            this._serialNo = serialNo;

            string engName = string.Empty;
            
            for (int i = 0; i < UserManagementService.Instance.Users.Count; i++)
            {
                if (GlobalConstants.CURRENT_USER_LOGIN_LEVEL >= (LoginLevel)Enum.Parse(
                        typeof(LoginLevel), EnumDescConverter.GetEnumName(
                        typeof(LoginLevel), UserManagementService.Instance.Users[i].Name)))
                {
                    if ((UserManagementService.Instance.Users[i].Name == EnumDescConverter.GetEnumDescription(LoginLevel.Manufactory)) ||
                        (UserManagementService.Instance.Users[i].Name == EnumDescConverter.GetEnumDescription(LoginLevel.Manufacturer)))
                    {
                         engName = GetCultureSpecificString(GlobalConstants.ENGINEER);
                         if (!this.cmbLoginLevels.Items.Contains(engName))
                         {
                             this.cmbLoginLevels.Items.Add(engName);
                         }
                    }
                    else
                    {
                        engName = GetCultureSpecificString(UserManagementService.Instance.Users[i].Name);
                        this.cmbLoginLevels.Items.Add(engName);
                    }
                }
            }
            //read the encrypted file

            Dictionary<string, string> devicelogins = ReadBTDeviceLoginHistoryFile();
            if ((devicelogins.Count > 0) && (devicelogins.ContainsKey(serialNo)))
            {
                string lastLoginAccessLevel = devicelogins[serialNo];
                if (lastLoginAccessLevel == LoginLevel.Manufactory.ToString() || lastLoginAccessLevel == LoginLevel.Manufacturer.ToString())
                {
                    lastLoginAccessLevel = engName = GetCultureSpecificString(GlobalConstants.ENGINEER);
                }
                else
                {
                    lastLoginAccessLevel = GetCultureSpecificString(lastLoginAccessLevel);
                }
                if (lastLoginAccessLevel == null)
                {
                    this.cmbLoginLevels.SelectedIndex = 0;
                }
                else
                {
                    if (this.cmbLoginLevels.Items.Contains(lastLoginAccessLevel))
                    {
                        this.cmbLoginLevels.SelectedItem = lastLoginAccessLevel;
                    }
                    else
                    {
                        this.cmbLoginLevels.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                this.cmbLoginLevels.SelectedIndex = 0;
            }
        }

        private static string GetCultureSpecificString(string key)
        {
            ComponentResourceManager resources =
                new ComponentResourceManager(typeof (ActuatorLoginFormNew));
            // The build keeps one key of names differing only in case (Viewer, VIEWER).
            resources.IgnoreCase = true;
            return resources.GetString(key);
        }

        #endregion

        #region Properties
        public string LastEnteredPassword { get; private set; }

        public bool IsAuthenticated { get; private set; }

        public LoginLevel ChosenLoginLevel { get; private set; }

        #endregion

        #region Event Handlers

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtPassword.Text.Trim()))
            {
                try
                {
                    LoginLevel userType = LoginLevel.Viewer;
                    if (this.cmbLoginLevels.SelectedItem.ToString() == GetCultureSpecificString(GlobalConstants.ENGINEER))
                    {
                        userType = LoginLevel.Manufacturer;//change it to engineer name because there are 2 engineer specilized account
                    }
                    else
                    {
                        userType = (LoginLevel)Enum.Parse(typeof(LoginLevel), EnumDescConverter.GetEnumName(typeof(LoginLevel),GetCultureSpecificString(this.cmbLoginLevels.SelectedItem.ToString())));
                    }
                    if (UIControllerSingleton.Instance.LoginToActuator(userType, this.txtPassword.Text))
                    {
                        this.IsAuthenticated = true;
                        this.LastEnteredPassword = this.txtPassword.Text;
                        this.ChosenLoginLevel = userType;
                        this.DialogResult = DialogResult.OK;
                        UpdateSerialNumberAndLastLoginAcessLevel(this._serialNo, userType);
                    }
                    else
                    {
                        this.IsAuthenticated = false;
                        MessageBox.Show(CommonAppResources.ACTUAOR_LOGIN_FAILED, AppResources.INSIGHT_II,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.txtPassword.Text = string.Empty;
                    }
                }
                catch (ActuatorAuthenticationFailedException ex)
                {
                    LogWriter.Write(LogWriter.Level.Fatal, ex.Message);
                    MessageBox.Show(CommonAppResources.ACTUAOR_LOGIN_FAILED, AppResources.INSIGHT_II,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.txtPassword.Text = string.Empty;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                    MessageBox.Show(CommonAppResources.ACTUAOR_LOGIN_FAILED, AppResources.INSIGHT_II,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.txtPassword.Text = string.Empty;
                }
            }
            else
            {
                MessageBox.Show(CommonAppResources.PASSWORD_EMPTY, AppResources.INSIGHT_II, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ActuatorLoginFormNew_Layout(object sender, LayoutEventArgs e)
        {
            this.Activate();
        }

        private void TextPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (string.IsNullOrEmpty(this.txtPassword.Text.Trim()))
                {
                    MessageBox.Show(CommonAppResources.PASSWORD_EMPTY, AppResources.INSIGHT_II, MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    return;
                }
                this.btnLogin.PerformClick();
            }
        }

        #endregion

        private void ComboLoginLevels_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtPassword.Text = string.Empty;
        }

        private void UpdateSerialNumberAndLastLoginAcessLevel(string serialNumber, LoginLevel lastLoginLevel)
        {
            Dictionary<string, string> btDeviceIDs = null;
            string targetDirectory = GlobalConstants.GetFileCreationDirectory("UserData");
            string configFilePath = targetDirectory + Path.DirectorySeparatorChar + "BTDeviceLogin.bin";

            btDeviceIDs = this.ReadBTDeviceLoginHistoryFile();

            StringBuilder sb = new StringBuilder();
            if (btDeviceIDs == null)
            {
                btDeviceIDs = new Dictionary<string, string>();
            }
            if (btDeviceIDs.ContainsKey(serialNumber))
            {
                btDeviceIDs[serialNumber] = lastLoginLevel.ToString();
            }
            else if (btDeviceIDs.Count >= GlobalConstants.MaxHistoryDevice)
            {
                string firstKey = btDeviceIDs.First().Key;
                btDeviceIDs.Remove(firstKey);
                btDeviceIDs.Add(serialNumber,lastLoginLevel.ToString());
            }
            else
            {
                btDeviceIDs.Add(serialNumber, lastLoginLevel.ToString());
            }
            //write serialnumber
            foreach (var item in btDeviceIDs)
            {
                sb.AppendLine(string.Format("{0},{1}", item.Key, item.Value));
            }
            if (File.Exists(configFilePath))
            {
                File.Delete(configFilePath);
            }
            File.WriteAllText(configFilePath, sb.ToString());
            this.EncryptFile(configFilePath);
        }

        private void EncryptFile(string filePath)
        {
            byte[] salt = Encoding.ASCII.GetBytes("<encryption-salt>");
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(_encryptionKey, salt);
            RijndaelManaged aes = new RijndaelManaged(); //create an object of RinjdaelManaged clas – AES provider.
            aes.Key = key.GetBytes(aes.KeySize / 8); //Retrieve a pseudo-random key.
            aes.IV = key.GetBytes(aes.BlockSize / 8); //Retrieve vector used in the initialization of the cryptographic transformation algorithm (encrypt or decrypt).
            byte[] fileData = null;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) //Read file data to byte buffer and place it to fileData object
            {
                fileData = new byte[fileStream.Length];
                fileStream.Read(fileData, 0, (int)fileStream.Length);
                fileStream.Close();
            }                           

            ICryptoTransform transform = aes.CreateEncryptor(); //Create encryptor with defined parameters (key and encryption vector)
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) //Open file for writing (overwrite with empty file)
            {
                CryptoStream crStream = new CryptoStream(stream, transform, CryptoStreamMode.Write); //Create encryption stream with predefined parameters;
                crStream.Write(fileData, 0, fileData.Length); //Write fileData object to file
                crStream.Close();
                stream.Close();
            }
        }

        private void DecryptFile(string filePath)
        {
            try
            {
                #region Decrypt file for further work
                byte[] salt = Encoding.ASCII.GetBytes("<encryption-salt>");
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(_encryptionKey, salt);
                RijndaelManaged aes = new RijndaelManaged(); //create an object of RinjdaelManaged clas – AES provider.
                aes.Key = key.GetBytes(aes.KeySize / 8); //Retrieve a pseudo-random key.
                aes.IV = key.GetBytes(aes.BlockSize / 8); //Retrieve vector used in the initialization of the cryptographic transformation algorithm (encrypt or decrypt).

                ICryptoTransform transform = aes.CreateDecryptor();
                byte[] fileData = null;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) 
                {
                    CryptoStream crStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Read); 
                    fileData = new byte[fileStream.Length];
                    crStream.Read(fileData, 0, (int)fileStream.Length); 
                    fileStream.Close();
                    crStream.Close();
                }

                #endregion

                #region Create decrypted file for further work

                UTF8Encoding enc = new UTF8Encoding();
                File.Delete(filePath);
                File.WriteAllText(filePath, enc.GetString(fileData));
                #endregion               
            }
            catch (CryptographicException cryptographicException)
            {
                LogWriter.Write(LogWriter.Level.Fatal, cryptographicException.Message);
                string errorFileDecryption = string.Format("{0} file can not be decrypted", filePath);
                throw new FileDecryptionFailedException(errorFileDecryption, cryptographicException);
            }
            catch (Exception exc)
            {
                LogWriter.Write(LogWriter.Level.Fatal, exc.Message);
                throw exc;
            }
        }

        private Dictionary<string,string> ReadBTDeviceLoginHistoryFile()
        {
            Dictionary<string, string> btDeviceIDs = new Dictionary<string, string>();
            string targetDirectory = GlobalConstants.GetFileCreationDirectory("UserData");
            string configFilePath = targetDirectory + Path.DirectorySeparatorChar + "BTDeviceLogin.bin";
            //read the encrypted file
            if (File.Exists(configFilePath))
            {
                this.DecryptFile(configFilePath);
                string[] lines = File.ReadAllLines(configFilePath);
                string[] splitKeyValues;
                foreach (string line in lines)
                {
                    splitKeyValues = line.Split(',');
                    if (splitKeyValues.Length == 2 && !btDeviceIDs.ContainsKey(splitKeyValues[0]))
                    {
                        btDeviceIDs.Add(splitKeyValues[0], splitKeyValues[1]); 
                    }
                }
                this.EncryptFile(configFilePath);
            }
            return btDeviceIDs;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.ComboBox cmbLoginLevels;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolTip toolTip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActuatorLoginFormNew));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnLogin = new System.Windows.Forms.Button();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.cmbLoginLevels = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AutoEllipsis = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.AutoEllipsis = true;
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.BtnLogin_Click);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextPassword_KeyDown);
            // 
            // cmbLoginLevels
            // 
            this.cmbLoginLevels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLoginLevels.FormattingEnabled = true;
            resources.ApplyResources(this.cmbLoginLevels, "cmbLoginLevels");
            this.cmbLoginLevels.Name = "cmbLoginLevels";
            this.cmbLoginLevels.SelectedIndexChanged += new System.EventHandler(this.ComboLoginLevels_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ActuatorLoginFormNew
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.cmbLoginLevels);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActuatorLoginFormNew";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ActuatorLoginFormNew_Layout);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
