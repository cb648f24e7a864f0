using System;

namespace Dorrero.InsightII.ConfigurationManager
{

    /// <summary>
    /// When mission operation id already added exception is raised.
    /// </summary>
    public class BSTOperationAlreadyDefinedException : Exception
    {
        /// <summary>
        /// Holds the message returned by Message. The base Exception message is left at its
        /// default.
        /// </summary>
        private string _errMessage;

        /// <summary>
        /// Creates a new <code>BSTOperationAlreadyDefinedException</code> instance.
        /// </summary>
        /// <param name="strErrorMessage">An error message.</param>
        public BSTOperationAlreadyDefinedException(string strErrorMessage)
        {
            _errMessage = strErrorMessage;
        }

        /// <summary>
        /// Message from base class(Exception)
        /// </summary>
        public override string Message
        {
            get
            {
                return _errMessage;
            }
        }
    }
}
