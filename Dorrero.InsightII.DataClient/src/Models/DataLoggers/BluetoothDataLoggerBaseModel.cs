/*
 * Data logger model for Bluetooth loggers; it only passes the entry on to DataLoggerBaseModel.
 */
using System;

namespace Dorrero.InsightII.DataClient.Models.DataLoggers
{
    [Serializable]
    public class BluetoothDataLoggerBaseModel : DataLoggerBaseModel
    {
        internal BluetoothDataLoggerBaseModel(DataLoggerEntry dataLoggerEntry)
            : base(dataLoggerEntry)
        {
        }
    }
}
