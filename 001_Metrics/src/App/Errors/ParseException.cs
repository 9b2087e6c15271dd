/*
 * Describes a parse failure and where it happened: file name, line, column, offset and a context
 * string. The constructors only pass a message and inner exception to Exception. The location
 * fields are filled in afterwards through internal setters, so only code in the same assembly can
 * set them, while any caller can read them. Fields left unset stay null or zero.
 */
using System;
using System.Runtime.Serialization;

namespace App.Errors
{
	[Serializable]
	public class ParseException : Exception
	{
		private string fileName;

		private int line;

		private int column;

		private int offset;

		private string context;

		public ParseException()
			: base(aoa.StringTable.Z())
		{
		}

		public ParseException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// With a null message, Exception.Message falls back to the runtime's default text.
		/// </summary>
		public ParseException(Exception innerException)
			: base(null, innerException)
		{
		}

		public ParseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected ParseException(SerializationInfo info, StreamingContext streamingContext)
			: base(info, streamingContext)
		{
		}

		public string GetFileName()
		{
			return fileName;
		}

		internal void SetFileName(string value)
		{
			fileName = value;
		}

		public int GetLine()
		{
			return line;
		}

		internal void SetLine(int value)
		{
			line = value;
		}

		public int GetColumn()
		{
			return column;
		}

		internal void SetColumn(int value)
		{
			column = value;
		}

		public int GetOffset()
		{
			return offset;
		}

		internal void SetOffset(int value)
		{
			offset = value;
		}

		public string GetContext()
		{
			return context;
		}

		internal void SetContext(string value)
		{
			context = value;
		}
	}
}
