using System;

namespace App.Exceptions
{
	/// <summary>
	/// An error of the program's own that a worker ends on quietly.
	/// </summary>
	public class AppException : Exception
	{
		public AppException(string message)
			: base(message)
		{
		}
	}

	public delegate void ExceptionHandler(Exception exception);
}
