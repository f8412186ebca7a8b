using System;
using System.Windows.Forms;

using QuataTro.Automation;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// Represents a single result node in the result tree.
	/// </summary>
	[XmlFileAbleAttribute]
	public class CompareResultNode : IAutoConfigReportResultNode, ICompareResultNode, QuataTro.Automation.IXmlAble
	{
		#region Public Static Members
			
		/// <summary>
		/// Defines the ELEMENT value for serialization
		/// </summary>
		public const string XmlElementName = "CompareResultNode";

		#endregion

		#region Protected and private Fields and Properties

		/// <summary>
		/// The result of the comparison
		/// </summary>
		protected CompareResult m_Result;

		/// <summary>
		/// The level of this result node (cell, controller, app, etc.)
		/// </summary>
		protected CompareLevel m_Level;
		/// <summary>
		/// Flag to indicate whether this is a "group" node, and has no location
		/// </summary>
		protected bool m_GrouporNot;

		/// <summary>
		/// String for storing "value1" for compare info
		/// </summary>
		protected string m_sValue1;
		/// <summary>
		/// String for storing "value2" for compare info
		/// </summary>
		protected string m_sValue2;
		/// <summary>
		/// String for storing "value3" for compare info
		/// </summary>
		protected string m_sValue3;
		/// <summary>
		/// String for storing "value4" for compare info
		/// </summary>
		protected string m_sValue4;

		/// <summary>
		/// The location in the Name/Id tree of the source object, a config item or other
		/// </summary>
		protected string m_sLocation1 = "";

		/// <summary>
		/// The location in the Name/Id tree of the target object, a config item or other
		/// </summary>
		protected string m_sLocation2 = "";

		/// <summary>
		/// The description of the comparison result.
		/// </summary>
		protected string m_sDescription = "";

		
		/// <summary>
		/// Contains a listing of differences or nodes that made this compare result node so
		/// as to provide a record of what differed in the case of a DIFFERENT result.
		/// Note: This member is only applicable in cases of a sub-level, that is a root node and
		/// sub-nodes should/may not have member elements in this member collection.
		/// </summary>
		protected CompareResultNodeCollection m_Nodes = new CompareResultNodeCollection();

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates an instance of this class.  The default constructor is needed
		/// for serialization.
		/// </summary>
		public CompareResultNode()
		{
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="sLocation1">The location in the Name/Id tree of the source object, a config item or other</param>
		/// <param name="sLocation2">The location in the Name/Id tree of the target object, a config item or other</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		public CompareResultNode(string sDescription, string sLocation1, string sLocation2, CompareResult result, CompareLevel level)
		{
			// Builds a located node; the group flag stays false, and Value1–Value4 stay null, so
			// ExportXml writes no Val attributes for it.
			m_Result = result;
			m_Level = level;
			m_sLocation1 = sLocation1;
			m_sLocation2 = sLocation2;
			m_sDescription = sDescription;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="isGroup">Indicates whether this node is a "group" node and will not have a real location fields</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		public CompareResultNode(string sDescription, bool isGroup, CompareResult result, CompareLevel level)
		{
			// Location1 and Location2 keep their empty-string defaults, so an exported group node
			// writes empty loc1 and loc2 attributes.
			m_sDescription = sDescription;
			m_GrouporNot = isGroup;
			m_Result = result;
			m_Level = level;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level)
		{
			m_sDescription = sDescription;
			m_Result = result;
			m_Level = level;
		}
		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="valueForColumn1">The report value for the comparison.  Normally this string
		/// indicates the outcome of the comparison.  We have coupled this with "Different" results. </param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level, string valueForColumn1)
		{
			m_sDescription = sDescription;
			m_Result = result;
			m_Level = level;
			m_sValue1 = valueForColumn1;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="valueForColumn1">The report value for the comparison.  Normally this string
		/// indicates the outcome of the comparison.  We have coupled this with "Different" results. </param>
		/// <param name="valueForColumn2">Another string to describe the comparison.</param>
		/// <param name="valueForColumn3">Another string to describe the comparison.</param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level, string valueForColumn1, string valueForColumn2, string valueForColumn3)
		{
			m_Result = result;
			m_Level = level;
			m_sDescription = sDescription;
			m_sValue1 = valueForColumn1;
			m_sValue2 = valueForColumn2;
			m_sValue3 = valueForColumn3;

		}


		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="GrouporNot">flag to indicate whether this is a "group" node (Can be comparing 1 path to many (subtree) paths).</param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level, bool GrouporNot)
		{
			m_Result = result;
			m_Level = level;
			m_sDescription = sDescription;
			m_GrouporNot = GrouporNot;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="sLocation1">The location in the Name/Id tree of the source object, a config item or other</param>
		/// <param name="sLocation2">The location in the Name/Id tree of the target object, a config item or other</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="sV1">The report value for the comparison.  Normally this string
		/// indicates the outcome of the comparison.  We have coupled this with "Different" results. </param>
		/// <param name="sV2">Another string to describe the comparison.</param>

		public CompareResultNode(string sDescription, string sLocation1, string sLocation2, CompareResult result, CompareLevel level, string sV1, string sV2)
		{
			m_Result = result;
			m_Level = level;
			m_sLocation1 = sLocation1;
			m_sLocation2 = sLocation2;
			m_sDescription = sDescription;
			m_sValue1 = sV1;
			m_sValue2 = sV2;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="sV1">The report value for the comparison.  Normally this string
		/// indicates the outcome of the comparison.  We have coupled this with "Different" results. </param>
		/// <param name="sV2">Another string to describe the comparison.</param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level, string sV1, string sV2)
		{
			m_Result = result;
			m_Level = level;
			m_sDescription = sDescription;
			m_sValue1 = sV1;
			m_sValue2 = sV2;
		}

		/// <summary>
		/// Creates an instance of this CompareResultNode with passed information.
		/// </summary>
		/// <param name="sDescription">The description of this node</param>
		/// <param name="result">The result (COPASETIC, DIFFERENT, etc.)</param>
		/// <param name="level">The report level (OVERALL, CONTROLLER, EXE, etc.)</param>
		/// <param name="sV1">The report value for the comparison.  Normally this string
		/// indicates the outcome of the comparison.  We have coupled this with "Different" results. </param>
		/// <param name="sV2">Another string to describe the comparison.</param>
		/// <param name="sV3">Another string to describe the comparison.</param>
		/// <param name="sV4">Another string to describe the comparison.</param>
		public CompareResultNode(string sDescription, CompareResult result, CompareLevel level, string sV1, string sV2, string sV3, string sV4)
		{
			m_Result = result;
			m_Level = level;
			m_sDescription = sDescription;
			m_sValue1 = sV1;
			m_sValue2 = sV2;
			m_sValue3 = sV3;
			m_sValue4 = sV4;
		}




		#endregion

		#region Public Properties

		/// <summary>
		/// The result of the comparison
		/// </summary>
		public QuataTro.Util.Compare.CompareResult Result
		{
			get{return m_Result;}
			set{m_Result = value;}
		}

		/// <summary>
		/// The level of this result node (cell, controller, app, etc.)
		/// </summary>
		public QuataTro.Util.Compare.CompareLevel Level
		{
			get{return m_Level;}
			set{m_Level = value;}
		}

		/// <summary>
		/// Location of the first object being compared.
		/// </summary>
		public string Location1
		{
			get{return m_sLocation1;}
			set{m_sLocation1 = value;}
		}

		/// <summary>
		/// Location of the second object being compared.
		/// </summary>
		public string Location2
		{
			get{return m_sLocation2;}
			set{m_sLocation2 = value;}
		}

		/// <summary>
		/// Contains a listing of differences or nodes that made this compare result node so
		/// as to provide a record of what differed in the case of a DIFFERENT result.
		/// Note: This member is only applicable in cases of a sub-level, that is a root node and
		/// sub-nodes should/may not have member elements in this member collection.
		/// </summary>
		public QuataTro.Util.Compare.CompareResultNodeCollection Differences
		{
			// There is no setter, but ImportXml swaps in a new collection when the current one is
			// not empty, so a reference taken before an import can go stale.
			get{return m_Nodes;}
		}


		/// <summary>
		/// The description of the comparison result.
		/// </summary>
		public string Description
		{
			get{return m_sDescription;}
			set{m_sDescription = value;}
		}

		/// <summary>
		/// Flag to indicate whether this is a "group" node.  A group node contains
		/// "Differences" sub-nodes but does not have a location.  This member is used to
		/// parse the tree for reporting.
		/// </summary>
		public bool IsRootNode
		{
			// This is the same flag the constructors call isGroup or GrouporNot, and ExportXml
			// writes it as the "grp" attribute.
			get{return m_GrouporNot;}
			set{m_GrouporNot = value;}
		}

		/// <summary>
		/// String to hold compare information for column 1.
		/// </summary>
		public string Value1
		{
			get{return m_sValue1;}
			set{m_sValue1 = value;}
		}
		/// <summary>
		/// String to hold compare information for column 2.
		/// </summary>
		public string Value2
		{
			get{return m_sValue2;}
			set{m_sValue2 = value;}
		}

		/// <summary>
		/// String to hold compare information.
		/// </summary>
		public string Value3
		{
			get{return m_sValue3;}
			set{m_sValue3 = value;}
		}

		/// <summary>
		/// String to hold compare information.
		/// </summary>
		public string Value4
		{
			get{return m_sValue4;}
			set{m_sValue4 = value;}
		}


		#endregion

		#region Xml Serialization / Deserialization Methods

		/// <summary>
		/// Custom Xml deserialization method.
		/// </summary>
		/// <param name="reader">The <code>XmlTextReaderEx</code> for input of Xml data.</param>
		/// <returns>Returns this instance of the object</returns>
		public object ImportXml(IXmlTextReaderEx reader)
		{
			// Description
			m_sDescription = reader.AttrToString("desc");

			// Location 1
			m_sLocation1 = reader.AttrToString("loc1");

			// Location 2
			m_sLocation2 = reader.AttrToString("loc2");

			// Result
			m_Result = (QuataTro.Util.Compare.CompareResult)Enum.Parse(typeof(QuataTro.Util.Compare.CompareResult), reader.AttrToString("res"));

			// Level
			m_Level = (QuataTro.Util.Compare.CompareLevel)Enum.Parse(typeof(QuataTro.Util.Compare.CompareLevel), reader.AttrToString("lev"));

			// The parameterless AttrToString reads the attribute just tested. A missing optional
			// attribute leaves the field as it was, which is null on a new instance but keeps the
			// old value when an instance is imported twice.
			if (reader.HasAttribute("Val1"))
			{
				m_sValue1 = reader.AttrToString();
			}

			if (reader.HasAttribute("Val2"))
			{
				m_sValue2 = reader.AttrToString();
			}

			if (reader.HasAttribute("Val3"))
			{
				m_sValue3 = reader.AttrToString();
			}

			if (reader.HasAttribute("Val4"))
			{
				m_sValue4 = reader.AttrToString();
			}

			// ExportXml writes "grp" only when it is true, so a missing attribute means false for
			// a new node. bool.Parse accepts the "True" that bool.ToString writes.
			if (reader.HasAttribute("grp"))
			{
				m_GrouporNot = bool.Parse(reader.AttrToString());
			}

			// Make sure collection is empty
			if (m_Nodes == null || m_Nodes.Count != 0)
			{
				// The collection is replaced, not cleared, so any collection handed out earlier
				// through Differences keeps its old children.
				m_Nodes = new QuataTro.Util.Compare.CompareResultNodeCollection();
			}

			// Loop through all nodes
			for (string sNodeEntry = reader.FirstChild(); sNodeEntry != null; sNodeEntry = reader.NextChild())
			{
				// Children are nested CompareResultNode elements and are read recursively to any
				// depth. Other elements are skipped so they don't stop the loop.
				if (sNodeEntry == XmlElementName)
				{
					QuataTro.Util.Compare.CompareResultNode node = new QuataTro.Util.Compare.CompareResultNode();
					// ImportXml returns the instance it was called on, so node still refers to the
					// object created above.
					node = (QuataTro.Util.Compare.CompareResultNode)node.ImportXml(reader);
					if (node != null)
					{
						m_Nodes.Add(node);
					}
				}
				else
				{
					reader.SkipUnrecognizedElement();
				}
			}
			return this;
		}

		/// <summary>
		/// Custom Xml serialization method.
		/// </summary>
		/// <param name="writer">The <code>XmlTextWriter</code> for output of Xml data.</param>
		public void ExportXml(IXmlTextWriterEx writer)
		{
			// Description
			writer.WriteAttr("desc", m_sDescription);

			// Location 1
			writer.WriteAttr("loc1", m_sLocation1);

			// Location 2
			writer.WriteAttr("loc2", m_sLocation2);

			// Result
			writer.WriteAttr("res", m_Result.ToString());

			// Level
			writer.WriteAttr("lev", m_Level.ToString());

			// Only non-null values are written, which matches the HasAttribute checks on import.
			// An empty string is still written.
			if (m_sValue1 != null)
			{
				writer.WriteAttr("Val1", m_sValue1);
			}

			if (m_sValue2 != null)
			{
				writer.WriteAttr("Val2", m_sValue2);
			}

			if (m_sValue3 != null)
			{
				writer.WriteAttr("Val3", m_sValue3);
			}

			if (m_sValue4 != null)
			{
				writer.WriteAttr("Val4", m_sValue4);
			}

			// Only a true flag is written; ImportXml reads a missing "grp" as the default false.
			if (m_GrouporNot)
			{
				writer.WriteAttr("grp", m_GrouporNot.ToString());
			}

			// Serialize the differences elements
			if (m_Nodes != null && m_Nodes.Count > 0)
			{
				// Go through all nodes
				foreach (ICompareResultNode child in m_Nodes)
				{
					// Serialize this node
					CompareResultNode node = (CompareResultNode) child;
					// All attributes of this element have to be written before the first child
					// element starts. The cast above throws InvalidCastException for any other
					// ICompareResultNode implementation held in Differences.
					writer.WriteStartElement(XmlElementName);
					node.ExportXml(writer);
					writer.WriteEndElement();
				}
			}
		}
		#endregion
	}
}
