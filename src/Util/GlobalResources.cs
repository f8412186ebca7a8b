namespace QuataTro.Util
{
	/// <summary>
	/// Texts shared by the product's programs.
	/// </summary>
	public class GlobalResources
	{
		public const string FileNotExists = "The file '{0}' does not exist.";
		public const string NavigateFromTo = "Navigate from {0} to {1}";
		public const string BackupOf = "Backup of {0}";
	}
}
