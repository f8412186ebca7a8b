using System;
using System.IO;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// Summary description for TreeExportWriter.
    /// </summary>
    public class TreeExportWriter : System.IO.StringWriter
    {
        private string m_FilePath;
        private string m_KeywordType;
        private Version m_Version;

        public TreeExportWriter(string filePath, string keywordType, Version version)
            : base()
        {
            m_FilePath = filePath;
            m_KeywordType = keywordType;
            m_Version = version;
        }

        public override void Write(string value)
        {

            // Quotes are added only when the value has whitespace and contains no double quote
            // anywhere; quotes inside a value are never escaped. Only this string overload quotes,
            // so char and char[] writes go out unchanged. A null value throws on the foreach.
            bool needsQuotes = false;
            foreach (char aChar in value)
            {
                if (Char.IsWhiteSpace(aChar) && value.IndexOf('\"') < 0)
                {
                    needsQuotes = true;
                    break;
                }
            }

            // If the value needs to be quoted,
            // prepend it with a double quote...
            if (needsQuotes)
            {
                base.Write('\"');
            }

            // Next, write the value....
            base.Write(value);

            // ...and lastly, if if required, a closing double quote on end.
            if (needsQuotes)
            {
                base.Write('\"');
            }
        }


        public override void Close()
        {
            // Close the base, leaving us with a newly-written data stream.
            base.Close();

            //Get the data and build a new StringReader from it
            string dataStream = this.ToString();
            // StringWriter keeps its text after Close, so ToString still returns everything
            // written.
            StringReader src = new StringReader(dataStream);
            // Creates the file at m_FilePath, or overwrites it if it exists.
            StreamWriter dest = new StreamWriter(m_FilePath);

            //Build the first line
            string versionString = string.Format("{0} {1}", m_KeywordType, m_Version.ToString());
            dest.WriteLine("{" + versionString + "}");
            dest.WriteLine("");

            //Crank through the rest of the data, array by array, char by char writing newlines and tabs where appropriate
            StringBuilder buffer = new StringBuilder(dataStream.Length / 10);
            int NumOpenTags = 0;
            // Read returns -1 at end of text, which casts to char.MaxValue. A literal U+FFFF in
            // the data therefore also ends the loop.
            for (char currentChar = (char)src.Read(); currentChar != char.MaxValue; currentChar = (char)src.Read())
            {
                //Are we ready to write a newline? Is so...
                switch (currentChar)
                {
                    // Text before a brace is flushed after the newline and tabs, so it sits on the
                    // brace's own line. Example: "{a {b}}" comes out as "{", newline, tab, "a{b}",
                    // newline, "}".
                    case '{':
                        //Update scope
                        NumOpenTags++;

                        //Draw a newline and indent properly
                        if (NumOpenTags > 1)
                        {
                            //draw the newline
                            dest.WriteLine("");

                            //indent the correct number of times for this scope
                            for (int i = 0; i < NumOpenTags - 1; i++)
                            {
                                dest.Write('\t');
                            }

                            //read and lop off extra whitespace after the newline
                            while (Char.IsWhiteSpace((char)src.Peek()))
                            {
                                // Peek returns -1 at end of text, which casts to U+FFFF and is not
                                // whitespace, so this loop stops at the end.
                                src.Read();
                            }
                        }

                        if (buffer.Length > 0)
                        {
                            dest.Write(buffer.ToString().Trim());
                            buffer.Length = 0;
                        }

                        dest.Write('{');
                        break;

                    // A closing brace with pending text stays on that text's line. An empty one
                    // goes on a new line, indented to the enclosing depth.
                    case '}':
                        //Update scope
                        NumOpenTags--;

                        //see if this was a blank tag...e.g., '{}'
                        if (buffer.Length > 0)
                        {
                            dest.Write(buffer.ToString().Trim());
                            buffer.Length = 0;

                            //Write out scope end-tag, no newline or indentation
                            dest.Write('}');
                        }
                        else
                        {
                            //then we need to end with a standard newline.
                            dest.WriteLine("");

                            //indent the correct number of times for this scope
                            for (int i = 0; i < NumOpenTags; i++)
                            {
                                dest.Write('\t');
                            }

                            //Write out scope end-tag, no newline or indentation
                            dest.Write('}');
                        }
                        break;

                    default:
                        // nothing special, so we just buffer it
                        buffer.Append(currentChar);
                        break;
                }
            }

            //Close our working readers and writers
            src.Close();
            dest.Close();

            //done!
        }
    }
}
