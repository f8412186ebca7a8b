using System;

namespace QuataTro.Util
{
	/// <summary>
	/// This class is used to hold objects that don't yet have good handlers for it.
	/// </summary>
	public sealed class GenericTreeItem: TreeItem
	{
		/// <summary>
		/// This method DOES NOT take responsibility for these nodes - it iterates its child nodes and gives them a chance.
		/// </summary>
		/// <param name="context"></param>
		public override void DoProcessTreeFileNodes(TreeFileImporterContext context)
		{
			foreach (TreeItem item in List)
			{
				item.DoProcessTreeFileNodes(context);
			}
		}

		public override bool PreProcess(TreeFileImporterContext context)
		{
			return true; // the default implementation.
		}
		#region ICloneable Members
		public GenericTreeItem()
		{
		}
		public GenericTreeItem(GenericTreeItem other)
			: base(other)
		{
		}

		public override object Clone()
		{
			GenericTreeItem returnItem = new GenericTreeItem(this);
			foreach (TreeItem item in this)
			{
				returnItem.AddChild(item.Clone() as TreeItem);
			}
			return returnItem;
		}
		#endregion
	}
}
