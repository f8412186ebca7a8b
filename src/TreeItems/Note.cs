/*
 * Copies note text onto the parent item's Note collection while the tree is being preprocessed.
 */
using System;

namespace QuataTro.Util
{
	public class Note : TreeItem
	{
        public Note()
        {
        }
        public override bool PreProcess( TreeFileImporterContext context )
        {
            string lang = "";
			string note = "";

            // A single leaf child is shorthand: its name becomes the "en" note, as long as it is
            // not empty.
            if( (1 == List.Count) && (0 == ((TreeItem)List[0]).Count) )
            {
                TreeItem item = List[0] as TreeItem;
                lang = "en";
                note = item.Name;
                if( "" != note )
                    m_Dad.Note[lang] = note;
            }
            else
            {
                note = "";
                // Otherwise each child names a language, and its children's names are joined with
                // newlines, so "a" and "b" give "a\nb". Empty results are skipped.
                foreach( TreeItem item in List )
                {
                    lang = item.Name;
                    note = "";
                    foreach( TreeItem noteChunk in item )
                    {
                        if( "" != note )
                            note += "\n";
                        note += noteChunk.Name;
                    }
                    if( "" != note )
                        m_Dad.Note.Add( lang, note );
                }
            }
            return false;
        }
		public override void DoProcessTreeFileNodes(TreeFileImporterContext context)
		{
		}
	}
}
