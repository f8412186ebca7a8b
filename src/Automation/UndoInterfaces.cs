namespace QuataTro.Automation
{
	/// <summary>
	/// One change that can be undone and redone.
	/// </summary>
	public interface IUndoRecord
	{
		void Undo();
		void Redo();
		string Description { get; }
		ChangeEffectLevel ChangeLevel { get; }
	}

	/// <summary>
	/// Marks an undo record that only moves the user interface to another place.
	/// </summary>
	public interface IUndoUINavigation
	{
	}

	/// <summary>
	/// A place in the user interface. The library's caller derives its locators from it.
	/// </summary>
	public abstract class UILocator
	{
		public abstract string ShortText { get; }
	}

	/// <summary>
	/// The root of a user interface that can be navigated to a locator; the library's caller implements it.
	/// </summary>
	public interface IVectorableUI
	{
		void NavigateTo(UILocator locator, int options);
	}
}
