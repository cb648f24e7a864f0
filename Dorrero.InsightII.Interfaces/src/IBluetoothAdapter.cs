using System.Collections.Generic;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Discovery returns names, and Connect and Disconnect take one of those names back.
    /// </summary>
    public interface IBluetoothAdapter
    {
        /// <summary>
        /// Performs the discovery of devices within the range of 10 meters
        /// </summary>
        /// <returns>list of string having the bluetooth device names which are in
        /// proper format</returns>
        List<string> DiscoverDevices();

        /// <summary>
        /// Connects the bluetooth device with the specified name
        /// </summary>
        IConnectionInfo Connect(string deviceName);

        /// <summary>
        /// Disconnects the already connected device
        /// </summary>
        ConnectionResult Disconnect(string deviceName);
    }
}
