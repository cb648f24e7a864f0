namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Summary description for ICommInterface.
    /// </summary>
    public interface ICommInterface
    {
        /// <summary>Returns connection state.</summary>
        bool Connected { get;}

        /// <summary>
        /// Establish connection with desired device
        /// </summary>
        void Connect();

        /// <summary>
        /// Dis-establish connection with desired device
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Read data from a buffer
        /// </summary>
        /// <param name="readDataArray">This parameter will receive the read bytes</param>
        /// <param name="numberOfBytesRead">This paramenter will receive the count of read bytes</param>
        /// <returns>true if successfully reads data; false otherwise</returns>
        bool ReadData(out byte[] readDataArray, out int numberOfBytesRead);

        /// <summary>
        /// Write data to a buffer
        /// </summary>
        /// <param name="writeDataArray">Data to write</param>
        /// <returns>True if successfully writes data; false otherwise</returns>
        bool WriteData(byte[] writeDataArray);
    }
}
