using System;
using System.Collections.Specialized;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// NoCompare is 0, so an unset method skips comparison.
	/// </summary>
	public enum CompareMethod
	{
		NoCompare = 0,		// Skip compare
		ValueCompare,		// Compare single value
		/// <summary>
		/// Descends into the properties of a nested element, unlike ValueCompare, which compares
		/// one value.
		/// </summary>
		SubCompare,			// Compore a subsystem
		CollectionCompare,	// Compare a list
		CustomCompare,		// Use a custom compare routine
		SubCollectionCompare	// Compare sub elements of a collection
	};
	//*************************************************************************
	//	ICompareSchema
	//*************************************************************************
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// This Interface is used for AutoConfigCheck that is a utility tool to compare
	/// the difference between Hardware Configuration and IoModels configurations.
	/// </summary>
	//	ICompareSchema controls what interfaces and properties are compared
	public interface ICompareSchema
	{
		/// <summary>
		/// Returns the Compare Schema for the specified interface.
		/// </summary>
		/// <param name="sInterface"></param>
		/// <returns></returns>
		ICompareSchemaInterface	GetInterfaceCompareSettings(string sInterface);

		/// <summary>
		/// Gets a list of defined interfaces within the schema.
		/// </summary>
		/// <returns>Array of names of defined interfaces</returns>
		string[]				GetInterfaces();

		/// <summary>
		/// Returns a list of assemblies that need to be matched for the schema to apply.
		/// </summary>
		StringCollection		AssemblyNames { get;}

		/// <summary>
		/// Returns a list of assembly versions that need to be matched for the schema to apply.
		/// </summary>
		StringCollection		AssemblyVersions { get;}

		/// <summary>
		/// These describe the schema itself; only AssemblyNames and AssemblyVersions decide whether
		/// it applies.
		/// </summary>
		string					SchemaName { get;}
		string					SchemaVersion { get;}
		string					SchemaDate { get;}
		string					SchemaNote { get;}
	}
}
