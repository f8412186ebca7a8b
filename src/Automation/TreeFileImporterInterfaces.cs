namespace QuataTro.Automation
{
	/// <summary>
	/// An importer of tree (.tre) and project (.prj) files (QuataTro.Util.TreeFileImporter).
	/// </summary>
	public interface ITreeFileImporter
	{
	}

	/// <summary>
	/// The kinds of conversion an import does.
	/// </summary>
	public enum ImportConversionType
	{
		Script
	}

	/// <summary>
	/// Tells the importer which kind of conversion to do.
	/// </summary>
	public interface IImportConversionTypeCallback
	{
		ImportConversionType ConversionType { get; }
	}

	/// <summary>
	/// The access of a library variable to its EGD page.
	/// </summary>
	public enum Access
	{
	}
}
