/*
 * Checks the undo records: each one captures a change to an object or collection, and Undo and
 * Redo put back the before and after states. The Check helper asserts a record's description and
 * change level, then runs Undo followed by Redo and compares a state string after each. Join
 * renders any sequence as a comma list, with "null" for null items. The tests cover field,
 * property and shallow-copy records; add, remove and insert records over ArrayList, lists and
 * dictionaries; callback records; UI navigation; whole-content records; and the checks on target
 * types and indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

// Top level: the record finds a target's interface by its FullName, which a nested type's '+' name does not match.
public interface IUndoTestDevice { double Speed { get; set; } }
public interface IUndoTestPump : IUndoTestDevice { }

public class UndoRecordTests
{
	/// <summary>
	/// The public fields Slots and Count are what the field-change record sets, while Name, Rate
	/// and Speed are properties for the property-change record.
	/// </summary>
	public class Pump : IUndoTestPump
	{
		public string Name { get; set; }
		public int Rate { get; set; }
		public double Speed { get; set; }
		public int[] Slots;
		public int Count;
	}
	/// <summary>
	/// With a private backing field and no Clone, this type needs the shallow-copy record's
	/// field-by-field copy.
	/// </summary>
	public class Revised { int m_Rev = 1; public int Rev { get { return m_Rev; } set { m_Rev = value; } } }
	/// <summary>
	/// Clone through MemberwiseClone makes the type ICloneable; Text plus the inherited Rev show
	/// that the whole object is restored.
	/// </summary>
	public class Doc : Revised, ICloneable
	{
		public string Text = "old";
		public object Clone() { return MemberwiseClone(); }
	}
	/// <summary>
	/// ShortText supplies the text used in the navigation record's description and in Ui.At.
	/// </summary>
	class Loc : UILocator
	{
		string m_Text;
		public Loc(string text) { m_Text = text; }
		public override string ShortText { get { return m_Text; } }
	}
	/// <summary>
	/// Stores each navigation as the locator text followed by the options number, so "A0" means A
	/// with options 0.
	/// </summary>
	class Ui : IVectorableUI
	{
		public string At;
		public void NavigateTo(UILocator locator, int options) { At = locator.ShortText + options; }
	}

	/// <summary>Checks the record's Description and ChangeLevel, then that Undo gives the state before and Redo the state after.</summary>
	static void Check(IUndoRecord r, string description, ChangeEffectLevel level, Func<string> state, string before, string after)
	{
		Assert.Equal(description, r.Description);
		Assert.Equal(level, r.ChangeLevel);
		r.Undo();
		Assert.Equal(before, state());
		r.Redo();
		Assert.Equal(after, state());
	}

	/// <summary>
	/// Takes a non-generic IEnumerable so ArrayList, StringCollection, arrays and key collections
	/// can all be compared as one string.
	/// </summary>
	static string Join(IEnumerable list) { var s = new List<string>(); foreach (object o in list) s.Add(o == null ? "null" : o.ToString()); return string.Join(",", s); }

	[Fact]
	public void FieldChangeSetsTheFieldsBack()
	{
		var pump = new Pump { Slots = new[] { 1, 2 }, Count = 1 };
		// With one value, AddChangedValue stores only the old value and the new one comes later
		// from SetChangedValueNew; with two it takes both. Rate is added and then cancelled.
		var r = new UndoRecord_FieldChange(pump, "Edit");
		r.AddChangedValue("Count", pump.Count);
		r.AddChangedValue("Slots", pump.Slots, new[] { 3 });
		r.AddChangedValue("Rate", 0);
		r.CancelChangedValue("Rate");
		pump.Count = 5; pump.Slots = new[] { 3 };
		r.SetChangedValueNew("Count", 5);
		// Field-change records report ChangeEntireProgram.
		Check(r, "Edit", ChangeEffectLevel.ChangeEntireProgram, () => pump.Count + ":" + Join(pump.Slots), "1:1,2", "5:3");

		// A field that was null: Undo and Redo put the values back, and the array the field is given
		// is the record's own no more, so editing it in place leaves the record as it was.
		var empty = new Pump();
		var f = new UndoRecord_FieldChange(empty, "Fill");
		f.AddChangedValue("Slots", null);
		f.SetChangedValueNew("Slots", new[] { 4, 5 });
		empty.Slots = new[] { 4, 5 };
		Check(f, "Fill", ChangeEffectLevel.ChangeEntireProgram, () => empty.Slots == null ? "null" : Join(empty.Slots), "null", "4,5");
		empty.Slots[0] = 9;
		f.Undo(); f.Redo();
		Assert.Equal("4,5", Join(empty.Slots));
		r.Undo();
		// The same holds for the record built from two values: the 9 written into the live array
		// is gone after Redo and Undo, which give 1,2 again.
		pump.Slots[0] = 9;
		r.Redo(); r.Undo();
		Assert.Equal("1,2", Join(pump.Slots));

		// A field set to null.
		var g = new UndoRecord_FieldChange(pump, "Clear");
		// An explicit null as the new value is kept, so Redo sets the field back to null.
		g.AddChangedValue("Slots", pump.Slots, null);
		pump.Slots = null;
		Check(g, "Clear", ChangeEffectLevel.ChangeEntireProgram, () => pump.Slots == null ? "null" : Join(pump.Slots), "1,2", "null");
	}

	[Fact]
	public void PropertyChangeSetsThePropertiesBack()
	{
		var pump = new Pump { Name = "b", Rate = 2 };
		var r = new UndoRecord_PropertyChange(pump, "Rename");
		// This value's ChangeView level becomes the record's ChangeLevel. ToString shows a new
		// value not yet set as empty until SetChangedValueNew fills it in.
		r.AddChangedValue("Name", "a", "b", ChangeEffectLevel.ChangeView);
		r.AddChangedValue("Rate", 1);
		Assert.Equal("Set Properties on '" + pump + "': Change 'Name' from 'a' to 'b', Change 'Rate' from '1' to ''", r.ToString());
		r.SetChangedValueNew("Rate", 2);
		Assert.Equal("Set Properties on '" + pump + "': Change 'Name' from 'a' to 'b', Change 'Rate' from '1' to '2'", r.ToString());
		Check(r, "Rename", ChangeEffectLevel.ChangeView, () => pump.Name + pump.Rate, "a1", "b2");

		// Through an interface: the property is found on its base interface.
		var s = new UndoRecord_PropertyChange(pump, "Speed", typeof(IUndoTestPump));
		s.AddChangedValue("Speed", 1.5, 2.5, ChangeEffectLevel.ChangeEntireProgram);
		Check(s, "Speed", ChangeEffectLevel.ChangeEntireProgram, () => pump.Speed.ToString(System.Globalization.CultureInfo.InvariantCulture), "1.5", "2.5");
	}

	[Fact]
	public void ShallowCopyPutsTheWholeObjectBack()
	{
		var doc = new Doc();
		object target = doc;
		// SetModified captures the state after the edit. The state lambda reads doc itself, so
		// Undo and Redo must write the values into that same instance.
		var r = new UndoRecord_ShallowCopy(doc, ref target, "Read");
		doc.Text = "new"; doc.Rev = 2;
		r.SetModified(doc);
		Check(r, "Read", ChangeEffectLevel.ChangeView, () => doc.Text + doc.Rev, "old1", "new2");

		// An object that is not cloneable is copied field by field.
		var rev = new Revised();
		object revTarget = rev;
		var s = new UndoRecord_ShallowCopy(rev, ref revTarget, "Read");
		rev.Rev = 2;
		s.SetModified(rev);
		Check(s, "Read", ChangeEffectLevel.ChangeView, () => rev.Rev.ToString(), "1", "2");
	}

	[Fact]
	public void AddRecordsTakeTheItemOutAndPutItBack()
	{
		var al = new ArrayList { "a", "b" };
		// Each add record is built after its item is already in the collection: Undo takes the
		// item or key out and Redo adds it back.
		Check(new UndoRecord_ArrayListAdd("Add", "b", al, ChangeEffectLevel.ChangeView), "Add", ChangeEffectLevel.ChangeView, () => Join(al), "a", "a,b");
		var il = new ArrayList { "a", "b" };
		Check(new UndoRecord_ListAdd("Add", "b", il, ChangeEffectLevel.Default), "Add", ChangeEffectLevel.Default, () => Join(il), "a", "a,b");
		var gl = new List<int> { 1, 2 };
		Check(new UndoRecord_GenericListAdd<int>("Add", 2, gl, null, null, ChangeEffectLevel.ChangeNone), "Add", ChangeEffectLevel.ChangeNone, () => Join(gl), "1", "1,2");
		var d = new Dictionary<string, int> { { "x", 1 } };
		Check(new UndoRecord_GenericDictionaryAdd<string, int>("Add", "x", 1, d, ChangeEffectLevel.Default), "Add", ChangeEffectLevel.Default, () => Join(d.Keys), "", "x");
	}

	[Fact]
	public void RemoveRecordsPutTheItemsBackAtTheirIndex()
	{
		var al = new ArrayList { "a", "d" };
		// The removed items are given with the index they came from, so Undo inserts b and c at
		// index 1 and Redo removes them again.
		Check(new UndoRecord_ArrayListRemove("Cut", new object[] { "b", "c" }, al, 1, ChangeEffectLevel.Default), "Cut", ChangeEffectLevel.Default, () => Join(al), "a,b,c,d", "a,d");
		var gl = new List<int> { 1, 3 };
		Check(new UndoRecord_GenericListRemove<int>("Cut", 2, gl, 1, ChangeEffectLevel.ChangeView), "Cut", ChangeEffectLevel.ChangeView, () => Join(gl), "1,2,3", "1,3");
		var il = new ArrayList { "a" };
		Check(new UndoRecord_ListRemove("Cut", "b", il, 1, ChangeEffectLevel.ChangeView), "Cut", ChangeEffectLevel.ChangeView, () => Join(il), "a,b", "a");

		// The list has since shrunk: Undo pads it with nulls up to the index.
		var padded = new ArrayList { "a" };
		// Index 3 with a count of 1: Undo adds nulls at positions 1 and 2, then puts x at 3; Redo
		// removes only x.
		var r = new UndoRecord_ArrayListRemove("Cut", "x", padded, 3, ChangeEffectLevel.Default);
		Check(r, "Cut", ChangeEffectLevel.Default, () => Join(padded), "a,null,null,x", "a,null,null");
	}

	[Fact]
	public void InsertRecordsTakeTheItemOutAndPutItBack()
	{
		var il = new ArrayList { "a", "b", "c" };
		// Insert records are built after the insert: Undo removes the item at the index and Redo
		// inserts it there again.
		Check(new UndoRecord_ListInsert("Insert", "b", il, 1, ChangeEffectLevel.ChangeView, null, null), "Insert", ChangeEffectLevel.ChangeView, () => Join(il), "a,c", "a,b,c");
		var gl = new List<int> { 1, 2, 3 };
		Check(new UndoRecord_GenericListInsert<int>("Insert", 2, gl, 1, ChangeEffectLevel.Default, null, null), "Insert", ChangeEffectLevel.Default, () => Join(gl), "1,3", "1,2,3");
	}

	[Fact]
	public void CallbackRecordsCallTheCallerAndTakeItsChangeLevel()
	{
		var calls = new List<string>();
		// The callback records call these handlers instead of changing a list. Each handler sets
		// the level through its out parameter, and ChangeLevel shows the level from the last call.
		// The sender is the record itself, hence the True in the undo entry.
		ListUndoHandler undo = (object sender, object target, out ChangeEffectLevel level) => { calls.Add("undo " + target + (sender is IUndoRecord)); level = ChangeEffectLevel.ChangeView; };
		ListRedoHandler redo = (object sender, object target, out ChangeEffectLevel level) => { calls.Add("redo " + target); level = ChangeEffectLevel.ChangeEntireProgram; };
		var records = new IUndoRecord[]
		{
			new UndoRecord_ListAdd("x", "a", undo, redo, ChangeEffectLevel.Default, null, null),
			new UndoRecord_GenericListAdd<string>("x", "a", undo, redo, ChangeEffectLevel.Default, null, null),
			new UndoRecord_GenericListInsert<string>("x", "a", undo, redo, ChangeEffectLevel.Default, null, null),
			new UndoRecord_GenericDictionaryAdd<int, string>("x", 1, "a", undo, redo, ChangeEffectLevel.Default, null, null),
			new UndoRecord_ListRemove("x", "a", undo, redo, ChangeEffectLevel.Default, null, null),
			new UndoRecord_ListInsert("x", "a", undo, redo, ChangeEffectLevel.Default, null, null),
		};
		foreach (IUndoRecord r in records)
		{
			calls.Clear();
			r.Undo();
			Assert.Equal(ChangeEffectLevel.ChangeView, r.ChangeLevel);
			r.Redo();
			Assert.Equal(ChangeEffectLevel.ChangeEntireProgram, r.ChangeLevel);
			// Each record calls each handler once per Undo or Redo, with the item as the target.
			Assert.Equal(new[] { "undo aTrue", "redo a" }, calls);
		}
	}

	[Fact]
	public void UINavigationNavigatesTheCallersUI()
	{
		var ui = new Ui();
		var r = new UndoRecord_UINavigation(new Loc("A"), new Loc("B"), ui);
		// The description is built from both locators' ShortText; Undo navigates to the first and
		// Redo to the second, both with options 0.
		Check(r, "Navigate from A to B", ChangeEffectLevel.Default, () => ui.At, "A0", "B0");
	}

	[Fact]
	public void ContentRecordsPutTheOldAndNewContentsBack()
	{
		var al = new ArrayList { 1, 2 };
		// The contents are captured at construction, and SetNewArray captures them again after the
		// edit.
		var a = new UndoRecord_ArrayChange(al, "Sort", ChangeEffectLevel.ChangeView);
		al.Reverse();
		a.SetNewArray();
		Check(a, "Sort", ChangeEffectLevel.ChangeView, () => Join(al), "1,2", "2,1");
		var sc = new StringCollection { "a" };
		var s = new UndoRecord_StringCollectionChange(sc, "Edit");
		sc.Add("b");
		s.SetNewArray();
		Check(s, "Edit", ChangeEffectLevel.Default, () => Join(sc), "a", "a,b");

		// Without SetNewArray the contents at the first Undo or Redo are the new contents.
		a = new UndoRecord_ArrayChange(al, "Add", ChangeEffectLevel.ChangeView);
		al.Add(3);
		// Without SetNewArray, the first Undo takes the current contents as the new contents
		// before restoring the old ones.
		Check(a, "Add", ChangeEffectLevel.ChangeView, () => Join(al), "2,1", "2,1,3");
		a = new UndoRecord_ArrayChange(al, "Add", ChangeEffectLevel.ChangeView);
		al.Add(4);
		// Calling Redo first captures the current contents and then sets them, so nothing changes.
		a.Redo();
		Assert.Equal("2,1,3,4", Join(al));
		s = new UndoRecord_StringCollectionChange(sc, "Edit");
		sc.Add("c");
		Check(s, "Edit", ChangeEffectLevel.Default, () => Join(sc), "a,b", "a,b,c");
		s = new UndoRecord_StringCollectionChange(sc, "Edit");
		sc.Add("d");
		s.Redo();
		Assert.Equal("a,b,c,d", Join(sc));
	}

	[Fact]
	public void RecordsCheckTheirTargetTypeAndIndex()
	{
		var pump = new Pump();
		// Pump implements neither type, and the constructor throws GEFatalException in both cases.
		Assert.Throws<GEFatalException>(() => new UndoRecord_PropertyChange(pump, "x", typeof(IDisposable)));
		Assert.Throws<GEFatalException>(() => new UndoRecord_PropertyChange(pump, "x", typeof(Doc)));

		// A negative index leaves the list alone.
		var al = new ArrayList { "a" };
		var gl = new List<string> { "a" };
		foreach (IUndoRecord r in new IUndoRecord[]
		{
			new UndoRecord_ArrayListRemove("x", "b", al, -1, ChangeEffectLevel.Default),
			new UndoRecord_GenericListRemove<string>("x", "b", gl, -1, ChangeEffectLevel.Default),
			new UndoRecord_ListRemove("x", "b", al, -1, ChangeEffectLevel.Default),
			new UndoRecord_ListInsert("x", "b", al, -1, ChangeEffectLevel.Default, null, null),
			new UndoRecord_GenericListInsert<string>("x", "b", gl, -1, ChangeEffectLevel.Default, null, null),
		})
		{
			r.Undo(); r.Redo();
		}
		// With -1 as the index, none of the five records changes either list through Undo and
		// Redo.
		Assert.Equal("a|a", Join(al) + "|" + Join(gl));

		// Redo removes nothing when the removed range is no longer in the list.
		var gr = new UndoRecord_GenericListRemove<string>("x", new[] { "b", "c" }, gl, 0, ChangeEffectLevel.Default);
		gl.Clear();
		gr.Redo();
		Assert.Empty(gl);
	}
}
