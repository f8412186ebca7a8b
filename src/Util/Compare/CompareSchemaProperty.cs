/*
 * Holds the compare settings for one property of an interface and reads and writes them as XML
 * attributes with no child elements. The settings are name, compare method, custom method, state,
 * level, data type, note and format. It also builds a CompareGetter by reflection from the
 * property with this name and caches it, so GetValue can read that property from an instance.
 */
using System;
using System.Reflection;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// Summary description for CompareSchemaProperty.
	/// </summary>
	public class CompareSchemaProperty : ICompareSchemaProperty, IXmlAble
	{
		#region constructor and destructors
		public CompareSchemaProperty(string sName)
		{
			m_sName = sName;
		}
		#endregion

		#region ICompareSchemaProperty methods

		/// <summary>
		/// The first successful call finds the property named m_sName on parent and builds the
		/// getter from root's runtime type; root must therefore be non-null at that point. Later
		/// calls return the cached getter whatever arguments they pass, so one instance stays bound
		/// to the first types it resolved.
		/// </summary>
		public CompareGetter GetGetter(Type parent, object root)
		{
			if(m_Getter != null)return m_Getter;
			PropertyInfo pi = parent.GetProperty(m_sName);
			// No getter is cached on a miss, so the reflection lookup is repeated on every later
			// call.
			if(pi == null)return null;
			m_Getter = CompareHelper.NewGetter(pi,root.GetType());
			return m_Getter;
		}

		public object GetValue(object instanceOfParent, Type iface)
		{
		     // Returns null when iface has no such property, and that result looks the same as a
		     // property whose value is null.
		     CompareGetter getter = GetGetter(iface,instanceOfParent);
			if(getter == null)return null;
			return getter(instanceOfParent);

		}

		public string PropertyName
		{
			get{return m_sName;}
			set{m_sName = value;}
		}
		public CompareMethod PropertyMethod
		{
			get{return m_PropertyMethod;}
			set{m_PropertyMethod = value;}
		}
		public string CustomCompareMethod
		{
			get{return m_sCustomMethod;}
			set{m_sCustomMethod = value;}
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
		public CompareLevel Level
		{
			get{return m_Level;}
			set{m_Level = value;}
		}
		public string DataType
		{
			get{return m_DataType;}
			set{m_DataType = value;}
		}
		public string Description
		{
			get
			{
				// With no format set, the default "{0}" is returned without being stored, and
				// ExportXml then omits Format, so the default survives a round trip.
				if(m_Format == null)
					return "{0}";
				return m_Format;
			}
			set{m_Format = value;}
		}
		#endregion

		#region members
		protected string m_sName = "";
		protected CompareMethod m_PropertyMethod = CompareMethod.ValueCompare;
		protected string m_sCustomMethod;
		protected CompareState m_State = CompareState.NewElement;
		protected string m_Note;
		protected CompareLevel m_Level = CompareLevel.MinorDiff;
		protected string m_DataType = "object";

		protected string m_Format;
		/// <summary>
		/// The getter is not exported, so after an import it is rebuilt on the first GetValue.
		/// </summary>
		protected CompareGetter m_Getter; //not saved to xml!
		#endregion

		#region IXmlAble and IXmlSerializable implementation
		public const string XmlElementName = "CompareSchemaProperty";
		
		public object ImportXml(IXmlTextReaderEx reader)
		{
			m_sName = reader.AttrToString("PropertyName");
			if(reader.HasAttribute("CustomMethod"))
				m_sCustomMethod = reader.AttrToString();
			// Enum.Parse throws on text that is not a member name, so CompareMethod, State and
			// Level are required to hold valid names.
			m_PropertyMethod = (CompareMethod)System.Enum.Parse(typeof(CompareMethod),reader.AttrToString("CompareMethod"));
			m_State =  (CompareState)System.Enum.Parse(typeof(CompareState),reader.AttrToString("State"));
			m_Level = (CompareLevel)System.Enum.Parse(typeof(CompareLevel),reader.AttrToString("Level"));
			if(reader.HasAttribute("Note"))
				m_Note = reader.AttrToString();
			if(reader.HasAttribute("DataType"))
				m_DataType = reader.AttrToString();
			if(reader.HasAttribute("Format"))
				m_Format = reader.AttrToString();
			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("PropertyName", m_sName);
			writer.WriteAttr("CustomMethod", m_sCustomMethod);
			writer.WriteAttr("CompareMethod", m_PropertyMethod.ToString());
			writer.WriteAttr("State", m_State.ToString());
			writer.WriteAttr("Level", m_Level.ToString());
			if(m_Note != null && m_Note != "")
				writer.WriteAttr("Note", m_Note);
			// DataType is always written and falls back to "object" when it has not been set or
			// imported.
			writer.WriteAttr("DataType",m_DataType);
			if(m_Format != null)
				writer.WriteAttr("Format",m_Format);
		}
		#endregion

		 
	}
}
