/*
 * Declares a serializable exception type whose constructors only forward an optional message and
 * inner exception to the base Exception.
 */
using System;

namespace Dorrero.InsightII.DataClient.Exceptions
{
	[Serializable]
	public class InvalidIndexLengthException : Exception
	{

		public InvalidIndexLengthException()
		{ }

		public InvalidIndexLengthException(String message)
			: base(message)
		{ }

		public InvalidIndexLengthException(String message, Exception inner)
			: base(message, inner)
		{ }

		/// <summary>
		/// The runtime serializer calls this constructor to rebuild the exception from stored data,
		/// which the Serializable attribute requires.
		/// </summary>
		protected InvalidIndexLengthException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
	}
}
