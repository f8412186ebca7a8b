using System.Collections;
using QuataTro.Automation;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for TreeFileImporterContext.
	/// </summary>
	public class TreeFileImporterContext
	{

		public ISystemComponent        Component; //fill in your component name here

		public IErrorContext           ErrorContext; //error context to output errors to

		public TreeFileImporter        Importer; //implementation of tree file importer
		
		public IImportConversionTypeCallback conversionTypeCallback;

		/// <summary>
		/// built from package pin lists for conversion to xml module pin lists
		/// </summary>
		public Hashtable	modulePinFixupLists = new Hashtable();

		/// <summary>
		/// build from global variables when their parent libraries have been renamed
		/// start with this dictionary, but also add any that you find in the library/egd.xml pages while doing imports
		/// Key is the new variable name - value is the old name
		/// </summary>

		public StringDictionary RenamedVariables = new StringDictionary();

		public Dictionary<string,EgdConfigForLibraryVariable> egdConfigForLibrary = new Dictionary<string,EgdConfigForLibraryVariable>();

	}

	public class EgdConfigForLibraryVariable
	{
		public string	egdPage;
		public Access	access;
		public DataType	dataType;
	}
}
