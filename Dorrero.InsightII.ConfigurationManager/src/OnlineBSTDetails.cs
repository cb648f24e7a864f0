namespace Dorrero.InsightII.ConfigurationManager
{
    /// <summary>
    /// Details read from the connected BST. A value that could not be read is -1.
    /// </summary>
    public class OnlineBSTDetails
    {
        public OnlineBSTDetails(string serialNumber, int deviceTick, int bstID, int testTime, int mainBoardTime)
        {
            SerialNumber = serialNumber;
            DeviceTick = deviceTick;
            BSTID = bstID;
            TestTime = testTime;
            MainBoardTime = mainBoardTime;
        }

        public string SerialNumber { get; private set; }

        public int DeviceTick { get; private set; }

        public int BSTID { get; private set; }

        public int TestTime { get; private set; }

        public int MainBoardTime { get; private set; }
    }
}
