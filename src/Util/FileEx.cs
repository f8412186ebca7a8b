using System;
using System.Collections.Generic;
using System.IO;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// File helper functions
    /// </summary>
    public static class FileEx
    {
        /// <summary>
        /// Gets the files of a directory with the given extension (case-insensitive, as on Windows).
        /// </summary>
        /// <param name="strDir">the directory</param>
        /// <param name="strExt">the extension with its dot, e.g. <see cref="Extensions.XSD"/></param>
        /// <param name="bRecursive">true to look in the sub-directories too</param>
        /// <returns>the full paths of the files</returns>
        public static List<String> GetFilesByExt(String strDir, String strExt, bool bRecursive)
        {
            List<String> strFiles = new List<String>();
            foreach (String strFile in Directory.GetFiles(strDir, "*",
                bRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                if (String.Equals(Path.GetExtension(strFile), strExt, StringComparison.OrdinalIgnoreCase))
                    strFiles.Add(strFile);
            }
            return strFiles;
        }

        /// <summary>
        /// Decodes a file name when it holds %XX escapes (characters a file name may not hold);
        /// returns any other name unchanged.
        /// </summary>
        /// <param name="strFileName">a file name, possibly with a path</param>
        /// <returns>the decoded name</returns>
        public static String CondDecodeFileName(String strFileName)
        {
            if (strFileName == null || strFileName.IndexOf('%') < 0)
                return strFileName;

            return Uri.UnescapeDataString(strFileName);
        }
    }
}
