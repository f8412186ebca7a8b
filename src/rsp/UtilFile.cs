namespace ixvevo.alberix.rsp
{
    using System;
    using System.IO;

    public partial class Util
    {
        /// <summary>
        /// Reads all the lines of a file.
        /// </summary>
        /// <param name="filename">Fully qualifed name of the file to be read.</param>
        /// <returns>The lines of the file, or null if the file does not exist.</returns>
        public static String[] getFileLines( String filename ) {
            if ( File.Exists( filename ) == false ) {
                return null;
            }
            return File.ReadAllLines( filename );
        }
    }
}
