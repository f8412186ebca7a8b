using System;
using System.Collections.Generic;
using System.Collections;
using QuataTro.Automation;

namespace QuataTro.Util
{
  /// <summary>
  /// Records adding a key and value to a dictionary, or hands both directions to callbacks.
  /// </summary>
  public class UndoRecord_GenericDictionaryAdd<TargetKey, TargetType> : IUndoRecord
  {
    protected string m_Description;
    protected TargetType m_Target = default(TargetType);
    protected TargetKey m_TargetKey = default(TargetKey);
    protected ListUndoHandler m_UndoCallback;
    protected ListRedoHandler m_RedoCallback;
    protected System.Collections.Generic.IDictionary<TargetKey, TargetType> m_Dictionary;
    protected object m_UserData2;
    protected object m_UserData;
    protected ChangeEffectLevel m_ChangeLevel;

    public UndoRecord_GenericDictionaryAdd(string sDescription, TargetKey oKey, TargetType oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback,
      ChangeEffectLevel change, object userData, object userData2)
    {
      m_Target =  oTarget;
      m_TargetKey = oKey;
      m_Description = sDescription;
      m_UndoCallback = undoCallback;
      m_RedoCallback = redoCallback;
      m_UserData = userData;
      m_UserData2 = userData2;
      m_ChangeLevel = change;

    }
    public UndoRecord_GenericDictionaryAdd(string sDescription, TargetKey oKey, TargetType oTarget, System.Collections.Generic.IDictionary<TargetKey, TargetType> aDictionary,
      object userData, object userData2, ChangeEffectLevel change)
    {
      m_Target =  oTarget;
      m_TargetKey = oKey;
      m_Description = sDescription;
      m_Dictionary = aDictionary;
      m_UserData = userData;
      m_UserData2 = userData2;
      m_ChangeLevel = change;
    }

    public UndoRecord_GenericDictionaryAdd(string sDescription, TargetKey oKey, TargetType oTarget, System.Collections.Generic.IDictionary<TargetKey, TargetType> aDictionary, ChangeEffectLevel change)
    {
      m_Target =  oTarget;
      m_TargetKey = oKey;
      m_Description = sDescription;
      m_Dictionary = aDictionary;
      m_ChangeLevel = change;
    }
    public string Description
    {
      get
      {
        return m_Description;
      }
    }
    public object UserData
    {
      get
      {
        return m_UserData;
      }
    }
    public object UserData2
    {
      get
      {
        return m_UserData2;
      }
    }
    public object Target
    {
      get
      {
        return m_Target;
      }
    }
    public object TarketKey
    {
      get
      {
        return m_TargetKey;
      }
    }
    public ChangeEffectLevel ChangeLevel
    {
      get
      {
        return m_ChangeLevel;
      }
    }
    public System.Collections.Generic.IDictionary<TargetKey, TargetType> List
    {
      get
      {
        return m_Dictionary;
      }
    }
    public void Undo()
    {
      // Callbacks win over the dictionary and receive only the value; the key is reachable through
      // TarketKey on this record. Undo removes whatever value is stored under the key.
      if (m_UndoCallback != null)
        m_UndoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_Dictionary != null)
        m_Dictionary.Remove(m_TargetKey);
    }

    public void Redo()
    {
      // IDictionary.Add throws if the key is already present, so the key must be absent whenever
      // Redo runs.
      if (m_RedoCallback != null)
        m_RedoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_Dictionary != null)
        m_Dictionary.Add(m_TargetKey, m_Target);
    }
  }

  /// <summary>
  /// Records removing an element from a non-generic list at a known index.
  /// </summary>
  public class UndoRecord_ListRemove : IUndoRecord
  {
    protected string m_Description;
    protected object m_Target;
    protected ListUndoHandler m_UndoCallback;
    protected ListRedoHandler m_RedoCallback;
    protected System.Collections.IList m_aList;
    protected int m_nIndex;
    protected object m_UserData;
    protected object m_UserData2;
    protected ChangeEffectLevel m_ChangeLevel;

    /// <summary>
    /// The index stays 0 here; with this constructor no list is set, so only the callbacks act.
    /// </summary>
    public UndoRecord_ListRemove(string sDescription, object oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback, ChangeEffectLevel change, object userData, object userData2)
    {
      m_Target = oTarget;
      m_Description = sDescription;
      m_UndoCallback = undoCallback;
      m_RedoCallback = redoCallback;
      m_UserData = userData;
      m_UserData2 = userData2;
      m_ChangeLevel = change;
    }
    public UndoRecord_ListRemove(string sDescription, object oTarget, System.Collections.IList aList, int nIndex, ChangeEffectLevel change, object userData, object userData2)
    {
      m_Target = oTarget;
      m_Description = sDescription;
      m_aList = aList;
      m_nIndex = nIndex;
      m_UserData = userData;
      m_UserData2 = userData2;
      m_ChangeLevel = change;
    }

    public UndoRecord_ListRemove(string sDescription, object oTarget, System.Collections.IList aList, int nIndex, ChangeEffectLevel change)
    {
      m_Target = oTarget;
      m_Description = sDescription;
      m_aList = aList;
      m_nIndex = nIndex;
      m_ChangeLevel = change;
    }
    public string Description
    {
      get
      {
        return m_Description;
      }
    }
    public int Index
    {
      get
      {
        return m_nIndex;
      }
    }
    public object Target
    {
      get
      {
        return m_Target;
      }
    }
    public object UserData
    {
      get
      {
        return m_UserData;
      }
    }
    public object UserData2
    {
      get
      {
        return m_UserData2;
      }
    }
    public ChangeEffectLevel ChangeLevel
    {
      get
      {
        return m_ChangeLevel;
      }
    }
    public System.Collections.IList List
    {
      get
      {
        return m_aList;
      }
    }

    public void Undo()
    {
      // Reinserts at the recorded index, which must still lie between 0 and the list's Count. A
      // negative index leaves the list untouched.
      if (m_UndoCallback != null)
        m_UndoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_aList != null && m_nIndex >= 0)
        m_aList.Insert(m_nIndex, m_Target);
    }

    public void Redo()
    {
      // Removes by position, whatever element now occupies that index.
      if (m_RedoCallback != null)
        m_RedoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_aList != null && m_nIndex >= 0)
        m_aList.RemoveAt(m_nIndex);
    }
  }

	/// <summary>
	/// Inverse of UndoRecord_ListRemove: Undo removes at the index and Redo inserts there again,
	/// under the same index rules.
	/// </summary>
	public class UndoRecord_ListInsert : IUndoRecord
  {
    protected string m_Description;
    protected object m_Target;
    protected ListUndoHandler m_UndoCallback;
    protected ListRedoHandler m_RedoCallback;
    protected System.Collections.IList m_aList;
    protected int m_nIndex;
    protected object m_UserData;
    protected object m_UserData2;
    protected ChangeEffectLevel m_ChangeLevel;

    public UndoRecord_ListInsert(string sDescription, object oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback,
      ChangeEffectLevel changeLevel, object userData, object userData2)
    {
      m_Target = oTarget;
      m_Description = sDescription;
      m_UndoCallback = undoCallback;
      m_RedoCallback = redoCallback;
      m_ChangeLevel = changeLevel;
      m_UserData = userData;
      m_UserData2 = userData2;
    }
		public UndoRecord_ListInsert(string sDescription, object oTarget, System.Collections.IList aList, int nIndex,
      ChangeEffectLevel changeLevel, object userData, object userData2)
    {
      m_Target = oTarget;
      m_Description = sDescription;
      m_aList = aList;
      m_nIndex = nIndex;
      m_ChangeLevel = changeLevel;
      m_UserData = userData;
      m_UserData2 = userData2;
    }
    public string Description
    {
      get
      {
        return m_Description;
      }
    }
    public int Index
    {
      get
      {
        return m_nIndex;
      }
    }
    public object Target
    {
      get
      {
        return m_Target;
      }
    }
    public object UserData
    {
      get
      {
        return m_UserData;
      }
    }
    public object UserData2
    {
      get
      {
        return m_UserData2;
      }
    }
    public ChangeEffectLevel ChangeLevel
    {
      get
      {
        return m_ChangeLevel;
      }
    }
    public System.Collections.IList List
    {
      get
      {
        return m_aList;
      }
    }

    public void Undo()
    {
      if (m_UndoCallback != null)
        m_UndoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_aList != null && m_nIndex >= 0)
        m_aList.RemoveAt(m_nIndex);
    }

    public void Redo()
    {
      if (m_RedoCallback != null)
        m_RedoCallback(this, m_Target, out m_ChangeLevel);
      else if (m_aList != null && m_nIndex >= 0)
        m_aList.Insert(m_nIndex, m_Target);
    }
  }

	/// <summary>
	/// Undo and Redo move the UI under the given root back to or forward to a stored location.
	/// </summary>
	public class UndoRecord_UINavigation : IUndoUINavigation, IUndoRecord
	{
		public UndoRecord_UINavigation(QuataTro.Automation.UILocator oldLoc, QuataTro.Automation.UILocator newLoc, IVectorableUI uiRoot)
		{
			m_OldLocation = oldLoc;
			m_NewLocation = newLoc;
			m_RootUI = uiRoot;
      // Both locators must be non-null, since their ShortText fills the resource format here;
      // changing them later through the setters does not update the description.
      m_Description = string.Format(QuataTro.Util.GlobalResources.NavigateFromTo, oldLoc.ShortText, newLoc.ShortText);
    }

    private QuataTro.Automation.UILocator m_OldLocation;
    public QuataTro.Automation.UILocator OldLocation
    {
      get
      {
        return m_OldLocation;
      }
      set
      {
        m_OldLocation = value;
      }
    }

    private QuataTro.Automation.UILocator m_NewLocation;
		public QuataTro.Automation.UILocator Newlocation
		{
			get
			{
				return m_NewLocation;
			}
			set
			{
				m_NewLocation = value;
			}
		}

		private IVectorableUI m_RootUI;

		#region IUndoRecord Members

		public void Undo()
		{
      m_RootUI.NavigateTo(m_OldLocation, 0);
		}

		public void Redo()
		{
      m_RootUI.NavigateTo(m_NewLocation, 0);
		}

    private string m_Description;
		public string Description
		{
			get
			{
				return m_Description;
			}
      set
      {
        m_Description = value;
      }
		}

    public ChangeEffectLevel ChangeLevel
    {
      // Always Default, whatever locations are involved.
      get { return ChangeEffectLevel.Default; }
    }

		#endregion
	}


	/// <summary>
	/// Snapshot of an ArrayList's whole contents, restored in place.
	/// </summary>
	public class UndoRecord_ArrayChange : IUndoRecord
	{
		protected string m_Description;

		protected System.Collections.ArrayList m_Target;
		protected System.Collections.ArrayList m_OldValue;
		protected System.Collections.ArrayList m_NewValue;
		protected ChangeEffectLevel m_ChangeLevel;

    /// <summary>
    /// Gets the list whose contents change.
    /// </summary>
		public object Target
		{
			get
			{
				return m_Target;
			}
		}
		#region IUndoRecord Members
    /// <summary>
    /// Creates a new undo record.
    /// </summary>
    /// <param name="sDescription">The description of the action to be undone.</param>
    /// <param name="target">The object whose values are to change.</param>
		public UndoRecord_ArrayChange(System.Collections.ArrayList target, string sDescription)
		{
			m_Target = target;
			m_Description = sDescription;
			// Shallow copy: elements are shared, so changes inside element objects are not undone.
			m_OldValue = new System.Collections.ArrayList(m_Target);
			m_ChangeLevel = ChangeEffectLevel.Default;
		}
    /// <summary>
    /// Creates a new undo record.
    /// </summary>
    /// <param name="sDescription">The description of the action to be undone.</param>
    /// <param name="target">The object whose values are to change.</param>
    /// <param name="change">A flag which indicates the changes that will occur when the undo operation is performed.</param>
		public UndoRecord_ArrayChange(System.Collections.ArrayList target, string sDescription, ChangeEffectLevel change)
		{
			m_Target = target;
			m_Description = sDescription;
			m_OldValue = new System.Collections.ArrayList(m_Target);
			m_ChangeLevel = change;
		}

    /// <summary>
    /// Notifies the record that the contents of the list were changed after its construction.
    /// </summary>
    /// <remarks>If you create an undo record following changes to an object itself, then you will
    /// need to notify the record after the changes with this method. Otherwise, the list's old value
    /// will also reflect the later changes. If it is never called, the contents found at the first
    /// Undo or Redo are taken as the new contents.</remarks>
    public void SetNewArray()
    {
      m_NewValue = new System.Collections.ArrayList(m_Target);
    }

    /// <summary>
    /// Undoes the changes.
    /// </summary>
  public void Undo()
    {
      // The first Undo must therefore run while the list still holds the changed contents; later
      // calls reuse that capture.
      if (m_NewValue == null)
        SetNewArray();
      // Clearing and refilling keeps the same list instance, so other references to it see the
      // restore.
      m_Target.Clear();
      m_Target.AddRange(m_OldValue);
    }

    /// <summary>
    /// Redoes the changes.
    /// </summary>
    public void Redo()
    {
      if (m_NewValue == null)
        SetNewArray();
      m_Target.Clear();
      m_Target.AddRange(m_NewValue);
    }

    /// <summary>
    /// Gets the changes caused by performing the undo operation.
    /// </summary>
		public ChangeEffectLevel ChangeLevel
		{
			get
			{
				return m_ChangeLevel;
			}
		}

    /// <summary>
    /// Gets or sets the description of the undone operation.
    /// </summary>
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}
		#endregion
	}


	/// <summary>
	/// Same scheme for a StringCollection; strings are immutable, so the copied arrays fully
	/// preserve the contents.
	/// </summary>
	public class UndoRecord_StringCollectionChange : IUndoRecord
	{
		protected string m_Description;

		protected System.Collections.Specialized.StringCollection m_Target;
		protected string[] m_OldValue;
		protected string[] m_NewValue;
		protected ChangeEffectLevel m_ChangeLevel;

		#region IUndoRecord Members
    /// <summary>
    /// Creates a new undo record.
    /// </summary>
    /// <param name="sDescription">The description of the action to be undone.</param>
    /// <param name="target">The object whose values is to change.</param>
		public UndoRecord_StringCollectionChange(System.Collections.Specialized.StringCollection target, string sDescription)
		{
			m_Target = target;
			m_Description = sDescription;
			m_OldValue = new string[target.Count];
			target.CopyTo(m_OldValue, 0);
			m_ChangeLevel = ChangeEffectLevel.Default;
		}

    /// <summary>
    /// Creates a new undo record.
    /// </summary>
    /// <param name="sDescription">The description of the action to be undone.</param>
    /// <param name="target">The object whose values are to change.</param>
    /// <param name="change">A flag which indicates the changes that will occur when the undo operation is performed.</param>
		public UndoRecord_StringCollectionChange(System.Collections.Specialized.StringCollection target, string sDescription, ChangeEffectLevel change)
		{
			m_Target = target;
			m_Description = sDescription;
			m_OldValue = new string[target.Count];
			target.CopyTo(m_OldValue, 0);
			m_ChangeLevel = change;
		}

    /// <summary>
    /// Notifies the record that the contents of the collection were changed after its construction.
    /// </summary>
    /// <remarks>If you create an undo record following changes to an object itself, then you will
    /// need to notify the record after the changes with this method. Otherwise, the collection's old value
    /// will also reflect the later changes. If it is never called, the contents found at the first
    /// Undo or Redo are taken as the new contents.</remarks>
    public void SetNewArray()
    {
      m_NewValue = new string[ m_Target.Count];
      m_Target.CopyTo(m_NewValue, 0);
    }

    /// <summary>
    /// Undoes the changes.
    /// </summary>
    public void Undo()
    {
      // As with UndoRecord_ArrayChange, the first Undo captures the new state, so it must run
      // while the collection still holds the changed contents.
      if (m_NewValue == null)
        SetNewArray();
      // Refilled in place, so existing references to the collection see the restored strings.
      m_Target.Clear();
      m_Target.AddRange(m_OldValue);
    }

    /// <summary>
    /// Redoes the changes.
    /// </summary>
    public void Redo()
    {
      if (m_NewValue == null)
        SetNewArray();
      m_Target.Clear();
      m_Target.AddRange(m_NewValue);
    }

    /// <summary>
    /// Gets the changes caused by performing the undo operation.
    /// </summary>
		public ChangeEffectLevel ChangeLevel
		{
			get
			{
				return m_ChangeLevel;
			}
		}

    /// <summary>
    /// Gets or sets the description of the undone operation.
    /// </summary>
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}
		#endregion
	}
}
