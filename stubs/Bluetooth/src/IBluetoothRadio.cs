// Stand-in for the Bluetooth stack API the communication layer talks to (adapter presence,
// discovery, SPP connection giving a byte stream). The program reaches the radio only through this seam.
using System;
using System.IO;

namespace Stubs.Bluetooth
{
    /// <summary>
    /// A Bluetooth radio: finds devices in range and opens serial-port links to them.
    /// </summary>
    public interface IBluetoothRadio
    {
        /// <summary>True when the adapter is present.</summary>
        bool IsPresent { get; }

        /// <summary>Devices in range.</summary>
        RadioDevice[] DiscoverDevices();

        /// <summary>Opens a link to the device at the address; throws IOException when none answers.</summary>
        Stream Connect(ulong address, Guid service);
    }

    /// <summary>
    /// A device seen by discovery.
    /// </summary>
    public class RadioDevice
    {
        /// <summary>Constructor</summary>
        public RadioDevice(ulong address, string name)
        {
            Address = address;
            Name = name;
        }

        /// <summary>48-bit device address.</summary>
        public ulong Address { get; private set; }

        /// <summary>Name the device reports.</summary>
        public string Name { get; private set; }
    }
}
