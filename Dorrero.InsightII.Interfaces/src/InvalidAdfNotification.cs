/*
 * Pairs an ADF file name with the reason it failed. Both are set in the constructor and are
 * read-only afterwards.
 */
namespace Dorrero.InsightII.Interfaces
{
    public class InvalidAdfNotification
    {
        public InvalidAdfNotification(string adfFileName, string reasonForFailure)
        {
            FileName = adfFileName;
            Reason = reasonForFailure;
        }

        public string FileName
        {
            get;
            private set;
        }

        public string Reason
        {
            get;
            private set;
        }
    }
}
