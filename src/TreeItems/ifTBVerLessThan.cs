using System;
using System.Collections;
using QuataTro.Automation;
using System.Reflection;

namespace QuataTro.Util
{
	/// <summary>
	/// Summary description for ifTBVerLessThan.
	/// </summary>
    internal sealed class ifTBVerLessThan : TreeStructureModifier
	{
		public static string Keyword()
		{
			return "#ifTBVerLessThan";
		}
		public override bool PreProcess(TreeFileImporterContext context)
		{
			// No pre-processing at this stage.
			return false;
		}

		internal override IList GetListOfItemsToBeMoved(TreeFileImporterContext context)
		{
			ArrayList toBeInclude = new ArrayList();
			if (! CheckSubNodeExtents(1, int.MinValue, context.ErrorContext))
			{
				//error should have already been reported.
				return toBeInclude;
			}
			// Now extract the version string from the first subnode.
			string subNodeVer = this[0].Name; //note that this is the VERSION, not the KEY.
			try
			{
				Version chunkVersion = Version.Parse(subNodeVer);
				// get the version number of this Application's ApplciationVersion attribute.
				Assembly appAsm = Assembly.GetAssembly(typeof(ISystem));
				object[] metadata = appAsm.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
				string strAppVersion = (metadata[0] as AssemblyInformationalVersionAttribute).InformationalVersion;
				Version appVersion = Version.Parse(strAppVersion);

				// As long as the Application versions is less than this chunk's version
				// include the subnodes, otherwise include nothing
				if (appVersion < chunkVersion)
				{
					// return the Subnodes.
					foreach (TreeItem item in this[0])
					{
						toBeInclude.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				context.ErrorContext.ReportError(Location, ErrorType.PROCESS_ERROR, ex.Message);
			}
			return toBeInclude;
		}
	}
}
