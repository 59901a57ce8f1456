/*
 * Exception for signal errors that carries a SignalExceptionType in its settable type property,
 * set by the two-argument constructor.
 */
using System;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{
	public class SignalException : Exception
	{
		public SignalException()
		{
		}

		public SignalException(string message, SignalExceptionType exceptionType) : base(message)
		{
			type = exceptionType;
		}

		public SignalExceptionType type { get; set; }
	}

}
