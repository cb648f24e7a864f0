using System;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Class used to supply the command completion event arguments
    /// </summary>
    public class CmdEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction. Result gives the overall outcome and ErrorCode
        /// the specific cause.
        /// </summary>
        private CmdResult _cmdResult;
        private ErrorCode _resultCode;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdResult">Completion status</param>
        /// <param name="resultCode">Specific error code</param>
        public CmdEventArgs(CmdResult cmdResult, ErrorCode resultCode)
        {
            _cmdResult = cmdResult;
            _resultCode = resultCode;
        }
        
        /// <summary>
        /// Named the same as its enum type, so inside this class the name refers to the property.
        /// </summary>
        public ErrorCode ErrorCode
        {
            get { return _resultCode; }
        }

        public CmdResult Result
        {
            get { return _cmdResult; }
        }
    }
}
