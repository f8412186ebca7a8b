using System;
using System.IO;
using QuataTro.Automation;
using QuataTro.Util;

namespace TreeFileExample
{
	/// <summary>
	/// The component the tree file is imported into (the importer's caller hands one in).
	/// </summary>
	class ExampleComponent : ISystemComponent
	{
		public string Name
		{
			get { return "Example"; }
		}

		public string WorkingDirectory
		{
			get { return Environment.CurrentDirectory; }
		}
	}

	/// <summary>
	/// Imports the .tre file named on the command line and prints its tree and the import's reports.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: TreeFileExample <file.tre>");
				return 2;
			}

			ErrorContext errors = new ErrorContext();
			TreeFileImporter importer = new TreeFileImporter(new ExampleComponent());
			TreeItem root = importer.ImportTreeFile(Path.GetFullPath(args[0]), errors);
			if (root != null)
			{
				Print(root, 0);
			}

			foreach (IErrorContextItem item in errors.Items)
			{
				Console.WriteLine("{0}: {1}{2}", item.Type, item.Location == null ? "" : item.Location + ": ", item.Message);
			}
			return errors.HasError ? 1 : 0;
		}

		static void Print(TreeItem item, int depth)
		{
			string indent = new string(' ', 2 * depth);
			Console.WriteLine(indent + item.Name);
			foreach (string language in item.Note.Keys)
			{
				Console.WriteLine("{0}  note ({1}): {2}", indent, language, item.Note[language]);
			}
			foreach (TreeItem child in item)
			{
				Print(child, depth + 1);
			}
		}
	}
}
