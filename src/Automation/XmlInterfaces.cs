using System;
using System.Collections;

namespace QuataTro.Automation
{
	/// <summary>
	/// Reads an XML document element by element for the objects that import themselves from it.
	/// </summary>
	public interface IXmlTextReaderEx
	{
		/// <summary>
		/// Returns the value of a required attribute of the current element; reports it when missing (null).
		/// </summary>
		string AttrToString(string name);

		/// <summary>
		/// Returns the value of the attribute last asked for with HasAttribute.
		/// </summary>
		string AttrToString();

		/// <summary>
		/// Tells whether the current element has the attribute and makes it the current attribute.
		/// </summary>
		bool HasAttribute(string name);

		/// <summary>
		/// Enters the current element: returns the name of its first child element, or null when it has none.
		/// </summary>
		string FirstChild();

		/// <summary>
		/// Steps over the current child: returns the name of the next child element, or null at the parent's end.
		/// </summary>
		string NextChild();

		/// <summary>
		/// Reports the current element as not recognized and skips it with its children.
		/// </summary>
		void SkipUnrecognizedElement();

		/// <summary>
		/// Gets or sets the object the document is read into (for the objects that need their parent).
		/// </summary>
		object ParentContext { get; set; }

		/// <summary>
		/// Hints given by the caller to the objects being read.
		/// </summary>
		IDictionary ContextHints { get; }

		/// <summary>
		/// Gets the version the document was written with (its XmlDocVersion processing instruction), or null.
		/// </summary>
		string DocVersion { get; }

		/// <summary>
		/// Raised for each error and warning found while reading.
		/// </summary>
		event XmlReaderEventHandler ReaderEvent;

		void Close();
	}

	/// <summary>
	/// Writes an XML document for the objects that export themselves to it.
	/// </summary>
	public interface IXmlTextWriterEx
	{
		/// <summary>
		/// Writes an attribute of the current element; a null value writes nothing.
		/// </summary>
		void WriteAttr(string localName, string attrVal);

		void WriteStartElement(string localName);

		void WriteEndElement();
	}

	/// <summary>
	/// An XML writer that also writes DataType attributes.
	/// </summary>
	public interface IXmlTextWriterEx2 : IXmlTextWriterEx
	{
		void WriteAttr(string localName, DataType attrVal);
	}

	/// <summary>
	/// An object that exports itself to an XML element and imports itself from it: the attributes
	/// of the current element, then its children.
	/// </summary>
	public interface IXmlAble
	{
		/// <summary>
		/// Reads the object from the reader's current element; returns the object read.
		/// </summary>
		object ImportXml(IXmlTextReaderEx reader);

		/// <summary>
		/// Writes the object's attributes and child elements into the writer's current element.
		/// </summary>
		void ExportXml(IXmlTextWriterEx writer);
	}

	/// <summary>
	/// Marks a class whose objects are written as XML documents of their own.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XmlFileAbleAttribute : Attribute
	{
	}

	/// <summary>
	/// A progress bar handed to a reader by its caller.
	/// </summary>
	public interface IProgressBar
	{
	}
}
