using System;
using System.Collections.Generic;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.ConfigurationManager;
using System.Threading;
using System.Collections.ObjectModel;

namespace Dorrero.InsightII.DataClient
{
    [Serializable()]
    public class ActionButton
    {

        /// <summary>
        /// Display name for button
        /// </summary>
        public string DisplayName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Control panel button text
        /// </summary>
        public string Caption
        {
            get;
            internal set;
        }

        /// <summary>
        /// List of Action Commands to execute
        /// </summary>
        public ReadOnlyCollection<ActionCommand> ActionCommands
        {
            get;
            internal set;
        }

        public LoginLevel Permission
        {
            get;
            internal set;
        }

        /// <summary>
        /// The commands are copied into a new list, so the caller cannot change the sequence after
        /// construction.
        /// </summary>
        internal ActionButton(string display, string caption, ICollection<ActionCommand> commands, LoginLevel permission)
        {
            this.DisplayName = display;
            this.Caption = caption;
            this.ActionCommands = new ReadOnlyCollection<ActionCommand>(new List<ActionCommand>(commands));
            this.Permission = permission;
        }

        /// <summary>
        /// Executes an action using the current online client.
        /// </summary>
        public void ExecuteAction()
        {
            // When no online client is available the method silently does nothing.
            IConfigurationClient client = ConfigurationManagerSingleton.Instance.GetOnlineConfigurationsClient();
            if (client != null)
            {
                // Commands run strictly in order. Each one is followed by its own delay before the
                // next is sent, including the last.
                foreach (ActionCommand cmd in ActionCommands)
                {
                    try
                    {
                        // A failure stops the sequence, so any commands after it are not sent.
                        client.executeActionCommand(cmd.ObjectID, cmd.IndexID, cmd.IndexFieldLength, cmd.IndexData);
                        // Delay is given in seconds and blocks the calling thread. For example, 5
                        // blocks for 5000 ms, and 0 gives no pause.
                        Thread.Sleep(cmd.Delay * 1000);
                    }
                    catch (ActionCommandFailedException actionFail)
                    {
                        throw actionFail;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Simple class to hold all applicable command information
    /// </summary>
    [Serializable()]
    public class ActionCommand
    {

        /// <summary>
        /// Selects the uppermost-level DIMM of the index data structure.  The 0xffff is used to indicate that no device level indexes are to be sent
        /// </summary>
        public byte[] ObjectID
        {
            get;
            internal set;
        }

        /// <summary>
        /// The ordinal of the actual index field to be updated or queried.  Successive indices can be accessed by providing the ordinal of the first index to be accessed
        /// in the “Index ID” field, and then increasing the number of bytes of data to subsequent (n*index_field_offset). Where n is number of index fields required.
        /// </summary>
        public byte IndexID
        {
            get;
            internal set;
        }

        /// <summary>
        /// The number of bytes of index data to be updated or read back.  This value should be length of data to be read, irrespective of whether the access is read or write
        /// </summary>
        public byte IndexFieldLength
        {
            get;
            internal set;
        }

        /// <summary>
        /// The data bytes to be written to the device.
        /// </summary>
        public byte[] IndexData
        {
            get;
            internal set;
        }

        /// <summary>
        /// Time delay to insert between successive commands in seconds.  Maybe 0 which will indicate no delay
        /// </summary>
        public ushort Delay
        {
            get;
            internal set;
        }

        /// <summary>
        /// Stores the arrays as they are given, without copying or validating them.
        /// </summary>
        public ActionCommand(byte[] objectID, byte indexID, byte indexFieldLength, byte[] indexData, ushort delay)
        {
            this.ObjectID = objectID;
            this.IndexID = indexID;
            this.IndexFieldLength = indexFieldLength;
            this.IndexData = indexData;
            this.Delay = delay;
        }
    }
}
