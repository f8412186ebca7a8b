namespace QuataTro.Automation
{
	/// <summary>
	/// The texts of the exceptions of the build and p-code classes.
	/// </summary>
	public class ExceptionResources
	{
		public const string ErrorLimitExceeded = "More than {0} errors were reported: the build stops.";
		public const string InvalidPcodeFile = "The file is not a valid p-code file.";
	}

	/// <summary>
	/// The texts of the exceptions of the product's common classes.
	/// </summary>
	public class GEExceptionResources
	{
		public const string NoDefaultForGlobalValue = "The global value '{0}' is not set and has no default.";
		public const string FileCreateError = "The file '{0}' cannot be created.";
		public const string XmlDocVersionLessThanMin = "The document's version {0} is older than the oldest version that can be read, {1}.";
		public const string XmlDocVersionGreaterThanMax = "The document's version {0} is newer than the newest version that can be read, {1}.";
	}

	/// <summary>
	/// The texts of the exceptions of the tree-file classes.
	/// </summary>
	public class CommonExceptionResources
	{
		public const string MissingTreeFileKeywordTable = "No tree-file keyword table has been loaded.";
	}
}
