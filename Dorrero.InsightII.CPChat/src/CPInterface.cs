using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Utilities;

using Dorrero.Resources;
using Dorrero.InsightII.Resources;

namespace Dorrero.InsightII.CPChat
{
    public class CPInterface : Form
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer spcText;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.CheckBox chkTransport;
        private System.Windows.Forms.Label lblEnterCommand;
        private System.Windows.Forms.TextBox txtCommand;
        private System.Windows.Forms.MenuStrip menuCPChatBoard;
        private System.Windows.Forms.Label lblInterpreter;
        private System.Windows.Forms.TextBox txtCPChatBoard;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;

        #endregion

        #region Private Data

        private CommandBase commandExecute;

        private CommunicationManagerSingleton commManager;
        #endregion

        #region C'Tor / D'Tor
        /// <summary>
        /// Initializes a new instance of the <see cref="CPInterface"/> class.
        /// </summary>
        public CPInterface()
        {            
            this.InitializeComponent();
            // Must follow InitializeComponent because it needs the menu to exist. It overrides the
            // Window back color set by the designer.
            this.ApplyColorScheme();
            this.commManager = CommunicationManagerSingleton.Instance;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPInterface));
            this.spcText = new System.Windows.Forms.SplitContainer();
            this.lblInterpreter = new System.Windows.Forms.Label();
            this.btnSend = new System.Windows.Forms.Button();
            this.chkTransport = new System.Windows.Forms.CheckBox();
            this.lblEnterCommand = new System.Windows.Forms.Label();
            this.txtCommand = new System.Windows.Forms.TextBox();
            this.txtCPChatBoard = new System.Windows.Forms.TextBox();
            this.menuCPChatBoard = new System.Windows.Forms.MenuStrip();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spcText.Panel1.SuspendLayout();
            this.spcText.Panel2.SuspendLayout();
            this.spcText.SuspendLayout();
            this.menuCPChatBoard.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.spcText, "spcText");
            this.spcText.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcText.Name = "spcText";
            this.spcText.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.spcText.Panel1.Controls.Add(this.lblInterpreter);
            this.spcText.Panel1.Controls.Add(this.btnSend);
            this.spcText.Panel1.Controls.Add(this.chkTransport);
            this.spcText.Panel1.Controls.Add(this.lblEnterCommand);
            this.spcText.Panel1.Controls.Add(this.txtCommand);
            this.spcText.Panel2.Controls.Add(this.txtCPChatBoard);
            this.spcText.Panel2.Controls.Add(this.menuCPChatBoard);

            resources.ApplyResources(this.lblInterpreter, "lblInterpreter");
            this.lblInterpreter.Name = "lblInterpreter";

            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);

            resources.ApplyResources(this.chkTransport, "chkTransport");
            this.chkTransport.Name = "chkTransport";
            this.chkTransport.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.lblEnterCommand, "lblEnterCommand");
            this.lblEnterCommand.Name = "lblEnterCommand";

            this.txtCommand.BackColor = System.Drawing.SystemColors.Window;
            this.txtCommand.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.txtCommand, "txtCommand");
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCommand_KeyPress);

            this.txtCPChatBoard.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.txtCPChatBoard, "txtCPChatBoard");
            this.txtCPChatBoard.Name = "txtCPChatBoard";
            this.txtCPChatBoard.ReadOnly = true;

            this.menuCPChatBoard.BackColor = System.Drawing.SystemColors.Window;
            this.menuCPChatBoard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.saveToolStripMenuItem,
                this.clearToolStripMenuItem});
            resources.ApplyResources(this.menuCPChatBoard, "menuCPChatBoard");
            this.menuCPChatBoard.Name = "menuCPChatBoard";

            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);

            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spcText);
            this.MainMenuStrip = this.menuCPChatBoard;
            this.Name = "CPInterface";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.CPInterface_Load);
            this.spcText.Panel1.ResumeLayout(false);
            this.spcText.Panel1.PerformLayout();
            this.spcText.Panel2.ResumeLayout(false);
            this.spcText.Panel2.PerformLayout();
            this.spcText.ResumeLayout(false);
            this.menuCPChatBoard.ResumeLayout(false);
            this.menuCPChatBoard.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Private functions

        private void ApplyColorScheme()
        {
            this.menuCPChatBoard.BackColor = GlobalConstants.MAINMENU_BACKCOLOR;
        }


        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(this.txtCommand.Text))
                {
                    return;
                }

                // Receives the length that GetBytes reports. The buffer length is used below.
                int iLength = 0;

                // fetch byte array for command text
                byte[] buffer = HexEncoding.GetBytes(this.txtCommand.Text, out iLength);

                CommandBase cmd = this.ParseCommand(buffer);

                // Both handlers are attached per command, and only the completion handler detaches
                // itself.
                cmd.OnCmdProgressEventHandler += cpchatCommand_OnCmdProgressEventHandler;
                cmd.OnCmdCompleteEventHandler += cpchatCommand_OnCmdCompleteEventHandler;
                commManager.CommunicationClient.ExecuteCommand(cmd);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                // Any failure to parse or send is shown as this one message, and the details go
                // only to the log.
                txtCPChatBoard.AppendText(CommonAppResources.INVALID_CP_CHAT_COMMAND + "\r\n\r\n");
            }
        }

        private void cpchatCommand_OnCmdCompleteEventHandler(object sender, CmdEventArgs e)
        {
            try
            {
                LogWriter.Write(LogWriter.Level.DBG, @"IN: CPChat - Command_OnCmdCompleteEventHandler(...)");

                // remove the delegate from command 
                ((CommandBase)sender).OnCmdCompleteEventHandler -= new OnCmdComplete(cpchatCommand_OnCmdCompleteEventHandler);

                string logResult = string.Format("Command completion call. Result : {0}, ErrorCode : {1}.", e.Result, e.ErrorCode);
                LogWriter.Write(LogWriter.Level.DBG, logResult);

                // Results other than those listed in the switch fall through to the completion
                // message, the same as Success.
                if (e.Result != CmdResult.Success)
                {
                    switch (e.Result)
                    {
                        case CmdResult.DeviceBusy:
                            // These exceptions are caught below and shown on the board, after
                            // which the finally block logs the exit.
                            throw (new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Device Busy"), null));

                        case CmdResult.Failed:
                            throw (new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, String.Format("Unknown Error [Code : {0}]", (int)e.ErrorCode)), null));

                        case CmdResult.Timeout:
                            throw (new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication channel timeout"), null));

                        case CmdResult.WritesDisabled:
                            throw (new CommandFailedException(String.Format(CommonAppResources.COMMAND_FAILURE, "Communication failed."), e.Result));
                    }
                }
            }
            catch (CommandFailedException ex)
            {
                LogWriter.Write(ex);
                this.txtCPChatBoard.AppendText(ex.Message + "\r\n\r\n");
                return;
            }
            finally
            {
                LogWriter.Write(LogWriter.Level.DBG, @"OUT: CPChat - Command_OnCmdCompleteEventHandler(...)");
            }

            // Reached only when no failure was thrown above.
            this.txtCPChatBoard.AppendText("Command execution completed.\r\n\r\n");
        }

        private void cpchatCommand_OnCmdProgressEventHandler(object sender, CmdProgressEventArgs e)
        {
            // show the transport request - response packet if transport checkbox is checked
            if (this.chkTransport.Checked == true)
            {
                this.txtCPChatBoard.AppendText("Request: " + BitConverter.ToString(this.commandExecute.TPRequestPacket) + "\r\n\r\n");
                this.txtCPChatBoard.AppendText("Response: " + BitConverter.ToString(this.commandExecute.TPResponsePacket) + "\r\n\r\n");
            }
            else
            {
                // show the CP- request - response packet - default
                this.txtCPChatBoard.AppendText("Request: " + BitConverter.ToString(this.commandExecute.CPRequestPacket) + "\r\n\r\n");
                this.txtCPChatBoard.AppendText("Response: " + BitConverter.ToString(this.commandExecute.CPResponsePacket) + "\r\n\r\n");
            }
        }

        private void CPInterface_Load(object sender, EventArgs e)
        {
            // Starts each load with an empty log and command and with protocol-level packets
            // selected.
            this.txtCPChatBoard.Text = string.Empty;
            this.txtCommand.Text = string.Empty;
            this.chkTransport.Checked = false;
        }

        /// <summary>
        /// Expects the bytes as address (0-1), function code (2), then operands from byte 3. Input
        /// shorter than a case needs throws, and btnSend_Click turns that into the invalid-command
        /// message. Also sets commandExecute, which the progress handler reads.
        /// </summary>
        private CommandBase ParseCommand(byte[] _bytesCPCommand)
        {
            byte[] srcAddress = new byte[2];
            commandExecute = null;

            byte[] srcIndex = null;

            Array.Copy(_bytesCPCommand, 0, srcAddress, 0, 2);

            // get the command identifier - 3rd Byte
            FunctionCodes cmdId = (FunctionCodes)_bytesCPCommand[2];

            switch(cmdId)
            {
                case FunctionCodes.ReadValue :

                    // source index for Read Value is byte
                    commandExecute = new ReadValue(srcAddress, _bytesCPCommand[3], 100);
                    break;

                case FunctionCodes.WriteValue :

                    // The write payload is everything after byte 3, so a 7-byte command carries 3
                    // value bytes. Fewer than 4 bytes makes the length negative and the allocation
                    // throws.
                    byte[] writeValues = new byte[_bytesCPCommand.Length - 4];
                    Array.Copy(_bytesCPCommand, 4, writeValues, 0, writeValues.Length);
                    
                    commandExecute = new WriteValue(srcAddress, _bytesCPCommand[3], 10, writeValues);
                    break;

                case FunctionCodes.ReadIndex :

                    commandExecute = new ReadIndex(srcAddress, _bytesCPCommand[3], (byte)0xFF);
                    break;

                case FunctionCodes.WriteIndex :

                    // The payload starts after the two operand bytes 3 and 4, so a 5-byte command
                    // sends an empty payload.
                    byte[] writeData = new byte[_bytesCPCommand.Length - 5];
                    Array.Copy(_bytesCPCommand, 5, writeData, 0, writeData.Length);

                    commandExecute = new WriteIndex(srcAddress, _bytesCPCommand[3], _bytesCPCommand[4], writeData);
                    break;

                case FunctionCodes.ReadBlock :
                    
                    commandExecute = new ReadBlock(srcAddress, _bytesCPCommand[3], 100);
                    break;

                case FunctionCodes.ReadObject :
                case FunctionCodes.ReadObjectInfo :

                    // These codes take a two-byte index from bytes 3-4 instead of the single byte
                    // used by the value and index reads.
                    srcIndex = new byte[2];
                    Array.Copy(_bytesCPCommand, 3, srcIndex, 0, 2);

                    commandExecute = new ReadObject(srcAddress, srcIndex, 100);
                    break;

                // read file request 
                case FunctionCodes.ReadFile :
                case FunctionCodes.ReadFileInfo :
                    srcIndex = new byte[2];
                    Array.Copy(_bytesCPCommand, 3, srcIndex, 0, 2);

                    commandExecute = new ReadFile(srcAddress, srcIndex, 100);
                    break;

                // data logger functions are not supported
                case FunctionCodes.ReadLoggerInfo:
                case FunctionCodes.ReadLogFile :
                default :

                    // A null result makes the handler subscription in btnSend_Click throw, which
                    // is reported as an invalid command.
                    commandExecute = null;
                    break;
            }

            return commandExecute;
        }


        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
          SaveFileDialog saveFileDialog = new SaveFileDialog();
          saveFileDialog.DefaultExt = "*.txt";
          saveFileDialog.Filter = "Text File (*.txt)|*.txt";
          saveFileDialog.RestoreDirectory = true;

          string strDate;
          strDate = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
          // Date and time separators such as "/" and ":" are not allowed in Windows file names, so
          // they become "-". The format follows the current culture.
          strDate = strDate.Replace("/", "-");
          strDate = strDate.Replace(":", "-");
          saveFileDialog.FileName = string.Format("CPChat_[{0}].txt", strDate);

          if (saveFileDialog.ShowDialog() == DialogResult.OK)
          {
            // An existing file chosen in the dialog gets the log appended rather than replaced.
            File.AppendAllText(saveFileDialog.FileName, this.txtCPChatBoard.Text);
            MessageBox.Show(CommonAppResources.CP_SAVE_OK, AppResources.INSIGHT_II, MessageBoxButtons.OK, MessageBoxIcon.Information);
          }
        }
        
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
          this.txtCPChatBoard.Text = string.Empty;
        }


        private void txtCommand_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Space and backspace (char 8) always pass so the user can separate and delete bytes.
            // Every other key is dropped unless it is a hex digit.
            if((" " == e.KeyChar.ToString()) || ((char)8  == e.KeyChar))    
            {
                e.Handled = false;
                return;
            }
            else
            {
                string textAllowed = "ABCDEF0123456789";
                // The comparison ignores case, and the box upper-cases what it accepts, so
                // lowercase a-f also get through.
                if (textAllowed.IndexOf(e.KeyChar.ToString(), StringComparison.CurrentCultureIgnoreCase) == -1)
                    e.Handled = true;
            }
        }
        #endregion        
    }
}
