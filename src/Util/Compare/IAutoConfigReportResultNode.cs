using System.Xml.Serialization;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// This Interface is used for AutoConfigCheck that is a utility tool to compare
	/// the difference between Hardware Configuration and IoModels configurations.
	/// </summary>
	//******************************************************************
	//	IAutoConfigReportResultNode
	//******************************************************************
	public interface IAutoConfigReportResultNode : ICompareResultNode
	{
		/// <summary>
		/// Gets the value if this is the root node or not.
		/// </summary>
		bool			IsRootNode { get;}

		/// <summary>
		/// Gets the value 3 represents AutoDeviceTypeString.
		/// </summary>
		string	Value3 { get;}

		/// <summary>
		/// Gets the value 4 represents NodeAddress.
		/// </summary>
		string	Value4 { get;}

	}
}
