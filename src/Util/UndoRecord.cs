/*
 * Undo/redo records that implement IUndoRecord, each capturing one kind of edit and replaying it
 * in either direction. The field and property records keep ordered lists of name/old/new entries
 * and apply them to a target by reflection. The shallow-copy record keeps whole-object snapshots
 * and copies them back into the same target instance. The list records add, remove or insert items
 * in an ArrayList, IList or List<T>, or hand the work to ListUndoHandler/ListRedoHandler
 * callbacks. Records hold references to the live target and list, so they act on whatever state
 * those have when Undo or Redo is called.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Records field edits on one target object and applies them by reflection in the order they
	/// were added; names must match instance fields of the target's runtime type, public or not.
	/// </summary>
	public class UndoRecord_FieldChange : IUndoRecord
	{
		/// <summary>
		/// Public and non-public instance members, used both for the field lookup and for the
		/// SetValue call.
		/// </summary>
		protected const BindingFlags m_ReflectionFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		protected object				m_Target;
		protected string				m_Description;

		// REM: Use an array list because we need ordering.
		protected ArrayList				m_ChangeItems = new ArrayList();

		public UndoRecord_FieldChange(object oTarget, string sDescription)
		{
			m_Target = oTarget;
			m_Description = sDescription;
		}
		public object Target
		{
			get { return m_Target; }
		}

		// add a property and its old value to the list of changed properties.
		public void AddChangedValue(string sPropertyName, object oOldValue)
		{
			// The item clones an array old value, so later edits to the target's array do not
			// alter the snapshot; NewValue stays null until SetChangedValueNew fills it, and Redo
			// would otherwise write that null.
			UndoRecord_FieldChangeItem item = new UndoRecord_FieldChangeItem(sPropertyName, oOldValue);
			
			m_ChangeItems.Add(item);
		}
		public void AddChangedValue(string sPropertyName, object oOldValue, object oNewValue)
		{
			// Arrays in either value are cloned at capture, as in the single-value overload.
			UndoRecord_FieldChangeItem item = new UndoRecord_FieldChangeItem(sPropertyName, oOldValue, oNewValue);
			
			m_ChangeItems.Add(item);
		}
		// Oops, we discovered new info.  Update the NewValue
		public void SetChangedValueNew(string sPropertyName, object oNewValue)
		{
			// Only the first item with a matching name is updated, and a name that was never added
			// is ignored; the new value is stored without cloning, unlike in the item
			// constructors.
			foreach(UndoRecord_FieldChangeItem item in m_ChangeItems)
			{
				if(item.PropertyName == sPropertyName)
				{
					item.NewValue = oNewValue;
					return;
				}
			}
		}

		// Erase a change record from the list of change records
		// ie this change turned out to be unneccessary, since it was back to its' original state
		public void CancelChangedValue(string sFieldName)
		{
			// Returning right after Remove ends the enumeration before it sees the change, because
			// moving on after modifying the ArrayList would throw InvalidOperationException; only
			// the first matching item is dropped.
			foreach(UndoRecord_FieldChangeItem item in m_ChangeItems)
			{
				if(item.PropertyName == sFieldName)
				{
					// delete the description of the change
					m_ChangeItems.Remove(item);
					return;
				}
			}
		}
		// set all the properties to their old values.
		public void Undo()
		{
			// Fields are looked up on the runtime type at each call, so one record works for
			// whatever class the target is; a name with no matching field gives null and the
			// SetValue call throws.
			Type				ClassType = m_Target.GetType();
			FieldInfo			field;

			foreach(UndoRecord_FieldChangeItem item in m_ChangeItems)
			{
				field = ClassType.GetField(item.PropertyName, m_ReflectionFlags);
				// Array snapshots are cloned again on the way out, so the target never shares the
				// stored array and later edits to the target cannot change what a second undo
				// restores.
				if(item.OldValue is Array)
				{
					field.SetValue(m_Target, ((Array)item.OldValue).Clone(), m_ReflectionFlags, null, null);
				}
				else
				{
					field.SetValue(m_Target, item.OldValue, m_ReflectionFlags, null, null);
				}
			}
		}
		public void Redo()
		{
			Type				ClassType = m_Target.GetType();
			FieldInfo			field;
            
			// This mirrors Undo but uses NewValue; items are replayed in the order added, so with
			// duplicate names the last item's value ends up in the field.
			foreach(UndoRecord_FieldChangeItem item in m_ChangeItems)
			{
				field = ClassType.GetField(item.PropertyName, m_ReflectionFlags);
				if(item.NewValue is Array)
				{
					field.SetValue(m_Target, ((Array)item.NewValue).Clone(), m_ReflectionFlags, null, null);
				}
				else
				{
					field.SetValue(m_Target, item.NewValue, m_ReflectionFlags, null, null);
				}
			}
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			// The level is fixed at ChangeEntireProgram whatever fields changed.
			get { return ChangeEffectLevel.ChangeEntireProgram; }
		}

		// Simple change item: basically records the name (and type) of one property that changed and its' old value
		private class UndoRecord_FieldChangeItem
		{
			protected string	m_sProperty;
			protected object	m_oOldValue;
			protected object	m_oNewValue;

			/// <summary>
			/// Without a new value the item's NewValue is null until it is set.
			/// </summary>
			public UndoRecord_FieldChangeItem(string sField, object oOldValue)
			{
				m_sProperty = sField;
				if(oOldValue is Array)
				{
					m_oOldValue = ((Array)oOldValue).Clone();
				}
				else
					m_oOldValue = oOldValue;
				
				m_oNewValue = null;
			}
			public UndoRecord_FieldChangeItem(string sField, object oOldValue, object oNewValue)
			{
				m_sProperty = sField;
				if(oOldValue is Array)
				{
					m_oOldValue = ((Array)oOldValue).Clone();
				}
				else
					m_oOldValue = oOldValue;

				if(oNewValue is Array)
				{
					m_oNewValue = ((Array)oNewValue).Clone();
				}
				else
					m_oNewValue = oNewValue;
			}
			public string PropertyName
			{
				get { return m_sProperty; }
			}
			public object OldValue 
			{
				get { return m_oOldValue; }
			}
			public object NewValue 
			{
				get { return m_oNewValue; }
				set { m_oNewValue = value; }
			}
		}
	}
	/// <summary>
	/// Records property edits applied through PropertyInfo lookups on m_TargetType, which may be
	/// the target's own type or a base class or interface it implements; each item keeps its own
	/// ChangeEffectLevel and the record reports the highest one.
	/// </summary>
	public class UndoRecord_PropertyChange : IUndoRecord
	{
		protected object				m_Target;
		protected string				m_Description;
		protected Type					m_TargetType;

		public override string ToString()
		{
			// Builds text such as "Set Properties on 'Box': Change 'Width' from '1' to '2', Change
			// 'Height' from '3' to '4'", adding the comma before every item except the first.
			string temp = "Set Properties on '" + m_Target.ToString() + "': ";
			bool bFirst = true;
			foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
			{
				if(!bFirst)
					temp += ", ";
				temp += item.ToString();
				bFirst = false;
			}
			return temp;
		}


		// REM: Use an array list because we need ordering.
		protected ArrayList				m_ChangeItems = new ArrayList();

		public UndoRecord_PropertyChange(object target, string description)
		{
			// Lookups then use the runtime type.
			m_Target = target; m_TargetType = target.GetType();
			m_Description = description;
		}
		public UndoRecord_PropertyChange(object target, string description, Type targetType)
		{
			m_Target = target;
			m_Description = description;
			m_TargetType = targetType;
			
			// A different type is accepted only if the target implements it (for an interface) or
			// derives from it; otherwise construction fails with GEFatalException. Supplying a
			// base or interface type limits lookups to the properties that type exposes.
			if(m_Target.GetType() != targetType)
			{
				// must be an interface or subclass of targetType
				if(targetType.IsInterface)
				{
					if(m_Target.GetType().GetInterface(targetType.FullName) == null)
					{
						throw new GEFatalException("Don't do that");
					}
				}
				else
				{
					if(m_Target.GetType().IsSubclassOf(targetType) == false)
					{
						throw new GEFatalException("Don't do that");
					}
				}
			}
		}
		public object Target
		{
			get { return m_Target; }
		}
		public Type TargetType
		{
			get { return m_TargetType; }
		}
		// add a property and its old value to the list of changed properties.
		public void AddChangedValue(string sPropertyName, object oOldValue)
		{
			UndoRecord_PropertyChangeItem item = new UndoRecord_PropertyChangeItem(sPropertyName, oOldValue);
			
			m_ChangeItems.Add(item);
		}
		/// <summary>
		/// This is the only overload that sets a ChangeEffectLevel. Items from the two-argument
		/// overload keep the enum's default value, and their NewValue is null until
		/// SetChangedValueNew sets it.
		/// </summary>
		public void AddChangedValue(string sPropertyName, object oOldValue, object oNewValue, ChangeEffectLevel change)
		{
			UndoRecord_PropertyChangeItem item = new UndoRecord_PropertyChangeItem(sPropertyName, change, oOldValue, oNewValue);
			
			m_ChangeItems.Add(item);
		}
		// Oops, we discovered new info.  Update the NewValue
		public void SetChangedValueNew(string sPropertyName, object oNewValue)
		{
			// Only the first item with a matching name is updated; an unknown name is ignored.
			foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
			{
				if(item.PropertyName == sPropertyName)
				{
					item.NewValue = oNewValue;
					return;
				}
			}
		}

		// Erase a change record from the list of change records
		// ie this change turned out to be unneccessary, since it was back to its' original state
		public void CancelChangedValue(string sPropertyName)
		{
			// The early return after Remove stops the foreach before it can observe the modified
			// list.
			foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
			{
				if(item.PropertyName == sPropertyName)
				{
					// delete the description of the change
					m_ChangeItems.Remove(item);
					return;
				}
			}
		}
		// set all the properties to their old values.
		public void Undo()
		{
			PropertyInfo		property;

			foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
			{
				property = null;
				// first see if the property is in the object.
				try
				{
					// GetProperty with a name alone searches public properties and throws
					// AmbiguousMatchException when several share that name, as overloaded indexers
					// named Item do. The fallback then picks the one whose return type equals
					// OldValue's runtime type, which needs a non-null OldValue.
					property = m_TargetType.GetProperty(item.PropertyName);
				}
				catch (System.Reflection.AmbiguousMatchException)
				{
					// ok, try a specific type for the indexer (if we're calling an indexed property like 'self[blah]')
					property = m_TargetType.GetProperty(item.PropertyName, item.OldValue.GetType());
				}

				// no good?  ok, search all the base interfaces
				if(property == null)
				{
					// Interfaces are searched next because an explicitly implemented property is
					// not found by its plain name on the class, and when m_TargetType is itself an
					// interface, GetProperty does not return its inherited interfaces' properties;
					// the first interface that has the name wins.
					foreach(Type t in m_TargetType.GetInterfaces())
					{
						try
						{
							property = t.GetProperty(item.PropertyName);
						}
						catch (System.Reflection.AmbiguousMatchException)
						{
							// ok, try a specific type for the indexer (if we're calling an indexed property like 'self[blah]')
							property = t.GetProperty(item.PropertyName, item.OldValue.GetType());
						}
						
						if(property != null)
							break;
					}
				}

				// If no type had the property, property is still null here and this call throws;
				// the null index argument sets it as a non-indexed property.
				property.SetValue(m_Target, item.OldValue, null);
			}
		}
		public void Redo()
		{
			PropertyInfo		property;
            
			// This uses the same lookup as Undo but writes NewValue, and the first fallback
			// matches on NewValue's type.
			foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
			{
				property = null;
				// first see if the property is in the object.
				try
				{
					property = m_TargetType.GetProperty(item.PropertyName);
				}
				catch (System.Reflection.AmbiguousMatchException)
				{
					// ok, try a specific type for the indexer (if we're calling an indexed property like 'self[blah]')
					property = m_TargetType.GetProperty(item.PropertyName, item.NewValue.GetType());
				}

				// no good?  ok, search all the base interfaces
				if(property == null)
				{
					foreach(Type t in m_TargetType.GetInterfaces())
					{
						try
						{
							property = t.GetProperty(item.PropertyName);
						}
						catch (System.Reflection.AmbiguousMatchException)
						{
							// ok, try a specific type for the indexer (if we're calling an indexed property like 'self[blah]')
							property = t.GetProperty(item.PropertyName, item.OldValue.GetType());
						}
						
						if(property != null)
							break;
					}
				}
				property.SetValue(m_Target, item.NewValue, null);
			}
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		/// <summary>
		/// Exposes the live list, so callers can read or alter the items directly.
		/// </summary>
		public ArrayList ChangeItems
		{
			get { return m_ChangeItems; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get 
			{
				// Starts at ChangeNone and keeps the greatest level by the enum's numeric order,
				// so an empty record reports ChangeNone.
				ChangeEffectLevel effect = ChangeEffectLevel.ChangeNone;
				foreach(UndoRecord_PropertyChangeItem item in m_ChangeItems)
				{
					if(item.ChangeEffect > effect)
						effect = item.ChangeEffect;
				}
				return effect;
			}
		}

		// Simple change item: basically records the name (and type) of one property that changed and its' old value
		public class UndoRecord_PropertyChangeItem
		{
			protected string				m_sProperty;
			protected ChangeEffectLevel		m_ChangeLevel;
			protected object				m_oOldValue;
			protected object				m_oNewValue;

			/// <summary>
			/// No level is set here, so m_ChangeLevel keeps the enum's default.
			/// </summary>
			public UndoRecord_PropertyChangeItem(string sProperty, object oOldValue)
			{
				m_sProperty = sProperty;
				m_oOldValue = oOldValue;
				m_oNewValue = null;
			}
			public UndoRecord_PropertyChangeItem(string sProperty, ChangeEffectLevel change, object oOldValue, object oNewValue)
			{
				m_sProperty = sProperty;
				m_ChangeLevel = change;
				m_oOldValue = oOldValue;
				m_oNewValue = oNewValue;
			}
			public string PropertyName
			{
				get { return m_sProperty; }
			}
			public ChangeEffectLevel ChangeEffect
			{
				get { return m_ChangeLevel; }
			}
			public object OldValue 
			{
				get { return m_oOldValue; }
			}
			public object NewValue 
			{
				get { return m_oNewValue; }
				set { m_oNewValue = value; }
			}
			public override string ToString()
			{
        
				// Null values join as empty text, for example "Change 'Name' from '' to 'x'".
				return "Change '" + m_sProperty + "' from '" + m_oOldValue + "' to '" + m_oNewValue + "'";
			}
		}
	}
	
	// Used for tracking when a whole object is replaced (like when you do a Read(XmlTextReader...)
	public class UndoRecord_ShallowCopy : IUndoRecord
	{
		/// <summary>
		/// The live object that Undo and Redo write into; the two snapshots below are separate
		/// instances, so the target can change freely between captures.
		/// </summary>
		protected object				m_Target;
		protected object				m_oOriginal;
		protected object				m_oModified;
		protected string				m_Description;
		/// <summary>
		/// Defaults to ChangeView; callers can change it through the setter.
		/// </summary>
		protected ChangeEffectLevel		m_ChangeLevel = ChangeEffectLevel.ChangeView;

		public UndoRecord_ShallowCopy(object oOriginal, ref object oTarget, string sDescription)
		{
			m_Description = sDescription;
			// The original must be captured before the target is modified. Value types are kept as
			// the boxed copy, ICloneable objects are copied through their own Clone, and others go
			// into a new instance made without running a constructor and filled by
			// ObjectCopier.ShallowCopy. oTarget is a ref parameter, but only its current reference
			// is stored.
			if (oOriginal.GetType().IsValueType == true)
				m_oOriginal = oOriginal;
			else if(oOriginal is ICloneable)
				m_oOriginal = ((ICloneable)oOriginal).Clone();
			else
			{
				m_oOriginal = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(oOriginal.GetType());
				ObjectCopier.ShallowCopy(oOriginal.GetType(), oOriginal, m_oOriginal);
			}

			m_Target = oTarget;
		}
		public void SetModified(object oModified)
		{
			// Must be called after the change and before Redo, since Redo reads m_oModified and
			// fails on null; the snapshot rules match the constructor's.
			if (oModified.GetType().IsValueType == true)
				m_oModified = oModified;
			else if(oModified is ICloneable)
				m_oModified = ((ICloneable)oModified).Clone();
			else
			{
				m_oModified = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(oModified.GetType());
				ObjectCopier.ShallowCopy(oModified.GetType(), oModified, m_oModified);
			}
		}
		public void Undo()
		{
			// For reference types the snapshot is copied into the existing target instance, so
			// every holder of that reference sees the restored state; for value types only
			// m_Target inside this record is replaced.
			if(m_oOriginal.GetType().IsValueType == true)
				m_Target = m_oOriginal;
			else
				ObjectCopier.ShallowCopy(m_oOriginal.GetType(), m_oOriginal, m_Target);
		}
		public void Redo()
		{
			if(m_oModified.GetType().IsValueType == true)
				m_Target = m_oModified;
			else
			{
				ObjectCopier.ShallowCopy(m_oModified.GetType(), m_oModified, m_Target);
			}
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
			set { m_ChangeLevel = value; }
		}
	}

	/// <summary>
	/// Keeps a description, a target and a level; Undo and Redo make no change.
	/// </summary>
	public class UndoRecord_ObjectDelete : IUndoRecord
	{
		protected string				m_Description;
		protected object				m_Target;
		protected ChangeEffectLevel		m_ChangeLevel;
		public UndoRecord_ObjectDelete(string sDescription, object oTarget, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}

		public void Undo()
		{
		}
		public void Redo()
		{
		}
	}

	/// <summary>
	/// Keeps a description, a target and a level; Undo and Redo make no change.
	/// </summary>
	public class UndoRecord_ObjectCreate : IUndoRecord
	{
		protected string				m_Description;
		protected object				m_Target;
		protected ChangeEffectLevel		m_ChangeLevel;
		public UndoRecord_ObjectCreate(string sDescription, object oTarget, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}

		public void Undo()
		{
		}
		public void Redo()
		{
		}
	}

	/// <summary>
	/// Undo removes the first element equal to the target by Equals, and Redo appends it at the
	/// end, so the item can come back at a different position than before.
	/// </summary>
	public class UndoRecord_ArrayListAdd : IUndoRecord
	{
		protected string				m_Description;
		protected object				m_Target;
		protected ArrayList				m_aList;
		protected ChangeEffectLevel		m_ChangeLevel;
		public UndoRecord_ArrayListAdd(string sDescription, object oTarget, ArrayList aList, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}
		public object List
		{
			get { return m_aList; }
		}
		public void Undo()
		{
			m_aList.Remove(m_Target);
		}
		public void Redo()
		{
			m_aList.Add(m_Target);
		}
	}
	/// <summary>
	/// Records a contiguous run of items taken out of an ArrayList starting at m_Index; a negative
	/// index makes Undo and Redo do nothing.
	/// </summary>
	public class UndoRecord_ArrayListRemove : IUndoRecord
	{
		protected string				m_Description;
		protected object[]				m_Targets;
		protected ArrayList				m_List;
		protected int					m_Index;
		protected ChangeEffectLevel		m_ChangeLevel;

		public UndoRecord_ArrayListRemove(string sDescription, object oTarget, ArrayList aList, int nIndex, ChangeEffectLevel change)
		{
			// Wraps the single item so that both constructors share the array form.
			m_Targets = new object[1]; m_Targets[0] = oTarget;
			m_Description = sDescription;
			m_List = aList;
			m_Index = nIndex;
			m_ChangeLevel = change;
		}
		public UndoRecord_ArrayListRemove(string sDescription, object[] oTargets, ArrayList aList, int nIndex, ChangeEffectLevel change)
		{
			m_Targets = oTargets;
			m_Description = sDescription;
			m_List = aList;
			m_Index = nIndex;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}
		public object List
		{
			get { return m_List; }
		}

		public virtual void Undo()
		{
			// pad the list up to the index
			if(m_Index >= 0)
			{
				// Pads with nulls when the list has shrunk below the index. For example, Count 2
				// and index 4 adds two nulls to make Count 4, and the items are inserted at 4;
				// InsertRange accepts an index equal to Count.
				while(m_Index > m_List.Count)
				{
					m_List.Add(null);
				}
				// insert removed items
				m_List.InsertRange(m_Index, m_Targets);
			}
		}
		public virtual void Redo()
		{
			// take them out again
			if(m_Index >= 0)
			{
				// The run is removed only when it fits whole: index 3 with 2 targets needs Count
				// of at least 5, otherwise nothing is removed. It removes whatever now sits at
				// those positions and does not search for the targets.
				if(m_Index + m_Targets.GetLength(0) <= m_List.Count)
				{
					m_List.RemoveRange(m_Index, m_Targets.GetLength(0));
				}
			}
		}
	}

	/// <summary>
	/// Either calls the ListUndoHandler/ListRedoHandler callbacks or, when they are null, removes
	/// or appends m_Target in m_aList; with neither set, Undo and Redo do nothing.
	/// </summary>
	public class UndoRecord_ListAdd : IUndoRecord
	{
		protected string				m_Description;
		protected object				m_Target;

		protected ListUndoHandler		m_UndoCallback;
		protected ListRedoHandler		m_RedoCallback;

		protected IList					m_aList;
		protected object				m_UserData2;
		protected object				m_UserData;
		protected ChangeEffectLevel		m_ChangeLevel;

		public UndoRecord_ListAdd(string sDescription, object oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback, ChangeEffectLevel change, object userData, object userData2)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_UndoCallback = undoCallback;
			m_RedoCallback = redoCallback;
			m_UserData = userData;
			m_UserData2 = userData2;
			m_ChangeLevel = change;
		}
		public UndoRecord_ListAdd(string sDescription, object oTarget, IList aList, object userData, object userData2, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_UserData = userData;
			m_UserData2 = userData2;
			m_ChangeLevel = change;
		}
		public UndoRecord_ListAdd(string sDescription, object oTarget, IList aList, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public object UserData
		{
			get { return m_UserData; }
		}
		public object UserData2
		{
			get { return m_UserData2; }
		}
		public object Target
		{
			get { return m_Target; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}

		public IList List
		{
			get { return m_aList; }
		}
		public void Undo()
		{
			if(m_UndoCallback != null)
			{
				// The callback receives this record and the target and sets m_ChangeLevel through
				// its out parameter, so ChangeLevel reports the last undo or redo rather than the
				// constructor's value.
				m_UndoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null)
			{
				m_aList.Remove(m_Target);
			}
		}
		public void Redo()
		{
			if(m_RedoCallback != null)
			{
				m_RedoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null)
			{
				m_aList.Add(m_Target);
			}
		}
	}

	/// <summary>
	/// Generic form of UndoRecord_ListAdd working on IList&lt;TargetType&gt;; the callbacks still
	/// receive the target as object, boxed for value types.
	/// </summary>
	public class UndoRecord_GenericListAdd<TargetType> : IUndoRecord
	{
		protected string				m_Description;
		protected TargetType			m_Target=default(TargetType);

		protected ListUndoHandler		m_UndoCallback;
		protected ListRedoHandler		m_RedoCallback;

		protected IList<TargetType>		m_aList;
		protected object				m_UserData2;
		protected object				m_UserData;
		protected ChangeEffectLevel		m_ChangeLevel;

		public UndoRecord_GenericListAdd(string sDescription, TargetType oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback, ChangeEffectLevel change, object userData, object userData2)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_UndoCallback = undoCallback;
			m_RedoCallback = redoCallback;
			m_UserData = userData;
			m_UserData2 = userData2;
			m_ChangeLevel = change;
		}
		public UndoRecord_GenericListAdd(string sDescription, TargetType oTarget, IList<TargetType> aList, object userData, object userData2, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_UserData = userData;
			m_UserData2 = userData2;
			m_ChangeLevel = change;
		}
		public UndoRecord_GenericListAdd(string sDescription, TargetType oTarget, IList<TargetType> aList, ChangeEffectLevel change)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public object UserData
		{
			get { return m_UserData; }
		}
		public object UserData2
		{
			get { return m_UserData2; }
		}
		public object Target
		{
			get { return m_Target; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}

		public IList<TargetType> List
		{
			get { return m_aList; }
		}
		public void Undo()
		{
			if(m_UndoCallback != null)
			{
				m_UndoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null)
			{
				// IList<T>.Remove takes the first equal element and returns false without throwing
				// when none is present.
				m_aList.Remove(m_Target);
			}
		}
		public void Redo()
		{
			if(m_RedoCallback != null)
			{
				m_RedoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null)
			{
				m_aList.Add(m_Target);
			}
		}
	}

	/// <summary>
	/// Generic form of UndoRecord_ArrayListRemove, working on a List&lt;TargetType&gt;.
	/// </summary>
	public class UndoRecord_GenericListRemove<TargetType> : IUndoRecord
	{
		protected string				m_Description;
		protected TargetType[]			m_Targets;
		protected List<TargetType>		m_List;
		protected int					m_Index;
		protected ChangeEffectLevel		m_ChangeLevel;

		public UndoRecord_GenericListRemove(string sDescription, TargetType oTarget, List<TargetType> aList, int nIndex, ChangeEffectLevel change)
		{
			m_Targets = new TargetType[1]; m_Targets[0] = oTarget;
			m_Description = sDescription;
			m_List = aList;
			m_Index = nIndex;
			m_ChangeLevel = change;
		}
		public UndoRecord_GenericListRemove(string sDescription, TargetType[] oTargets, List<TargetType> aList, int nIndex, ChangeEffectLevel change)
		{
			m_Targets = oTargets;
			m_Description = sDescription;
			m_List = aList;
			m_Index = nIndex;
			m_ChangeLevel = change;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}
		public IList<TargetType> List
		{
			get { return m_List; }
		}

		public virtual void Undo()
		{
			// There is no null padding here, so an index beyond Count makes InsertRange throw
			// ArgumentOutOfRangeException.
			if(m_Index >= 0)
			{
				// insert removed items
				m_List.InsertRange(m_Index, m_Targets);
			}
		}
		public virtual void Redo()
		{
			// take them out again
			if(m_Index >= 0)
			{
				// The same bounds rule as the ArrayList version applies: the run is removed only
				// if it fits entirely.
				if(m_Index + m_Targets.GetLength(0) <= m_List.Count)
				{
					m_List.RemoveRange(m_Index, m_Targets.GetLength(0));
				}
			}
		}
	}
	/// <summary>
	/// Records an insertion at a fixed index; unless callbacks were supplied, Undo removes whatever
	/// sits at m_nIndex and Redo inserts the target back there.
	/// </summary>
	public class UndoRecord_GenericListInsert<TargetType> : IUndoRecord
	{
		protected string				m_Description;
		protected TargetType			m_Target=default(TargetType);

		protected ListUndoHandler		m_UndoCallback;
		protected ListRedoHandler		m_RedoCallback;

		protected IList<TargetType>		m_aList;
		protected int					m_nIndex;

		protected object				m_UserData;
		protected object				m_UserData2;
		protected ChangeEffectLevel		m_ChangeLevel;

		public UndoRecord_GenericListInsert(string sDescription, TargetType oTarget, ListUndoHandler undoCallback, ListRedoHandler redoCallback, ChangeEffectLevel changeLevel, object userData, object userData2)
		{
			// The callback form leaves m_aList null and m_nIndex at 0, so only the callbacks act.
			m_Target = oTarget;
			m_Description = sDescription;
			m_UndoCallback = undoCallback;
			m_RedoCallback = redoCallback;
			m_ChangeLevel = changeLevel;
			m_UserData = userData;
			m_UserData2 = userData2;
		}
		public UndoRecord_GenericListInsert(string sDescription, TargetType oTarget, IList<TargetType> aList, int nIndex, ChangeEffectLevel changeLevel, object userData, object userData2)
		{
			m_Target = oTarget;
			m_Description = sDescription;
			m_aList = aList;
			m_nIndex = nIndex;
			m_ChangeLevel = changeLevel;
			m_UserData = userData;
			m_UserData2 = userData2;
		}
		// get the description of this change event.
		public string Description
		{
			get { return m_Description; }
		}
		public int Index
		{
			get { return m_nIndex; }
		}
		public TargetType Target
		{
			get { return m_Target; }
		}
		public object UserData
		{
			get { return m_UserData; }
		}
		public object UserData2
		{
			get { return m_UserData2; }
		}
		public ChangeEffectLevel ChangeLevel
		{
			get { return m_ChangeLevel; }
		}
		public IList<TargetType> List
		{
			get { return m_aList; }
		}
		public void Undo()
		{
			if(m_UndoCallback != null)
			{
				m_UndoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null && m_nIndex >= 0)
			{
				// Removes by position, not by value, so this needs the list to have the same
				// layout as right after the insert. For example, with index 2, an item inserted
				// earlier at 0 shifts the target to 3 and a different element is removed.
				m_aList.RemoveAt(m_nIndex);
			}
		}
		public void Redo()
		{
			if(m_RedoCallback != null)
			{
				m_RedoCallback(this, m_Target, out m_ChangeLevel);
			}
			else if(m_aList != null && m_nIndex >= 0)
			{
				// Insert accepts an index up to Count; a larger index throws.
				m_aList.Insert(m_nIndex, m_Target);
			}
		}
	}
}
