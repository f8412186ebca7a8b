namespace ixvevo.alberix.rsp
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public partial class Util
    {
        public Util()
        {
        }

        public static bool RunCommand( string fqExeName, string args ) {
            try {
                using ( Process p = new Process() ) {
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.FileName = fqExeName;
                    p.StartInfo.Arguments = args;
                    p.Start();
                    // No data handlers are attached, so output and error lines are read and
                    // dropped. Reading both streams keeps the redirected pipes drained so the
                    // child does not stall writing to them.
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    // True only if the process exits within 120000 ms (two minutes); the exit code
                    // is not examined. A failure to start also gives false.
                    return p.WaitForExit( 120000 );
                }
            } catch ( Exception ) {
                return false;
            }
        }

        public static int RunCommandGetExitCode( string fqExeName, string args ) {
            try {
                using ( Process p = new Process() ) {
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.FileName = fqExeName;
                    p.StartInfo.Arguments = args;
                    p.Start();
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    // Unlike RunCommand, this waits with no time limit.
                    p.WaitForExit();
                    return p.ExitCode;
                }
            } catch ( Exception ) {
                // A failure to start also returns -1, the same value a process may return as its
                // own exit code.
                return -1;
            }
        }

        public static bool WritePropFile( string filename, string[] contents ) {
            StreamWriter writer = null;
            try {
                Trace.WriteLine( "Writing contents to: " + filename, "Util.WritePropFile" );
                if ( File.Exists( filename ) == false ) {
                    // Create the file.
                    Trace.WriteLine( "Creating " + filename, "Util.WritePropFile" );
                    // The handle from Create is closed at once so the writer can open the file.
                    File.Create( filename ).Close();
                }
                Trace.WriteLine( "Declaring writer...", "Util.WritePropFile" );
                // False means any existing content is replaced, not appended.
                writer = new StreamWriter( filename, false );
                Trace.WriteLine( "Declaring writer...done.  Writing file contents", "Util.WritePropFile" );
                // A null contents throws and returns false; an empty array leaves an empty file.
                for ( int i = 0; i < contents.Length; i++ ) {
                    Trace.WriteLine( "Writing line " + i + "...", "Util.WritePropFile" );
                    writer.WriteLine( contents[ i ] );
                    Trace.WriteLine( "...done", "Util.WritePropFile" );
                } // end - for each line
                Trace.WriteLine( "Flushing writer...", "Util.WritePropFile" );
                writer.Flush();
                Trace.WriteLine( "...done.", "Util.WritePropFile" );
                return true;
            } catch ( Exception e ) {
                Trace.WriteLine( "Caught Exception: " + e.Message, "Util.WritePropFile" );
                return false;
            } finally {
                // writer is still null if the failure came before it was built.
                if ( writer != null ) {
                    Trace.WriteLine( "Closing writer...", "Util.WritePropFile" );
                    writer.Close();
                    Trace.WriteLine( "...done", "Util.WritePropFile" );
                } 
            }
        }


        /// <summary>
        /// Opens the given file, searches for and loads the value of
        /// the given property.
        /// </summary>
        /// <param name="filename">Fully qualifed name of the file to be read.</param>
        /// <param name="property">Name of property to be retrieved.</param>
        /// <returns>The value of the property or null if the property is not in the file.</returns>
        public static String getPropertyFromFile( String filename, String property ) {
            try {
                String[] lineholder = getFileLines( filename );
                if ( lineholder == null ) {
                    return null;
                }
                int len = lineholder.Length;
                String testnamewequalsign;
                int lineno;
                for ( lineno = 0; lineno < len; lineno++ ) {
                    // Lines shorter than "property=" are skipped, so Substring cannot throw. The
                    // match is case-sensitive, untrimmed, and the first matching line wins.
                    // Example: property "port" with line "port=80" returns "80".
                    if ( property.Length + 1 <= lineholder[ lineno ].Length ) {
                        testnamewequalsign = lineholder[ lineno ].Substring( 0, property.Length + 1 );
                        if ( testnamewequalsign.Equals( property + "=" ) ) {
                            Trace.WriteLine( "  property.Length+1 = " + property.Length + 1 + " lineholder[i].Length = " + lineholder[ lineno ].Length );
                            Trace.WriteLine( "  Found key match." );
                            Trace.Flush();
                            // A line of exactly "port=" returns "", not null.
                            if ( property.Length + 1 == lineholder[ lineno ].Length ) {
                                // Found the key, but there is no value.
                                return "";
                            } else {
                                // Found the key, return the value.
                                return lineholder[ lineno ].Substring( property.Length + 1 );
                            }
                        } // end - if found key
                    } // end - if long enough to be a property
                } // end - foreach line
                Trace.WriteLine( "line starting with "+property+"= not found in file." );
            } catch ( Exception e ) {
                Trace.WriteLine( "Caught exception getting property: " + e.ToString() );
            }
            // Null means a missing file, an absent key, or an exception such as a null property.
            return null;
        }

        /// <summary>
        /// If the argument 'path' contains the value returned by the environment variable
        /// ProgramFiles, the ProgramFiles portion of the path will be replaced by ProgramFiles(x86),
        /// to be consistent with where we find things in 64-bit Windows.
        /// </summary>
        /// <param name="path">Any path qualified by the ProgramFiles env var.</param>
        /// <returns>A path with the 64-bit representation of ProgramFiles in the path, if nessary.</returns>
        public static string replaceProgramFilesWProgramFilesX86( string path ) {
            try {
                string pf_x86 = Environment.GetEnvironmentVariable( "ProgramFiles(x86)" );
                DirectoryInfo pf = new DirectoryInfo( Environment.GetEnvironmentVariable( "ProgramFiles" ) );
                DirectoryInfo pathdi = new DirectoryInfo( path );
                // The trailing separator is trimmed on both sides of the comparison so a trailing
                // backslash does not stop a match.
                string pfname = pf.FullName.TrimEnd( Path.DirectorySeparatorChar );
                if ( pf_x86 != null ) {
                    // There is an environment variable ProgramFilesx86 (we're on a 64-bit system) 
                    string shimmedpath = "";
                    // Walks up from path toward its root, prepending each folder name to
                    // shimmedpath, until the ProgramFiles folder is found.
                    while ( pathdi != null && !String.Equals( pathdi.FullName, pathdi.Root.FullName, StringComparison.OrdinalIgnoreCase ) ) {
                        if ( String.Equals( pathdi.FullName.TrimEnd( Path.DirectorySeparatorChar ), pfname, StringComparison.OrdinalIgnoreCase ) ) {
                            // We just found where 'path' contains the value of the ProgramFiles env var.
                            return Path.Combine( pf_x86, shimmedpath );
                        } else {
                            shimmedpath = Path.Combine( pathdi.Name, shimmedpath );
                            pathdi = pathdi.Parent;
                        }
                    } // end - While we're not at the root
                    // Paths outside ProgramFiles come back unchanged.
                    return path;
                } else {
                    // Didn't find ProgramFilesx86 env var, we're on a 32-bit system.
                    return path;
                }
            } catch ( Exception ) {
                // A null or invalid path, or a missing ProgramFiles variable, also returns path
                // unchanged.
                return path;
            }

        }

    }
}
