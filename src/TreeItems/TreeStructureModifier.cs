using System.Collections;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Base class for tree items that change the structure of the tree
	/// by supplying items to be moved in their place.
	/// </summary>
	public abstract class TreeStructureModifier : TreeItem
	{
		internal abstract IList GetListOfItemsToBeMoved(TreeFileImporterContext context);

		public sealed override void DoProcessTreeFileNodes(TreeFileImporterContext context)
		{
			throw new GEFatalException("TreeStructureModifier.DoProcessTreeFileNodes should NEVER be executed!");
		}

		public override object Clone()
		{
			throw new GEFatalException(this.GetType().FullName + ".Clone() should never be called.");
		}

		protected TreeStructureModifier()
		{
		}
	}
}
