using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Reflection;
using Microsoft.Win32;
using QuataTro.Automation;
using QuataTro.Config.ProductDef;

namespace QuataTro.Util
{
	/// <summary>
	/// Device, terminal board and text layout helper functions.
	/// </summary>
	public sealed partial class DeviceUtil
	{
		public static string MakeLengthEqualTo(string str, int len, char padChar)
		{
			return MakeLengthEqualTo(str, len, padChar, false);
		}
		
		public static string MakeLengthEqualTo_NoPad(string str, int len)
		{
			return MakeLengthEqualTo(str, len, ' ', true);
		}

		public static string MakeLengthEqualTo(string str, int len)
		{
			return MakeLengthEqualTo(str, len, ' ', false);
		}

		public static string MakeLengthEqualTo(string str,float lengthInInches, Graphics dc, Font Fnt)
		{
			
			// MakeLengthEqualTo2 compares widths in inches, so the page unit is switched to Inch
			// for the call and the caller's graphics state is restored afterwards.
			GraphicsState originalState = dc.Save();
			dc.PageUnit = GraphicsUnit.Inch;
			dc.PageScale = 1.0f;
			string retVal = MakeLengthEqualTo2(str ,lengthInInches , dc, Fnt);
			dc.Restore(originalState);
			return retVal; 
		}

		public const string TB_STYPE = "STYPE";
		public const string TB_MVETYPE = "MVETYPE";
		public const string TB_HSSLTYPE = "HSSLTYPE";

		public static string[] ConvertStringToLineArray(string StringToUsed,float LineWidthInInches,Graphics dc, Font Fnt )
		{
			ArrayList resultList =new ArrayList();
			ArrayList splitedStringList = new ArrayList(); 
			ArrayList splitedWordList = new ArrayList(); 
			ArrayList FinalList = new ArrayList(); 
			// The caller's unit and scale are saved and put back at the end. Widths are compared
			// in inches only while PageUnit is Inch.
			GraphicsState originalState = dc.Save();
			dc.PageUnit = GraphicsUnit.Inch;
			dc.PageScale = 1.0f;
			string TempString = StringToUsed.Trim();
			float strLength = LineWidthInInches;
			// A CRLF pair splits into an empty piece between CR and LF. Such empty pieces are
			// dropped in the loop below, so blank lines do not survive.
			ArrayList splitLines = new ArrayList(TempString.Split(new char[2]{'\r','\n'}));
			foreach (string str in splitLines) 
			{
				if (str != string.Empty)
				{
					FinalList.Add(str.Trim());
				}
			}
			foreach (string y in FinalList)
			{
				splitedStringList.Clear();
				splitedWordList.Clear();
				if (LengthFunc(y,dc, Fnt) <= strLength)
				{
					resultList.Add(y);
					continue;
				}
				// Each separator is applied in turn to the pieces the previous separator produced.
				// Only lines wider than the limit reach this point.
				char[] splitChars = new char[7]{' ', '-', '_', ',', ';', ':', '.'};
				splitedStringList.Add(y);
				foreach (char ch in splitChars)
				{
					splitedStringList = SplitWithChar(splitedStringList, ch);
				}
				foreach (string x in splitedStringList) 
				{

					string y2 = x;
					// This relies on SubstringInInches returning at least one character. Each pass
					// shortens y2, so a word too wide for one line is cut into line-width pieces
					// and the loop always ends.
					while (y2 != null && y2 != string.Empty && LengthFunc(y2,dc, Fnt)>strLength)
					{
						string tmp2 = SubstringInInches(y2,LineWidthInInches,dc, Fnt) ;
						splitedWordList.Add(tmp2);
						y2 =y2.Substring(tmp2.Length); 
					}
					if (y2.Length >0)
						splitedWordList.Add(y2);
				}
				string oneLine=string.Empty;
				string temp = string.Empty;
				// Pieces are added to the current line until it would overflow. The text gathered
				// so far is then emitted trimmed, and the overflowing piece starts the next line.
				// Every piece is already narrower than the width, so no emitted line is too wide.
				foreach (string str in splitedWordList)
				{
					
					temp = oneLine;
					oneLine = oneLine+str;
					float len = LengthFunc(oneLine,dc, Fnt);
					if (len <= strLength ) 
					{
						continue;
					}
					
					temp = temp.Trim();
					resultList.Add(temp);
					oneLine = str;
				}
				if (oneLine.Length > 0)
				{
					resultList.Add(oneLine);
				}
			}
			dc.Restore(originalState);
			return (string[])resultList.ToArray(typeof(string));
			
		}

		public static string ConvertStringToLines(string StringToUsed,float LineWidthInInches,Graphics dc, Font Fnt) 
		{
			string returnValue = string.Empty;
			string[] strArray = ConvertStringToLineArray(StringToUsed,LineWidthInInches,dc,Fnt);
			for (int i=0; i<strArray.Length; i++)
				returnValue += strArray[i] + System.Environment.NewLine;
			return returnValue;
		}
		
		/// <summary>
		/// Allows binary information to be passed into the static 
		/// external library methods that only take strings, yet be able to ferret out the 
		/// actual null-terminated string that is embedded in the characters 
		/// of the byte array. 
		/// </summary>
		/// <param name="byteArray">The byte array that is returned from INtoHost or INtoHostMany </param>
		/// <returns>The actual string value of the byte array</returns>
		public static string ConvertByteArrayToString (byte[] byteArray)
		{	
			ArrayList list = new ArrayList();
			// Reading stops at the first zero byte, and with no zero byte the whole array is used.
			// Each byte becomes the char with the same code, with no encoding applied.
			for (int i = 0; i < byteArray.Length; i++)
			{
				if (byteArray[i] == 0)
					break;
				list.Add((char)byteArray[i]);
			}
			return	new string((char[])list.ToArray(typeof(char)));
		}

		/// <summary>
		/// The result is exactly len characters unless noPadding is set. For len 10 and a
		/// 12-character string: padLen 6 and shouldLen 9, giving the first 6 characters, then
		/// "...", then one pad character. For len 6 (shouldLen 5, too short for "...") an
		/// 8-character string becomes its first 5 characters plus one pad character. A null string
		/// gives null.
		/// </summary>
		private static string MakeLengthEqualTo(string str, int len, char padChar, bool noPadding)
		{
			if (str == null) return null;
			int padLen = len - 4;
			int shouldLen = len - 1;
			int minimumLen = 5;
			string padStr = new string(padChar, 1);
			string retStr = string.Empty;
			if(str.Length > shouldLen && shouldLen > minimumLen)
			{
				retStr = str.Substring(0, padLen) + "..." + padStr;
			}
			else if(str.Length > shouldLen && shouldLen <= minimumLen)
			{
				retStr = str.Substring(0, shouldLen) + padStr;
			}
			else
			{
				retStr = string.Copy(str);
			}
			// With noPadding, strings that were not cut keep their own length. Cut strings still
			// end with the single pad character.
			if(noPadding)
				return retStr;
			return retStr.PadRight(len, padChar);
		}

		private static string MakeLengthEqualTo2(string str, float lenInInches, Graphics dc, Font Fnt)
		{
			if ((str == null )|| (str ==string.Empty)) 
			{
				return str;
			}
			string suppText ="...";
			float suppLength=LengthFunc(suppText,dc, Fnt );
			float trimLength = lenInInches - suppLength;
			// limitLength is the width less the width of the last character. Text only counts as
			// overflowing once it is within one character of the limit, so a string that just fits
			// is returned whole.
			float limitLength = lenInInches -LengthFunc(str.Substring(str.Length-1,1),dc, Fnt);
			string retStr = string.Empty;
			// The ellipsis is appended only when there is room for more than the ellipsis itself.
			// The text is cut to the width minus the ellipsis, so text plus "..." stays within
			// lenInInches.
			if(LengthFunc(str,dc, Fnt) > limitLength && limitLength > suppLength)
			{
				retStr = SubstringInInches(str,trimLength,dc, Fnt)+suppText;
			}
			else if(LengthFunc(str,dc, Fnt) > limitLength && limitLength <= suppLength)
			{
				// When the ellipsis would use up the space, the text is cut to the full width with
				// no ellipsis.
				retStr = SubstringInInches(str,lenInInches,dc, Fnt);
			}
			else
			{
				retStr = string.Copy(str);
			}
			return retStr;
		}

		private static float LengthFunc(string StringToBeMeasured, Graphics dc, Font Fnt)
		{ 
			// The width is in the current PageUnit of dc. Callers set it to inches before
			// comparing against inch limits.
			return dc.MeasureString(StringToBeMeasured,Fnt).Width;
		}
		
		private static string SubstringInInches(string str, float LenInInches, Graphics dc, Font Fnt)
		{
			string tStr = str;
			// Characters are dropped from the end until the rest is strictly narrower than
			// LenInInches. The loop stops at one character, so a non-empty string always yields at
			// least one character even when that character is too wide.
			for (int i=0; i < str.Length;i++)
			{
				tStr = str.Substring(0, str.Length - i);
				if(LengthFunc(tStr,dc,Fnt) < LenInInches)
					break;
			}
			return tStr;
		}

		/// <summary>
		/// Returns true if the ITerminalBoard is a STYPE terminal board, false otherwise
		/// </summary>
		/// <param name="iTB"></param>
		/// <returns></returns>
		public static bool isTBSType(ITerminalBoard iTB)
		{
			bool TBIsStypeTB = false;
			if (iTB != null)
			{
				// TBType is upper-cased first, so any letter case matches the upper-case constant.
				TBIsStypeTB = (iTB.TBType.ToUpper() == TB_STYPE);
			}
			return TBIsStypeTB;
		}

		/// <summary>
		/// Returns true if the ITerminalBoard is a HSSLTYPE terminal board, false otherwise
		/// </summary>
		/// <param name="iTB"></param>
		/// <returns></returns>
		public static bool isTBHSSLType(ITerminalBoard iTB)
		{
			bool TBIsHSSLTB = false;
			if (iTB != null)
			{
				TBIsHSSLTB = (iTB.TBType.ToUpper() == TB_HSSLTYPE || 
                    iTB.TBType.ToUpper() == TB_MVETYPE);//BX-M and CIMS are HSSL type TBs.
			}
			return TBIsHSSLTB;
		}

		/// <summary>
		/// Return the shortened label for the specified IoPack object.
		/// In the resulting label, the pack rank is displayed rather than the sequential pack order number.
		/// The resulting label contains a reference to the pack jack.
		/// </summary>
		/// <param name="pack"></param>
		/// <returns>The Shortened Pack Label</returns>
		public static string PackLabelWithJack(IIoPack pack)
		{
			return PackLabel(pack, true);
		}

		/// <summary>
		/// Return the shortened label for the specified IoPack object. The label contains the pack rank
		/// rather than the sequential pack order number
		/// </summary>
		/// <param name="pack">The pack to generate the label for</param>
		/// <param name="withJack">If true, shortened label will contain a reference to the pack jack</param>
		/// <returns>The Shortened Pack Label</returns>
		public static string PackLabel(IIoPack pack, bool withJack)
		{
			string label = string.Empty;
			if (pack != null)
			{
				if (pack.LanModule != null)	//If the Pack has a module, the jack info is in the TBConnection, address based on the module's SR
				{
					int ioRank = -1;
					for (int i=0; i<pack.LanModule.IoPacks.Length;i++)
					{
						if (pack.LanModule.IoPacks[i] == pack)
						{
							ioRank = i;
							break;
						}
					}
					if (ioRank != -1)
					{
						if (withJack && pack.TBConnection != null && pack.TBConnection != string.Empty)
						{
							// 'R' plus the index gives the rank letter. Index 0 is R, 1 is S and 2
							// is T.
							label = string.Format(UtilResources.IoPackCommonName1, Convert.ToChar('R'+ioRank), pack.TBConnection);
						}
						else
						{	//In VSPU's LAN_PackList, rack 0 is always ranked with an 'R'
							label = string.Format(UtilResources.IoPackCommonName2, Convert.ToChar('R'+ioRank));
						}
					}
					else //If for some reason the rank could not be found, use the Host Name as the label
					{
						label = pack.HostName;
					}
				}
				else //For non-LAN modules, the jack info is stored in the host name, refer to the paxk's host name
				{
					label = pack.HostName;
				}
			}
			return label;
		}

		/// <summary>
		/// Get the index of the pack into the parent module's IOPacks collection (0-2; -1 if doesn't exist).
		/// </summary>
		/// <param name="pack">Pack to look for.</param>
		/// <returns>The 0-based index into the parent module's IOPacks collection (0-2; -1 if not found).</returns>
		public static int GetPackIndex(IIoPack pack)
		{
			// The pack must not be null, since LanModule is read before any argument check. A pack
			// not found in the module gives -1, because GetPackLogicalNum returns 0.
			return GetPackLogicalNum(pack,pack.LanModule) - 1;
		}

		/// <summary>
		/// Get the index of the pack into the specified module's IOPacks collection (0-2; -1 if doesn't exist).
		/// </summary>
		/// <param name="pack">Pack to look for.</param>
		/// <param name="module">Module to search</param>
		/// <returns>The 0-based index into the specified module's IOPacks collection (0-2; -1 if not found).</returns>
		public static int GetPackIndex(IIoPack pack, ILanModule module)
		{					
			return GetPackLogicalNum(pack, module) -1;
		}

		/// <summary>
		/// Returns the pack's logical number, as opposed to it's ordinal number in the pack array.
		/// e.g. If the pack was the second object in the sorted array, its logical number would be 2 whereas
		/// its index would be at 1.
		/// Returns 0 if a matching pack could not be found.
		/// </summary>
		/// <param name="pack">The pack to look up</param>
		/// <returns>The logical number (ie non-zero representation to human eyes), may return 0 if pack not found</returns>
		public static int GetPackLogicalNum(IIoPack pack)
		{
			return GetPackLogicalNum(pack, pack.LanModule);
		}

		public static int GetPackLogicalNum(IIoPack pack, ILanModule module)
		{
			GEException.CheckForNullArgument(pack, "pack");
			GEException.CheckForNullArgument(module, "module");
			int logicalNum = 0;
			for(int i=0; i<module.IoPacks.Length; i++)
			{
				if (module.IoPacks[i] == pack)
				{
					logicalNum = i+1;
					break;
				}
			}
			return logicalNum;
		}

		/// <summary>
		/// Calculates the ProducerID for the specified pack relative to its module.  This takes into account
		/// the Packs R versus S or T designation for I/O Packs that are part of a SD Redundant module configuration.  This
		/// creates unique producer ids for topologies that will place multiple L99 modules on the same LAN network.
		/// </summary>
		/// <param name="pack"></param>
		/// <param name="module"></param>
		/// <returns></returns>
		public static int PackProducerID(IIoPack pack, ILanModule module)
		{
			GEException.CheckForNullArgument(pack, "pack");
			GEException.CheckForNullArgument(module, "module");
			// Only the second pack of a SystemSensing module gets an offset id. With ModuleId 7 it
			// gets 107, and all other packs use 7.
			if (module != null && module.IoRedundancy == IoRedundancy.SystemSensing && DeviceUtil.GetPackLogicalNum(pack,module) == 2)
			{
				return module.ModuleId + 100;
			}
			else
			{
				//This default is correct for all racks of non redundant I/O Packs (with one pack, the default is the
				//master (R) pack of a redundant module.
				return module.ModuleId;
			}
		}

        /// <summary>
		/// Create a unique valid module value where "NONE" cannot be chosen.
		/// </summary>
		/// <param name="distributedIO">The distributed I/O to check for existing packs.</param>
        /// <param name="module">The distributed I/O module, (RSLinx Lan).</param>
		/// <returns>The string version of a unique module value, "NONE" is explicitly excluded,
		/// empty string if error.</returns>
        public static string CreateUniqueModuleValue(IDistributedIO distributedIO, ILanModule module, IIoPack pack)
        {
            GEException.CheckForNullArgument(distributedIO, "distributedIO");
            GEException.CheckForNullArgument(module, "module");
			/* The idea is to check the existing I/O Pack Locations and TB Attachment points to make sure we
			 * don't generate a location that is too close for comfort for automatically created I/O Packs. 
			 * For instance, ifthere are alreadyan I/O Pack with an S101 address, a new pack on rack 1 would try
			 * to use T101 address and then fall back to P00-P99 address range when generating code at autoconfig time.
			 * 
			 * Furthermore, going forward in the future generations of panels have finalized TB locations
			 * as a requirement that this generator must comply with.
			 */
            ArrayList codesToExclude = new ArrayList();
            if (distributedIO.LanModules != null && distributedIO.LanModules.Count > 0)
            {
                foreach (ILanModule lan in distributedIO.LanModules)
                {
                    foreach (IIoPack pk in lan.IoPacks)
                    {
						// Pack location codes are excluded only when ContainsHSSLIO is exactly
						// False. Terminal board positions below are excluded whatever the HSSL
						// state.
						if (lan.ContainsHSSLIO == Tristate.False && !codesToExclude.Contains(pk.LocationCode))
                        {
                            codesToExclude.Add(pk.LocationCode);
                        }

                        ITerminalBoard tb = pk.TerminalBoard;
                        if (tb != null && tb.PositionInGroup != null)
                        {
                            foreach (string str in tb.PositionInGroup)
                            {
                                if (!codesToExclude.Contains(str))
                                {
                                    codesToExclude.Add(str);
                                }
                            }
                        }
                    }
                    if (lan.Ports != null)
                    {
                       foreach (IPort port in lan.Ports)
                        {
                            ILanModule expansionLanModule = port.InsertedModule as ILanModule;
                            if (expansionLanModule != null)
                            {
                                foreach (IIoPack pk in expansionLanModule.IoPacks)
                                {
									// For packs on an expansion module, the IsHSSLIO value of the
									// parent lan decides whether their location codes are
									// excluded.
									if (lan.IsHSSLIO == Tristate.False && !codesToExclude.Contains(pk.LocationCode))
                                    {
                                        codesToExclude.Add(pk.LocationCode);
                                    }

                                    ITerminalBoard tb = pk.TerminalBoard;
                                    if (tb != null && tb.PositionInGroup != null)
                                    {
                                        foreach (string str in tb.PositionInGroup)
                                        {
                                            if (!codesToExclude.Contains(str))
                                            {
                                                codesToExclude.Add(str);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (lan.SelectedAuxTerminalBoards != null)
                    {
                        foreach (ITerminalBoard tb in lan.SelectedAuxTerminalBoards)
                        {
                            if (tb.PositionInGroup != null)
                            {
                                foreach (string str in tb.PositionInGroup)
                                {
                                    if (!codesToExclude.Contains(str))
                                    {
                                        codesToExclude.Add(str);
                                    }
                                }
                            }
                        }
                    }
                }
            }

			/* For hardwired terminal boards, the base name for the module is
			 * the terminal board number.
			 */
			int ModuleValue = module.ModuleId;
			// This is the same offset rule as PackProducerID. With no pack the plain ModuleId is
			// used.
			if (pack != null)
			{
				if (module != null && module.IoRedundancy == IoRedundancy.SystemSensing && DeviceUtil.GetPackLogicalNum(pack,module) == 2)
				{
					ModuleValue = module.ModuleId + 100;
				}
				else
				{
					ModuleValue = module.ModuleId;
				}
			}
			
			string newTBValue = ModuleValue.ToString();
			string validAddress = newTBValue;
			if (codesToExclude.Count > 0)
			{
                // Candidates are the base value, then the base with one digit 1 to 9 appended. For
                // ModuleId 12 that is 12, 121 … 129.
                for (int i = 0; i < 10; i++)
                {
					string codeToUse = newTBValue;
                    if (i != 0)
                        codeToUse = newTBValue + Convert.ToString((char)('0' + i));

					string newTBRValue = codeToUse;
					// A candidate is accepted only if none of its forms is taken. For 12 those are
					// 12, L12R, L12S, L12T and P12. Matching is exact and case-sensitive.
					if (!codesToExclude.Contains(newTBRValue))
					{
						newTBRValue = "L" + codeToUse + "R";
						if (!codesToExclude.Contains(newTBRValue))
						{
							newTBRValue = "L" + codeToUse + "S";
							if (!codesToExclude.Contains(newTBRValue))
							{
								newTBRValue = "L" + codeToUse + "T";
								if (!codesToExclude.Contains(newTBRValue))
								{
									//Last check includes a less obvious range, outside of "normal" I/O Pack ranges using "P-Addressing"
									newTBRValue = "P" + codeToUse;	
									if (!codesToExclude.Contains(newTBRValue))
									{
										validAddress = codeToUse;
										break;
									}
								}
							}
						}
					}
                }
			}
			// If all ten candidates are taken, or nothing was excluded, the unsuffixed base value
			// is returned.
			return validAddress;
		}

        /// <summary>
        /// Get an array of versions containing a given Application Type.
        /// </summary>
        /// <param name="applicationDesc">The application type to search for.</param>
        /// <returns>An array of the versions that contain the Application Type.</returns>
		public static string[] GetVersionsContainingApplicationType(string applicationDesc)
		{
            Assembly ass=null;
			// Only versions that pass MarkVIeVersionIsSupportedFilter are searched.
			string[] VsPUVersions=InstallInfo.Versions(ComponentType.MarkVIe.ToString(), "", new InstallInfo.VersionIsSupportedCallbackDelegate(MarkVIeVersionIsSupportedFilter));
            ArrayList DescriptionsArrayList=new ArrayList();
			foreach (String version in VsPUVersions)
			{
				
				try
				{
					String DLLName = System.IO.Path.Combine(
						InstallInfo.MarkVIeDirectory,version);
					DLLName += "\\";
					DLLName += ComponentType.MarkVIe.ToString() + ".dll";
					// The product dll is expected at MarkVIeDirectory\<version>\MarkVIe.dll. A
					// missing file becomes a GEException naming the version.
					ass = System.Reflection.Assembly.LoadFrom(DLLName);
				}
				catch(System.IO.FileNotFoundException fne)
				{
                    throw new GEException(ExceptionResources.ProductVersionNotInstalled, 
                        fne, ComponentType.MarkVIe, version);
				}
				Type[] typeArray = ass.GetTypes();
                foreach (Type type in typeArray)
                {
                    // Each type implementing IProductDefinition is created through its
                    // parameterless constructor. Only types that also implement
                    // IProductDefinition_1_9 supply applications.
                    if (type.GetInterface("IProductDefinition") == null) continue;
                    IProductDefinition prodDef = Activator.CreateInstance(type) as IProductDefinition;
                    IProductDefinition_1_9 prodDef_19 = prodDef as IProductDefinition_1_9;
                    if (prodDef_19 != null)
                    {
                        foreach (IMarkVIeApplication application in prodDef_19.MarkVieApplications)
                        {
                            // The description must match exactly, with case.
                            if (application.Description == applicationDesc)
                            {
                                DescriptionsArrayList.Add(version);
                                break;
                            }
                        }
                    }
                }
            }
            string[] strings = new string[DescriptionsArrayList.Count];
            DescriptionsArrayList.CopyTo(strings, 0);
            return strings;
		}

        /// <summary>
        /// Populates an Application array for the specified MarkVie version.
        /// </summary>
        /// <returns>An Application array of the specified MarkVie version.</returns>
        public static IMarkVIeApplication[] PopulateMarkVieApplicationsForVersion(string version)
        {
            Assembly ass=null;

			InstallInfo.Versions(ComponentType.MarkVIe.ToString());

			ArrayList ApplicationsArrayList = new ArrayList();
            try
            {
                String DLLName = System.IO.Path.Combine(
                    InstallInfo.MarkVIeDirectory,version);
                DLLName += "\\";
                DLLName += ComponentType.MarkVIe.ToString() + ".dll";
                ass = System.Reflection.Assembly.LoadFrom(DLLName);
            }
            catch (System.IO.FileNotFoundException)
            {
                GEException ge = new GEException(
                    ExceptionResources.ProductVersionNotInstalled,
                    new object[]{ComponentType.MarkVIe, version});
                // UserData holds the component and version separated by "|", ending with "| ".
                ge.UserData = ComponentType.MarkVIe + "|" + version + "| ";
                throw ge;
            }
			Type[] typeArray = ass.GetTypes();
			bool bFound;
			foreach(Type type in typeArray)
			{
				if (type.GetInterface("IProductDefinition") == null) continue;
				IProductDefinition prodDef = Activator.CreateInstance(type) as IProductDefinition;
				IProductDefinition_1_9 prodDef_19 = prodDef as IProductDefinition_1_9;
				if (prodDef_19 != null)
				{
					bFound=false;
					foreach(IMarkVIeApplication application in prodDef_19.MarkVieApplications)
					{
                        bFound = false;
                        // Applications are de-duplicated by Name, and the first one found keeps
                        // its place.
                        foreach (IMarkVIeApplication existingApp in ApplicationsArrayList)
                        {
                            if (existingApp.Name == application.Name)//If no Duplicate Exists
                            {
                                bFound = true;
                            }
                        }
                        if (bFound == false)
                            ApplicationsArrayList.Add(application);
					}
				}
			}
			return (IMarkVIeApplication[]) ApplicationsArrayList.ToArray(typeof(IMarkVIeApplication));
        }

        /// <summary>
        /// Populates an Application array of all MarkVie versions.
        /// </summary>
        /// <returns>An Application array of all MarkVie versions.</returns>
        public static IMarkVIeApplication[] PopulateMarkVieApplications()
        {
            Assembly ass=null;

            // Unlike GetVersionsContainingApplicationType, every installed version is read here,
            // with no support filter.
            string[] VsPUVersions=InstallInfo.Versions(ComponentType.MarkVIe.ToString());

			ArrayList ApplicationsArrayList = new ArrayList();
			foreach (String version in VsPUVersions)
			{
				
				try
				{
					String DLLName = System.IO.Path.Combine(
						InstallInfo.MarkVIeDirectory,version);
					DLLName += "\\";
					DLLName += ComponentType.MarkVIe.ToString() + ".dll";
					ass = System.Reflection.Assembly.LoadFrom(DLLName);
				}
				catch(System.IO.FileNotFoundException fne)
				{
                    throw new GEException(ExceptionResources.ProductVersionNotInstalled, 
                        fne, ComponentType.MarkVIe, version);
				}
				Type[] typeArray = ass.GetTypes();
				bool bFound;
				foreach(Type type in typeArray)
				{
					if (type.GetInterface("IProductDefinition") == null) continue;
					IProductDefinition prodDef = Activator.CreateInstance(type) as IProductDefinition;
					IProductDefinition_1_9 prodDef_19 = prodDef as IProductDefinition_1_9;
					if (prodDef_19 != null)
					{
						bFound=false;
						foreach(IMarkVIeApplication application in prodDef_19.MarkVieApplications)
						{
							bFound=false;
							// A Name already met in an earlier version is skipped, so the earliest
							// version in the list wins.
							foreach (IMarkVIeApplication existingApp in ApplicationsArrayList)
							{
								if (existingApp.Name == application.Name)//If no Duplicate Exists
								{
									bFound=true;
								}
							}
							if (bFound == false)
								ApplicationsArrayList.Add(application);
						}
					}
				}
			}

            return (IMarkVIeApplication[])ApplicationsArrayList.ToArray(typeof(IMarkVIeApplication));
        }


        /// <summary>
        /// Get a MarkVie Application from the Name property of the Application.
        /// </summary>
        /// <param name="Name">The Name property of the Application.</param>
        /// <param name="markVIeApplications">The array of MarkVie Applications to search.</param>
        /// <returns>The MarkVie Application with the given Name property, or null if not found.</returns>
        public static IMarkVIeApplication GetApplicationFromName(string Name,IMarkVIeApplication[] markVIeApplications)
        {
            // The first application whose Name matches is returned. Matching is exact and
            // case-sensitive.
            foreach(IMarkVIeApplication app in markVIeApplications)
            {
                if(app.Name == Name)
                {
                    return app;
                }
            }
            return null;
    }

        /// <summary>
        /// Get a MarkVie Application from the Description property of the Application.
        /// </summary>
        /// <param name="description">The Description property of the Application.</param>
        /// <param name="markVIeApplications">The array of MarkVie Applications to search.</param>
        /// <returns>The MarkVie Application with the given Description property, or null if not found.</returns>
        public static IMarkVIeApplication GetApplicationFromDescription(string description, IMarkVIeApplication[] markVIeApplications)
        {
            foreach (IMarkVIeApplication app in markVIeApplications)
            {
                if(app.Description == description)
                {
                    return app;
                }
            }
            return null;
        }

        /// <summary>
        /// The call back delegate for validating a MarkVIe version (by its folder name)
        /// as being supported by the Toolbox.  Versions that had toolboxen that were
        /// released with versions that are later than the Toolbox itself should not
        /// be visible in the Toolbox.
        /// </summary>
        /// <param name="versionPath">The version path to validate.</param>
        /// <returns>Returns true if version path is valid/supported.</returns>
        public static bool MarkVIeVersionIsSupportedFilter(string versionPath)
        {
            Assembly ass = null;

            // Here versionPath is the full version folder, so the dll name is joined to it
            // directly.
            String DLLName = Path.Combine(versionPath, (ComponentType.MarkVIe + ".dll"));

            try
            {
                ass = Assembly.LoadFrom(DLLName);
            }
            catch (FileNotFoundException)//File is missing? we'll let something else worry about it.
            {
                // A version folder without the product dll is treated as unsupported and hidden.
                return false;
            }

            Type[] typeArray = ass.GetTypes();
            
            Type prodDef1_11Type = null, prodDef_Type=null;

            foreach (Type type in typeArray)
            {
                Type temp1_11 = type.GetInterface("IProductDefinition_1_11");
                if (temp1_11 != null)
                {
                    prodDef_Type = type;
                    prodDef1_11Type = temp1_11;
                    break;
                }
            }

            // Without IProductDefinition_1_11 there is no minimum Toolbox revision to compare, so
            // the version is accepted.
            if (prodDef1_11Type == null)
                return true;

            IProductDefinition_1_11 prodDef1_11 
                = Activator.CreateInstance(prodDef_Type) as IProductDefinition_1_11;

            // Version compares field by field as numbers, so 2.10 is later than 2.9. With a
            // minimum of 2.3.0 and a Toolbox at 2.2.9 the version is hidden. Both strings must
            // parse, or Version.Parse throws.
            Version minToolboxVersion = Version.Parse(prodDef1_11.MinimumToolboxRevision);
            Version ourVersion = Version.Parse(QuataTro.Automation.Product.Version);

            if (ourVersion < minToolboxVersion)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
	}
}
