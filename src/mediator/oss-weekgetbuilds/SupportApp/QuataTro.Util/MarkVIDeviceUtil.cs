using System;
using System.Collections;
using System.Runtime.InteropServices; 

using QuataTro.Automation;
using QuataTro.Config.ProductDef; 



namespace QuataTro.Util
{
	/// <summary>
	/// Helper methods for Mark VI board and rack library definitions.
	/// </summary>
	public sealed class MarkVIDeviceUtil
	{ 
		public const string VCMI_BOARD_NAME       = "IS200VCMI";
		public const string VPRO_BOARD_NAME       = "IS200VPRO";
		public const string PROTECTIVE_RACK_NAME  = "ProtectiveVPRO";
		public const string BLANK_BOARD_NAME      = "BlankBoard";
			

		/// <summary>
		/// Gets the 'Channel' type that corresponds to the 'channel' number that was passed in.
		/// </summary>
		/// <param name="channelNumber"></param>
		/// <returns></returns>
		static public Channel GetChannel(int channelNumber)
		{
			//return the channel enumerator that corresponds to the input channel number.
			//e.g. (int) 1 == Channel.ch1_7, (int) 2 == Channel.ch9_15
			return (Channel) Enum.Parse(typeof(Channel), Enum.GetName(typeof(Channel), channelNumber));			
		}


		/// <summary>
		/// Gets the BoardLibName of a board object and a string that contains the Boardname(ex. "IS200VCMI", "IS200VPRO")
		/// and AvlIoCompat and AvlConfigCompat
		/// </summary>
		/// <param name="boardLibName">e.g. IS200TBCI_5_1</param>
		/// <returns></returns>
		static public string GetBoardShortName(string boardLibName)
		{
			//split 'BoardLibName' passed in and return the boardname and return it(ex. "IS200VCMI", "IS200VPRO")
			return ParseLibName(boardLibName)[0];
		}


		/// <summary>
		/// For example, "IS200TBCI_5_1" gives 5. Throws when the part is not an integer, or when
		/// the name has fewer than two underscores.
		/// </summary>
		static public int GetIoCompatCode(string boardLibName)
		{
			//split 'BoardLibName' passed in and return the avlIoCompat 
			return int.Parse(ParseLibName(boardLibName)[1]);
		}


		static public int GetIoConfigCode(string boardLibName)
		{
			//split 'BoardLibName' passed in and return the avlConfigCompat
			return int.Parse(ParseLibName(boardLibName)[2]);
		}


		/// <summary>
		/// Parses the library name into at most 3 parts.
		/// </summary>
		/// <param name="boardLibName">Library name</param>
		/// <returns>String array of at most length 3.</returns>
		public static string[] ParseLibName(string boardLibName)
		{
			//break the string into 3 parts based on the '_' symbol.
			return boardLibName.Split(new char[]{'_'}, 3);
		}
		

		/// <summary>
		/// Returns a list of rack library descriptions for the given markVIIO
		/// </summary>
		/// <param name="markVIIO"></param>
		/// <returns></returns>
		public static string[] GetAvailableRackDescriptions(IMarkVIIo markVIIO)
		{
			// Keeps duplicates and the order of AvailableRacks.
			ArrayList descriptions = new ArrayList();
							
			foreach (IMarkVIRackDefAttributes rackDef in markVIIO.AvailableRacks)
				descriptions.Add(rackDef.LibraryNote);
 	
			return (string[])descriptions.ToArray(typeof(string));
		}


		/// <summary>
		/// Returns the description of the rack library with the given name
		/// </summary>
		/// <param name="markVIIO"></param>
		/// <param name="rackLibraryName"></param>
		/// <returns></returns>
		public static string GetRackDescriptionFromName(IMarkVIIo markVIIO, string rackLibraryName)
		{
			// Exact, case-sensitive match; the first match wins, and the result is empty when
			// nothing matches.
			foreach (IMarkVIRackDefAttributes rackDef in markVIIO.AvailableRacks)
				if(rackLibraryName == rackDef.LibraryName)
					return rackDef.LibraryNote;

			return String.Empty;
		}


		/// <summary>
		/// Returns the name of the rack library with the given description
		/// </summary>
		/// <param name="markVIIO"></param>
		/// <param name="rackLibraryDescriptionName"></param>
		/// <returns></returns>
		public static string GetRackNameFromDescription(IMarkVIIo markVIIO, string rackLibraryDescriptionName)
		{
			foreach (IMarkVIRackDefAttributes rackDef in markVIIO.AvailableRacks)
				if (rackLibraryDescriptionName == rackDef.LibraryNote)
					return rackDef.LibraryName;

			return String.Empty;
		}


	
		/// <summary>
		/// For example, ("IS200TBCI", 5, 1) gives "IS200TBCI_5_1", which ParseLibName splits back
		/// into its three parts.
		/// </summary>
		public static string MakeBoardFullLibraryName(string libraryName, int ioCompCode, int ioConfigCode)
		{
			return GetUniqueLibraryKey(libraryName, ioCompCode, ioConfigCode);
		}


		public static string GetUniqueLibraryKey(string libraryName, int ioCompCode, int ioConfigCode)
		{
			return libraryName + "_" + ioCompCode.ToString() + "_" + ioConfigCode.ToString();
		}


		public static string GetUniqueLibraryKey(IMarkVIBoardDefAttributes boardDef) 
		{
			return boardDef.LibraryName
				+ "_" + boardDef.IoCompatCode.ToString()
				+ "_" + boardDef.ConfigCompatCode.ToString();
		}


		/// <summary>
		/// Orders unique library keys by io compat code, then config compat code, compared as numbers.
		/// </summary>
		private static int CompareUniqueLibraryKeys(string key1, string key2)
		{
			// The codes compare as numbers, so "X_10_0" sorts after "X_9_0"; ordinal string order
			// would put it first. The library name itself is ignored.
			int result = GetIoCompatCode(key1).CompareTo(GetIoCompatCode(key2));
			if (result == 0)
				result = GetIoConfigCode(key1).CompareTo(GetIoConfigCode(key2));
			return result;
		}
	
	
		public static string[] GetAvailableBoards(IMarkVIRack rack)
		{
			return GetAvailableBoards(rack, true, true, true, true);
		}


		/// <summary>
		/// Boards are de-duplicated by LibraryName only, so compat variants of one board appear
		/// once. The one-argument overload still drops double-size controllers, because its last
		/// flag is true.
		/// </summary>
		public static string[] GetAvailableBoards(IMarkVIRack rack, bool includeIOBoards, bool includeDoubleSize, bool includeControllers, bool doNotIncludeDoubleSizeControllers)
		{
			ArrayList descriptions = new ArrayList();
			foreach (IMarkVIBoardDefAttributes boardDef in rack.AvailableBoards)
			{
				if (!includeDoubleSize && boardDef.GetVMESize == VMESize.Double)
					continue;
				if (!includeControllers && boardDef.BoardSubType == HwModuleSubType.Controller)
					continue;
				if (doNotIncludeDoubleSizeControllers && boardDef.GetVMESize == VMESize.Double && boardDef.BoardSubType == HwModuleSubType.Controller)
					continue;
				if (!includeIOBoards && (boardDef.BoardSubType == HwModuleSubType.AnalogIo || boardDef.BoardSubType == HwModuleSubType.DigitalIo))
					continue;
				if (!descriptions.Contains(boardDef.LibraryName))
					descriptions.Add(boardDef.LibraryName);
			}		

			return (string[])descriptions.ToArray(typeof(string));
		}


		/// <summary>
		/// Given a board key and a rack object, return the board libraryNote.
		/// </summary>
		/// <param name="rack"></param>
		/// <param name="boardFullLibraryName"></param>
		/// <returns></returns>
		public static string GetBoardNote(IMarkVIRack rack, string boardFullLibraryName)
		{
			GEException.CheckForNullArgument(rack, "rack");
			GEException.CheckForNullArgument(boardFullLibraryName, "boardFullLibraryName");
	
			// The first definition per unique key wins; later duplicates are skipped.
			System.Collections.Specialized.StringDictionary boardLibNameDict = new System.Collections.Specialized.StringDictionary();
			
			// Create a dictinary, with a unique key, and then a ucpi lib note.
			foreach (IMarkVIBoardDefAttributes boardDef in rack.AvailableBoards)
				if (!boardLibNameDict.ContainsKey(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef)))
					boardLibNameDict.Add(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef), boardDef.LibraryNote);
		
			
			// An exact key is tried first. An argument with no underscore is treated as a short
			// name and compared with the upper-cased short name of each key, so the argument
			// itself must be upper case. Otherwise the result is empty.
			if (boardLibNameDict.ContainsKey(boardFullLibraryName))
				return boardLibNameDict[boardFullLibraryName];
			else
			{
				string[] boardFullLibraryNameArray;

				// Get any matching board from the dictionary, given only the board name.	
				if (boardFullLibraryName.IndexOf("_") == -1)
				{
					ArrayList boardShortNames = new ArrayList();
					foreach(DictionaryEntry entry in boardLibNameDict)
						if (entry.Key.ToString().Substring(0, entry.Key.ToString().IndexOf("_")).ToUpper() == boardFullLibraryName)
							boardShortNames.Add(entry.Key.ToString());

					if (boardShortNames.Count == 1)
					{
						if (boardLibNameDict.ContainsKey(boardShortNames[0].ToString()))
							return boardLibNameDict[boardShortNames[0].ToString()];
					}
					else if (boardShortNames.Count > 1)
					{
						boardFullLibraryNameArray = (string[])boardShortNames.ToArray(typeof(string));
						Array.Sort(boardFullLibraryNameArray, CompareUniqueLibraryKeys);
						// Sorting ascending and then reversing picks the highest io compat code,
						// then the highest config code. For example, "X_5_1", "X_5_3" and "X_4_9"
						// give "X_5_3".
						Array.Reverse(boardFullLibraryNameArray);
						if (boardLibNameDict.ContainsKey(boardFullLibraryNameArray[0]))
							return boardLibNameDict[boardFullLibraryNameArray[0]];
					}

					return String.Empty;
				}
				else
					return String.Empty;
			}
		}
	

		/// <summary>
		/// Given a board key and a rack object, return the board VME size.
		/// </summary>
		/// <param name="rack"></param>
		/// <param name="boardFullLibraryName"></param>
		/// <returns></returns>
		public static VMESize GetBoardSize(IMarkVIRack rack, string boardFullLibraryName)
		{
			GEException.CheckForNullArgument(rack, "rack");
			GEException.CheckForNullArgument(boardFullLibraryName, "boardFullLibraryName");
	
			System.Collections.Specialized.HybridDictionary boardLibNameDict = new System.Collections.Specialized.HybridDictionary();
			
			// Create a dictinary, with a unique key, and then the board size.
			foreach (IMarkVIBoardDefAttributes boardDef in rack.AvailableBoards)
				if (!boardLibNameDict.Contains(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef)))
					boardLibNameDict.Add(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef), boardDef.GetVMESize);
		
			
			if (boardLibNameDict.Contains(boardFullLibraryName))
				return (VMESize)boardLibNameDict[boardFullLibraryName];
			else
			{
				string boardShortName;
				int underscoreIndex;
				string[] boardFullLibraryNameArray;

				// Get any matching board from the dictionary, given only the board name.	
				if (boardFullLibraryName.IndexOf("_") == -1)
				{
					ArrayList boardShortNames = new ArrayList();
					foreach(DictionaryEntry entry in boardLibNameDict)
					{
						boardShortName = string.Empty; 
						// A key with no underscore gets an empty short name, so it never matches.
						underscoreIndex = entry.Key.ToString().IndexOf("_"); 
						if (underscoreIndex != -1)
							boardShortName = entry.Key.ToString().Substring(0, underscoreIndex);
						if (boardShortName.ToUpper() == boardFullLibraryName)
							boardShortNames.Add(entry.Key.ToString());
					} 

					if (boardShortNames.Count == 1)
					{
						if (boardLibNameDict.Contains(boardShortNames[0].ToString()))
							return (VMESize)boardLibNameDict[boardShortNames[0].ToString()];
					}
					else if (boardShortNames.Count > 1)
					{
						boardFullLibraryNameArray = (string[])boardShortNames.ToArray(typeof(string));
						Array.Sort(boardFullLibraryNameArray, CompareUniqueLibraryKeys);
						Array.Reverse(boardFullLibraryNameArray);
						if (boardLibNameDict.Contains(boardFullLibraryNameArray[0]))
							return (VMESize)boardLibNameDict[boardFullLibraryNameArray[0]];
					}

					// Default to double.
					return VMESize.Double;
				}
				else
					// Default to double.
					return VMESize.Double;
			}
		}


		/// <summary>
		/// Given a board key and a rack object, return the board HwModuleSubType.
		/// </summary>
		/// <param name="rack"></param>
		/// <param name="boardFullLibraryName"></param>
		/// <returns></returns>
		public static HwModuleSubType GetBoardSubType(IMarkVIRack rack, string boardFullLibraryName)
		{
			GEException.CheckForNullArgument(rack, "rack");
			GEException.CheckForNullArgument(boardFullLibraryName, "boardFullLibraryName");
	
			System.Collections.Specialized.HybridDictionary boardLibNameDict = new System.Collections.Specialized.HybridDictionary();
			
			// Create a dictinary, with a unique key, and then the board sub type.
			foreach (IMarkVIBoardDefAttributes boardDef in rack.AvailableBoards)
				if (!boardLibNameDict.Contains(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef)))
					boardLibNameDict.Add(MarkVIDeviceUtil.GetUniqueLibraryKey(boardDef), boardDef.BoardSubType);
		
			
			if (boardLibNameDict.Contains(boardFullLibraryName))
				return (HwModuleSubType)boardLibNameDict[boardFullLibraryName];
			else
			{
				string boardShortName;
				int underscoreIndex;
				string[] boardFullLibraryNameArray;

				// Get any matching board from the dictionary, given only the board name.	
				if (boardFullLibraryName.IndexOf("_") == -1)
				{
					ArrayList boardShortNames = new ArrayList();
					foreach(DictionaryEntry entry in boardLibNameDict)
					{
						boardShortName = string.Empty; 
						underscoreIndex = entry.Key.ToString().IndexOf("_"); 
						if (underscoreIndex != -1)
							boardShortName = entry.Key.ToString().Substring(0, underscoreIndex);
						if (boardShortName.ToUpper() == boardFullLibraryName)
							boardShortNames.Add(entry.Key.ToString());
					} 

					if (boardShortNames.Count == 1)
					{
						if (boardLibNameDict.Contains(boardShortNames[0].ToString()))
							return (HwModuleSubType)boardLibNameDict[boardShortNames[0].ToString()];
					}
					else if (boardShortNames.Count > 1)
					{
						boardFullLibraryNameArray = (string[])boardShortNames.ToArray(typeof(string));
						Array.Sort(boardFullLibraryNameArray, CompareUniqueLibraryKeys);
						Array.Reverse(boardFullLibraryNameArray);
						if (boardLibNameDict.Contains(boardFullLibraryNameArray[0]))
							return (HwModuleSubType)boardLibNameDict[boardFullLibraryNameArray[0]];
					}

					// Default to communication.
					return HwModuleSubType.Communication;
				}
				else
					// Default to communication.
					return HwModuleSubType.Communication;
			}
		}


		/// <summary>
		/// Returns the unique board identifier regardless of whether it is instanced.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="channel"></param>
		/// <returns></returns>
		public static string BoardKeyID(IMarkVIBoard board, object channel)
		{
			//used because at times the channel is an int and channels are unsigned shorts;
			string unsignedShortChannel = String.Empty;
			// A Channel value is written as its number. An int or short is written as is. Any
			// other type, including null, leaves the channel empty.
			if (channel is Channel)
				unsignedShortChannel = ((int)((Channel)channel)).ToString();
			else if (channel is int || channel is short)
				unsignedShortChannel = Convert.ToInt32(channel).ToString();
			
			//create the string.
			string boardKeyID = String.Empty;
			// The arguments go in the order short name, rack, slot, channel. BoardIdentifier
			// passes them in a different order. The result is empty when the board or its rack is
			// null.
			if (board != null && board.BoardsRack != null)
				boardKeyID = String.Format(UtilResources.BoardKeyID, board.ShortName, board.BoardsRack.RackNumber, board.Slot, unsignedShortChannel);

			//return the string.
			return boardKeyID;
		}


		/// <summary>
		/// Returns the unique board identifier regardless of whether it is instanced.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="channel"></param>
		/// <returns></returns>
		public static string BoardIdentifier(IMarkVIBoard board, object channel)
		{
			//used because at times the channel is an int and channels are unsigned shorts;
			string writtenChannel = String.Empty;
			if (channel is Channel)
				writtenChannel = ((Channel)channel).ToString();
			else if (channel is int || channel is short)
				writtenChannel = Enum.GetName(typeof(Channel), Convert.ToInt32(channel));
			
			//create the string.
			string boardKeyID = String.Empty;
			if (board != null && board.BoardsRack != null)
				boardKeyID = String.Format(UtilResources.BoardIdentifier, board.ShortName, board.BoardsRack.RackNumber, writtenChannel, board.Slot);

			//return the string.
			return boardKeyID;
		}


		//------------------------------------------------------------------------------
		/// <summary>
		/// Performs a search on all rack objects in the given markVIIo object to find
		/// the rack object whose rack number is zero.
		/// </summary>
		/// <param name="markVIIo">The MarkVIIo object.</param>
		/// <returns>The rack zero object.</returns>
		public static IMarkVIRack GetRackZero(IMarkVIIo markVIIo)
		{
			IMarkVIRack rackZero = null;
			// Returns the first rack numbered 0, or null when there is none.
			foreach(IMarkVIRack rack in markVIIo.InstancedRacks)
			{
				if(rack.RackNumber == 0)
				{
					rackZero = rack;
					break;
				}
			}

			return rackZero;
		}  //GetRackZero


	}
}
