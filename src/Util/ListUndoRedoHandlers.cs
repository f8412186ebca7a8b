using System;
using QuataTro.Automation;

namespace QuataTro.Util
{
	// <summary>
	// ClassificationLevel: SERVICE
    // NOT USED BY UI
	// </summary>
/***********************************************************************/
	public delegate void ListUndoHandler(Object sender, Object target, out ChangeEffectLevel changeLevel);
	/// <summary>
	/// The handler must assign changeLevel before returning, as C# requires for out parameters.
	/// </summary>
	public delegate void ListRedoHandler(Object sender, Object target, out ChangeEffectLevel changeLevel);
}
