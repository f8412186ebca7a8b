using System.Collections;

namespace QuataTro.Automation
{
	// The device model of the toolbox. The library's caller implements these interfaces
	// and hands its objects in; the library only tests for them and reads them.

	/// <summary>
	/// The system that holds the components; its assembly is the toolbox's own.
	/// </summary>
	public interface ISystem
	{
	}

	/// <summary>
	/// A component of the system (a device, a library).
	/// </summary>
	public interface ISystemComponent
	{
		string Name { get; }
		string WorkingDirectory { get; }
	}

	/// <summary>
	/// The kinds of component.
	/// </summary>
	public enum ComponentType
	{
		TemplateLibrary
	}

	/// <summary>
	/// A component that holds a library.
	/// </summary>
	public interface ILibraryContainer
	{
		ComponentType LibraryType { get; }
		string ProductVersion { get; }
	}

	/// <summary>
	/// A Mark VI controller.
	/// </summary>
	public interface IMarkVIDevice
	{
	}

	/// <summary>
	/// A controller that runs programs.
	/// </summary>
	public interface IControllerDevice
	{
		int FramePeriod { set; }
		IProgramList Programs { get; }
	}

	/// <summary>
	/// The programs of a controller.
	/// </summary>
	public interface IProgramList : IEnumerable
	{
	}

	/// <summary>
	/// An item that may be linked to a library definition.
	/// </summary>
	public interface ILinkable
	{
		bool IsLinked();
	}

	/// <summary>
	/// A program of a controller.
	/// </summary>
	public interface IProgram : ILinkable
	{
		string Name { get; }
		string LibraryType { get; }
		IEnumerable UserBlocks { get; }
	}

	/// <summary>
	/// A block of a program.
	/// </summary>
	public interface IBlock : ILinkable
	{
		string Name { get; }
		string BlockType { get; }
		IEnumerable Pins { get; }
	}

	/// <summary>
	/// A block made of blocks.
	/// </summary>
	public interface IUserBlock : IBlock
	{
		IEnumerable Blocks { get; }
	}

	/// <summary>
	/// A user block at the top of a program.
	/// </summary>
	public interface ITopUserBlock : IUserBlock
	{
	}

	/// <summary>
	/// A pin of a block and the variable it is connected to.
	/// </summary>
	public interface IPinVariable
	{
		string Connection { get; set; }
	}

	/// <summary>
	/// An EGD (Ethernet Global Data) page.
	/// </summary>
	public interface IEgdPage
	{
		string Name { get; }
	}

	/// <summary>
	/// An EGD exchange.
	/// </summary>
	public interface IEgdExchange
	{
		string Name { get; }
	}

	/// <summary>
	/// A device referenced by EGD.
	/// </summary>
	public interface IEgdRefDevice
	{
		string Name { get; }
	}
}
