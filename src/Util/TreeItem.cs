using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;
using System.Windows.Forms;

using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Util
{
	/// <summary>
	/// An object to contain an item in a configuration tree file.
	/// </summary>
	/// <remarks>
	/// Base class used for managing instances of configuration data that
	/// implements the tree file format. Can be used from AutomationGateway
	/// or from within Macro Development Studio.
	/// </remarks>
	public abstract class TreeItem: CollectionBase, ICloneable {
        #region TreeItem.
        /// <summary>
        /// AddChild, Insert and Remove keep Dad in step with the child list. ReadItem fills
        /// m_Position with the input's line number and m_Source with its source; together they form
        /// Location.
        /// </summary>
        protected TreeItem m_Dad;
        protected string m_Name;
        protected StringDictionary m_Note;
        protected uint m_Position;
        protected string m_Source;

        public abstract void DoProcessTreeFileNodes(TreeFileImporterContext context);
        #endregion

        #region Shared utility methods.
		/// <summary>
		/// Convert a language code to the proper two-letter ISO language
		/// code.
		/// </summary>
		/// <param name="langCode">
		/// The tree file language code to convert.
		/// </param>
		/// <returns>
		/// An ISO language code corresponding to the tree file language code,
		/// or "en" if there is no corresponding language code.
		/// </returns>
		/// <remarks>
		/// Tree files specify language codes as single-character values.
		/// Forms use language codes in the form of strings containing
		/// two-letter abbreviations. This routine converts the former
		/// into the latter.
		/// </remarks>
		public static string ConvertLangCodeToTwoLetterISO(string langCode) {
			// Unknown or null codes fall back to "en". ConvertTwoLetterISOToLangCode is the
			// inverse for the sixteen listed codes.
			switch (langCode) {
				case "E": return "en";
				case "S": return "es";
				case "G": return "de";
				case "F": return "fr";
				case "D": return "nl";
				case "I": return "it";
				case "H": return "he";
				case "R": return "ru";
				case "P": return "pt";
				case "A": return "ar";
				case "T": return "tr";
				case "U": return "ur";
				case "C": return "zh";
				case "J": return "ja";
				case "K": return "ko";
				case "$": return "sc";
				default: return "en";
			}
		}
		
		/// <summary>
		/// Convert a two-letter ISO language code to the proper tree file
		/// language code.
		/// </summary>
		/// <param name="langCode">
		/// The ISO language code to convert.
		/// </param>
		/// <returns>
		/// A tree file language code corresponding to the ISO language
		/// code, or "E" if there is no corresponding language code.
		/// </returns>
		/// <remarks>
		/// Tree files specify language codes as single-character values.
		/// Forms use language codes in the form of strings containing
		/// two-letter abbreviations. This routine converts the latter
		/// into the former.
		/// </remarks>
		public static string ConvertTwoLetterISOToLangCode(string langCode) {
			// Unknown or null codes fall back to "E", so an unlisted language is exported as
			// English.
			switch (langCode) {
				case "en": return "E";
				case "es": return "S";
				case "de": return "G";
				case "fr": return "F";
				case "nl": return "D";
				case "it": return "I";
				case "he": return "H";
				case "ru": return "R";
				case "pt": return "P";
				case "ar": return "A";
				case "tr": return "T";
				case "ur": return "U";
				case "zh": return "C";
				case "ja": return "J";
				case "ko": return "K";
				case "sc": return "$";
				default: return "E";
			}
		}
		#endregion
		
		#region TreeItem internal data.
		protected TreeItem() {
			m_Dad= null;
			m_Name= null;
			m_Note= null;
			m_Position= 0;
			m_Source= null;
		}
		#endregion
		
		#region TreeItem constructors / cloning.
		protected TreeItem(TreeItem otherItem) {
			// Notes are copied into a new dictionary, but child items are not. The copy starts
			// with no children and shares the same Dad.
			m_Dad= otherItem.m_Dad;
			m_Name= otherItem.m_Name;
			if (otherItem.m_Note != null) {
				m_Note= new StringDictionary();
				foreach (string note in otherItem.m_Note.Keys) {
					string noteString= otherItem.m_Note[note];
					m_Note.Add(note, noteString);
				}
			}
			m_Position= otherItem.m_Position;
			m_Source= otherItem.m_Source;
		}
		
		/// <summary>
		/// Virtual constructor for items.
		/// </summary>
		/// <returns>
		/// Returns a clone of this item.
		/// </returns>
		public virtual object Clone() {
			// Subclasses must override this, because the base version always throws.
			throw new GEFatalException(GetType().FullName+".Clone() has not been implemented.");
		}
		#endregion

		#region Tree File Export.
		/// <summary>
		/// Export this item to a file.
		/// </summary>
		/// <param name="writer">
		/// The TextWriter on which to write.
		/// </param>
		public virtual void Export(TextWriter writer) {
			writer.Write(m_Name);
			ExportCore(writer);
		}
		
		/// <summary>
		/// Write all my child keys values and notes to 'output'.
		/// Handles everything including my child's sub keys for indenting.
		/// </summary>
		protected void ExportCore(TextWriter writer) {
			// Braces are written only when there are notes or children; a bare leaf is written as
			// its name alone. Example: item A with an English note "x" and children B and C writes
			// A{Note{"x"}B C}.
			if (m_Note != null && m_Note.Count != 0 || Count > 0) {
				writer.Write ('{');
				ExportNote(writer);
				for (int i = 0; i < Count; i++) {
					if (i > 0)
						writer.Write (' ');
					TreeItem subKey= this[i];
					subKey.Export(writer);
				}
				writer.Write ('}');
			}
		}
		
		/// <summary>
		/// Write my note to 'output'.
		/// </summary>
		protected void ExportNote(TextWriter writer) {
			if (m_Note == null || m_Note.Count == 0) {
				return;
			}
			writer.Write ("Note{");
			// A single English note is written without a language code, the form
			// ImportMultilingalString reads back as "en". Double quotes in it become two single
			// quotes so they cannot end the quoted text.
			if (m_Note.Count == 1 && m_Note.ContainsKey("en")) {
				string noteString= m_Note["en"];
				noteString= noteString.Replace("\"", "''");
				writer.Write ("\"{0}\"",noteString);
			} else {
				foreach (string langCode in m_Note.Keys) {
					// One-character keys are taken as tree file codes already and are only
					// upper-cased. Longer keys are mapped from ISO, with unknown ones becoming
					// "E". Example: "de" is written as G{"text"}.
					string tfLangCode= langCode.Length == 1 ? langCode.ToUpperInvariant() : ConvertTwoLetterISOToLangCode(langCode);
					string noteString= m_Note[langCode];
					writer.Write ("{0}{{\"{1}\"}}",tfLangCode, noteString);
				}
			}
			writer.Write ('}');
		}
		#endregion
		
		#region TreeItem public properties.
		public string Name {
			get { return m_Name; }
			set { m_Name= value; }
		}
		
		public TreeItem Dad {
			get { return m_Dad; }
			set { m_Dad= value; }
		}
		
		public uint Position {
			get { return m_Position; }
		}
		
		public string Source {
			get { return m_Source; }
		}
		
		public StringDictionary Note {
			get {
				// Created on first access, so reading Note on an item with no notes makes an empty
				// dictionary. ExportNote treats empty and null alike.
				if (m_Note == null)
					m_Note= new StringDictionary();
				return m_Note;
			}
		}
		#endregion
		
		#region item factories.
		/// <summary>
		/// Create an instance of a TreeItem sub-class corresponding
		/// to a particular tree file token.
		/// </summary>
		/// <param name="itemToken">
		/// The token (keyword) whose name we need to find the class object for.
		/// </param>
		/// <param name="defaultType">
		/// Default item type to instantiate if the token is not found in the
		/// token table.
		/// </param>
		/// <param name="source">
		/// File name (for error messages).
		/// </param>
		/// <param name="position">
		/// File position (for error messages).
		/// </param>
		/// <param name="allowedTypes">
		/// If not null, an ArrayList containing the set of classes |itemToken|
		/// is allowed to be.
		/// </param>
		/// <returns>
		/// A TreeItem, or null if the item cannot be converted.
		/// </returns>
		internal static TreeItem CreateItemFromToken(string itemToken, Type defaultType, string source, uint position, ArrayList allowedTypes) {
			// The keyword table is per thread. It must be stored in the calling thread's
			// "TreeFileKeywords" named data slot before any import, or this throws
			// GEFatalException.
			LocalDataStoreSlot threadSlot= Thread.GetNamedDataSlot("TreeFileKeywords");
			object keywordThreadObject= Thread.GetData(threadSlot);
			if (keywordThreadObject == null || !(keywordThreadObject is HybridDictionary)) {
				throw new GEFatalException(CommonExceptionResources.MissingTreeFileKeywordTable);
			}
			HybridDictionary keywordsTable= (HybridDictionary)keywordThreadObject;
			Type itemType= keywordsTable[itemToken] as Type;

			// If the token isn't allowed in this context, then we treat it as
			// a generic token.
			if (allowedTypes != null
					&& itemType != null
					&& itemType != typeof(Note)
					&& itemType != typeof(GenericTreeItem)
					&& !itemType.IsSubclassOf(typeof(TreeStructureModifier))
					&& !allowedTypes.Contains(itemType)) {
				// Note, GenericTreeItem and TreeStructureModifier subclasses are always accepted.
				// Any other known keyword outside allowedTypes is downgraded to the default type.
				itemType= null;
			}

			// Unknown tokens become defaultType, or GenericTreeItem when none is given.
			if (itemType == null) {
				if (defaultType == null) {
					itemType= typeof(GenericTreeItem);
				} else {
					itemType= defaultType;
				}
			}
			
			// The chosen type needs a parameterless constructor, and a type that is not a TreeItem
			// yields null.
			TreeItem item= Activator.CreateInstance(itemType) as TreeItem;
			if (item != null) {
				// Interning lets all items read from one file share a single source string.
				item.m_Source= String.Intern(source);
				item.m_Position= position;
			}
			return item;
		}
		#endregion
		
		#region Public methods.
		/// <summary>
		/// Insert an item into my collection of subitems. This item (the parent)
		/// will be the dad of the incoming child.
		/// </summary>
		/// <param name="child">Item to insert as a child.</param>
		/// <returns>Index of child.</returns>
		public int AddChild(TreeItem child) {
			int ndx= List.Add(child);
			child.Dad= this;
			return ndx;
		}

		/// <summary>
		/// Insert item into the ndxed position of my collection of subitems.
		/// This item (the parent) is made the dad of the incoming child.
		/// </summary>
		/// <param name="item">Item to insert as a child.</param>
		internal void Insert(int index, TreeItem item) {
			// Uses InnerList, so CollectionBase's OnInsert and OnInsertComplete hooks do not run,
			// unlike AddChild.
			InnerList.Insert(index, item);
			item.Dad = this;
		}

		/// <summary>
		/// Remove item from my collection of subitems. Clears out the
		/// items dad.
		/// </summary>
		public void Remove (TreeItem item) {
			item.Dad = null;
			List.Remove (item);
		}
		
		internal int IndexOf(TreeItem item) {
			return List.IndexOf (item);
		}
		#endregion
		
		#region TreeItem public static properties.
		/// <summary>
		/// tree file version of last tree file imported 
		/// </summary>
		public static string CurrentFileVersion {
			get {
				return m_CurrentFileVersion;
			}
			set {
				m_CurrentFileVersion = value;
			}
		}
		
		protected static string m_SourceDeviceName = null;
		public static string SourceDeviceName {
			get {
				return m_SourceDeviceName;
			}
			set {
				m_SourceDeviceName = value;
			}
		}

		#endregion

		#region TreeItem collections implementation.
		/// <summary>
		/// see CollectionBase
		/// </summary>
		public TreeItem this[int index] {
			get { return List[index] as TreeItem; }
			set { List[index] = value; }
		}
		
		#endregion
		
		#region Tree File Import
		protected static HybridDictionary m_KeyTypeLookupTable= null;
		
		/// <summary>
		/// Skips whitespace and any control character below ' ', then peeks. At end of input Peek
		/// gives -1, which casts to char.MaxValue; callers test for that value as end of input.
		/// </summary>
		char SkipWhiteSpace(StreamReaderEx input) {
			while (true) {
				int chRaw= input.Peek();
				char ch= (char)chRaw;
				if (chRaw < 0 || (!Char.IsWhiteSpace(ch) && ch >= ' '))
					break;

				input.Read();
			}
			
			return (char)input.Peek();
		}
		
		/// <summary>
		/// Read one item from an input stream.
		/// </summary>
		/// <param name="input">
		/// The input stream from which to read the input.
		/// </param>
		/// <returns>
		/// The item object or null if the next item on the stream is
		/// a section terminator.
		/// </returns>
		internal TreeItem ReadItem(StreamReaderEx input) {
			return ReadItem(input, null, null);
		}

		/// <summary>
		/// Read one item from an input stream.
		/// </summary>
		/// <param name="input">
		/// The input stream from which to read the input.
		/// </param>
		/// <param name="defaultType">
		/// The type to use if the first token of this item
		/// isn't in the list of known structural keywords.
		/// </param>
		/// <returns>
		/// The item object or null if the next item on the stream is
		/// a section terminator.
		/// </returns>
		internal TreeItem ReadItem(StreamReaderEx input, Type defaultType) {
			return ReadItem(input, defaultType, null);
		}

		/// <summary>
		/// Read one item from an input stream.
		/// </summary>
		/// <param name="input">
		/// The input stream from which to read the input.
		/// </param>
		/// <param name="defaultType">
		/// The type to use if the first token of this item
		/// isn't in the list of known structural keywords.
		/// </param>
		/// <param name="allowedChildTypes">
		/// If not null, an ArrayList containing the set of class types that
		/// are allowed as sub-items of this item.
		/// </param>
		/// <returns>
		/// The item object or null if the next item on the stream is
		/// a section terminator.
		/// </returns>
		internal TreeItem ReadItem(StreamReaderEx input, Type defaultType, ArrayList allowedTypes) {
			TreeItem item= null;

			//Test if we have an empty line.
			char testChar = SkipWhiteSpace(input);
			if (testChar == char.MaxValue)
				//Reached the end of our input.  return null.
				return null;

			// A brace with no name before it opens a block whose items become children of this
			// item, not of a new item. The call then returns null.
			if (testChar == '{') {
				input.Read();
				//Found a blank line.  Skip to the first real character.
				while ((testChar = SkipWhiteSpace(input)) != '}' && testChar != char.MaxValue) {
					TreeItem subKey= ReadItem(input, DefaultChild);
					if (subKey != null)
						AddChild(subKey);
				}
				if (input.Peek() == '}')
					//Need to walk past the '}'.
					input.Read ();
				return null;
			}

			bool inString= false;
			StringBuilder name= new StringBuilder(1024);
			while (true) {
				int iChar= input.Peek();
				char ch= (char)iChar;
				if (iChar == -1)
					//Reached the end of our input.  return null.
					return null;

				// Quotes are not kept in the name, and inside quotes whitespace and braces are
				// part of the name. A closed string followed by + and another quoted string
				// continues it: "a b" + "c" reads as the name a bc. If + is not followed by a
				// quote, reading resumes just after the first closing quote.
				if (ch == '\"') {
					input.Read();
					if (inString) {
						// The string may have had internal spaces in it requiring a + to continue it.
						//
						uint afterQuotePosition= input.Position;
						char nextChar= SkipWhiteSpace(input);
						if (nextChar == '+') {
							input.Read();
							nextChar= SkipWhiteSpace(input);
							if (nextChar == '\"') {
								input.Read();
								continue;
							} else {
								input.Position= afterQuotePosition;
							}
						}

						// A closing quote always ends the token, even when more characters follow
						// without a space.
						inString= false;
						break;
					} else {
						inString= true;
						continue;
					}
				} else if (ch == '`') {
					// Check for some special tree file characters like
					// tick'n and tick'". I suppose they belong in some sort
					// of table like C# escape chars, but whatever...
					//
					uint savedPosition= input.Position;
					// Backtick escapes: `n or `N gives a newline and `" a literal quote; any other
					// backtick is reread as an ordinary character. These apply both inside and
					// outside quotes.
					input.Read();
					ch= (char)input.Peek();
					if (ch == 'N' || ch == 'n') {
						input.Read();
						name.Append('\n');
						continue;
					} else if (ch == '"') {
						input.Read();
						name.Append('\"');
						continue;
					} else {
						input.Position= savedPosition;
					}
				}
				// Outside quotes, a token ends at whitespace or a brace, which is left unread for
				// the caller.
				if (!inString) {
					if (Char.IsWhiteSpace(ch) || ch == '{' || ch == '}')
						//All done.
						break;
				}
				
				name.Append((char)(input.Read()));
			}
			
			// The item's position is the line number where its token ended, since it is taken
			// after the token was read.
			item= CreateItemFromToken(name.ToString(), defaultType, input.Source, input.LineNumber, allowedTypes);
			item.Name= name.ToString();
			
			testChar = SkipWhiteSpace(input);
			if (testChar == char.MaxValue)
				//Found the eof.  return the item.
				return item;

			// Children are read with this item's DefaultChild and AllowedChildTypes. An item not
			// followed by a brace has no children.
			if (testChar == '{') {
				// Skip open brace and fall through.
				input.Read();

				// Now process all sub-items until close brace.
				while ((testChar = SkipWhiteSpace(input)) != '}' && testChar != char.MaxValue) {
					TreeItem subKey = ReadItem(input, item.DefaultChild, item.AllowedChildTypes);
					if (subKey != null)
						item.AddChild (subKey);
				}
				// Input that ends before the closing brace returns the item with the children read
				// so far, with no error.
				if (input.Peek() == '}')
					//Need to walk past the '}'.
					input.Read ();
			}

			// return the item either way
			return item;
		}
		#endregion

		#region TreeItem export methods that need to be overloaded.
		/// <summary>
		/// Overridable do something when validating a tree file.
		/// both before and after

		/// </summary>
		/// <param name="context">Stuff like errors and stuff.</param>
		public virtual bool PreProcess(TreeFileImporterContext context) {
			return true;
		}
		#endregion

		/// <summary>
		/// Null means children read inside this item fall back to GenericTreeItem unless a keyword
		/// matches.
		/// </summary>
		public virtual Type DefaultChild {
			get { return null; }
		}

		#region Validation
		/// <summary>
		/// Overridable do something when validating a tree file current module is parsed.
		/// This will do a prepass on the current module ensuring all the modifiers get applied
		/// </summary>
		/// <param name="context">Stuff like errors and stuff.</param>
		/// <returns>true if has no errors</returns>
		internal bool DoPreProcess(TreeFileImporterContext context) {
			GEException.CheckForNullArgument(context.Component, "component");
			GEException.CheckForNullArgument(context.ErrorContext, "errorContext");

			// find all the structure modifiers
			ListDictionary foundModifiers= new ListDictionary();
			// Modifiers are gathered first and applied afterwards, since changing List while
			// enumerating it would throw InvalidOperationException.
			foreach (TreeItem child in List) {
				TreeStructureModifier item= child as TreeStructureModifier;
				if (item != null) {
					IList itemsToMove= item.GetListOfItemsToBeMoved(context);
					if (itemsToMove != null && itemsToMove.Count > 0) {
						foundModifiers.Add(child, itemsToMove);
					}
				}
			}

			// replace each modifier with the items it moves
			//
			foreach (DictionaryEntry keyValuePair in foundModifiers) {
				TreeItem treeItem= keyValuePair.Key as TreeItem;
				IList itemList= keyValuePair.Value as IList;
				// Each moved item is detached from its old parent and placed where the modifier
				// stood, in the order of the list returned by GetListOfItemsToBeMoved.
				int replaceIndex= List.IndexOf(treeItem);
				Remove(treeItem);
				foreach (TreeItem item in itemList) {
					item.Dad.Remove(item);
					Insert(replaceIndex, item);
					++replaceIndex;
				}
			}

			// start my kids preprocessing me
			//
			ArrayList removeList= new ArrayList();
			// Children are pre-processed before this item's own PreProcess, so the tree is handled
			// bottom-up. A child returning false is removed afterwards, again to avoid changing
			// List during enumeration.
			foreach (TreeItem treeItem in List) {
				if (!treeItem.DoPreProcess(context)) {
					removeList.Add(treeItem);
				}
			}
			foreach (TreeItem treeItem in removeList) {
				List.Remove(treeItem);
			}

			// process my structure
			return PreProcess(context);
		}

		/// <summary>
		/// Overridable do something when validating a tree file after adding all the locked items.
		/// This will do a postpass on the current module
		/// </summary>
		/// <param name="context">Stuff like errors and stuff.</param>
		/// <returns>true if has no errors</returns>
		public virtual bool PostProcessDescending(TreeFileImporterContext context) {
			return true;
		}
		/// <summary>
		/// Overridable do something when validating a tree file after adding all the locked items.
		/// This will do a postpass on the current module
		/// </summary>
		/// <param name="context">Stuff like errors and stuff.</param>
		/// <returns>true if has no errors</returns>
		public virtual bool PostProcessAscending(TreeFileImporterContext context) {
			return true;
		}

		internal bool DoPostProcess(TreeFileImporterContext context) {
			// PostProcessDescending runs before the children and PostProcessAscending after them.
			// If the descending step fails, the children are skipped and false makes the parent
			// remove this item.
			if (!PostProcessDescending(context))
				return false;

            ArrayList itemsToDelete = new ArrayList();
            foreach (TreeItem subKey in List) {
                if (!subKey.DoPostProcess(context)) {
                    itemsToDelete.Add(subKey);
                }
            }
            foreach (TreeItem subKey in itemsToDelete) {
                List.Remove(subKey);
            }
            return PostProcessAscending(context);
        }
		#endregion

		#region Methods to support validation, lookup item by path.
		/// <summary>
		/// Find a node below the current node (or me) that matches 'path.'
		/// </summary>
		/// <param name="path">Path string to find.</param>
		/// <returns>The node at 'path', or null if the node
		/// as that path cannot be found.</returns>
		public TreeItem FindRequiredSubNode(string path, IErrorContext context) {
			TreeItem foundItem= FindSubNode(path);
			if (foundItem == null) {
				context.ReportError(Location, ErrorType.Critical, string.Format(UtilResources.CannotFindRequiredNode, path));
			}
			return foundItem;
		}

		/// <summary>
		/// Find a node below the current node (or me) that matches 
		/// the path.
		/// </summary>
		/// <param name="path">list of keywords seperated by '{'s</param>
		/// <returns>The node at 'path', or null if the node
		/// as that path cannot be found.</returns>
		public TreeItem FindSubNode (string path) {
			// A path is child names joined by '{'. Names compare case-insensitively and the first
			// depth-first match wins. "*" matches any child, and "*" alone returns the first
			// child. Example: "Port{*{Speed" finds Speed under any child of Port. No children, or
			// a null or empty path, gives null.
			if (List.Count == 0 || path == null || path == "") {
				return null;
			}

			string head, tail;
			if (path.IndexOf('{') == -1) {
				head= path;
				tail= "";
			} else {
				head= path.Substring(0, path.IndexOf('{'));
				tail= path.Substring(path.IndexOf('{')+1);
			}

			// find a match
			TreeItem found= null;
			if (head == "*") {
				if (tail == "") {
					return (TreeItem)List[0];
				}
				foreach (TreeItem treeitem in List) {
					found= treeitem.FindSubNode(tail);
					if (found != null) {
						break;
					}
				}
			} else {
				foreach (TreeItem treeitem in List) {
					if (String.Compare(treeitem.Name, head, true) == 0) {
						if (tail == "") {
							found= treeitem;
						} else {
							found= treeitem.FindSubNode(tail);
						}
						if (found != null) {
							break;
						}
					}
				}
			}

			return found;
		}

		/// <summary>
		/// A locator that identifies the module etc. of this node.
		/// </summary>
		public TextLocator Location {
			get { return new TextLocator(m_Source, m_Position); }
		}
		#endregion

		#region Methods to support validation, extents checking.
		/// <summary>
		/// Check if the number of sub/child nodes is proper.
		/// </summary>
		/// <param name="depth">Current depth in tree.</param>
		/// <param name="limit">-1* no children allowed, 0* exact depth, 1* no limit.</param>
		/// <returns>true: yes, depth is ok.</returns>
		private bool CheckDepth(int depth, int limit, IErrorContext errorContext) {
			string wrongDepthString;
			string depthTooDeepString;
			
			// Only leaves are tested, at their own depth. A limit of 0 or more requires every leaf
			// at exactly that depth; a negative limit allows leaves at any depth up to its
			// magnitude. Example: limit -2 accepts leaves at depths 1 and 2 and rejects one at
			// depth 3.
			if (Count == 0) {
				if (limit >= 0) {
					if (depth != limit) {
						wrongDepthString= String.Format(UtilResources.NodeWrongChildDepth, Name, depth, limit);
						errorContext.ReportError(Location, ErrorType.Critical, wrongDepthString);
						return false;
					}
				} else {
					// Now limit is set to a positive integer if it was initialized 
					// as negative
					limit*= -1;
					if (depth > limit) {
						depthTooDeepString= String.Format(UtilResources.NodeTooManySubLevels, Name, depth, limit);
						errorContext.ReportError(Location, ErrorType.Critical, depthTooDeepString);
						return false;
					}
				}
			} else {
				// check my kids
				foreach (TreeItem item in this)	{
					if (!item.CheckDepth(depth + 1, limit, errorContext)) {
						return false;
					}
				}
			}
			
			return true;
		}

		/// <summary>
		/// Check if the number and depth of sub/child nodes is proper.
		/// </summary>
		/// <param name="breath">-1: means no child nodes allowed; 0..maxint: exact number of 
		/// child nodes; int.MinValue: no limitation.</param>
		/// <param name="depth">-1: means no sub-nodes allowed; 0..maxint: exact depth
		/// of sub nodes; int.MinValue: no limitation.</param>
		public bool CheckSubNodeExtents(int breath, int depth, IErrorContext errorContext) {
			GEException.CheckForNullArgument(errorContext, "errorContext");

			string wrongBreathString;
			string breathTooWideString;
			// int.MinValue means no breadth check and is tested first, which also keeps it from
			// the negation below, where it would overflow. A breath of 0 or more needs exactly
			// that many children; a negative value allows at most its magnitude, so -3 accepts 0
			// to 3.
			if (breath != int.MinValue) {
				//Breath checking
				if (breath >= 0) {
					// Is the number of child nodes what I want it to be?
					if (Count != breath) {
						wrongBreathString= String.Format(UtilResources.NodeWrongChildNodes, Name, breath);
						errorContext. ReportError(Location, ErrorType.Critical, wrongBreathString);
						return false;
					}
				} else {
					// Now limit is set to a positive integer, if it was initialized 
					// as negative
					breath*= -1;
					if (Count > breath) {
						breathTooWideString= String.Format(UtilResources.NodeTooManyChildNodes, Name, Count, breath);
						errorContext.ReportError(Location, ErrorType.Critical, breathTooWideString);
						return false;
					}
				}
			}
			// Sub node checking
			if (depth != int.MinValue) {
				// Each direct child starts at depth 1, so a child with no children of its own is a
				// leaf at depth 1.
				foreach (TreeItem item in this) {
					// Ok, all the child nodes are ok in respect to breath, 
					// now check their subnodes.
					if (!item.CheckDepth(1, depth, errorContext))	{
						return false;
					}
				}
			} 
			
			return true;
		}
		#endregion
		
		#region Import methods.
		/// <summary>
		/// Import a boolean value - true for 1, true or yes, false otherwise.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>Boolean value of sub key.</returns>
		public bool ImportBoolValue(string subKeyName, IErrorContext errorContext) {
			return ImportBoolValue(subKeyName, errorContext, true);
		}

		/// <summary>
		/// Import a boolean value - true for 1, true or yes, false otherwise.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">True if must exist; false (default value) otherwise.  
		/// If error, returns false.</param>
		/// <returns>Boolean value of sub key.</returns>
		public bool ImportBoolValue(string subKeyName, IErrorContext errorContext, bool required) {
			return ImportBoolValue(subKeyName, errorContext, required, false);
		}

		/// <summary>
		/// Import a boolean value - true for 1, true or yes, false otherwise.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?</param>
		/// <param name="defaultValue">Default result if value doesn't exist and not required.</param>
		/// <returns>Boolean value of sub key.</returns>
		public bool ImportBoolValue(string subKeyName, IErrorContext errorContext, bool required, bool defaultValue) {
			// Import methods consume what they read: on success the sub key is removed from this
			// item, so a second import of the same name finds nothing. A sub key with other than
			// exactly one value reports an error and stays in place.
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return defaultValue;
			}

			if (subKey.Count != 1) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				return false;
			}

			// Only "1", "true" and "yes", ignoring case, give true. Any other single value is
			// false without an error.
			bool result= (String.Compare(subKey[0].Name, "1", true) == 0) 
						|| (String.Compare(subKey[0].Name, "true", true) == 0)
						|| (String.Compare(subKey[0].Name, "yes", true) == 0);
			Remove(subKey);
			return result;
		}
		
		/// <summary>
		/// Convert a DataType value into a DataType enum value.
		/// </summary>
		/// <param name="subKeyName">Sub key name containing data type</param>
		/// <param name="errorContext">Error context for reporting errors</param>
		/// <returns></returns>
		public DataType ImportDataType(string subKeyName, IErrorContext errorContext) {
			return ImportDataType(subKeyName, errorContext, true);
		}

		/// <summary>
		/// Convert a DataType value into a DataType enum value.
		/// </summary>
		/// <param name="subKeyName">Sub key name containing data type</param>
		/// <param name="errorContext">Error context for reporting errors</param>
		/// <param name="required">Is this value required (error) or not (ok)?</param>
		/// <param name="defaultValue">Default result if value doesn't exist and not required.</param>
		/// <returns></returns>
		public DataType ImportDataType(string subKeyName, IErrorContext errorContext, bool required, DataType defaultValue) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return defaultValue;
			}

			if (subKey.Count != 1) 	{
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				return DataType.UNDEFINED;
			}
			
			return ImportRawDataType(subKey[0], errorContext);
		}

		/// <summary>
		/// Convert a DataType value into a DataType enum value.
		/// </summary>
		/// <param name="item">DataType value string token.</param>
		/// <param name="errorContext">Where to report errors.</param>
		/// <returns></returns>
		public static DataType ImportRawDataType(TreeItem item, IErrorContext errorContext) {
			// Names are lower-cased, and the tree file names float, lfloat and lint are mapped
			// before DataType.Parse is tried. "enum" gives UNDEFINED without an error.
			string datatypeValue= item.Name.ToLower();
			switch (datatypeValue) {
			case "float":
				return DataType.REAL;
			case "lfloat":
				return DataType.LREAL;
			case "lint":
				return DataType.DINT;
			case "enum":
				return DataType.UNDEFINED;
			}
			DataType result;
			try {
				result= DataType.Parse(datatypeValue);
			} catch {
				errorContext.ReportError(item.Location, ErrorType.Critical, string.Format(UtilResources.InvalidDataType, item.Name));
				result= DataType.UNDEFINED;
			}
			
			return result;
		}

		/// <summary>
		/// Convert a DataType value into a DataType enum value.
		/// </summary>
		/// <param name="subKeyName">Sub key name containing data type</param>
		/// <param name="errorContext">Error context for reporting errors</param>
		/// <param name="required">Is this value required (error) or not (ok)?</param>
		/// <returns></returns>
		public DataType ImportDataType(string subKeyName, IErrorContext errorContext, bool required) {
			return ImportDataType(subKeyName, errorContext, required, DataType.UNDEFINED);
		}
	
		/// <summary>
		/// Import an Int32 from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>Int32 value of sub key.</returns>
		public int ImportIntValue(string subKeyName, IErrorContext errorContext) {
			return ImportIntValue(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import an Int32 from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns 0.</param>
		/// <returns>Int32 value of sub key.</returns>
		public int ImportIntValue(string subKeyName, IErrorContext errorContext, bool required) {
			return ImportIntValue(subKeyName, errorContext, required, 0);
		}
		
		/// <summary>
		/// Import an integer from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?</param>
		/// <param name="defaultValue">Default result if value doesn't exist and not required.</param>
		/// <returns>Int32 value of sub key.</returns>
		public int ImportIntValue(string subKeyName, IErrorContext errorContext, bool required, int defaultValue) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return defaultValue;
			}
			
			if (subKey.Count != 1) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				// A value count other than one, or a parse failure, returns 0 rather than
				// defaultValue.
				return 0;
			}
			
			Int32 result= 0;
			try {
				string subKey0Name= subKey[0].Name;
				// A value containing "0x" is parsed as hexadecimal. Example: 0x1F gives 31.
				int hexStart= subKey0Name.IndexOf("0x", 0, subKey0Name.Length);
				if (hexStart == -1) {
					result= Int32.Parse(subKey0Name);
				} else {
					subKey0Name= subKey0Name.Substring(hexStart+2, subKey0Name.Length-2);
					result= Int32.Parse(subKey0Name, NumberStyles.HexNumber);
				}
			} catch (Exception e) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.BadImportedValue, Name, subKeyName, e.Message));
				return 0;
			}
			Remove(subKey);
			return result;
		}

		/// <summary>
		/// Import an UInt32 from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>UInt32 value of sub key.</returns>
		public uint ImportUInt32Value(string subKeyName, IErrorContext errorContext) {
			return ImportUInt32Value(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import an UInt32 from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns 0.</param>
		/// <returns>UInt32 value of sub key.</returns>
		public uint ImportUInt32Value(string subKeyName, IErrorContext errorContext, bool required) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return 0;
			}
			
			if (subKey.Count != 1) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				return 0;
			}
			
			UInt32 result= 0;
			try {
				string subKey0Name= subKey[0].Name;
				int hexStart= subKey0Name.IndexOf("0x", 0, subKey0Name.Length);
				if (hexStart == -1) {
					result= UInt32.Parse(subKey0Name);
				} else {
					subKey0Name= subKey0Name.Substring(hexStart+2, subKey0Name.Length-2);
					result= UInt32.Parse(subKey0Name, NumberStyles.HexNumber);
				}
			} catch (Exception e) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.BadImportedValue, Name, subKeyName, e.Message));
				return 0;
			}
			Remove(subKey);
			return result;
		}

		/// <summary>
		/// Import a floating point number value from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>Single value of sub key.</returns>
		public float ImportFloatValue(string subKeyName, IErrorContext errorContext) {
			return ImportFloatValue(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import a floating point number value from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns 0.</param>
		/// <returns>Single value of sub key.</returns>
		public float ImportFloatValue(string subKeyName, IErrorContext errorContext, bool required) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return 0;
			}
			
			if (subKey.Count != 1) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				return 0;
			}
			
			float result= 0;
			try {
				// Parsed with the invariant culture, so the decimal separator is always '.'
				// whatever the user's culture.
				result= Single.Parse(subKey[0].Name, NumberStyles.Float, CultureInfo.InvariantCulture);
			} catch (Exception e) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.BadImportedValue, Name, subKeyName, e.Message));
				return 0;
			}
			Remove(subKey);
			return result;
		}

		/// <summary>
		/// Import a double value from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <returns>Double value of sub key.</returns>
		public double ImportDoubleValue(string subKeyName, IErrorContext errorContext) {
			return ImportDoubleValue(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import a double value from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns 0.</param>
		/// <returns>Double value of sub key.</returns>
		public double ImportDoubleValue(string subKeyName, IErrorContext errorContext, bool required) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return 0;
			}
			
			if (subKey.Count != 1) {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.NotOneSubKeyValues, Name, subKeyName));
				return 0;
			}
			// Here the sub key is removed before parsing, so it is gone even when the value is
			// rejected.
			Remove(subKey);
			
			Double result= 0;
			if (Double.TryParse(subKey[0].Name, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out result)) {
				return result;
			} else {
				errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.BadImportedValue, Name, subKeyName, subKey[0].Name));
				return 0;
			}
		}

		/// <summary>
		/// Import a string value (after concatenating all sub key names) 
		/// from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>String value of sub key.</returns>
		public string ImportStringValue(string subKeyName, IErrorContext errorContext) {
			return ImportStringValue(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import a string value (after concatenating all sub key names) 
		/// from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns an empty string.</param>
		/// <returns>String value of sub key.</returns>
		public string ImportStringValue(string subKeyName, IErrorContext errorContext, bool required) {
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return string.Empty;
			}
			
			StringBuilder sb= new StringBuilder(100);
			// Values are joined with single spaces, "+" values after the first are dropped, and `n
			// becomes CRLF. Example: Hello + world gives "Hello world". A sub key with no values
			// gives an empty string.
			foreach (TreeItem subKeyValue in subKey) {
				if (sb.Length == 0) {
					sb.Append(subKeyValue.Name);
				} else if (subKeyValue.Name != "+") {
					sb.Append(" " + subKeyValue.Name);
				}
			}
			string result= sb.ToString().Replace("`n", "\r\n");
			Remove(subKey);
			return result;
		}

		/// <summary>
		/// Import a string value collection from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>String value of sub key.</returns>
		public StringCollection ImportStringCollection(string subKeyName, IErrorContext errorContext) {
			return ImportStringCollection(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import a string value collection from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns an empty collection.</param>
		/// <returns>String value of sub key.</returns>
		public StringCollection ImportStringCollection(string subKeyName, IErrorContext errorContext, bool required) {
			StringCollection result= new StringCollection();
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return result;
			}
			
			// Each value becomes one entry in file order; "+" tokens are kept as entries.
			foreach (TreeItem subKeyValue in subKey) {
				result.Add(subKeyValue.Name);
			}
			Remove(subKey);
			return result;
		}

		/// <summary>
		/// Import a multilingual string value (after concatenating all language code sub key names) 
		/// from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <returns>String value of sub key.</returns>
		public StringDictionary ImportMultilingalString(string subKeyName, IErrorContext errorContext) {
			return ImportMultilingalString(subKeyName, errorContext, true);
		}
	
		/// <summary>
		/// Import a multilingual string value (after concatenating all sub key names) 
		/// from a tree file sub key.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="errorContext">Error reporter.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns an empty string.</param>
		/// <returns>String value of sub key.</returns>
		public StringDictionary ImportMultilingalString(string subKeyName, IErrorContext errorContext, bool required) {
			StringDictionary result= new StringDictionary();
			TreeItem subKey= FindSubNode(subKeyName);
			if (subKey == null) {
				if (required) {
					errorContext.ReportError(Location, ErrorType.Critical, String.Format(UtilResources.MissingSubKey, Name, subKeyName));
				}
				return result;
			}
			
			// find the string for each language
			string langCode= "";
			string languageString= "";

			// Do a special case for the standard note format. There should
			// be a language code for each note, but some tree files have
			// missing language codes. 
			if (subKey.Count == 1 && subKey[0].Count == 0) {
				TreeItem onlySubKey= subKey[0];
				langCode= "en";
				languageString= onlySubKey.Name;
				result.Add(langCode, languageString);
			} else {
				foreach (TreeItem subKeyLine in subKey) {
					languageString= "";
					langCode= subKeyLine.Name;
					// Each child names a tree file language code, and its values form the text.
					// Unknown codes map to "en", empty texts are skipped, and a repeated code
					// keeps the last text.
					langCode= ConvertLangCodeToTwoLetterISO(langCode);
					
					StringBuilder sb= new StringBuilder(100);
					foreach (TreeItem subKeyValue in subKeyLine) {
						if (sb.Length == 0) {
							sb.Append(subKeyValue.Name);
						} else if (subKeyValue.Name != "+") {
							sb.Append(" " + subKeyValue.Name);
						}
					}
					languageString= sb.ToString().Replace("`n", "\r\n");
					
					// add the data if it isn't empty
					if (languageString != "") {
						result[langCode]= languageString;
					}
				}
			}
			Remove(subKey);
			return result;
		}
		
		/// <summary>
		/// Import an enum value from a string value which is
		/// not case dependent.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="enumType">Type of the enum being parsed for.</param>
		/// <param name="errorContext">Error context.</param>
		/// <param name="defaultValue">Default value if required is false.</param>
		/// <returns>Matching enum value or defaultValue;
		/// returns defaultValue and reports error
		/// if no matching enum name was found.
		/// </returns>
		public Enum ImportEnumValue(string subKeyName, IErrorContext errorContext, Type enumType, Enum defaultValue) {
			return ImportEnumValue(subKeyName, errorContext, enumType, true, defaultValue);
		}
	
		/// <summary>
		/// Import an enum value from a string value which is
		/// not case dependent.
		/// </summary>
		/// <param name="subKeyName">Name of sub key to import.</param>
		/// <param name="enumType">Type of the enum being parsed for.</param>
		/// <param name="errorContext">Error context.</param>
		/// <param name="required">Is this value required (error) or not (ok)?  
		/// If error, returns defaultValue.</param>
		/// <returns>Matching enum value or defaultValue;
		/// returns defaultValue and reports error
		/// if no matching enum name was found.
		/// </returns>
		public Enum ImportEnumValue(string subKeyName, IErrorContext errorContext, Type enumType, bool required, Enum defaultValue) {
			string rawValue= ImportStringValue(subKeyName, errorContext, required);
			// A missing or empty value gives defaultValue, and a missing required value was
			// already reported by ImportStringValue. Matching ignores case.
			if (rawValue == null || rawValue == string.Empty) {
				return defaultValue;
			}
			
			try {
				return Enum.Parse(enumType, rawValue, true) as Enum;
			} catch (Exception e) {
				errorContext.ReportError(Location, ErrorType.Critical, e.Message);
				return defaultValue;
			}
		}
	
		/// <summary>
		/// Read and convert a string tree file entry into an 
		/// IPAddress.
		/// </summary>
		/// <param name="subKeyName">Tree file name of IP address.</param>
		/// <param name="required">
		/// Is this value required (error) or not (ok)?  
		/// If error, defaultValue returned and error reported.
		/// </param>
		/// <param name="resolve">True if we should try to look up the
		/// IP address by DNS name.</param>
		/// <param name="defaultValue">Default value to use if parameter
		/// is not required and error occurs.</param>
		/// <returns>
		/// IP address or defaultValue.
		/// </returns>
		public IPAddress ImportIPAddress(string subKeyName, IErrorContext errorContext, bool required, bool resolve, IPAddress defaultValue) {
			// The node is looked up before ImportStringValue removes it, so its location can still
			// be reported below.
			TreeItem treeItem= FindSubNode(subKeyName);
			string rawAddress= ImportStringValue(subKeyName, errorContext, required);
			if (rawAddress == null || rawAddress == string.Empty) {
				return defaultValue;
			}

			try {
				return IPAddress.Parse(rawAddress);
			} catch (FormatException e) {
				// A failed literal parse may fall back to DNS. The first resolved address is used
				// and reported as a Warning. If the lookup fails, the original format error is
				// reported as Critical.
				if (resolve) {
					try {
						IPHostEntry host= Dns.GetHostEntry(rawAddress);
						// just use the first one we can get
						IPAddress address= host.AddressList[0];
						errorContext.ReportError(Location, ErrorType.Warning, String.Format(UtilResources.ResolvedIPName, rawAddress, address.ToString()));
						return address;
					} catch {
					}
				}
				errorContext.ReportError(treeItem == null ? null : treeItem.Location, ErrorType.Critical, e.Message);
				return defaultValue;
			}
		}
		#endregion

		/// <summary>
		/// Null allows any keyword as a child.
		/// </summary>
		public virtual System.Collections.ArrayList AllowedChildTypes {
			get { return null; }
		}

		/// <summary>
		/// Static, so one value is shared across all items and imports; it starts as an empty
		/// string.
		/// </summary>
		public static string m_CurrentFileVersion = "";
	}
}
