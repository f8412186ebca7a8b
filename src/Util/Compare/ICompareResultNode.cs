using System.Xml.Serialization;


namespace QuataTro.Util.Compare
{
	//*************************************************************************
	// ICompareResultNode 
	//*************************************************************************
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// This Interface is used for AutoConfigCheck that is a utility tool to compare
	/// the difference between Hardware Configuration and IoModels configurations.
	/// </summary>
	public enum CompareResult
	{
		/// <summary>
		/// Equal and NoDiff are both 0, so a default value means no difference.
		/// </summary>
		Equal = 0,		// No difference
		Added,			// Additional element found
		Removed,		// Required element missing
		Modified		// Found but values different
	}

	/// <summary>
	/// Nonzero levels fall in severity as the value rises: MajorDiff 1, MinorDiff 2, DocumentDiff
	/// 3.
	/// </summary>
	public enum CompareLevel
	{
		NoDiff = 0,			// Everything's fine
		MajorDiff = 1,		// Item is missing or a major problem
		MinorDiff = 2,		// A non required element is missing or misconfigured
		DocumentDiff = 3	// Only table needs to be corrected - information only
	}

	public interface ICompareResultNode
	{
		CompareResult			Result { get;}
		CompareLevel			Level { get;}
		string					Location1 { get;}
		string					Location2		{ get;}
		/// <summary>
		/// Child nodes make the results a tree, one level per compared subsystem or collection.
		/// </summary>
		CompareResultNodeCollection	Differences { get;}
		string					Description { get;}
		string					Value1 { get;}
		string					Value2 { get;}
	}
}
