/*
 * Static helpers that read a DSP configuration. They find the patch-table boundary parameters by
 * fixed names and return their indexes, choose a help file path for the current UI language, and
 * collect the names of every parameter and variable in a scale group that a given parameter
 * switches or bases. No state is kept between calls.
 */
using System;

using System.Globalization;
using System.IO;
using System.Collections.Specialized;

using QuataTro.Automation;

namespace QuataTro.Util
{
	public class DspUtil
	{
		public DspUtil()
		{
		}

        /// <summary>
        /// PatchTableStartIndex treats a null result from this lookup as meaning the configuration
        /// has no such parameter.
        /// </summary>
        public static IDspParameter
			PatchTableStartIndexParm(IDspConfig dspConfig){ return dspConfig.ParameterList["FV_Patch_Tbl"]; }

		public static IDspParameter
			PatchTableEndIndexParm(IDspConfig dspConfig){ return dspConfig.ParameterList["FV_Patch_End"]; }

		public static int
			PatchTableStartIndex(IDspConfig dspConfig)
		{
			IDspParameter Parm = PatchTableStartIndexParm(dspConfig);
			// A missing parameter yields Int32.MaxValue instead of an exception, so callers must
			// treat that value as meaning absent.
			if(Parm == null) return Int32.MaxValue;
			return Parm.Index;
		}

		public static int
			PatchTableEndIndex(IDspConfig dspConfig)
		{
			IDspParameter Parm = PatchTableEndIndexParm(dspConfig);
			if(Parm == null) return Int32.MaxValue;
			return Parm.Index;		
		}
		/// <summary>
		/// For a non-English UI, builds "&lt;FirmwareIdent&gt;_&lt;lang&gt;.hlp" in the DSP
		/// directory and returns it only if that file exists. Otherwise, and always for English,
		/// returns "&lt;FirmwareIdent&gt;_E.hlp" without checking that it exists. For example,
		/// FirmwareIdent "X1" under a German UI tries "X1_de.hlp" and then "X1_E.hlp".
		/// </summary>
		public static string ProductHelpFile(IDspConfig dspConfig)
		{
			string strVersion = dspConfig.DspPatternProperties.FirmwareIdent;
			// The comparison ignores case, so "EN" also counts as English.
			if(string.Compare(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "en", true) != 0)
			{
				string strHelpFileName= strVersion + "_" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				string strFileName;

				strFileName = Path.Combine(dspConfig.DspDirectoryPath,strHelpFileName + ".hlp");
				if(File.Exists(strFileName))
				{
					return strFileName;
				}
			}
			return Path.Combine(dspConfig.DspDirectoryPath,strVersion+"_E.hlp");
		}

		/// <summary>
		/// Uses the same rule as ProductHelpFile but with ".chm", and the fallback has no language
		/// suffix, giving "X1.chm" in the example above.
		/// </summary>
		public static string ProductHtmlHelpFile(IDspConfig dspConfig)
		{
			 string strVersion = dspConfig.DspPatternProperties.FirmwareIdent;
			if(string.Compare(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "en", true) != 0)
			{
				string strHelpFileName= strVersion + "_" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				string strFileName;

				strFileName = Path.Combine(dspConfig.DspDirectoryPath,strHelpFileName + ".chm");
				if(File.Exists(strFileName))
				{
					return strFileName;
				}
			}
			return Path.Combine(dspConfig.DspDirectoryPath,strVersion+".chm");
		}

	
		/// <summary>
		/// Returns true when parm is the switch or base parameter of at least one scale group. It
		/// then adds the short or long name, depending on AbbreviatedNames, of every parameter and
		/// variable in that group. Names from several matching groups are appended with no
		/// duplicate removal. scaleGroupNames is always a new collection, and it is empty when the
		/// method returns false.
		/// </summary>
		public static bool IsScaleGroupParameter(IDspDevice dspDevice, IDspParameter parm, out StringCollection scaleGroupNames)
		{
			GEException.CheckForNullArgument(dspDevice,"Device");
			GEException.CheckForNullArgument(parm,"parm");

			scaleGroupNames = new StringCollection();
			foreach(IDspScaleGroup dspScaleGroup in dspDevice.DspConfig.DspScaleGroupDict.Values)
			{
			//	check if the name is either the switch or the base
				if(parm.Name == dspScaleGroup.SwitchParameter || 
					parm.Name == dspScaleGroup.BaseParameter)
				{
					// parm itself is included here if its own ScaleGroup equals the group's name.
					foreach(IDspParameter other in dspDevice.DspConfig.ParameterList)
					{
						if(other.ScaleGroup == dspScaleGroup.Name)
						{
							if(dspDevice.DspConfig.AbbreviatedNames)
							{
								scaleGroupNames.Add(other.Name);
							}
							else
							{
								scaleGroupNames.Add(other.LongName);
							}
						}
					}

					foreach(IDspVariable variable in dspDevice.DspConfig.VariableList)
					{
						if(variable.ScaleGroup == dspScaleGroup.Name)
						{
							if(dspDevice.DspConfig.AbbreviatedNames)
							{
								scaleGroupNames.Add(variable.Name);
							}
							else
							{
								scaleGroupNames.Add(variable.LongName);
							}
						}
					}
				}
			}

			if(scaleGroupNames.Count > 0) return true;
			return false;
		}
		
	}
}
