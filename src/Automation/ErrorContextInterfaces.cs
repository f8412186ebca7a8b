using System;

namespace QuataTro.Automation
{
	/// <summary>
	/// The kind (severity) of a reported error.
	/// </summary>
	public enum ErrorType
	{
		Info,
		Notice,
		Warning,
		Error,
		Critical,
		PROCESS_ERROR
	}

	/// <summary>
	/// An object that can tell where it is located (in a file, in a configuration).
	/// </summary>
	public interface ILocatable
	{
		/// <summary>
		/// Gets the location of the object.
		/// </summary>
		Locator Location { get; }
	}

	/// <summary>
	/// Base of the locations reported with errors.
	/// </summary>
	public class Locator
	{
	}

	/// <summary>
	/// A location in a text file: the source name and the 1-based line number.
	/// </summary>
	public class TextLocator : Locator, ILocatable
	{
		private string m_Source;
		private uint m_Line;

		public TextLocator(string source, uint line)
		{
			m_Source = source;
			m_Line = line;
		}

		public Locator Location
		{
			get { return this; }
		}

		public override string ToString()
		{
			return string.Format("{0}({1})", m_Source, m_Line);
		}
	}

	/// <summary>
	/// One error, warning or message reported to an error context.
	/// </summary>
	public interface IErrorContextItem
	{
		string Message { get; }
		ILocatable Location { get; }
		ErrorType Type { get; }
		DateTime Time { get; }
		Exception Exception { get; }
	}

	/// <summary>
	/// Handles the reports of an error context.
	/// </summary>
	public delegate void ErrorContextEventHandler(object sender, ErrorContextEventArgs e);

	/// <summary>
	/// The data of one report of an error context.
	/// </summary>
	public class ErrorContextEventArgs : EventArgs
	{
		private ErrorType m_Type;
		private ILocatable m_Location;
		private DateTime m_Time;
		private string m_Message;
		private Exception m_Exception;
		private IErrorContext m_Context;

		public ErrorContextEventArgs(ErrorType type, ILocatable loc, string message)
			: this(type, loc, DateTime.Now, message, null)
		{
		}

		public ErrorContextEventArgs(ErrorType type, ILocatable loc, DateTime time, string message)
			: this(type, loc, time, message, null)
		{
		}

		public ErrorContextEventArgs(ErrorType type, ILocatable loc, DateTime time, string message, Exception exception)
		{
			m_Type = type;
			m_Location = loc;
			m_Time = time;
			m_Message = message;
			m_Exception = exception;
		}

		public ErrorType Type
		{
			get { return m_Type; }
		}

		public ILocatable Location
		{
			get { return m_Location; }
		}

		public DateTime Time
		{
			get { return m_Time; }
		}

		public string Message
		{
			get { return m_Message; }
		}

		public Exception Exception
		{
			get { return m_Exception; }
		}

		/// <summary>
		/// Gets or sets the error context that raised the event.
		/// </summary>
		public IErrorContext Context
		{
			get { return m_Context; }
			set { m_Context = value; }
		}
	}

	/// <summary>
	/// Records errors and warnings, counts them and raises an event for each report.
	/// </summary>
	public interface IErrorContext
	{
		void ReportError(ILocatable loc, ErrorType type, string message);
		void ReportError(ILocatable loc, ErrorType type, Exception exception);
		void ReportError(ILocatable loc, ErrorType type, Exception exception, string prefaceMessage);
		void Clear();
		bool HasError { get; }
		int Errors { get; }
		bool HasWarning { get; }
		int Warnings { get; }
		event ErrorContextEventHandler ErrorEvent;
		IErrorContextItem[] Items { get; }
	}

	/// <summary>
	/// An error or warning found by an XML reader.
	/// </summary>
	public interface IXmlReaderEventArgs
	{
		bool IsError { get; }
		string Message { get; }
	}

	/// <summary>
	/// Handles the errors and warnings of an XML reader.
	/// </summary>
	public delegate void XmlReaderEventHandler(object sender, IXmlReaderEventArgs e);

	/// <summary>
	/// The p-code files of one application process, recorded during a build.
	/// </summary>
	public interface IRuntimeProcessRecord
	{
		string FunctionKey { get; }
		short InterfaceNumber { get; }
		System.Collections.Specialized.StringCollection PcodeFiles { get; }
	}

	/// <summary>
	/// An error context of a build: the build folder, the build log, the p-code revisions
	/// and the runtime process records.
	/// </summary>
	public interface IBuildContext : IErrorContext
	{
		string BuildRootFolder { get; }
		uint MaxErrors { get; set; }
		bool IncrementalBuild { get; }
		bool AddPcodeMajorMinorRevInfo(ushort recordType, ushort majorRev, ushort minorRev);
		bool GetPcodeRevs(ushort recordType, out ushort majorRev, out ushort minorRev);
		void WriteLogEntry(string logEntry);
		void CloseLog(string logPath);
		bool AddRuntimeProcess(string functionKey, short interfaceNum, string[] fileNames);
		IRuntimeProcessRecord[] RuntimeProcessRecords { get; }
	}
}
