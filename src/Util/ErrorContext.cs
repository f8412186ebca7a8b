using System;
using System.Collections;
using QuataTro.Automation;


namespace QuataTro.Util
{
	/// <summary>
	/// ErrorContext is an internal utility used typically by XML file processors
	/// for error recording.
	/// </summary>
	public class ErrorContext : IErrorContext
	{
		/// <summary>
		/// Only ErrorType.Error and ErrorType.Warning are counted. A report of any other type, such
		/// as Critical, is still stored in Items but leaves HasError and HasWarning false.
		/// </summary>
		private int m_Errors;
		private int m_Warnings;
		private bool m_AvoidLocatorReferences;
		
		/// <summary>
		/// Event delegate
		/// </summary>
		protected ErrorContextEventHandler m_Event;
		private ArrayList m_Items;

		/// <summary>
		/// Constructor
		/// </summary>
		public ErrorContext()
		{
			m_Errors = 0;
			m_Warnings = 0;
			m_Event = null;
			m_Items = new ArrayList();
		}


		/// <summary>
		/// Error Context can attach a reference to an ILocatable object.
		/// Normally for an error context providing use by an editor, this 
		/// is desirable to be able to locate the erring object from within a
		/// client's error context review panel.  However, Error Context logging
		/// is used to log runtime errors, such as File IO Errors during a save.
		/// In the case of a runtime error log, a reference to the App or Comm Layout
		/// would prevent the release of that object such that a save occurring after
		/// such a failure could not be accomplished, for example.
		///
		/// Therefore, it is necessary given the dual use of this structure to provide
		/// a mode which we name "AvoidLocatorReferences" to allow for an option on whether
		/// or not to retain a locator reference.  If this mode is enabled, reported
		/// error contexts will have their ILocatable locator set to null upon
		/// an error report.
		/// </summary>
		public bool AvoidLocatorReferences
		{
			get { return m_AvoidLocatorReferences; }
			set { m_AvoidLocatorReferences = value; }
		}


		/// <summary>
		/// Reports an error to the error context whereby a locator allows the context to locate
		/// a data object within a configuration for querying and error tracking during a UI session.
		/// Also, an error type is passed along with the message, in case the recipient of
		/// an error event wants to differentiate based upon something more than severity level.
		/// </summary>
		/// <param name="loc">A locatable context.</param>
		/// <param name="type">The error type</param>
		/// <param name="message">The message reported by the context.</param>
		public virtual void ReportError(ILocatable loc, ErrorType type, string message)
		{
			// Cleared before both the stored item and the event args are built, so neither keeps
			// the locator alive.
			if (m_AvoidLocatorReferences)
			{
				loc = null;
			}

			DateTime now = DateTime.Now;

			lock (m_Items)
			{
				m_Items.Add(new ErrorContextItem(loc, type, now, message));

				if (type == ErrorType.Error)
				{
					m_Errors++;
				}
				else if (type == ErrorType.Warning)
				{
					m_Warnings++;
				}
			
			}
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot cause a NullReferenceException.
			ErrorContextEventHandler handler = m_Event;
			if (handler != null)
			{
				ErrorContextEventArgs args = new ErrorContextEventArgs(type, loc, now, message);
				args.Context = this;
				handler(this, args);
			}

		}

		/// <summary>
		/// Reports an error to the error context whereby a locator allows the context to locate
		/// a data object within a configuration for querying and error tracking during a UI session.
		/// Also, an error type is passed along with the exception, in case the recipient of
		/// an error event wants to differentiate based upon something more than severity level.
		/// When the exception is an inner class to a FW exception, the nested exception messages
		/// are also reported.
		/// </summary>
		/// <param name="loc">A locatable context.</param>
		/// <param name="type">The error type</param>
		/// <param name="exception">The exception to report.</param>
		public void ReportError(ILocatable loc, ErrorType type, Exception exception)
		{
			ReportError(loc, type, exception, null);
		}

		/// <summary>
		/// Reports an error to the error context whereby a locator allows the context to locate
		/// a data object within a configuration for querying and error tracking during a UI session.
		/// Also, an error type is passed along with the exception, in case the recipient of
		/// an error event wants to differentiate based upon something more than severity level.
		/// When the exception is an inner class to a FW exception, the nested exception messages
		/// are also reported.
		/// </summary>
		/// <param name="loc">A locatable context.</param>
		/// <param name="type">The error type</param>
		/// <param name="exception">The exception to report.</param>
		/// <param name="prefaceMessage">A message providing context for the exception</param>
		public virtual void ReportError(ILocatable loc, ErrorType type, Exception exception, string prefaceMessage)
		{			
			// At least one of exception and a non-empty preface is required. An exception with no
			// preface adds only its unnumbered message and its chain.
			if (exception == null)
			{
				if (prefaceMessage == null || prefaceMessage.Length == 0)
				{
					throw new GEFatalException("ErrorContext.ReportError exception and prefaceMessage parameters cannot both be null");
				}
			}

			// Don't print a prefaceMessage equal to the top exception message here
			if (exception != null && prefaceMessage != null && exception.Message == prefaceMessage)
			{
				prefaceMessage = null;
			}

			// One timestamp is taken per call, so every item and event produced by a single report
			// share the same time.
			DateTime now = DateTime.Now;

			if (m_AvoidLocatorReferences)
			{
				loc = null;
			}

			lock(m_Items)
			{
				if (prefaceMessage != null && prefaceMessage.Length > 0)
				{
					m_Items.Add(new ErrorContextItem(loc, type, now, prefaceMessage, exception));
					if (type == ErrorType.Error)
					{
						m_Errors++;
					}
					else if (type == ErrorType.Warning)
					{
						m_Warnings++;
					}

					// Handlers here run while m_Items is locked. The message-only overload raises
					// its event only after releasing the lock.
					ErrorContextEventHandler handler = m_Event;
					if (handler != null)
					{
						ErrorContextEventArgs args = new ErrorContextEventArgs(type, loc, now, prefaceMessage, exception);
						args.Context = this;
						handler(this, args);
					}

				}

				if (exception != null)
				{
					int i=0;

					string message = exception.Message;
					if (prefaceMessage != null && prefaceMessage.Length > 0)
					{
						// When a preface item comes first, the top message is numbered too,
						// starting at 1. The chain then reads 1, 2, 3 under the preface.
						message = String.Format(UtilResources.AdditionalExceptionInfo, ++i, exception.Message);
					}

					m_Items.Add(new ErrorContextItem(loc, type, now, message));
					if (type == ErrorType.Error)
					{
						m_Errors++;
					}
					else if (type == ErrorType.Warning)
					{
						m_Warnings++;
					}

					ErrorContextEventHandler handler = m_Event;
					if (handler != null)
					{
						ErrorContextEventArgs args = new ErrorContextEventArgs(type, loc, now, message, exception);
						args.Context = this;
						handler(this, args);
					}

					// Walks the InnerException chain, adding one item per level and numbering each
					// after the top message. A GEException whose ShowNestedExceptionsInGui is
					// false ends the walk, so its inner exceptions are not reported. Example: a
					// preface plus an Error exception with two inner exceptions adds four items
					// and raises Errors by four.
					Exception inner = exception.InnerException;
					Exception outer = exception;
					while (inner != null)
					{
						if (outer is GEException)
						{
							if (((GEException) outer).ShowNestedExceptionsInGui == false)
							{
								break;
							}
						}

						message = String.Format(UtilResources.AdditionalExceptionInfo, ++i, inner.Message);

						m_Items.Add(new ErrorContextItem(loc, type, now, message));

						if (type == ErrorType.Error)
						{
							m_Errors++;
						}
						else if (type == ErrorType.Warning)
						{
							m_Warnings++;
						}

						handler = m_Event;
						if (handler != null)
						{
							// Events for nested levels still carry the top exception, not the
							// inner one; only the message differs.
							ErrorContextEventArgs args = new ErrorContextEventArgs(type, loc, now, message, exception);
							args.Context = this;
							handler(this, args);
						}
						outer = inner;
						inner = inner.InnerException;
					}
				}
			}
		}

		/// <summary>
		///  Reports xml reader error/warnings to the error context whereby a locator 
		/// allows the context to locate a data object within a configuration for querying.
		/// </summary>
		/// <param name="loc">A locatable context.</param>
		/// <param name="errors">The IXmlReaderEventArgs array</param>
		/// <param name="prefix">A message providing context for the exception</param>
		/// <remarks>The IXmlReaderEventArgs array can be null in which case nothing is done.</remarks>
		public void ReportError(ILocatable loc, IXmlReaderEventArgs[] errors, string prefix)
		{
			// A null or empty array reports nothing. A null prefix becomes empty, and one space is
			// always appended after it. Items flagged IsError become Errors; all others become
			// Warnings.
			if (errors != null && errors.Length > 0)
			{
				if (prefix == null)
				{
					prefix = "";
				}
				prefix += " ";
				foreach (IXmlReaderEventArgs item in errors)
				{
					ErrorType type = ErrorType.Warning;
					if (item.IsError)
					{
						type = ErrorType.Error;
					}
					ReportError(loc, type, prefix + item.Message);
				}
			}
		}

		#region IErrorContext

		/// <summary>
		/// Determines whether any Errors have been reported.
		/// </summary>
		public bool HasError
		{
			get { return (m_Errors == 0 ? false : true); }
		}
		/// <summary>
		/// Gets a count of errors that have been reported.
		/// </summary>
		public int Errors
		{
			get { return m_Errors; }
		}

		/// <summary>
		/// Determines whether any warnings have been reported.
		/// </summary>
		public bool HasWarning
		{
			get { return (m_Warnings == 0 ? false : true); }
		}

		/// <summary>
		/// Gets a count of warnings that have been reported.
		/// </summary>
		public int Warnings
		{
			get { return m_Warnings; }
		}

		/// <summary>
		/// Allows an event handler to be added or removed via an event handler delegate from this collection of errors.
		/// </summary>
		public event ErrorContextEventHandler ErrorEvent
		{
			add
			{
				m_Event += value;
			}
			remove
			{
				m_Event -= value;
			}
		}

		/// <summary>
		/// Gets a list of IErrorContextItem objects representing errors
		/// that have been reported during the lifetime of this ErrorContext object.
		/// 
		/// All accessors should be preceded by a
		///   lock(m_Items) { ... access m_Items }
		/// coding block for thread safety
		/// </summary>
		public IErrorContextItem[] Items
		{
			get
			{
				IErrorContextItem[] items;
				
				lock(m_Items)
				{
					// Returns a copy made under the lock, so reports added later do not appear in
					// the returned array.
					items = m_Items.ToArray(typeof (IErrorContextItem)) as IErrorContextItem[];
				}
				return items;
			}
		}

		/// <summary>
		/// Clears all items from the error context
		/// </summary>
		public void Clear()
		{
			// Counters and items are reset under the lock that guards reporting, so a concurrent
			// report is either fully cleared or fully kept.
			lock (m_Items)
			{
				m_Errors = 0;
				m_Warnings = 0;

				m_Items.Clear();
			}

		}

		#endregion
	}


	/// <summary>
	/// Represents an item/instance of location triplet info found within an error context list.
	/// </summary>
	public class ErrorContextItem : IErrorContextItem
	{
		private ILocatable m_Location;
		private ErrorType m_ErrorType;
		private string m_Message;
		private DateTime m_Time;
		private Exception m_Exception;


		/// <summary>
		/// ErrorContextItem constructor, used internally by <CODE>ErrorContext</CODE> collection.
		/// </summary>
		/// <param name="loc">ILocatable reference to the errant object.</param>
		/// <param name="type">The error type (Error/Warning)</param>
		/// <param name="time">The DateTime when the error was recorded.</param>
		/// <param name="message">The message which further describes the object context error.</param>
		public ErrorContextItem(ILocatable loc, ErrorType type, DateTime time, string message)
		{
			m_Location = loc;
			m_ErrorType = type;
			m_Message = message;
			m_Time = time;
		}

		/// <summary>
		/// ErrorContextItem constructor, used internally by <CODE>ErrorContext</CODE> collection.
		/// </summary>
		/// <param name="loc">ILocatable reference to the errant object.</param>
		/// <param name="type">The error type (Error/Warning)</param>
		/// <param name="time">The DateTime when the error was recorded.</param>
		/// <param name="message">The message which further describes the object context error.</param>
		/// <param name="ex">The exception which caused this error</param>
		public ErrorContextItem(ILocatable loc, ErrorType type, DateTime time, string message, Exception ex)
		{
			m_Location = loc;
			m_ErrorType = type;
			m_Message = message;
			m_Time = time;
			// m_Exception stays null for items built with the four-argument constructor, such as
			// the numbered nested messages.
			m_Exception = ex;
		}


		/// <summary>
		/// Gets the message text.
		/// </summary>
		public string Message
		{
			get { return m_Message; }
		}

		/// <summary>
		/// Gets the location triplet of the erring object.
		/// </summary>
		public ILocatable Location
		{
			get { return m_Location; }
		}



		/// <summary>
		/// Gets the error type.
		/// </summary>
		public ErrorType Type
		{
			get { return m_ErrorType; }
		}


		/// <summary>
		/// Gets the time when the error context was reported.
		/// </summary>
		public DateTime Time
		{
			get { return m_Time; }
		}


		/// <summary>
		/// Gets the exception that caused this error context (or null)
		/// </summary>
		public Exception Exception
		{
			get
			{
				return m_Exception;
			}
		}
	}
}
