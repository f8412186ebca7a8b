using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using QuataTro.Automation;

namespace QuataTro.Util
{
	public class TypeDefs : TreeItem
	{
		public override void DoProcessTreeFileNodes( TreeFileImporterContext context )
		{
			foreach ( TreeItem item in List )
				item.DoProcessTreeFileNodes( context );
		}

        public override Type DefaultChild
        {
            get { return typeof(QuataTro.Util.TypeDef); }
        }

        public override ArrayList AllowedChildTypes
        {
            get
            {
                ArrayList retVal = new ArrayList(1);
                retVal.Add(typeof(QuataTro.Util.TypeDef));
                return retVal;
            }
        }

        public TypeDefs()
            : base()
        {
        }
    }

	/// <summary>
	/// Summary description for EnumElem.
	/// </summary>
	public class EnumElem
	{
        string m_EnumName;
        string m_Value;
        protected StringDictionary m_Description;

		public string EnumAsString(string langcode)
		{
            // Falls back to the "en" entry when the requested language is missing or empty. If
            // that is missing too, Desc is written empty.
            string description = this.Description(langcode);
            if (description == null || description == "")
                description = this.Description("en");

            return string.Format("[V({0}) Name({1}) Desc({2})]  ", m_Value, m_EnumName, description);
		}
		public EnumElem(string enumName, string enumValue, string enumDesc)
		{
            m_Description = new StringDictionary();

			m_EnumName = enumName;
			m_Value = enumValue;
            m_Description.Add("en", enumDesc);
		}

        public EnumElem(string enumName, string enumValue, StringDictionary enumDesc)
        {
            // The passed dictionary replaces the new one, so the caller and this element share the
            // same instance.
            m_Description = new StringDictionary();

            m_EnumName = enumName;
            m_Value = enumValue;
            m_Description = enumDesc;
        }

		public string Name 
		{
			get { return m_EnumName; }
			set { m_EnumName = value; }
		}
		public string Value 
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

        public StringDictionary DescriptionDictionary
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

		public string Description(string langCode)
		{
            return m_Description[langCode];
		}
	}

	public class TypeDef : TreeItem
	{

		protected string			m_Description;
		protected DataType			m_DataType;
		protected double			m_LowerLimitValue;
		protected double			m_UpperLimitValue;
        protected bool              m_HasUpperLimit;
        protected bool              m_HasLowerLimit;
		protected HybridDictionary	m_EnumList;

		public TypeDef():base()
		{
			m_Description = "";
			m_DataType = DataType.UNDEFINED;
			// -1.0 means nothing by itself; HasLowerLimit and HasUpperLimit tell whether a limit
			// was actually set.
			m_LowerLimitValue = -1.0;
			m_UpperLimitValue = -1.0;
            m_HasUpperLimit = false;
            m_HasLowerLimit = false;
			// Keys are case-insensitive, so enum names differing only in case count as duplicates.
			m_EnumList = new HybridDictionary( true );
		}
		public TypeDef(string nam, DataType typ, string desc):this()
		{
			Name = nam;
			m_DataType = typ;
			m_Description	= desc;
		}
		/// <summary>
		/// Upper comes before lower in this parameter list.
		/// </summary>
		public TypeDef(string nam, DataType typ, double upper, double lower, string desc):this()
		{
			Name = nam;
			m_DataType = typ;
			m_UpperLimitValue = upper;
			m_LowerLimitValue = lower;
            m_HasUpperLimit = true;
            m_HasLowerLimit = true;
			m_Description = desc;
		}

		public override void DoProcessTreeFileNodes( TreeFileImporterContext context )
		{
            // The first child describes the base data type. Its children are either enum entries
            // or a single range.
            TreeItem baseNode = List[0] as TreeItem;
			m_DataType = TreeItem.ImportRawDataType( baseNode, context.ErrorContext );
			foreach ( TreeItem subNode in baseNode ) 
			{
				if( subNode.Name == "//rb" )
					continue;
                // The search starts at index 1, and AddRange also needs the dots after position 0.
                // So "0..100" is a range, but "..5" is added as an enum. Once a range is found,
                // later children are ignored.
                if (subNode.Name.IndexOf("..",1) > 0)
				{
					AddRange( subNode.Name );
					break;
				}
				else
				{
					AddEnum( subNode );
				}
			}
			// if the current thread has a CurrentThreadTypeDefs object, 
			// and if the SuppressCurrentThreadTypeDefs flag on the 
			// thread has not been explicitly set, add this to the collection.
			Object data = Thread.GetData(Thread.GetNamedDataSlot("SuppressCurrentThreadTypeDefs"));
			// Registration is skipped only when the named slot holds a boolean true; null or a
			// non-boolean value still registers.
			if ((data == null) || ! (data is Boolean) || ! (bool)data)
			{
				//  by default, when a CurrentThreadTypeDefs is created, the 
				//  thread property is set to false to make sure it does 
				//  not supress the operation of AddType.
				CurrentThreadTypeDefs.AddType(this); 
			}
			// Clear it out to not vex any touchers.
			Clear();
		}
		
		public string             Description{ get {return m_Description;} set {m_Description = value;} }
		public DataType           DataType{ get {return m_DataType;} set {m_DataType = value;} }
		public double             LowerLimitValue{ get {return m_LowerLimitValue;} set {m_LowerLimitValue = value;} }
		public double             UpperLimitValue{ get {return m_UpperLimitValue;} set {m_UpperLimitValue = value;} }
		public HybridDictionary   EnumList{ get {return m_EnumList;} }
        public bool HasLowerLimit { get { return m_HasLowerLimit; } }
        public bool HasUpperLimit { get { return m_HasUpperLimit; } }


		public void AddEnum(TreeItem enumNode)
		{
			// With no data type, entries carry an empty value. Otherwise the value is the name of
			// the entry's first child.
			if(m_DataType == DataType.UNDEFINED)
			{
				// Only can have values of 0
				AddEnum(enumNode.Name, "", enumNode.Note["en"]);
			}
			else
			{
				AddEnum(enumNode.Name, enumNode[0].Name, enumNode.Note["en"]);
			}
		}
		public void AddEnum(string enumName, string enumValue, string enumDesc)
		{
            // '#' becomes '_' before the duplicate check, so "a#b" and "a_b" map to one entry. The
            // first one added wins, and later ones are dropped without notice.
            if (enumName.IndexOf('#') > -1)
                enumName = enumName.Replace( '#', '_' );
			if(! m_EnumList.Contains( enumName )) 
			{
                // A null description falls back to the name; an empty one is kept as is.
                if( enumDesc == null )
                    enumDesc = enumName;
				m_EnumList.Add( enumName, new EnumElem( enumName, enumValue, enumDesc ) );
			}
		}
		public void AddEnum(string enumName, int enumValue)
		{
			AddEnum( enumName, enumValue.ToString(), "");
		}
		public void AddEnum(string enumName, double enumValue)
		{
            // Invariant culture keeps '.' as the decimal point, so 1.5 gives "1.5" whatever the
            // thread culture.
            AddEnum( enumName, enumValue.ToString(CultureInfo.InvariantCulture), "");
		}
		public EnumElem this[string name] 
		{	
			get { return m_EnumList[name] as EnumElem; }
		}
        public bool HasEnums
        {
            get { return m_EnumList.Count > 0; }
        }

        public void AddRange( string range )
        {
            string LowerBound, UpperBound;

			// An empty side leaves that limit unset, so "5.." sets only the lower limit. Numbers
			// parse with invariant culture, and a malformed one throws FormatException.
			int dotsIndex = range.IndexOf("..");
            if( dotsIndex > 0 )
            {
                LowerBound = range.Substring( 0, dotsIndex );
                UpperBound = range.Substring( dotsIndex+2, range.Length - dotsIndex - 2 );
				if( LowerBound.Length > 0 )
				{
					LowerLimitValue = Double.Parse(LowerBound, CultureInfo.InvariantCulture);
                    m_HasLowerLimit = true;
				}
                if( UpperBound.Length > 0 )
				{
					UpperLimitValue = Double.Parse(UpperBound, CultureInfo.InvariantCulture);
                    m_HasUpperLimit = true;
				}
            }
        }
	}

    /// <summary>
    /// Used to hold the current TypeDefs of the thread.
    /// </summary>
	public class CurrentThreadTypeDefs : IDisposable
	{
		/// <summary>
		/// This is an unnamed per-thread slot, so each thread has its own stack of tables. A scope
		/// opened on one thread is not visible on another.
		/// </summary>
		static LocalDataStoreSlot _threadSlot;

		static CurrentThreadTypeDefs()
		{
			_threadSlot = Thread.AllocateDataSlot();
		}

		/// <summary>
		/// Each instance opens a scope by pushing a table. Dispose pops the top table whichever
		/// scope owns it, so scopes must be disposed in reverse order, as nested using blocks do.
		/// </summary>
		public CurrentThreadTypeDefs()
		{
			Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
			if (typeDefStack == null)
			{
				typeDefStack = new Stack();
				Thread.SetData(_threadSlot, typeDefStack);
			}
			typeDefStack.Push(new Hashtable());  // instead of the CurrentThreadTypeDefs object, just have it be a collection.
		}

		/// <summary>
		/// Returns the number of hashtables that are available.
		/// </summary>
		public static int HashTablesActive
		{
			get
			{
				Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
				if (typeDefStack == null)
					return 0;
				else
					return typeDefStack.Count;
			}
		}

		public static void AddType(TypeDef type)
		{
			// Without an open scope, the type is not recorded. Names are lowercased, and the first
			// type added under a name wins.
			Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
			if ((typeDefStack != null) && (typeDefStack.Count > 0))
			{
				Hashtable htbl = (Hashtable)typeDefStack.Peek(); 
				string strType = type.Name.ToLower();
				if(!htbl.Contains( strType ) ) 
				{
					htbl.Add( strType, type );
				}
			}
		}

		/// <summary>
		/// Returns a QuataTro.Util.TypeDef or null if not found.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static TypeDef GetType(string name)
		{
			// Only the innermost scope is searched. If no scope was ever opened on this thread,
			// the stack is null and this throws; with an empty stack, Peek throws
			// InvalidOperationException.
			Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
			Hashtable htbl = (Hashtable)typeDefStack.Peek(); 
			return htbl[name.ToLower()] as TypeDef;
		}

		public void Dispose()
		{
			Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
			Hashtable htbl = (Hashtable)typeDefStack.Pop();
			htbl.Clear();
		}

		/// <summary>
		/// Pops all existing Hashtables off the stack up to and including the last one.
		/// This is used in debug builds to deal with aborted processing. If this stack
		/// is not cleared, it causes further aborted runs in the same instance of the 
		/// application to have problems due to the incorrectly popped sack.
		/// </summary>
		public static void ClearAll()
		{
			Stack typeDefStack = (Stack)Thread.GetData(_threadSlot);
			if (typeDefStack != null)
			{
				while (typeDefStack.Count > 0) 
				{
					Hashtable htbl = (Hashtable)typeDefStack.Pop();
					htbl.Clear();
				}
			}
		}
	}
}
