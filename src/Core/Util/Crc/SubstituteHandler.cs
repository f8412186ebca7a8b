namespace QuataTro.Util
{
	/// <summary>
	/// SubstituteHandler returns true if operation is cancelled.
	/// </summary>
	/// 

	public delegate bool SubstituteDelegate(byte[] buffer, int len);
}
