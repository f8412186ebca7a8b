namespace QuataTro.Util
{
	/// <summary>
	/// ProgressDelegate returns true if operation is cancelled.
	/// </summary>
	/// 

	public delegate bool ProgressDelegate(int progress);
}
