using System;
using System.Runtime.Serialization;

namespace Dorrero.InsightII.Interfaces
{
    /// <summary>
    /// Raised when a file cannot be removed from a BST.
    /// </summary>
    [Serializable]
    public class BSTFileRemoveException : Exception
    {
        public BSTFileRemoveException() { }
        public BSTFileRemoveException(string message) : base(message) { }
        public BSTFileRemoveException(string message, Exception inner) : base(message, inner) { }
        protected BSTFileRemoveException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
