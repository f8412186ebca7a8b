using System;

namespace QuataTro.Automation
{
	/// <summary>
	/// The product's exception: its message is a format string and its arguments.
	/// </summary>
	public class GEException : Exception
	{
		private string m_ExceptionBaseText;
		private bool m_ShowNestedExceptionsInGui = true;

		/// <summary>
		/// Creates the exception with the message String.Format(format, args).
		/// </summary>
		public GEException(string format, params object[] args)
			: base(FormatMessage(format, args))
		{
			m_ExceptionBaseText = format;
		}

		/// <summary>
		/// Creates the exception with the message String.Format(format, args) and its cause.
		/// </summary>
		public GEException(string format, Exception inner, params object[] args)
			: base(FormatMessage(format, args), inner)
		{
			m_ExceptionBaseText = format;
		}

		/// <summary>
		/// Gets the message text before its arguments were formatted in.
		/// </summary>
		public string ExceptionBaseText
		{
			get { return m_ExceptionBaseText; }
		}

		/// <summary>
		/// Gets or sets whether the messages of the inner exceptions are shown too.
		/// </summary>
		public bool ShowNestedExceptionsInGui
		{
			get { return m_ShowNestedExceptionsInGui; }
			set { m_ShowNestedExceptionsInGui = value; }
		}

		/// <summary>
		/// Throws ArgumentNullException when the argument is null.
		/// </summary>
		public static void CheckForNullArgument(object argument, string name)
		{
			if (argument == null)
			{
				throw new ArgumentNullException(name);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException when the argument is null, ArgumentException when it is empty.
		/// </summary>
		public static void CheckForNullOrEmptyArgument(string argument, string name)
		{
			CheckForNullArgument(argument, name);
			if (argument.Length == 0)
			{
				throw new ArgumentException(name);
			}
		}

		private static string FormatMessage(string format, object[] args)
		{
			return (args == null || args.Length == 0) ? format : String.Format(format, args);
		}
	}

	/// <summary>
	/// An exception that reports a fault of the program itself; it is not to be caught and reported.
	/// </summary>
	public class GEFatalException : GEException
	{
		public GEFatalException(string message)
			: base(message)
		{
		}
	}
}
