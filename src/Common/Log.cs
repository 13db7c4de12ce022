using System;
using System.IO;

namespace Common.Log
{
	/// <summary>
	/// Kinds of messages written by the Logger.
	/// </summary>
	public enum MessageType
	{
		Error
	}

	/// <summary>
	/// Writes one line for each message or exception to the TextWriter it is made with.
	/// </summary>
	public class Logger
	{
		private readonly TextWriter writer;

		public Logger(TextWriter writer)
		{
			this.writer = writer;
		}

		public void NewMessage(string text, MessageType type, int number = 0)
		{
			lock (writer)
			{
				writer.WriteLine("{0} {1}: {2}", type, number, text.TrimEnd());
			}
		}

		public void WriteException(Exception exception)
		{
			NewMessage(exception.GetType().Name + ": " + exception.Message, MessageType.Error);
		}
	}
}
