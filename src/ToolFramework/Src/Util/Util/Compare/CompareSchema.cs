/*
 * Holds a named, versioned comparison schema and reads and writes it as XML. The schema has a
 * table of per-interface compare settings keyed by interface name, plus paired lists of assembly
 * names and versions. ImportXml fills the header fields from attributes and walks the child
 * elements. It hands the reader to CompareSchemaInterface.ImportXml for each interface entry, and
 * that method reads its own property entries in the same way. ExportXml writes the same shape
 * back, sorting interfaces by name so the output order does not follow hashtable order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// Summary description for CompareSchema.
	/// </summary>
	[XmlFileAble]
	public class CompareSchema : ICompareSchema, IXmlAble
	{
		#region private constructor and destructors
		/// <summary>
		/// Only the four header strings are set here; the interface table and assembly lists start
		/// empty from their field initializers.
		/// </summary>
		public CompareSchema(string sName, string sVersion, string sDate,string sNote)
		{
			m_SchemaName = sName;
			m_SchemaVersion = sVersion;
			m_SchemaDate = sDate;
			m_SchemaNote = sNote;
		}
		#endregion

		#region ICompareSchema methods
		public int CompareCount
		{
			get{return m_CompareCount;}
			set{m_CompareCount = value;}
		}
		
		public Hashtable Interfaces
		{
			get{return m_Interfaces;}
		}
		
		/// <summary>
		/// Returns null both when no entry exists for the name and when the stored value is not an
		/// ICompareSchemaInterface.
		/// </summary>
		public ICompareSchemaInterface GetInterfaceCompareSettings(string sInterface)
		{
			if(m_Interfaces.Contains(sInterface))
			{
				return m_Interfaces[sInterface] as ICompareSchemaInterface;
			}
			return null;
		}
		
		/// <summary>
		/// Names come out in hashtable key order and are not sorted, unlike the order ExportXml
		/// writes.
		/// </summary>
		public string[] GetInterfaces()
		{
			string[] sInterfaces = new String[m_Interfaces.Count];
			m_Interfaces.Keys.CopyTo(sInterfaces, 0);
			return sInterfaces;
		}
		
		public StringCollection AssemblyNames
		{
			get{return m_AssemblyNames;}
		}
		
		public StringCollection AssemblyVersions
		{
			get{return m_AssemblyVersions;}
		}
		
		public string SchemaName    {get{return m_SchemaName;}set{m_SchemaName = value;}}
		public string SchemaVersion {get{return m_SchemaVersion;}set{m_SchemaVersion = value;}}
		public string SchemaDate    {get{return m_SchemaDate;}set{m_SchemaDate = value;}}
		public string SchemaNote    {get{return m_SchemaNote;}set{m_SchemaNote = value;}}
		
		#endregion

		#region private members
		public const string XmlElementName = "CompareSchema";
		
		protected int                 m_CompareCount;
		protected Hashtable           m_Interfaces = new Hashtable();
		/// <summary>
		/// AssemblyNames and AssemblyVersions are paired by index, so entry i of one belongs with
		/// entry i of the other. ExportXml reads versions by the name index, so both lists must
		/// stay the same length.
		/// </summary>
		protected StringCollection    m_AssemblyNames = new StringCollection();
		protected StringCollection    m_AssemblyVersions = new StringCollection();
		protected string              m_SchemaName = "";
		protected string              m_SchemaVersion = "";
		protected string              m_SchemaDate = "";
		protected string              m_SchemaNote = "";
		#endregion

		#region IXmlAble and IXmlSerializable implementation

		public object ImportXml(IXmlTextReaderEx reader)
		{
			m_SchemaName    = reader.AttrToString("SchemaName");
			m_SchemaVersion = reader.AttrToString("SchemaVersion");
			m_SchemaDate    = reader.AttrToString("SchemaDate");
			m_SchemaNote    = reader.AttrToString("SchemaNote");
			// Existing collections are not cleared first, so importing into an object that already
			// holds data appends to it.
			for(System.String childElem = reader.FirstChild(); childElem != null; childElem = reader.NextChild())
			{
				if(childElem == "Assemblies")
				{
					// Calling FirstChild again on the same reader walks the children of
					// Assemblies; once they run out, the outer loop continues with the next
					// sibling.
					for(System.String elem = reader.FirstChild(); elem != null; elem = reader.NextChild())
					{
						if(elem == "Assembly")
						{
							System.String name    = reader.AttrToString("Name");
							System.String version = reader.AttrToString("Version");
							m_AssemblyNames.Add(name);
							m_AssemblyVersions.Add(version);
						}
						else
						{
							reader.SkipUnrecognizedElement();
						}
					}
				}
				else if(childElem == "CompareSchemaInterface")
				{
					CompareSchemaInterface iface = new CompareSchemaInterface("");
					iface = iface.ImportXml(reader) as CompareSchemaInterface;
					// Hashtable.Add throws when two imported interfaces share an InterfaceName.
					m_Interfaces.Add(iface.InterfaceName,iface);
				}
				else reader.SkipUnrecognizedElement();
			}
			return this;
		}

		public void ExportXml(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("SchemaName", m_SchemaName);
			writer.WriteAttr("SchemaVersion", m_SchemaVersion);
			writer.WriteAttr("SchemaDate", m_SchemaDate);
			writer.WriteAttr("SchemaNote", m_SchemaNote);
			// The Assemblies element is written even when there are no assemblies, so ImportXml
			// always finds it on a round trip.
			writer.WriteStartElement("Assemblies");
			for(int i = 0; i < m_AssemblyNames.Count;i++)
			{
				writer.WriteStartElement("Assembly");
				writer.WriteAttr("Name", m_AssemblyNames[i]);
				writer.WriteAttr("Version",m_AssemblyVersions[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			string[] sIfaces = new String[m_Interfaces.Count];
			CompareSchemaInterface[] comps = new CompareSchemaInterface[m_Interfaces.Count];
			int nCnt = 0;
			foreach(CompareSchemaInterface iface in m_Interfaces.Values)
			{
				sIfaces[nCnt] = iface.InterfaceName;
				comps[nCnt] = iface;
				nCnt++;
			}
			// Array.Sort with a key array reorders the interface array in step with the names. For
			// example, interfaces named "B" then "A" are exported as A, then B.
			System.Array.Sort(sIfaces,comps);
			foreach(CompareSchemaInterface iface in comps)
			{
				writer.WriteStartElement("CompareSchemaInterface");
				iface.ExportXml(writer);
				writer.WriteEndElement();
			}
		}
		#endregion
	}
}
