namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Byte message construction and parsing for the comms monitor
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Object ID as defined in Object_Ref_Table
        /// These values are sent as bytes not as ASCII
        /// </summary>
        byte[] ObjectID { get;}

        /// <summary>
        /// Notify the model that the message has been 
        /// </summary>
        /// <param name="cmdResult">Completion status</param>
        /// <param name="resultCode">Specific error code</param>
        void CommandFinished(CmdResult cmdResult, ErrorCode resultCode);

        /// <summary>
        /// Called by ICommunicationService.AddCommand wjile calculates the number
        /// of messages required to send the command being passed.
        ///
        /// </summary>
        byte[] CreateMessage();


        /// <summary>
        /// An outcome from the command has been received
        /// </summary>
        MsgStatus MessageReceived(byte[] resMessage);
    }
}
