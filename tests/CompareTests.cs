/*
 * Covers the compare framework: building a compare schema from an assembly's interfaces, merging a
 * newer schema into it, comparing two objects under the schema into a tree of result nodes, and
 * writing that tree to XML and reading it back. ICmpPump and ICmpValve are the interfaces the
 * schema is built from, and Pump and Valve implement them. NewPump takes the valve list as names,
 * where a trailing '*' marks an open valve. Iface and Prop look up schema entries by the
 * interface's full name and cast them to the concrete classes, so their settings can be changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Compare;
using Xunit;

public interface ICmpPump
{
	string Name { get; }
	double Speed { get; }
	ICmpValve Valve { get; }
	IEnumerable Valves { get; }
}

public interface ICmpValve
{
	string Name { get; }
	bool Open { get; }
}

public class CompareTests
{
	class Valve : ICmpValve
	{
		public string Name { get; set; }
		public bool Open { get; set; }
	}

	class Pump : ICmpPump
	{
		public string Name { get; set; }
		public double Speed { get; set; }
		public ICmpValve Valve { get; set; }
		public IEnumerable Valves { get; set; }
	}

	static Pump NewPump(double speed, bool open, params string[] valves)
	{
		// "B*" gives a valve named B that is open; "B" gives a closed one.
		return new Pump { Name = "P1", Speed = speed, Valve = new Valve { Name = "V0", Open = open },
			Valves = Array.ConvertAll(valves, v => new Valve { Name = v.TrimEnd('*'), Open = v.EndsWith("*") }) };
	}

	static CompareSchemaInterface Iface(CompareSchema schema, Type type)
	{
		return (CompareSchemaInterface)schema.GetInterfaceCompareSettings(type.FullName);
	}

	static CompareSchemaProperty Prop(CompareSchema schema, Type type, string name)
	{
		return (CompareSchemaProperty)Iface(schema, type).GetPropertyCompareSettings(name);
	}

	[Fact]
	public void SchemaFromAssemblyAndUpdate()
	{
		var schema = new CompareSchema("s", "1", "", "");
		// ICmpPump starts as NoCompare and its Speed as ValueCompare with its CLR type name. The
		// test class itself gets no entry.
		CompareHelper.DumpAssemblyToSchema(schema, typeof(ICmpPump).Assembly);
		Assert.Equal(typeof(ICmpPump).Assembly.FullName, schema.AssemblyNames[0]);
		Assert.Equal(CompareMethod.NoCompare, Iface(schema, typeof(ICmpPump)).InterfaceMethod);
		Assert.Equal(new[] { "Name", "Speed", "Valve", "Valves" }, Sorted(Iface(schema, typeof(ICmpPump)).GetProperties()));
		Assert.Equal("System.Double", Prop(schema, typeof(ICmpPump), "Speed").DataType);
		Assert.Equal(CompareMethod.ValueCompare, Prop(schema, typeof(ICmpPump), "Speed").PropertyMethod);
		Assert.Null(schema.GetInterfaceCompareSettings(typeof(CompareTests).FullName));

		// The newer schema drops ICmpValve and the Valve and Valves properties, changes Speed's
		// type, and adds Flow and the interface IMotor.
		var newer = new CompareSchema("s", "2", "", "");
		var pump = new CompareSchemaInterface(typeof(ICmpPump).FullName);
		pump.Properties.Add("Name", new CompareSchemaProperty("Name") { DataType = "System.String" });
		pump.Properties.Add("Speed", new CompareSchemaProperty("Speed") { DataType = "System.Int32" });
		pump.Properties.Add("Flow", new CompareSchemaProperty("Flow"));
		newer.Interfaces.Add(pump.InterfaceName, pump);
		newer.Interfaces.Add("IMotor", new CompareSchemaInterface("IMotor") { State = CompareState.ElementOK });
		// States set by hand on the old schema, to see which UpdateSchema keeps.
		Prop(schema, typeof(ICmpPump), "Name").State = CompareState.ElementOK;
		Prop(schema, typeof(ICmpPump), "Valves").State = CompareState.IgnoreElement;
		// Entries found only in the newer schema become NewElement and entries only in the old one
		// RemovedElement. A changed type gives ChangedElement and takes the new type. Valves keeps
		// IgnoreElement although it is gone, and Name keeps ElementOK.
		CompareHelper.UpdateSchema(schema, newer);

		Assert.Equal(CompareState.NewElement, schema.GetInterfaceCompareSettings("IMotor").State);
		Assert.Equal(CompareState.RemovedElement, Iface(schema, typeof(ICmpValve)).State);
		Assert.Equal(CompareState.NewElement, Prop(schema, typeof(ICmpPump), "Flow").State);
		Assert.Equal(CompareState.RemovedElement, Prop(schema, typeof(ICmpPump), "Valve").State);
		Assert.Equal(CompareState.IgnoreElement, Prop(schema, typeof(ICmpPump), "Valves").State);
		Assert.Equal(CompareState.ChangedElement, Prop(schema, typeof(ICmpPump), "Speed").State);
		Assert.Equal("System.Int32", Prop(schema, typeof(ICmpPump), "Speed").DataType);
		Assert.Equal(CompareState.ElementOK, Prop(schema, typeof(ICmpPump), "Name").State);
	}

	static string[] Sorted(string[] names)
	{
		// Sorted in place, so the test does not rely on the order GetProperties returns.
		Array.Sort(names);
		return names;
	}

	[Fact]
	public void CompareTwoObjects()
	{
		var schema = new CompareSchema("s", "1", "", "");
		CompareHelper.DumpAssemblyToSchema(schema, typeof(ICmpPump).Assembly);
		// Both interfaces are turned on for comparison, since the dump left them at NoCompare.
		Iface(schema, typeof(ICmpPump)).InterfaceMethod = CompareMethod.SubCompare;
		Iface(schema, typeof(ICmpValve)).InterfaceMethod = CompareMethod.SubCompare;
		Prop(schema, typeof(ICmpPump), "Speed").Level = CompareLevel.MajorDiff;
		Prop(schema, typeof(ICmpPump), "Valve").PropertyMethod = CompareMethod.SubCompare;
		// Valve is compared as a sub-object, and Valves as a collection whose items are paired by
		// their Name property.
		Prop(schema, typeof(ICmpPump), "Valves").PropertyMethod = CompareMethod.CollectionCompare;
		Prop(schema, typeof(ICmpPump), "Valves").CustomCompareMethod = "Name";

		var same = new CompareResultNode("P1", "a", "b", CompareResult.Equal, CompareLevel.NoDiff);
		// Equal values with the valve list reordered give no differences, so items are paired by
		// name, not by position.
		CompareHelper.Compare(same, schema, NewPump(10, true, "A", "B"), NewPump(10, true, "B", "A"));
		Assert.Empty(same.Differences);

		var diff = new CompareResultNode("P1", "a", "b", CompareResult.Equal, CompareLevel.NoDiff);
		// Speed goes from 10 to 12 and the single valve closes. In the list, A is only in the
		// first pump, B opens and C is only in the second.
		CompareHelper.Compare(diff, schema, NewPump(10, true, "A", "B"), NewPump(12, false, "B*", "C"));
		var byName = new Dictionary<string, ICompareResultNode>();
		foreach (ICompareResultNode node in diff.Differences)
			byName.Add(node.Description, node);
		Assert.Equal(3, byName.Count);

		ICompareResultNode speed = byName["Speed"];
		// Speed takes the MajorDiff level set above. The values come as strings, and the locations
		// are the labels given to the root node.
		Assert.Equal(new object[] { CompareResult.Modified, CompareLevel.MajorDiff, "10", "12", "a", "b" },
			new object[] { speed.Result, speed.Level, speed.Value1, speed.Value2, speed.Location1, speed.Location2 });

		// The Valve node holds one child per changed property, here Open going from True to False.
		ICompareResultNode open = byName["Valve"].Differences[0];
		Assert.Equal(new object[] { "Open", CompareResult.Modified, "True", "False" }, new object[] { open.Description, open.Result, open.Value1, open.Value2 });

		var items = new List<string>();
		foreach (ICompareResultNode node in byName["Valves"].Differences)
			items.Add(node.Description + " " + node.Result + " " + node.Level + " " + node.Differences.Count);
		items.Sort();
		// B is in both lists, so its node is Equal with one child (Open). A, found only in the
		// first list, is expected as "Added", and C, found only in the second, as "Removed"; both
		// are MinorDiff with no children.
		Assert.Equal(new[] { "B Equal NoDiff 1", "Item 'A' is Added MinorDiff 0", "Item 'C' is Removed MinorDiff 0" }, items);
	}

	[Fact]
	public void ResultTreeReadsBackFromXml()
	{
		var root = new CompareResultNode("P1", "a", "b", CompareResult.Equal, CompareLevel.NoDiff);
		var valve = new CompareResultNode("Valve", "a/v", "b/v", CompareResult.Equal, CompareLevel.MinorDiff);
		valve.Differences.Add(new CompareResultNode("Open", "a/v", "b/v", CompareResult.Modified, CompareLevel.MajorDiff, "True", "False"));
		root.Differences.Add(valve);
		root.Differences.Add(new CompareResultNode("Item 'C' is", CompareResult.Removed, CompareLevel.DocumentDiff));
		root.Differences.Add(new CompareResultNode("Limits", CompareResult.Modified, CompareLevel.MinorDiff, "1", "2", "3", "4"));
		// The bool argument sets IsRootNode, as the last assertion checks.
		root.Differences.Add(new CompareResultNode("Valves", true, CompareResult.Equal, CompareLevel.NoDiff));

		string xml = XmlDocWriterEx.WriteToString(root);
		var back = (CompareResultNode)XmlDocReaderEx.ReadString(xml, null, new CompareResultNode(), null);
		// Writing, reading and writing again gives the same XML, so the round trip loses nothing.
		Assert.Equal(xml, XmlDocWriterEx.WriteToString(back));
		ICompareResultNode open = back.Differences[0].Differences[0];
		Assert.Equal(new object[] { "Open", "b/v", CompareResult.Modified, CompareLevel.MajorDiff, "False" },
			new object[] { open.Description, open.Location2, open.Result, open.Level, open.Value2 });
		// A node built without values reads back with null values.
		Assert.Null(back.Differences[1].Value1);
		var limits = (CompareResultNode)back.Differences[2];
		Assert.Equal(new object[] { "3", "4", false, true }, new object[] { limits.Value3, limits.Value4, limits.IsRootNode, ((CompareResultNode)back.Differences[3]).IsRootNode });
	}
}
