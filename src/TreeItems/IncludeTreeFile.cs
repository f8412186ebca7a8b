/*
 * Turns an include directive into the items to splice into the tree. It expects exactly one child
 * naming a file, which may itself carry a single NOERROR child. That file is read from this item's
 * source directory with a new importer, and its top-level items are returned, leaving out notes.
 * On any problem it reports to the error context and returns an empty list.
 */
using System.Collections;
using System.IO;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for IncludeTreeFile.
	/// </summary>
    public class IncludeTreeFile : TreeStructureModifier
	{
		public static string Keyword()
		{
			return "IncludeTreeFile";
		}
		public override bool PreProcess(TreeFileImporterContext context)
		{
			// No pre-processing
			return false;
		}

		internal override IList GetListOfItemsToBeMoved(TreeFileImporterContext context)
		{
			ArrayList toBeInclude = new ArrayList();
			if (Count != 1)
			{
				context.ErrorContext.ReportError(Location, ErrorType.PROCESS_ERROR, UtilResources.SyntaxError);
				return toBeInclude;
			}

			TreeItem subNode = this[0];
			bool noerror=false;
			if (subNode.Count > 0)
			{
				// More than one child, or any child other than NOERROR, is a syntax error.
				if (subNode.Count > 1 || subNode[0].Name != "NOERROR")
				{
					context.ErrorContext.ReportError(Location, ErrorType.PROCESS_ERROR, UtilResources.SyntaxError);
					return toBeInclude;
				}
				noerror=true;
			}
			string includeFile = subNode.Name;
			string filePath = Path.Combine(Path.GetDirectoryName(this.Source), includeFile);
			if (!File.Exists(filePath))
			{
				// With NOERROR present, a missing file gives an empty list without any report.
				if (!noerror)
				{
					string message = string.Format( UtilResources.IncludeTreeFileFileNotExists, includeFile, filePath );
					context.ErrorContext.ReportError(Location, ErrorType.PROCESS_ERROR, message);
				}
				return toBeInclude;
			}
			TreeFileImporter importer = new TreeFileImporter(context.Component);
			TreeItem includedTree = importer.TreeFromFile(filePath, importer.KeywordLookupTable, context.ErrorContext);
			foreach (TreeItem item in includedTree)
			{
				// Notes are always kept at the top level of the file.
				if (!(item is Note))
				{
					toBeInclude.Add(item);
				}
			}
			return toBeInclude;
		}
	}
}
