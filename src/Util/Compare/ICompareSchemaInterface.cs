using System;


namespace QuataTro.Util.Compare
{
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// This Interface is used for AutoConfigCheck that is a utility tool to compare
	/// the difference between Hardware Configuration and IoModels configurations.
	/// </summary>
	//******************************************************************
	//	ICompareSchemaInterface
	//******************************************************************

	public interface ICompareSchemaInterface
	{
		/// <summary>
		/// Returns the interface that is being described.
		/// Example: "ISAIODEV"
		/// </summary>
		string					InterfaceName { get;}

		/// <summary>
		/// Returns compare method.
		/// </summary>
		CompareMethod			InterfaceMethod { get;}
		
		/// <summary>
		/// Returns the Compare Schema for the specified Property.
		/// </summary>
		/// <param name="sProperty"></param>
		/// <returns></returns>
		ICompareSchemaProperty GetPropertyCompareSettings(string sProperty);
		
		/// <summary>
		/// Gets a list of defined Properties within the interface.
		/// </summary>
		/// <returns>Array of names of defined properties</returns>
		string[] GetProperties();

		/// <summary>
		/// Returns the custom compare routine name for a single property, given by sProperty.
		/// CustomCompareMethod below gives the one name for the interface as a whole. The two are
		/// separate members, so a property's custom routine is asked for by property name.
		/// </summary>
		String					GetCustomCompareMethod(String sProperty);

		/// <summary>
		/// Returns a compare state enum value
		///		NewElement
		///		RemovedElement
		///		ChangedElement
		///		IgnoreElement
		///		FlagElement
		/// </summary>
		CompareState			State { get;}

		/// <summary>
		/// Returns a free-form comment about the interface compare characteristics.
		/// Example: "IOSEVERITY may not match at this interface because....."
		/// </summary>
		string					Note { get;}

		/// <summary>
		/// Returns the custom compare method name
		/// </summary>	
		String					CustomCompareMethod { get;}
	}
}
