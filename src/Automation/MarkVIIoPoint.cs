namespace QuataTro.Automation
{
	/// <summary>
	/// An I/O point of a Mark VI controller: its place in the I/O image (byte and bit offset),
	/// whether it exists on a simplex (R, S or T) channel only, and its name.
	/// The library's caller implements it and hands its points in.
	/// </summary>
	public interface IMarkVIIoPoint
	{
		int ByteOffset { get; }
		int BitOffset { get; }
		bool SimplexOnly { get; }
		string Name { get; }
	}
}
