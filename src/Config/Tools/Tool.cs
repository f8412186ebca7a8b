using System.IO;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.InternalInterfaces;

namespace QuataTro.Config.Tool
{
  #region Tool
  /// <summary>
  /// Base for tools whose type name, help file root name and working folder all come from the
  /// ToolType value that subclasses supply.
  /// </summary>
  public abstract class Tool : SystemComponent, IToolInternal
  {
    #region Methods
    public abstract ComponentType ToolType { get; set; }
    public abstract void Rename(string newName);
    public Tool(ISystem sys, string name)
    {
      m_System = sys;
      m_Name = name;
      m_ReadOnly = false;
    }
    public override string GetTypeName()
    {
      return ToolType.ToString();
    }
    public override string WorkingDirectory
    {
      get
      {
        // A set temporary save folder path takes precedence over the derived folder.
        if (m_SaveTempFolderPath != null)
          return m_SaveTempFolderPath;
        // Without a system or a name no folder can be built, so null is returned.
        if (TheSystem == null || Name == null)
          return null;
        // For example, system folder W, tool type X and name N give W/Tools/X/N.
        string dir = Path.Combine(TheSystem.WorkingDirectory, "Tools");
        dir = Path.Combine(dir, GetTypeName());
        dir = Path.Combine(dir, Name);
        return dir;
      }
    }
    public string HelpFileRootName
    {
      get
      {
        return ToolType.ToString();
      }
    }
    public override string ProductVersion
    {
      get
      {
        // Always reports an empty version, and assignments are ignored.
        return "";
      }
      set { }
    }
    /// <summary>
    /// Override this to import tool specific data. Import common attributes handled below.
    /// </summary>
    public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      // The base reads nothing and reports success.
      return true;
    }
    /// <summary>
    /// Override this to export tool specific data. Export common attributes handled below.
    /// </summary>
    public virtual void ExportXmlElements(IXmlTextWriterEx writer)
    {
    }
    #endregion
  }
  #endregion
}
