using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	///  TreeFileImporter - reads .PRJ or .TRE files and constructs a
	///	 hierarchy of TreeItem objects with it.
	/// </summary>
	public class TreeFileImporter : ITreeFileImporter
	{
		/// <summary>
		/// Cache the keyword lookup tables. This needs to be done
		/// because allocating these tables each time can take several
		/// _seconds_.
		/// </summary>
		static ListDictionary 		s_KeywordLookupTables 	= new ListDictionary();

		/// <summary>
		/// Keyword lookup table used in this instance
		/// </summary>
		HybridDictionary			 		m_KeywordLookupTable;	

		/// <summary>
		/// Decrypts an encrypted .TRE file body in place.
		/// </summary>
		[DllImport( "GEUtilsW32.dll", EntryPoint = "ProcessB" )]
		private static extern void ProcessB( byte[] data, int length );

		/// <summary>
		/// Structure containing this instance's state
		/// </summary>
		TreeFileImporterContext		m_Context = new TreeFileImporterContext();


		/// <summary>
		/// ErrorContext stays null until ImportFile or ImportTreeFile sets it, and the import paths
		/// report through it at once.
		/// </summary>
		public TreeFileImporter( ISystemComponent component )
		{
			GEException.CheckForNullArgument( component, "component" );

			m_Context.Component				= component;
			m_Context.ErrorContext			= null;
			m_Context.Importer				= this;
			m_Context.conversionTypeCallback = new DefaultConversionTypeCallback();

			// There is one table per component type, shared by every importer. It is published
			// into the cache before it is filled, so filling it must stay inside this lock; other
			// constructors for the same type wait here until it is complete.
			lock( s_KeywordLookupTables )
			{
				// Create/find cached keyword lookup table, depending on
				// the type of the device we are importing into.
				m_KeywordLookupTable = 
					(HybridDictionary)s_KeywordLookupTables[ component.GetType() ];
				if ( m_KeywordLookupTable == null )
				{
					// The table uses case-insensitive keys, so a token matches its keyword
					// whatever its case.
					m_KeywordLookupTable = 
						new HybridDictionary( 10, true );
					s_KeywordLookupTables
					[ component.GetType() ] = m_KeywordLookupTable;
					CreateNewKeywordLookupTable( m_KeywordLookupTable, Assembly.GetAssembly( component.GetType()));
				}
			}
		}//TreeFileImporter

		private void	SearchAssemblyForTreeItemClasses(IDictionary				keywordDictionary,
														 Assembly					assembly,
														 System.Collections.ArrayList		searchedAssemblies )
		{
				Type[] types = assembly.GetTypes();
				foreach ( Type type in types )
				{
					if ( !type.IsSubclassOf( typeof(TreeItem ))) continue;

					MethodInfo	methodInfo = type.GetMethod( "Keyword",
						BindingFlags.Public | BindingFlags.Static );
					if ( methodInfo != null )
					{
						string keyword = methodInfo.Invoke( type, null ) as string;
						GEException.CheckForNullOrEmptyArgument( keyword, "key" );
						// The indexer overwrites, so if two classes share a keyword, the one
						// scanned last wins.
						keywordDictionary[keyword] = type;
					}
					else
						keywordDictionary[type.Name] = type;
				}//foreach class
				// The assembly is recorded before its references are followed, so reference cycles
				// end instead of recursing forever.
				searchedAssemblies.Add( assembly );

				// Now search referenced assemblies located in the same directory
				string path = Path.GetDirectoryName( assembly.Location );
				AssemblyName[]	referencedAssemblies = assembly.GetReferencedAssemblies();
				foreach ( AssemblyName refAsmName in referencedAssemblies )
				{
					// Any exception while loading or scanning a referenced assembly, including an
					// empty keyword, is swallowed. That assembly and its own references are then
					// left out of the table.
					try
					{
						Assembly	refAssembly = Assembly.Load( refAsmName.FullName );
						if ( searchedAssemblies.Contains( refAssembly ))
							continue;
						// Only references in the same directory as the referencing assembly are
						// followed; the paths are compared case-insensitively.
						if (path.ToLower() != Path.GetDirectoryName( refAssembly.Location ).ToLower())
						{
							continue;
						}

						SearchAssemblyForTreeItemClasses( keywordDictionary, refAssembly, searchedAssemblies );
					}
					catch
					{}
				}
		}//SearchAssemblyForTreeItemClasses

		// Creates a new keyword lookup table.
		// These tables are used when importing .TRE (and .PRJ?) files and
		// creating TreeItem-derived structures from the tokens found in those files.
		//
		// This method uses reflection to find all TreeItem-derived classes in the
		// given assembly and in the assemblies it references from the same directory,
		// and adds them to the lookup table.
		// For any class FOO that has a static method called FOO.Keyword(), the value of
		// FOO.Keyword() is used as the lookup key. If FOO.Keyword() does not exist, then
		// FOO.Name is used as the key.
		//
		void	CreateNewKeywordLookupTable(IDictionary			keywordDictionary,
											Assembly			assembly )
		{
			ArrayList					searchedAssemblies = new ArrayList();

			SearchAssemblyForTreeItemClasses( keywordDictionary,
				assembly,
				searchedAssemblies );
		}//CreateKeywordLookupTable

		// Exposes the private keyword lookup table
		internal IDictionary KeywordLookupTable
		{
			get
			{
				return m_KeywordLookupTable;
			}
		}//KeywordLookupTable

		/// <summary>
		/// Import a TRE or PRJ file to 'component'.
		/// </summary>
		private void			ImportProjectFile( string fileName )
		{
			HighPerfTimer	runTime = new HighPerfTimer();
			runTime.Start();

			m_Context.ErrorContext.ReportError( null, ErrorType.Info, 
				string.Format( UtilResources.StartingImport, fileName ));

			if ( !File.Exists( fileName ))
			{
				string msg = string.Format( GlobalResources.FileNotExists, fileName );
				m_Context.ErrorContext.ReportError( null, ErrorType.Error, msg );
				return;
			}
			if ( !fileName.ToLower().EndsWith(".prj") )
			{
				string msg = string.Format( UtilResources.NotProjectFile, fileName );
				m_Context.ErrorContext.ReportError( null, ErrorType.Error, msg );
				return;
			}

			// For this device type, the .PRJ file itself is parsed and processed as a tree. Other
			// components treat it as a list of .TRE files to import.
			if ( m_Context.Component is IMarkVIDevice )
			{
				try
				{
					TreeItem	project = TreeFromFile( fileName, m_KeywordLookupTable, m_Context.ErrorContext );
					// An empty file returns from the whole method here, so renamed.csv and the
					// completion summary are not written.
					if ( project == null ) return;

					project.DoPreProcess( m_Context );
					project.DoProcessTreeFileNodes( m_Context );
					project.DoPostProcess( m_Context );
				}
				catch ( Exception e )
				{
					m_Context.ErrorContext.ReportError(null,ErrorType.Error, e);
					if ( e is GEFatalException ) throw;
				}
			}//if component is IMarkVIDevice
			else
			{
				TreeItem project = null;
				try
				{
					try
					{
						project = TreeFromFile( fileName, m_KeywordLookupTable, m_Context.ErrorContext );
						// The first child of the root node is the project node.
						TreeItem projectFile = project[0];
						// Get the device name from the first node in the project file.
						// Use that for referenced variables
						TreeItem.SourceDeviceName = projectFile.Name;

						TreeItem devProps		= projectFile.FindSubNode( "DevProperties" );

						ILibraryContainer	container = m_Context.Component as ILibraryContainer;
						if ( container != null && container.LibraryType == ComponentType.TemplateLibrary )
						{
							// A template library. Does the library product version match the
							// PRODUCT_VERSION from the DIF?
							string	productVersion = devProps.ImportStringValue( "ProductVersion", m_Context.ErrorContext );
							if ( productVersion != container.ProductVersion )
								m_Context.ErrorContext.ReportError( devProps.Location, ErrorType.Error,
									string.Format( UtilResources.ImportedProductVerMisMatch,
									productVersion, container.ProductVersion ));
						}

						TreeItem sourceFiles	= devProps.FindSubNode( "SourceFiles" );

						// Import order is the listed source files first, then the values files,
						// then mainboard.tre last. Entries whose first child is named "read" are
						// left out of the list.
						ArrayList	filesToImport = new ArrayList();
						string			mainboardFileName = null;
						// First add all the files to the import list. Make sure that mainboard.tre is imported last.
						foreach ( TreeItem node in sourceFiles )
						{
							if ( node.Name.ToLower().EndsWith( "mainboard.tre" ))
							{
								// If several entries end in mainboard.tre, only the last one is
								// kept.
								mainboardFileName = node.Name;	// Import this last!
							}
							else if ( node.Count > 0 && node[0].Name.ToLower() == "read" )
							{
								// A device writer is reading this file. Proceed with caution!
							}
							else
							{
								filesToImport.Add( node.Name );
							}
						}//foreach files-imported node

						// Add the files imported in a values node in the .dir file
						// Also, allow values files to preceed mainboard.tre on the import list,
						// just in case.
						TreeItem valuesFileName = projectFile.FindSubNode( "ValuesFileName" );
						if ( valuesFileName != null )
						{
							foreach ( TreeItem node in valuesFileName )
							{
								filesToImport.Add( node.Name );
							}
						}//if values file

						if ( mainboardFileName != null )
							filesToImport.Add( mainboardFileName );

						TreeItem		mvSystem = devProps.FindSubNode( "MarkVISystem" );
						// The frame period is applied only to controller devices, and before any
						// .TRE file is imported.
						if ( mvSystem != null && m_Context.Component is IControllerDevice )
						{
							TreeItem	framePeriodNode = mvSystem.FindSubNode( "FramePeriod" );
							if ( framePeriodNode != null )
							{
							   int framePeriod = mvSystem.ImportIntValue( "FramePeriod", m_Context.ErrorContext );
							   ((IControllerDevice)m_Context.Component).FramePeriod = framePeriod;
							}
						}//if markvi generator
					
						foreach ( string treeFile in filesToImport )
						{
							// A relative name is resolved against the process's current directory.
							if ( File.Exists( treeFile ) == false )
							{
								m_Context.ErrorContext.ReportError( null, ErrorType.Error,
									string.Format( UtilResources.FileNotFound, treeFile ));
								continue;
							}
							// Each file is imported without the pin fixup; the fixup runs once
							// after all files, so references between files can resolve.
							Internal_ImportTreeFileWithNoFixup( treeFile );
						}
						// Tell component about the mal pin references that are linked - all referenced removed from
						// m_modulePinFixupLists
						FixModulePinReferences();
					}//try
					catch ( Exception e )
					{
						m_Context.ErrorContext.ReportError(null, ErrorType.Error,  e );
						if ( e is GEFatalException ) throw;
					}
				}//try
				finally 
				{
					// SourceDeviceName is static, so it is reset even on failure; otherwise later
					// imports would still see this project's device name.
					TreeItem.SourceDeviceName = null;
				}
			}


			// Write renames to a CSV file
			CsvFileWriter	writer = new CsvFileWriter();
			// This runs after both branches, including when a non-fatal exception was caught.
			// Unlike the per-file summary, the totals reported below are the error context's
			// running counts.
			writer.Open( Path.Combine(m_Context.Component.WorkingDirectory, "renamed.csv") );
			foreach ( DictionaryEntry entry in m_Context.RenamedVariables )
				writer.WriteLine( new string[] { (string)entry.Key, (string)entry.Value } );
			writer.Close();

			// Write info to log
			m_Context.ErrorContext.ReportError( null, ErrorType.Info, 
				string.Format( UtilResources.ImportCompleted, 
				m_Context.ErrorContext.Errors, 
				m_Context.ErrorContext.Warnings ));
		}//ImportProjectFile

		/// <summary>
		/// Import a .TRE file; return the resulting data structure
		/// </summary>
		public TreeItem		ImportTreeFile( string fileName, IErrorContext errorContext )
		{
			m_Context.ErrorContext = errorContext;

			// Preallocate a thread-level type definition table. This will prevent the
			// importer from having to re-allocate in the global table for every
			// type name it encounters. This will greatly speed up import.
			// Don't do so, though, if we're already in a Currentthread context. In that
			// case, the Currentthread context's thread table precedence will also
			// speed up the import.
			CurrentThreadTypeDefs	threadDefs = null;
			// A non-zero count means an enclosing CurrentThreadTypeDefs is already active, so none
			// is created, and only one created here is disposed.
			if ( CurrentThreadTypeDefs.HashTablesActive == 0 )
			{
				threadDefs = new CurrentThreadTypeDefs();
			}
			try
			{
				return Internal_ImportTreeFile( fileName );
			}
			finally 
			{
				if ( threadDefs != null )
					threadDefs.Dispose();
			}
		}//ImportTreeFile

		private TreeItem	Internal_ImportTreeFile( string fileName )
		{
			TreeItem	item = Internal_ImportTreeFileWithNoFixup( fileName );
			// Tell component about the mal pin references that are linked - all referenced removed 
			// from m_modulePinFixupLists
			FixModulePinReferences();
			return item;
		}//Internal_ImportTreeFile

		private TreeItem	Internal_ImportTreeFileWithNoFixup( string fileName )
		{
			TreeItem		treeFile		   = null;
			HighPerfTimer	runTime = new HighPerfTimer();
			runTime.Start();
			// The counts are taken as a snapshot so the summary reports only what this file added.
			// For example, 12 errors before and 15 after reports 3.
			int				errorCount		= m_Context.ErrorContext.Errors;
			int				warningCount	= m_Context.ErrorContext.Warnings;

			m_Context.ErrorContext.ReportError( null, ErrorType.Info,
				string.Format( UtilResources.StartingImport, fileName ));

			if ( !File.Exists( fileName ))
			{
				string msg = string.Format( GlobalResources.FileNotExists, fileName );
				m_Context.ErrorContext.ReportError( null, ErrorType.Error, msg );
				return treeFile;
			}
			if ( !fileName.ToLower().EndsWith(".tre") )
			{
				string msg = string.Format( UtilResources.NotTreeFile, fileName );
				m_Context.ErrorContext.ReportError( null, ErrorType.Error, msg );
				return treeFile;
			}


			try
			{
				treeFile = TreeFromFile( fileName, m_KeywordLookupTable, m_Context.ErrorContext );
				if ( treeFile == null ) return null;

				treeFile.DoPreProcess( m_Context );
				treeFile.DoProcessTreeFileNodes( m_Context );
				treeFile.DoPostProcess( m_Context );
			}
			catch ( Exception e )
			{
				m_Context.ErrorContext.ReportError(null, ErrorType.Error, e);
				// Non-fatal exceptions are reported, and the tree built so far is still returned;
				// GEFatalException goes on to the caller.
				if ( e is GEFatalException ) throw;
			}

			// Write info to log
			m_Context.ErrorContext.ReportError( null, ErrorType.Info, 
				string.Format( UtilResources.ImportCompleted, 
				m_Context.ErrorContext.Errors - errorCount, 
				m_Context.ErrorContext.Warnings - warningCount  ));
			
			return treeFile;
		}//Internal_ImportTreeFileWithNoFixup

		/// <summary>
		/// Set the IImportConversionTypeCallback for this instance of import.
		/// </summary>
		public IImportConversionTypeCallback ConversionTypeCallback
		{
			set
			{
				m_Context.conversionTypeCallback = value;
			}
		}//SetConversionTypeCallback

		internal TreeItem		TreeFromFile( string path, IDictionary keywordDictionary, IErrorContext errorContext )
		{
			using ( CodeTimer	codeTimer = new CodeTimer( "TreeFromFile - "+path ))
			{
				// Makes this instance's keyword table available to code running on this thread for
				// the duration of the parse. The finally block clears the slot again, even when
				// parsing throws.
				Thread.SetData( Thread.GetNamedDataSlot( "TreeFileKeywords" ), m_KeywordLookupTable );
				try
				{
					StreamReaderEx	reader = new StreamReaderEx( path, Encoding.UTF8 );
					if ( reader.Peek() < 0 ) return null;

					string	version = reader.ReadLine();
					reader.Close();

					// If this is an encrypted .tre file, create a new reader from a decrypted copy of the file
					if (version.StartsWith( "EIDAS" ))
					{
						// Read in all the bytes
						byte[] allBytes = File.ReadAllBytes(path);

						// Copy everything besides the 'EIDAS' identifier
						byte[] stringBytes = new byte[allBytes.Length - 5];
						// Skips the 5 bytes of the "EIDAS" marker, so only the encrypted body is
						// handed to ProcessB, which rewrites it in place.
						Array.Copy(allBytes, 5, stringBytes, 0, allBytes.Length - 5);

						// Decrypt the copied bytes
						ProcessB(stringBytes, stringBytes.Length);

						// Create the new stream reader with the decrypted string
						MemoryStream stringStream = new MemoryStream(stringBytes);

						// Create the new stream reader based off the decrypted bytes
						reader = new StreamReaderEx(stringStream, Encoding.UTF8, path);
					}
					else
					{
						// Recreate the reader from the original path
						reader = new StreamReaderEx( path, Encoding.UTF8 );
					}

					// Skip lines until one of at least 10 characters is found; it holds
					// the keyword and version information.
					string file_version = "";
					// Lines shorter than 10 characters are skipped; ReadLine returns null at end
					// of file, which ends the loop, and an all-short file yields null.
					while(file_version != null && file_version.Length < 10)
					{
					    file_version = reader.ReadLine();
					}
					if (file_version == null) return null;

					// Read the version information from the .TRE file.
					int versionStart = file_version.IndexOf(" V", 1);
					// Takes everything after the space of the first " V" except the last
					// character. For "<ABCDEFG V2.1>" (length 14, " V" at 8) this is Substring(9,
					// 4) = "V2.1". If there is no " V" after the first character, the keyword
					// Substring below throws.
					TreeItem.CurrentFileVersion = file_version.Substring(versionStart + 1, file_version.Length - versionStart - 2);


					// Takes the text between the first character and " V". For "<ABCDEFG V2.1>"
					// this is Substring(1, 7) = "ABCDEFG".
					string keyword = file_version.Substring( 1, file_version.IndexOf(" V", 1) - 1 );

					// We may have stopped at a new block, so create one item first
					TreeItem	firstItem = TreeItem.CreateItemFromToken( keyword, null, reader.Source, reader.LineNumber, null );

					// Then thread off the rest of the file by that item.
					TreeItem	item = new GenericTreeItem();
					item.Name = "Tree Root Node";
					while ( true )
					{
						TreeItem	newItem = item.ReadItem( reader, firstItem.GetType() );
						if ( newItem == null ) break;
						item.AddChild( newItem );					
					}
					reader.Close();

					return item;
				}//try
				finally
				{
					Thread.SetData( Thread.GetNamedDataSlot( "TreeFileKeywords" ), null );
				}
			}//using codeTimer
		}//ParseTreeItems

		void FixModulePinReferences( IBlock block, ILinkable linkRoot )
		{
			IUserBlock		userBlock = block as IUserBlock;
			// The outermost linked user block becomes the link root; once a root is set, it is
			// passed down unchanged to all nested blocks.
			if ( block is IUserBlock && linkRoot == null && block.IsLinked() )
			{
				linkRoot = block;
			}

			if ( userBlock != null )
			{
				foreach ( IBlock nestee in userBlock.Blocks )
				{
					FixModulePinReferences( nestee, linkRoot );
				}//for each nestee block
			}
			foreach ( IPinVariable pin in block.Pins )
			{
				string	connection = pin.Connection;
				// The connection is split at the last backslash. For example, "Rack1\Out3" gives
				// device "RACK1", pin "Out3" and new reference "RACK1.Out3", and "A\B\C" gives
				// device "A\B".
				int last = connection.LastIndexOf('\\');
				if ( last >= 0 )
				{
					string deviceName = connection.Substring(0,last).ToUpper();
					if ( m_Context.modulePinFixupLists.ContainsKey( deviceName ))
					{
						string pinName = connection.Substring( last+1 );
						StringDictionary deviceDict = 
							m_Context.modulePinFixupLists[deviceName] as StringDictionary;
						
						if ( deviceDict.ContainsKey( pinName ) )
						{
							string newReference = deviceName + "." + pinName;
							// Under a linked program or block, the pin is left unchanged and only
							// a warning names the definition to edit.
							if ( linkRoot != null )
							{
								string blockType;
								string definitionName;
								if(linkRoot is IProgram)
								{
									blockType = "program";
									definitionName = ((IProgram)linkRoot).LibraryType;
								}
								else
								{
									blockType = "block";
									definitionName = ((IBlock)linkRoot).BlockType;
								}
								m_Context.ErrorContext.ReportError( null, ErrorType.Warning,
									blockType + " definition \"" + definitionName + "\" needs module pin reference changed from " + connection + " to " + newReference );
							}
							else
								pin.Connection = newReference;
						}
					}//if devicename in map
				}//if '\' in connection
			}//for each pin
		}//FixModulePinReferences

		/// <summary>
		///  Tell component about the referenced linked variables
		/// </summary>
		public void	FixModulePinReferences()
		{
			IControllerDevice component = m_Context.Component as IControllerDevice;
			if ( component == null ) return;

			// Count the number of pending serial I/O ISupportLibraryVariable references
			int count = 0;
			foreach ( string deviceKey in m_Context.modulePinFixupLists.Keys )
			{
				StringDictionary deviceDict = 
					(StringDictionary)m_Context.modulePinFixupLists[deviceKey];
				if ( deviceDict != null ) count += deviceDict.Count;
			}//for each deviceName
			// Return if we found none
			if ( count == 0 ) return;

			// Visit all programs (and their block instances), 
			IProgramList programs = component.Programs;
			if ( programs == null ) return;
			foreach ( IProgram program in programs )
			{
				ILinkable	linkRoot = null;
				// A linked program is the link root for all its blocks, so none of their pins are
				// rewritten.
				if ( program.IsLinked())
				{
					linkRoot = program;
				}
				foreach ( IBlock block in program.UserBlocks )
				{
					FixModulePinReferences( block, linkRoot );
				}//for each block
			}//for each program
		}//FixModulePinReferences

		/// <summary>
		/// Imports either a .PRJ or a .TRE file, depending on its extension.
		/// </summary>
		private void Internal_ImportFile( string fileName )
		{
			// One type-definition table covers the whole import, so ImportTreeFile calls made
			// inside it do not create their own.
			using ( new CurrentThreadTypeDefs() )
			{
				if ( Path.GetExtension( fileName ).ToUpper() == ".PRJ" )
					ImportProjectFile( fileName );
				else
					Internal_ImportTreeFile( fileName );
			}
		}//Internal_ImportFile

		/// <summary>
		/// Import the file specified, duplicating the appropriate
		/// data ito this instance's ISystemComponent object.
		/// This method imports either a .PRJ or .TRE file.
		/// </summary>
		public void ImportFile( string fileName, IErrorContext errorContext )
		{
			// First set up data to be used by this specific import
			m_Context.ErrorContext = errorContext;

			Internal_ImportFile( fileName );
		}//ImportFile

		/// <summary>
		/// Import the file specified, duplicating the appropriate
		/// data ito this instance's ISystemComponent object.
		/// This method imports either a .PRJ or .TRE file.
		/// </summary>
		public void ImportFile( string fileName, IErrorContext errorContext, IImportConversionTypeCallback conversionTypeCallback )
		{
			// First set up data to be used by this specific import
			m_Context.ErrorContext = errorContext;
			m_Context.conversionTypeCallback = conversionTypeCallback;

			Internal_ImportFile( fileName );
		}//ImportFile

		/// <summary>
		/// Read the File_Version_Control_header from the
		/// first line of at least 10 characters of a TRE file fileName.
		/// Will return:
		/// null           - if the file is empty, encrypted or has no such line.
		///</summary>
		public string ReadTreeFileVersion ( string fileName , IErrorContext errorContext)
		{
			// Check for an encrypted .tre file
			StreamReaderEx reader = new StreamReaderEx(fileName, Encoding.ASCII);
			if ( reader.Peek() < 0 ) return null;

			string	version = reader.ReadLine();
			reader.Close();

			// Encrypted files are reported as errors and not read any further.
			if (version.StartsWith("EIDAS"))
			{
				errorContext.ReportError( null, ErrorType.Error, string.Format( UtilResources.CannotImportEncrypted, fileName ) );
				return null;
			}

			// If this isn't an encrypted .tre file, create a new reader from the original path
			reader = new StreamReaderEx( fileName, Encoding.Default );

			// Skip lines until one of at least 10 characters is found; it holds
			// the version information.
			string file_version = "";
			while(file_version != null && file_version.Length < 10)
			{
				file_version = reader.ReadLine();
			}
			reader.Close();
			if (file_version == null) return null;

			// Read the version information from the .TRE file.
			int versionStart = file_version.IndexOf(" V", 1);
			return file_version.Substring(versionStart + 1, file_version.Length - versionStart - 2);
		}//ReadTreeFileVersion
	}//class TreeFileImporter

	internal class DefaultConversionTypeCallback : IImportConversionTypeCallback
	{
		ImportConversionType IImportConversionTypeCallback.ConversionType 
			{
				get
				{
					// This default is used until a caller supplies another callback.
					return ImportConversionType.Script;
				}
			}//ConversionType
	}//DefaultConversionTypeCallback

	/// <summary>
	/// Move these common methods here so I can use them in
	/// ImportNotesToBlock and friends.
	/// </summary>
	public class ImportHelper
	{
		public enum ProcessNoteOptions
		{
			None = 0,
			NoEquationsPlease = 1,
		};
		public static string ProcessNote ( StringDictionary note, ProcessNoteOptions options )
		{
			// An "E" entry takes precedence over any other value.
			string text = note.ContainsKey("E") ? note["E"] : "";

			if ( note.ContainsKey("E") ) 
			{
				text = note["E"];
			}
			else if ( note.Count != 0 )
			{
				string[]	strArray = new string[note.Values.Count];
				note.Values.CopyTo( strArray, 0 );
				// This takes whichever value the StringDictionary enumerates first, which is not
				// necessarily the first one added. NoEquationsPlease drops it only when it starts
				// with "$$".
				text = strArray[0];
				if ( options == ProcessNoteOptions.NoEquationsPlease
					&& text.IndexOf("$$") == 0 ) 
					return "";
			}

			// An empty note gives "" here, which ProcessStringSub returns unchanged.
			return ProcessStringSub( text );
		}//ProcessNote

		public static string ProcessNote ( StringDictionary note )
		{
			return ProcessNote (note, ProcessNoteOptions.None);
		}//ProcessNote

		/// <summary>
		/// Convert a legacy .TRE file string to a CSS compatible string
		/// </summary>
		public static string	ProcessStringSub( string inName )
		{
			// shouldn't have to check for CSS4 subscripts - That
			// has to be done only on the reading of pinend values
			// - in TreeItem.

			// shouldn't have to do image text % and ^ replacement $$
			// done within TreeItem.
			int		subIndex = inName.IndexOfAny( subchars );
			if ( subIndex == -1 ) return inName;

			StringBuilder builder = new StringBuilder(inName.Length);

			int		startCopyIndex = 0;
			do
			{
				// Copy the prior, unscanned area.
				if ( subIndex > startCopyIndex )
					builder.Append( inName, startCopyIndex,
						subIndex-startCopyIndex );

				if ( inName[ subIndex ] == '%' )
				{
					if ( subIndex < inName.Length-1 )
					{
						char	cNext = inName[ subIndex + 1 ];
						if ( cNext == 'd' || cNext == 'D' )
						{
							builder.Append("{Device.Name}");									 
						}
						else if ( cNext == 'n' || cNext == 'N' 
							|| cNext == 'm' || cNext == 'M')
						{
							// %n and %m are kept as written.
							builder.Append('%');
							builder.Append(cNext);
						}
						else if ( char.IsLetterOrDigit( cNext ))
						{
							// The doubled braces are literal braces, so '7' becomes "{SUB7}".
							builder.Append( string.Format("{{SUB{0}}}",cNext));
						}
						else
						{
							// Any other character after % is copied along with it and is not
							// rescanned, so "%%" stays "%%".
							builder.Append('%');
							builder.Append( cNext );
						}
						startCopyIndex = subIndex + 2;
					}
					else
					{
						// A % at the very end of the string is kept as is.
						builder.Append('%');
						startCopyIndex = subIndex + 1;
					}
				}//%
				else
				{
					builder.Append("{HAT}");
					startCopyIndex = subIndex + 1;
				}//_hat
				// Stopping at the end avoids searching from an index past the string; the
				// Substring below then appends "".
				if ( startCopyIndex >= inName.Length ) break;
				subIndex = inName.IndexOfAny( subchars, startCopyIndex );
			} while ( subIndex != -1 );
			builder.Append( inName.Substring(startCopyIndex) );
			return builder.ToString();
		}//ProcessStringSub

		private static char[]	subchars = new char[] { '%', '^' };

	}//class ImportHelper
}//namespace QuataTro.Util
