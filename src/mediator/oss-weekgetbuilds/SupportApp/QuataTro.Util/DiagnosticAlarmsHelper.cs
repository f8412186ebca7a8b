/*
 * Collects diagnostic alarm definitions, each a message ID plus a description, from library DLLs
 * loaded with reflection. FindDiags asks HardwareInstallHelpInfo for the available modules and
 * gathers each module's model-specific alarms, keyed by module name. It then adds the common
 * alarms from the library file with the newest creation time, under the key "Common".
 * GetDiagnosticsArray loads one DLL and walks its concrete types, returning the records from the
 * first type that implements the controller or pack interface and yields any. Records come from
 * XML the type exports through a versioned interface, or else from static diagnostics properties
 * read by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using QuataTro.Automation;
using QuataTro.Config.ProductDef;

namespace QuataTro.Util
{
  /// <summary>
  /// Attempts to use reflection in loading the IProductDefinition Interface, 
  /// and harvest a list of its Fixed Diagnostic definitions, by MsgID.
  /// 
  /// This class is not part of our standard GeUtil, but is dedicated to use
  /// with out Applicationware Configuration Transfer tool. 
  /// It knows something about where the library DLL's are stored, and knows
  /// the inherent structure of our DLLs, is knowledgeable about AWC appliations, 
  /// and can help our AWC plug-in figure out which MsgIDs can be excluded from 
  /// this version's list of Alarms.
  /// </summary>
  public class DiagnosticAlarmsHelper
  {
    #region FindDiags

    /// <summary>
    /// Some kind of top level routine that is supposed to find all 
    /// the library DLLs in this version of the tool, all the diagnostic 
    /// alarms, and returns a Dictionary&lt;string, DiagRecord[]&gt; of them.
    /// </summary>
    public IDictionary<string, DiagnosticAlarmsHelper.DiagRecord[]> FindDiags()
    {
      HardwareInstallHelpInfo hih = new HardwareInstallHelpInfo(true);
      hih.AddDefaultRootDirs();
      IDictionary<string, HardwareModuleInstallInfo> hmiiColl = hih.ModulesAvailable;
      // The capacity is only a hint; modules whose DLL gives no diagnostics are left out, so the
      // result can hold fewer entries than there are modules.
      IDictionary<string, DiagnosticAlarmsHelper.DiagRecord[]> diagsColl = new Dictionary<string, DiagnosticAlarmsHelper.DiagRecord[]>(hmiiColl.Count);

      foreach (HardwareModuleInstallInfo hmii in hmiiColl.Values)
      {
        // A failure in one module is traced and skipped, so the remaining modules are still
        // collected.
        try
        {
          DiagnosticAlarmsHelper.DiagRecord[] diags = GetDiagnosticsArray(hmii, false);
          if (diags != null) diagsColl.Add(hmii.Name, diags);
        }
        catch (Exception ex)
        {
          GeTrace.WriteLineIf(GeTrace.TraceError, "Exception getting diags for  " + hmii.Name + ":" + ex.Message);
        }

      }

      // find newest library file
      HardwareModuleInstallInfo newestLibModuleInfo = null;
      {
        // The default DateTime is the smallest value, so the first module with a DLL name becomes
        // the first candidate. Strict greater-than keeps the earlier module on equal creation
        // times.
        DateTime crntCreationDateTime = new DateTime();
        foreach (HardwareModuleInstallInfo libModuleInfo in hmiiColl.Values)
        {
          string libDllFname = libModuleInfo.DllName;
          if (string.IsNullOrEmpty(libDllFname)) continue;
          FileInfo fi1 = new FileInfo(libDllFname);
          if (fi1.CreationTimeUtc > crntCreationDateTime)
          {
            crntCreationDateTime = fi1.CreationTimeUtc;
            newestLibModuleInfo = libModuleInfo;
          }
        }

        if (newestLibModuleInfo != null)
        {
          // Common diagnostics are read once, from the newest library only, rather than once per
          // module. Unlike the per-module loop, this call is not wrapped in a try.
          DiagnosticAlarmsHelper.DiagRecord[] diags = GetDiagnosticsArray(newestLibModuleInfo, true);
          if (diags != null)
            diagsColl.Add("Common", diags);
        }

      }

      return diagsColl;
    }

    #endregion

    #region GetDiagnosticsArray

    public DiagnosticAlarmsHelper.DiagRecord[] GetDiagnosticsArray(HardwareModuleInstallInfo module,
                                                            bool wantCommon)
    {
      // The option code passed to the XML export selects common or model-specific alarms, matching
      // wantCommon on the reflection path.
      int xmlOptCode = wantCommon ? (int)GeneratorOptions.CommonElements :
                                    (int)GeneratorOptions.UseSpecificToThisModel;

      string dllFName = module.DllName;
      if (string.IsNullOrEmpty(dllFName))
      {
        return null;
      }

      Assembly dll = null;
      Type[] dllTypes = new Type[] { };
      try
      {
        dll = System.Reflection.Assembly.LoadFile(dllFName);
        dllTypes = dll.GetTypes();
      }
      catch (ReflectionTypeLoadException rtle)
      {
        // When some types fail to load, the exception still carries the types that did load, with
        // null entries for the failures. Those are kept and the nulls are skipped below.
        dllTypes = rtle.Types;
        if ((dllTypes == null) || (dllTypes.Length == 0))
        {
          GeTrace.WriteLineIf(GeTrace.TraceWarning, "ReflectionTypeLoadException loading assembly " + dllFName + ":" + rtle.Message);
        }
      }

      catch (BadImageFormatException)
      {
        // A file that is not a loadable assembly yields null, the same as a DLL with no usable
        // types.
        dllTypes = null;// get rid of partial info 
      }
      catch (Exception ex)
      {
        GeTrace.WriteLineIf(GeTrace.TraceWarning, "Exception loading assembly " + dllFName + ":" + ex.Message);
        dllTypes = null;// get rid of partial info 
      }

      // if we still have partial info
      if (dllTypes == null) { return null; }
      int nTypes = dllTypes.Length;
      if (nTypes <= 0) { return null; }

      try
      {

        foreach (Type crntType in dllTypes)
        {
          try
          {
            // Null entries come from a partial ReflectionTypeLoadException result.
            if (crntType == null) continue;

            // Abstract types are skipped because the helpers below may call
            // Activator.CreateInstance on the type.
            if (crntType.IsAbstract) continue;

            DiagnosticAlarmsHelper.DiagRecord[] retcode = null;
            bool isControllerType = false;
            retcode = GetDiagnosticsArrayFromController(crntType, xmlOptCode, out isControllerType);

            bool isPackType = false;

            // The pack probe runs only for non-controller types. A controller type that gave no
            // XML keeps a null retcode and falls through to reflection.
            if (!isControllerType)
              retcode = GetDiagnosticsArrayFromPack(crntType, xmlOptCode, out isPackType);

            if (!isControllerType && !isPackType)
            {
              GeTrace.WriteLineIf(GeTrace.TraceInfo, "No useful interface for diags in class " + crntType + " in assembly " + dllFName);
              continue;
            }

            string viaStr = "Xml";
            // A null retcode means the type matched an interface but its XML export was missing or
            // unusable. Static diagnostics properties are tried next.
            if (retcode == null)
            {
              // use Reflection to load the diags. 
              retcode = GetDiagnosticsArrayUsingReflection(crntType, wantCommon);
              viaStr = "Reflection";
            }

            if (retcode != null)
            {
              if (GeTrace.TraceInfo)
              {
                int nDiags = retcode.Length;
                string crntTypeName = crntType.Name;
                string packOrCtrlr = isControllerType ? "Ctrlr" : "Pack";
                string generality = wantCommon ? "common" : "specific";
                string msgInfo = string.Format("Got {0} {1} diags from {2} via {3} clss={4} dll={5}",
                                nDiags, generality, packOrCtrlr, viaStr, crntTypeName, dllFName);
                GeTrace.WriteLine(msgInfo);
              }
              // The first type that yields a non-null array ends the search; later types in the
              // assembly are not examined.
              return retcode;
            }
          }
          catch (Exception ex2)
          {
            // A failure on one type is logged and the loop moves on to the next type.
            GeTrace.WriteLineIf(GeTrace.TraceWarning, "Exception checking type in assembly " + dllFName + ":" + ex2.Message);
          }
        }

      }
      catch (Exception ex00)
      {
        GeTrace.WriteLine("  Exception  in loop : " + ex00);
        System.Diagnostics.Trace.WriteLine("Exception iterating types in assembly : " + ex00.Message);
      }

      GeTrace.WriteLine("Got no diags from dll " + dllFName);

      return null;
    }

    private DiagnosticAlarmsHelper.DiagRecord[] GetDiagnosticsArrayFromController(Type classType, int xmlOptCode, out bool isControllerType)
    {
      isControllerType = false;

      try
      {
        Type controllerInterfaceType = classType.GetInterface("IProductDefinition");
        if (controllerInterfaceType == null)
        {
          return null;
        }

        // The flag is set before any instance is created. If construction or the XML export throws
        // afterwards, the caller still treats the type as a controller and tries reflection.
        isControllerType = true;
        
        // ok, now as for our oldest non-circa-2000 interface methods for exporting diags. 
        Type vxd_1_12_InterfaceType = classType.GetInterface("IProductDefinition_1_12");

        if (vxd_1_12_InterfaceType != null)
        {
          // Activator.CreateInstance needs a public parameterless constructor. Any exception it
          // throws is caught below and gives null.
          object sampObj = Activator.CreateInstance(classType);
          IProductDefinition_1_12 instance3 = sampObj as IProductDefinition_1_12;
          if (instance3 != null)
          {
            string xmlStr = instance3.GetDiagnosticsXML(xmlOptCode, null);
            if (!string.IsNullOrEmpty(xmlStr))
            {
              DiagnosticAlarmsHelper.DiagRecord[] retVal = GetDiagnosticsArrayFromXml(xmlStr);
              if (retVal != null) { return retVal; }
            }
          }
        }

      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("Exception exploring controller type : " + ex.Message);
      }
      return null; 
    }

    private DiagnosticAlarmsHelper.DiagRecord[] GetDiagnosticsArrayFromPack(Type classType, int xmlOptCode, out bool isPackType)
    {
      isPackType = false;
      try
      {
        // GetInterface matches by simple interface name, so a type qualifies as a pack only if it
        // implements an interface with exactly this name.
        Type packInterfaceBase_Type = classType.GetInterface("ILanModuleLibrary");
        if (packInterfaceBase_Type == null)
        {
          return null;
        }

        // As with controllers, the flag stays true even if instance creation or the XML export
        // fails later.
        isPackType = true; 

        Type packInterfaceType = classType.GetInterface("ILanModuleLibrary_1_11");
        if (packInterfaceType != null)
        {
          object sampObj = Activator.CreateInstance(classType);
          QuataTro.Config.ProductDef.ILanModuleLibrary_1_11 instance3 =
            sampObj as QuataTro.Config.ProductDef.ILanModuleLibrary_1_11;
          if (instance3 != null)
          {
            string xmlStr = instance3.GetDiagnosticsXML(xmlOptCode, null);
            if (!string.IsNullOrEmpty(xmlStr))
            {
              DiagnosticAlarmsHelper.DiagRecord[] retVal = GetDiagnosticsArrayFromXml(xmlStr);
              if (retVal != null)
              {
                return retVal;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("Exception exploring pack type : " + ex.Message);
      }
      return null;

    }


    #region XML_And_Reflection

    private DiagnosticAlarmsHelper.DiagRecord[] GetDiagnosticsArrayFromXml(string xmlStr)
    {
      if ((xmlStr == null) || (xmlStr.Length == 0))
      {
        // empty array is returned if no diags are defined in this library
        return new DiagRecord[] { };
      }

      XmlDocument XDoc = new XmlDocument();
      // With no resolver, LoadXml does not fetch external DTDs or entities that the XML refers to.
      XDoc.XmlResolver = null;
      XDoc.LoadXml(xmlStr);
      XmlNode XRoot = XDoc.DocumentElement;
      if (XRoot == null)
      {
        // empty array is returned if no diags are defined in this library
        return new DiagRecord[] { };
      }


      ArrayList alarmList = null;

      // Every DA element at any depth under the root is a candidate alarm, not only the root's
      // direct children.
      XmlNodeList alarmNodes = XRoot.SelectNodes("descendant::DA");
      if (alarmNodes != null)
      {
        if (alarmList == null)
          alarmList = new ArrayList(alarmNodes.Count);

        GetDiagnosticsArrayFromXml(alarmList, alarmNodes);
      }

      if (alarmList == null)
      {//empty array is returned if no diags are defined in this library
        return new DiagRecord[] { };
      }

      DiagRecord[] returnValues = new DiagRecord[alarmList.Count];
      alarmList.CopyTo(returnValues, 0);
      return returnValues;
    }

    private void GetDiagnosticsArrayFromXml(ArrayList retList, XmlNodeList alarmNodes)
    {
      if ((alarmNodes == null) || (alarmNodes.Count == 0)) { return; }
      // The capacity grows once to fit every node. For example, capacity 10, count 4 and 8 nodes
      // give 6 < 8, so the capacity becomes 12.
      if (retList.Capacity - retList.Count < alarmNodes.Count)
      {
        retList.Capacity = alarmNodes.Count + retList.Count;
      }
      foreach (XmlNode crntAlarmNode in alarmNodes)
      {
        // return the XML attribute value...
        
        XmlAttribute msgIDAttribute = crntAlarmNode.Attributes["MsgID"];
        if (msgIDAttribute != null)
        {
          string msgIdDescriptor = msgIDAttribute.Value;
          if (msgIdDescriptor != null)
          {
            msgIdDescriptor = msgIdDescriptor.Trim();
            if (msgIdDescriptor.Length != 0)
            {
              // int.MinValue marks "not parsed". A literal MsgID of that value would be dropped
              // anyway by the non-negative check below.
              long msgIdVal = int.MinValue; 
              try
              { 
                // XmlConvert parses with invariant, XML-schema rules. Values that are not integers
                // or do not fit in Int32 throw and are treated as unparsed.
                msgIdVal = XmlConvert.ToInt32(msgIdDescriptor); 
              } 
              catch 
              { 
                msgIdVal = int.MinValue; 
              }

              if (msgIdVal != int.MinValue)
              {
                if (msgIdVal >= 0)
                {
                  // An alarm is kept only with a non-negative ID and a description that is
                  // non-empty after trimming. For example, MsgID=" 42 " with Description=" Low oil
                  // " yields record 42 with "Low oil".
                  XmlAttribute alarmDescrAttr = crntAlarmNode.Attributes["Description"];
                  if (alarmDescrAttr != null)
                  {
                    if (!string.IsNullOrEmpty(alarmDescrAttr.Value))
                    {
                      string txt = alarmDescrAttr.Value.Trim();
                      if (!string.IsNullOrEmpty(txt))
                      {
                        DiagRecord crntRecord = new DiagRecord((int)msgIdVal);
                        crntRecord.Description = txt; 
                        retList.Add(crntRecord);
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Holds one alarm's message ID and trimmed description. Both the XML and reflection paths
    /// build these, and callers receive them as arrays.
    /// </summary>
    public class DiagRecord
    { 
      private int m_MsgId; 
      private string m_Description; 

      public DiagRecord(int msgId) 
      { 
        MsgId = msgId; 
      } 

      public int MsgId 
      { 
        get 
        { 
          return m_MsgId; 
        } 
        set 
        { 
          m_MsgId = value; 
        } 
      } 

      public string Description 
      { 
        get 
        { 
          return m_Description;  
        } 
        set 
        { 
          m_Description = value; 
        } 
      } 

    } 

    private DiagnosticAlarmsHelper.DiagRecord[] GetDiagnosticsArrayUsingReflection(Type classType, bool wantCommon)
    {
      ArrayList retList = new ArrayList();
      bool err = false;

      System.Collections.ICollection diags = null;

      // For common diagnostics, the static Diagnostics property of
      // QuataTro.Config.CommonDiagnostics is looked up in the same assembly as the class.
      if (wantCommon)
      {
        // ok, if this is a newish controller using the CommonDiags, then use it. 
        try
        {
          Type commonDiags = classType.Assembly.GetType("QuataTro.Config.CommonDiagnostics");
          if (commonDiags == null)
          {
            err = true;
          }
          else
          {
            PropertyInfo diagnostics = commonDiags.GetProperty("Diagnostics");
            if (diagnostics == null)
            {
              err = true;
            }
            else
            {
              // GetValue with a null target only works for a static property. An instance property
              // throws, and the throw is caught as err.
              object diagsVal = diagnostics.GetValue(null, null);
              if (diagsVal == null)
              {
                err = true;
              }
              else
              {
                // A value that is not an array fails this cast, which is caught and reported as
                // err.
                diags = (System.Array)diagsVal;
              }
            }
          }
        }
        catch
        {
          err = true;
        }
      }

      if (!wantCommon)
      {
        try
        {
          // For model-specific diagnostics, the property is looked up on the class itself rather
          // than on a shared type.
          PropertyInfo localDiags = classType.GetProperty("LocalDiagnostics");
          if (localDiags == null)
          {
            err = true;
          }
          else
          {
            object diagsVal = localDiags.GetValue(null, null);
            if (diagsVal == null)
            {
              err = true;
            }
            else
            {
              diags = (System.Array)diagsVal;
            }
          }
        }
        catch
        {
          err = true;
        }
      }

      // Returning null rather than an empty array tells GetDiagnosticsArray that this type gave
      // nothing, so it moves on to the next type.
      if (err || (diags == null))
      {
        return null;
      }

      // Each element is cast to IDiagnosticDef. A cast failure escapes this method and is caught
      // by the per-type handler in GetDiagnosticsArray.
      foreach (IDiagnosticDef crntDiagDef in diags)
      {
        // The filter matches the XML path: a negative index or a blank message drops the entry.
        if ((crntDiagDef.Index >= 0) && (crntDiagDef.Message != null) && (!string.IsNullOrEmpty(crntDiagDef.Message.Trim())))
        {
          DiagRecord newRecord = new DiagRecord(crntDiagDef.Index);
          newRecord.Description = crntDiagDef.Message.Trim();
          retList.Add(newRecord);
        }
      }

      DiagRecord[] returnValues = new DiagRecord[retList.Count];
      retList.CopyTo(returnValues, 0);
      return returnValues;
    }
    #endregion
    #endregion


	}
}
