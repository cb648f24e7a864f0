using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dorrero.InsightII.CommunicationManager;
using Dorrero.InsightII.CommunicationManager.Bluetooth;
using Dorrero.InsightII.CommunicationManager.Commands;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;
using Stubs.Bluetooth;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Tests sharing the program's singletons (communication client, ADF store, simulated devices) run one at a time.
    /// </summary>
    [CollectionDefinition("Devices", DisableParallelization = true)]
    public class DevicesCollection
    {
    }

    /// <summary>
    /// Setup the jobs share: the ADF store in a temp folder, a link to a freshly seeded simulated device, running a command.
    /// </summary>
    internal static class TestRig
    {
        private static readonly Lazy<string> _store = new Lazy<string>(MakeStore);

        /// <summary>
        /// Temp copy of the ADF store the build writes beside the tests (ADF_STORE), plus one file that
        /// is not a valid encrypted ADF; GlobalConstants.ADF_STORE_PATH points to it.
        /// </summary>
        public static string AdfStore
        {
            get { return _store.Value; }
        }

        private static string MakeStore()
        {
            string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ADF_STORE");
            string store = Path.Combine(Path.GetTempPath(), "InsightII.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            foreach (string file in Directory.GetFiles(built))
            {
                File.Copy(file, Path.Combine(store, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(store, "Broken.eadf"), "not an encrypted ADF");
            typeof(GlobalConstants).GetField("ADF_STORE_PATH").SetValue(null, store);
            EventHandler remove = (sender, e) =>
            {
                if (Directory.Exists(store))
                {
                    Directory.Delete(store, true);
                }
            };
            AppDomain.CurrentDomain.DomainUnload += remove;
            AppDomain.CurrentDomain.ProcessExit += remove;
            return store;
        }

        /// <summary>
        /// Reseeds the simulated devices, discovers them and connects the program's client to the one whose name starts so.
        /// </summary>
        public static BluetoothCommunicationClient Connect(string namePrefix)
        {
            SimulatedRadio.Reset();
            BluetoothCommunicationClient client = (BluetoothCommunicationClient)CommunicationManagerSingleton.Instance.CommunicationClient;
            BluetoothDeviceInfo device = client.DiscoverDevices().Single(d => d.DeviceName.StartsWith(namePrefix, StringComparison.Ordinal));
            client.Connect(new BluetoothEndPoint(device.DeviceAddress, BluetoothService.SerialPort));
            client.BufferSize = CommunicationClient.DEFAULT_BUFFER_SIZE;
            return client;
        }

        /// <summary>Runs a command on the program's client; returns how it completed.</summary>
        public static CmdEventArgs Run(CommandBase command)
        {
            CmdEventArgs result = null;
            command.OnCmdCompleteEventHandler += (sender, e) => result = e;
            CommunicationManagerSingleton.Instance.CommunicationClient.ExecuteCommand(command);
            return result;
        }

        /// <summary>Big-endian bytes of an object or file ID.</summary>
        public static byte[] ID(ushort id)
        {
            return CustomBitConverter.GetBytes(id);
        }

        /// <summary>
        /// Starts answering the message boxes the program shows (Mono's MessageBoxForm): the text of
        /// each is kept in messages and the box closed, or given the reply if one is named. Dispose
        /// the timer returned to stop.
        /// </summary>
        public static Timer AnswerMessageBoxes(List<string> messages, DialogResult reply = DialogResult.None)
        {
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null && form.Visible)
                    {
                        messages.Add((string)text.GetValue(form));
                        if (reply == DialogResult.None)
                        {
                            form.Close();
                        }
                        else
                        {
                            form.DialogResult = reply;
                        }
                    }
                }
            };
            answer.Start();
            return answer;
        }
    }
}
