using System;
using System.Globalization;

namespace Dorrero.InsightII.CommunicationManager.Bluetooth
{
    /// <summary>
    /// A 48-bit Bluetooth device address; its text form is twelve hex digits without colons.
    /// </summary>
    [Serializable]
    public sealed class BluetoothAddress
    {
        private readonly ulong _address;

        /// <summary>Constructor</summary>
        public BluetoothAddress(ulong address)
        {
            _address = address;
        }

        /// <summary>Parses twelve hex digits, with or without colons.</summary>
        public static BluetoothAddress Parse(string address)
        {
            return new BluetoothAddress(ulong.Parse(address.Replace(":", String.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        /// <summary>The address as a number.</summary>
        public ulong ToUInt64()
        {
            return _address;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _address.ToString("X12", CultureInfo.InvariantCulture);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            BluetoothAddress other = obj as BluetoothAddress;
            return other != null && other._address == _address;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return _address.GetHashCode();
        }
    }

    /// <summary>
    /// A device found by discovery.
    /// </summary>
    [Serializable]
    public class BluetoothDeviceInfo
    {
        /// <summary>Constructor</summary>
        public BluetoothDeviceInfo(BluetoothAddress deviceAddress, string deviceName)
        {
            DeviceAddress = deviceAddress;
            DeviceName = deviceName;
        }

        /// <summary>Address of the device.</summary>
        public BluetoothAddress DeviceAddress { get; private set; }

        /// <summary>Name the device reports; the address with colons when it reported none.</summary>
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// Service classes a connection can ask for.
    /// </summary>
    public static class BluetoothService
    {
        /// <summary>Serial port profile (RFCOMM).</summary>
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }

    /// <summary>
    /// A device address with the service to connect to.
    /// </summary>
    public class BluetoothEndPoint
    {
        /// <summary>Constructor</summary>
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        /// <summary>Device address.</summary>
        public BluetoothAddress Address { get; private set; }

        /// <summary>Service class.</summary>
        public Guid Service { get; private set; }
    }
}
