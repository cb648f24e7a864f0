// Stand-in for the PC's Bluetooth adapter and stack: discovery lists the simulated devices named in
// BluetoothDevices.settings (one line each: address, kind, seed file, name), and connecting to one
// gives a byte stream whose other end the simulated device serves.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Stubs.Bluetooth
{
    /// <summary>
    /// Radio whose devices are simulated in this process. The devices and their state are shared
    /// by every instance and live until Reset.
    /// </summary>
    public class SimulatedRadio : IBluetoothRadio
    {
        /// <summary>Application setting naming another settings file.</summary>
        public const string SETTINGS_KEY = "BLUETOOTH_SIMULATOR_SETTINGS";

        private const string SETTINGS_FILE = "BluetoothDevices.settings";
        private static readonly object _syncRoot = new object();
        private static List<SimulatedDevice> _devices;

        /// <summary>The simulated devices, loaded on first use.</summary>
        public static IList<SimulatedDevice> Devices
        {
            get
            {
                lock (_syncRoot)
                {
                    if (_devices == null)
                    {
                        _devices = Load(SettingsPath);
                    }
                    return _devices.AsReadOnly();
                }
            }
        }

        private static string SettingsPath
        {
            get
            {
                string path = ConfigurationManager.AppSettings[SETTINGS_KEY];
                return String.IsNullOrEmpty(path)
                    ? Path.Combine(Path.GetDirectoryName(typeof(SimulatedRadio).Assembly.Location), SETTINGS_FILE)
                    : path;
            }
        }

        /// <summary>Present when the settings file is there.</summary>
        public bool IsPresent
        {
            get { return File.Exists(SettingsPath); }
        }

        /// <summary>
        /// Drops every device, closing its link; the next use reloads them from their seed files.
        /// </summary>
        public static void Reset()
        {
            lock (_syncRoot)
            {
                if (_devices != null)
                {
                    _devices.ForEach(device => device.Disconnect());
                }
                _devices = null;
            }
        }

        /// <inheritdoc/>
        public RadioDevice[] DiscoverDevices()
        {
            if (!IsPresent)
            {
                return new RadioDevice[0];
            }
            return Devices.Select(device => new RadioDevice(device.Address, device.Name)).ToArray();
        }

        /// <inheritdoc/>
        public Stream Connect(ulong address, Guid service)
        {
            SimulatedDevice device = Devices.FirstOrDefault(d => d.Address == address);
            if (device == null)
            {
                throw new IOException(String.Format("No device answers at {0:X12}.", address));
            }
            DuplexPipeStream programEnd;
            DuplexPipeStream deviceEnd;
            DuplexPipeStream.CreatePair(out programEnd, out deviceEnd);
            device.Connect(deviceEnd);
            return programEnd;
        }

        private static List<SimulatedDevice> Load(string settingsPath)
        {
            List<SimulatedDevice> devices = new List<SimulatedDevice>();
            if (!File.Exists(settingsPath))
            {
                return devices;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(settingsPath));
            foreach (string line in File.ReadAllLines(settingsPath))
            {
                string[] fields = line.Split('#')[0].Trim().Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 4)
                {
                    continue;
                }
                ulong address = ulong.Parse(fields[0].Replace(":", String.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                string seedFile = Path.Combine(folder, fields[2]);
                SimulatedDevice device = String.Equals(fields[1], "bst", StringComparison.OrdinalIgnoreCase)
                    ? new SimulatedBst(address, fields[3].Trim())
                    : new SimulatedDevice(address, fields[3].Trim());
                device.LoadSeed(seedFile);
                devices.Add(device);
            }
            return devices;
        }
    }
}
