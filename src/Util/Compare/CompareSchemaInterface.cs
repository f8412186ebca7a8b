/*
 * Holds the compare settings for one interface: its compare method, an optional custom method
 * name, a state, a note, and a table of CompareSchemaProperty entries keyed by property name.
 * ImportXml reads the attributes and then each child property element, parsing each one with
 * CompareSchemaProperty.ImportXml. ExportXml writes the same data back with the properties sorted
 * by name. GetCustomCompareMethod chooses between the interface-level and property-level custom
 * method, depending on whether a property name is passed.
 */
using System;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// Summary description for CompareSchemaInterface.
	/// </summary>
	public class CompareSchemaInterface : ICompareSchemaInterface, IXmlAble
	{
		#region privated constructors and destructors

		public CompareSchemaInterface(string sName)
		{
			m_InterfaceName = sName;
		}

		#endregion

		#region ICompareSchemaInterface methods
		public string InterfaceName
		{
			get{return m_InterfaceName;}
			set{m_InterfaceName = value;}
		}
		public string CustomCompareMethod
		{
			get{return m_CustomMethod;}
			set{m_CustomMethod = value;}
		}
		public CompareMethod InterfaceMethod
		{
			get{return m_InterfaceMethod;}
			set{m_InterfaceMethod = value;}
		}
		public ICompareSchemaProperty GetPropertyCompareSettings(string sProperty)
		{
			if(m_Properties.ContainsKey(sProperty))
			{
				return m_Properties[sProperty] as ICompareSchemaProperty;
			}
			return null;
		}
		public string[] GetProperties()
		{
			string[] sProperties = new String[m_Properties.Count];
			m_Properties.Keys.CopyTo(sProperties, 0);
			return sProperties;
		}
		/// <summary>
		/// A null or empty name returns the interface's own custom method, and a known property
		/// returns that property's method. An unknown property returns null; for example,
		/// GetCustomCompareMethod("X") with no "X" entry gives null.
		/// </summary>
		public string GetCustomCompareMethod(string sProperty)
		{
			if(sProperty == null || sProperty == "")return m_CustomMethod;
			ICompareSchemaProperty prop = GetPropertyCompareSettings(sProperty);
			if(prop != null)return prop.CustomCompareMethod;
			return null;
		}
		public CompareState State
		{
			get{return m_State;}
			set{m_State = value;}
		}
		public string Note
		{
			get{return m_Note;}
			set{m_Note = value;}
		}

		public Hashtable Properties
		{
			get{return m_Properties;}
		}

		#endregion

		#region private members
		public const string XmlElementName = "CompareSchemaInterface";

		protected string m_InterfaceName = "";
		protected string m_CustomMethod;
		protected string m_Note;
		protected CompareMethod m_InterfaceMethod;
		protected Hashtable m_Properties = new Hashtable();
		/// <summary>
		/// A new instance starts as NewElement until a state is set or imported.
		/// </summary>
		protected CompareState m_State = CompareState.NewElement;
		#endregion

		#region IXmlAble and IXmlSerializable implementation
		public object ImportXml(IXmlTextReaderEx reader)
		{
			m_InterfaceName = reader.AttrToString("InterfaceName");
			// CustomMethod and Note are read only when present; otherwise they keep their current
			// values, which are null on a fresh instance.
			if(reader.HasAttribute("CustomMethod"))
				m_CustomMethod  = reader.AttrToString();
			// Enum.Parse throws when the attribute text is not a member name, so CompareMethod and
			// State must hold valid names in the input.
			m_InterfaceMethod = (CompareMethod)System.Enum.Parse(typeof(CompareMethod),reader.AttrToString("CompareMethod"));
			m_State = (CompareState)System.Enum.Parse(typeof(CompareState),reader.AttrToString("State"));
			if(reader.HasAttribute("Note"))
				m_Note = reader.AttrToString();
			for(System.String childElem = reader.FirstChild(); childElem != null; childElem = reader.NextChild())
			{
				if(childElem == "CompareSchemaProperty")
				{
					CompareSchemaProperty prop = new CompareSchemaProperty("");
					prop = prop.ImportXml(reader) as CompareSchemaProperty;
					// A duplicate PropertyName among the child elements makes Hashtable.Add throw.
					m_Properties.Add(prop.PropertyName,prop);
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}
			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("InterfaceName", m_InterfaceName);
			// CustomMethod is written whether or not it is set, while Note is skipped when it is
			// null or empty.
			writer.WriteAttr("CustomMethod", m_CustomMethod);
			writer.WriteAttr("CompareMethod", m_InterfaceMethod.ToString());
			writer.WriteAttr("State", m_State.ToString());
			if(m_Note != null && m_Note != "")
				writer.WriteAttr("Note", m_Note);
			string[] sProps = new String[m_Properties.Count];
			CompareSchemaProperty[] comps = new CompareSchemaProperty[m_Properties.Count];
			int nCnt = 0;
			foreach(CompareSchemaProperty prop in m_Properties.Values)
			{
				sProps[nCnt] = prop.PropertyName;
				comps[nCnt] = prop;
				nCnt++;
			}
			// Names and property objects are sorted together, so the output follows property-name
			// order.
			System.Array.Sort(sProps,comps);
			foreach(CompareSchemaProperty prop in comps)
			{
				writer.WriteStartElement("CompareSchemaProperty");
				prop.ExportXml(writer);
				writer.WriteEndElement();
			}
		}
		#endregion

	}
}
