using System;

namespace PingPlotter
{
	/// <summary>
	/// A button of an alert and the value that choosing it gives.
	/// </summary>
	public class Fs<T>
	{
		private string title;
		private T value;

		public Fs(string title, T value)
		{
			this.title = title;
			this.value = value;
		}

		public string A()
		{
			return title;
		}

		public T a()
		{
			return value;
		}
	}

	/// <summary>
	/// A button of an alert and the action it runs.
	/// </summary>
	public class FT : Fs<Action>
	{
		public FT(string title, Action action)
			: base(title, action)
		{
		}
	}
}
