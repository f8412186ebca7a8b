/*
 * Keeps an ordered list of watch-item strings and moves it to and from XML as "WatchItem" child
 * elements, each with a "text" attribute. Importing clears the list first, so a load replaces the
 * items instead of adding to them.
 */
using System.Collections.Specialized;

using QuataTro.Automation;

namespace QuataTro.Config.Tool
{
	/// <summary>
	/// Summary description for WatchWindow.
	/// </summary>
	public class WatchWindow: QuataTro.Config.Tool.Tool, QuataTro.Automation.IWatchWindow
	{

		/// <summary>
		/// The getter hands out this same collection, so callers change it in place.
		/// </summary>
		protected System.Collections.Specialized.StringCollection m_WatchItems = new StringCollection();
		public WatchWindow(ISystem sys, string name) : base(sys,name)
		{
		}
		public override ComponentType ToolType
		{
			get {return ComponentType.System_WatchWindow;}
			// The setter ignores its value, so the type stays fixed.
			set {}
		}

		public StringCollection WatchItems 
		{
			get { return m_WatchItems; }
		}
		public override void Rename(string newName)
		{
			// The name is checked for duplicates before it is assigned, so a clash throws and
			// leaves the old name.
			if(TheSystem.IsComponentNameUsed(newName))
				throw new GEException(ExceptionResources.CantRenameThisComponentDuplicateName, newName);
			Name = newName;
		}

		#region Setup and Teardown
		public override void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			base.ImportXmlAttributes (reader);
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes (writer);
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			m_WatchItems.Clear();
			for(string tagName = reader.FirstChild(); tagName != null; tagName = reader.NextChild())
			{
				// Child tags other than "WatchItem" are passed to the base class.
				if(tagName == "WatchItem")
				{
					string text = reader.AttrToString("text");
					m_WatchItems.Add(text);
				}
				else
					base.ImportXmlElement(reader); 
			}
			return true;
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// Items are written in list order, so a later import rebuilds the same order.
			foreach(string item in m_WatchItems)
			{
				writer.WriteStartElement("WatchItem");
				writer.WriteAttr("text", item);
				writer.WriteEndElement();
			}
			base.ExportXmlElements(writer);
		}
		#endregion
		#region IXmlSerialize
		public override string FileName
		{
			// For example, a tool named "Watch1" gives "Watch1.xml".
			get{return Name + ".xml";}
		}
	#endregion
	}

}
