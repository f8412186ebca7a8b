namespace QuataTro.Automation
{
	/// <summary>
	/// A command of a batch run: its name, description and parameters (see QuataTro.Util.BatchCommand).
	/// </summary>
	public interface IBatchCommand
	{
	}

	/// <summary>
	/// One step of a batch run: a command applied to a device (see QuataTro.Util.BatchOperation).
	/// </summary>
	public interface IBatchOperation
	{
	}
}
