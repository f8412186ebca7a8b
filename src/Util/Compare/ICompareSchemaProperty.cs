namespace QuataTro.Util.Compare
{
	/// <summary>
	/// ClassificationLevel: SERVICE.
	/// This Interface is used for AutoConfigCheck that is a utility tool to compare
	/// the difference between Hardware Configuration and IoModels configurations.
	/// </summary>
	//******************************************************************
	//	ICompareSchemaProperty
	//******************************************************************

	public interface ICompareSchemaProperty
	{

		/// <summary>
		/// Returns the property Name that is being described.
		/// Example: "SignalConnection.IsEnabled"
		/// </summary>
		string										PropertyName { get;}

		/// <summary>
		/// Returns compare method.
		/// </summary>
		CompareMethod	PropertyMethod { get;}

		/// <summary>
		/// Returns the custom compare method name.
		/// </summary>
		string										CustomCompareMethod { get;}

		/// <summary>
		/// Returns a compare state enum value.
		///		NewElement = 1,
		///		RemovedElement = 2,
		///		ChangedElement = 3,
		///		IgnoreElement = 4,
		///		FlagElement = 5,
		/// </summary>
		CompareState								State { get;}

		/// <summary>
		/// Returns a free-form comment about the compare characteristics for the Property.
		/// Example: "Compares number of subelements only."
		/// Example: "IOSEVERITY may not match at this interface because....."
		/// </summary>
		string										Note { get;}

		/// <summary>
		/// Returns the compare level of severity for output log classificiation
		/// </summary>
		CompareLevel								Level { get;}

		/// <summary>
		/// Returns the data type of the property as it would be displayed when in use.
		/// Example: "Enumerated"
		/// </summary>
		string										DataType { get;}

		/// <summary>
		/// Returns a description of the property.
		/// Example: "The text string used to identify the conenction in all diagnostics."
		/// </summary>
		string										Description { get;}
	}
}
