/*
 * Builds comparison schemas from assembly metadata, merges an older schema with a newer one, and
 * compares two object graphs under a schema into a tree of CompareResultNode differences.
 * DumpAssemblyToSchema records interfaces and their properties as schema entries. UpdateSchema,
 * UpdateInterface and UpdateProperty then reconcile a base schema with a freshly dumped one,
 * marking entries as new, removed or changed and leaving both holding the same keys. Compare walks
 * the schema-listed interfaces of the first root and, by each entry's CompareMethod, hands off to
 * CompareInterface for property checks or to CompareCollection for key-matched element checks;
 * both recurse back into Compare for nested objects. Each place that appends a difference clears
 * the static m_OnlyProgramNode flag, which the starting-node overload of CompareCollection raises
 * after adding its header node. NewGetter separately emits a delegate that reads an instance
 * property as object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Threading;

using QuataTro;
using QuataTro.Automation;

namespace QuataTro.Util.Compare
{

    /// <summary>
    /// Holds only static members, and its state in g_LastID and m_OnlyProgramNode is shared by
    /// every caller in the process rather than kept per comparison.
    /// </summary>
    public class CompareHelper
    {
        /// <summary>
        /// Counter for the names of dynamic methods built by NewGetter; it is raised with
        /// Interlocked.Increment, so each call gets a distinct suffix, e.g. Getter1 then Getter2,
        /// even when called from several threads.
        /// </summary>
        private static int g_LastID;

        /// <summary>
        /// Adds one CompareSchemaInterface per interface type in the assembly, each filled with a
        /// ValueCompare entry for every property it declares; classes, structs and other
        /// non-interface types are ignored.
        /// </summary>
        public static void DumpAssemblyToSchema(CompareSchema schema, System.Reflection.Assembly theAssembly)
        {
            // An assembly already recorded by full name is skipped, so dumping the same assembly
            // twice leaves the schema unchanged and records its version only once.
            if (schema.AssemblyNames.Contains(theAssembly.FullName))
            {
                return;
            }

            schema.AssemblyNames.Add(theAssembly.FullName);
            AssemblyName aName = theAssembly.GetName();
            schema.AssemblyVersions.Add(aName.Version.ToString());

            // Assembly.GetTypes returns every type defined in the assembly, including non-public
            // and nested ones, so internal interfaces become schema entries too.
            System.Type[] types = theAssembly.GetTypes();
            foreach (System.Type type in types)
            {
                if (type.IsInterface)
                {
                    // The entry is keyed by the interface's full name, which is the same key
                    // Compare later looks up through Type.FullName, so the two must match exactly.
                    CompareSchemaInterface i = new CompareSchemaInterface(type.FullName);
                    DumpInterfaceToSchema(i, type);
                    // When an interface of that name is already present, for instance from another
                    // assembly dumped earlier, the existing entry is kept and the freshly built
                    // one is discarded.
                    if (!schema.Interfaces.Contains(i.InterfaceName))
                    {
                        schema.Interfaces.Add(i.InterfaceName, i);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the interface entry to NoCompare and adds a ValueCompare entry per property;
        /// Compare does nothing with an interface while its method stays NoCompare.
        /// </summary>
        public static void DumpInterfaceToSchema(CompareSchemaInterface iface, System.Type itype)
        {
            iface.InterfaceMethod = CompareMethod.NoCompare;
            // On an interface type, GetProperties lists only the properties that interface
            // declares itself, not those of interfaces it inherits; inherited ones appear only
            // under the base interface's own entry, if that interface is dumped.
            PropertyInfo[] properties = itype.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                CompareSchemaProperty p = new CompareSchemaProperty(property.Name);
                DumpPropertyToSchema(p,property);
                // Properties sharing a name, such as overloaded indexers, collapse to the first
                // one encountered.
                if (!iface.Properties.Contains(p.PropertyName))
                {
                    iface.Properties.Add(p.PropertyName, p);
                }
            }
        }

        /// <summary>
        /// Marks the property for a plain value check and stores its type name as text, e.g.
        /// System.Int32; UpdateProperty compares these strings to detect a type change.
        /// </summary>
        public static void DumpPropertyToSchema(CompareSchemaProperty prop, PropertyInfo iProp)
        {
            prop.PropertyMethod = CompareMethod.ValueCompare;
            prop.DataType = iProp.PropertyType.ToString();
        }

        /// <summary>
        /// Merges newSchema into baseSchema in three passes; on return both hold the same interface
        /// keys, and an entry that only one side had is added as the same object to both schemas.
        /// </summary>
        public static void UpdateSchema(CompareSchema baseSchema, CompareSchema newSchema)
        {
            IDictionaryEnumerator baseEnum, newEnum;
            //Add new interfaces to base
            newEnum = newSchema.Interfaces.GetEnumerator();
            newEnum.Reset();
            while (newEnum.MoveNext())
            {
                // Adding to baseSchema here does not disturb the loop, which enumerates
                // newSchema's collection only.
                if (!baseSchema.Interfaces.Contains(newEnum.Key))
                {
                    // The state is set after the Add on the very object just stored, so base and
                    // new schema both see NewElement for it.
                    baseSchema.Interfaces.Add(newEnum.Key, newEnum.Value);
                    ((CompareSchemaInterface)newEnum.Value).State = CompareState.NewElement;
                }
            }
            //Compare from Base to new, looking for removed interfaces
            baseEnum = baseSchema.Interfaces.GetEnumerator();
            baseEnum.Reset();
            while (baseEnum.MoveNext())
            {
                // Interfaces added by the first pass are now in both schemas, so only keys that
                // exist solely in the base reach this branch.
                if (!newSchema.Interfaces.Contains(baseEnum.Key))
                {
                    // An IgnoreElement or FlagElement mark on the base entry survives; any other
                    // state is overwritten with RemovedElement.
                    if (((CompareSchemaInterface)baseEnum.Value).State != CompareState.IgnoreElement
                        && ((CompareSchemaInterface)baseEnum.Value).State != CompareState.FlagElement)
                    {
                        ((CompareSchemaInterface)baseEnum.Value).State = CompareState.RemovedElement;
                    }
                    // Copying the removed entry into newSchema makes the key sets equal, which the
                    // third pass relies on when it looks each base key up in newSchema; only
                    // baseSchema is being enumerated here, so changing newSchema is allowed.
                    newSchema.Interfaces.Add(baseEnum.Key, baseEnum.Value);
                }
            }
            //Compare left over
            baseEnum = baseSchema.Interfaces.GetEnumerator();
            baseEnum.Reset();
            while (baseEnum.MoveNext())
            {
                CompareSchemaInterface baseI = baseEnum.Value as CompareSchemaInterface;
                // Pairs each base entry with whatever newSchema.GetInterfaceCompareSettings
                // returns for the same key; for a key only one side had, both schemas hold one
                // shared entry, so if that entry is returned UpdateInterface receives the same
                // object twice and changes nothing.
                CompareSchemaInterface newI = newSchema.GetInterfaceCompareSettings(baseEnum.Key as string) as CompareSchemaInterface;
                UpdateInterface(baseI, newI);
            }

        }

        /// <summary>
        /// Applies the same three-pass merge as UpdateSchema to the property entries of one
        /// interface pair, marking properties NewElement, RemovedElement or, through
        /// UpdateProperty, ChangedElement.
        /// </summary>
        public static void UpdateInterface(CompareSchemaInterface oldI, CompareSchemaInterface newI)
        {
            IDictionaryEnumerator baseEnum, newEnum;
            //Add new properties to base
            newEnum = newI.Properties.GetEnumerator();
            newEnum.Reset();
            while (newEnum.MoveNext())
            {
                if (!oldI.Properties.Contains(newEnum.Key))
                {
                    // The property entry is now shared by both interfaces and is stamped
                    // NewElement right after the Add.
                    oldI.Properties.Add(newEnum.Key, newEnum.Value);
                    ((CompareSchemaProperty)newEnum.Value).State = CompareState.NewElement;
                }
            }
            //Compare from Base to new, looking for removed properties
            baseEnum = oldI.Properties.GetEnumerator();
            baseEnum.Reset();
            while (baseEnum.MoveNext())
            {
                if (!newI.Properties.Contains(baseEnum.Key))
                {
                    // IgnoreElement and FlagElement marks on the old property are kept; every
                    // other state becomes RemovedElement.
                    if (((CompareSchemaProperty)baseEnum.Value).State != CompareState.IgnoreElement
                        && ((CompareSchemaProperty)baseEnum.Value).State != CompareState.FlagElement)
                    {
                        ((CompareSchemaProperty)baseEnum.Value).State = CompareState.RemovedElement;
                    }
                    // Adding the removed property to newI gives both interfaces the same keys
                    // before the final pass looks each old key up in newI.
                    newI.Properties.Add(baseEnum.Key, baseEnum.Value);
                }
            }
            //Compare left over
            baseEnum = oldI.Properties.GetEnumerator();
            baseEnum.Reset();
            while (baseEnum.MoveNext())
            {
                CompareSchemaProperty baseP = baseEnum.Value as CompareSchemaProperty;
                // newP is fetched from newI by the same key; the two earlier passes ensure newI
                // holds every key that oldI has.
                CompareSchemaProperty newP = newI.GetPropertyCompareSettings(baseEnum.Key as string) as CompareSchemaProperty;
                UpdateProperty(baseP, newP);
            }
        }

        /// <summary>
        /// Only the data type is reconciled: when the recorded type names differ the old entry
        /// takes the new name and is marked ChangedElement, e.g. System.Int16 becoming
        /// System.Int32; the compare method and other settings on oldP are left as they were.
        /// </summary>
        public static void UpdateProperty(CompareSchemaProperty oldP, CompareSchemaProperty newP)
        {
            // Type names are compared as plain strings, so entries with identical names count as
            // unchanged whatever assembly the types come from.
            if (oldP.DataType != newP.DataType)
            {
                oldP.DataType = newP.DataType;
                oldP.State = CompareState.ChangedElement;
            }
        }

        /// <summary>
        /// Compares two objects under the schema and appends what differs as children of results;
        /// only interfaces implemented by root1's runtime type are consulted, and root2 is read
        /// through those same interfaces.
        /// </summary>
        public static void Compare(CompareResultNode results, CompareSchema schema, Object root1, Object root2)
        {
            // A null node or a null root ends the comparison without adding anything, so a value
            // missing on one side is not reported here; schema is not checked and must be
            // non-null.
            if (results == null || root1 == null || root2 == null)
            {
                return;
            }
            System.Type rootType1 = root1.GetType();

            // GetInterfaces returns every interface the type implements, including inherited ones,
            // so an object matching several schema entries is compared once per matching entry
            // into the same results node.
            System.Type[] ifaceList = rootType1.GetInterfaces();
            foreach (System.Type iface in ifaceList)
            {
                // Lookups use FullName, the same key that DumpAssemblyToSchema writes.
                if (schema.Interfaces.Contains(iface.FullName))
                {
                    CompareSchemaInterface ifSchema = schema.GetInterfaceCompareSettings(iface.FullName) as CompareSchemaInterface;
                    // SubCollectionCompare takes both branches: the object's own properties are
                    // compared first, then its elements as a collection.
                    if (ifSchema.InterfaceMethod==CompareMethod.SubCompare || ifSchema.InterfaceMethod == CompareMethod.SubCollectionCompare)
                    {
                        CompareInterface(results, iface, schema, ifSchema, root1, root2);
                    }
                    // CollectionCompare on its own skips the property checks and compares only the
                    // elements.
                    if (ifSchema.InterfaceMethod == CompareMethod.SubCollectionCompare || ifSchema.InterfaceMethod == CompareMethod.CollectionCompare)
                    {
                        // Both roots must be enumerable; if either is not, the collection branch
                        // adds nothing.
                        if (root1 is System.Collections.IEnumerable && root2 is System.Collections.IEnumerable)
                        {
                            // Whatever GetCustomCompareMethod(null) returns is used as the name of
                            // the element property that keys the match; a null or empty name makes
                            // CompareCollection fall back to Name or ToString keys.
                            CompareCollection(results, ifSchema.GetCustomCompareMethod(null),
                                schema,
                                ((System.Collections.IEnumerable)root1).GetEnumerator(),
                                ((System.Collections.IEnumerable)root2).GetEnumerator());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches elements of two sequences by key, reports elements found only on the first side
        /// as Added and only on the second as Removed, and compares matched pairs recursively,
        /// keeping them only when they differ. One enumerator may be null and is then treated as
        /// empty; when both are null nothing happens.
        /// </summary>
        public static void CompareCollection(CompareResultNode results, string sKey,
            CompareSchema schema, IEnumerator enum1, IEnumerator enum2)
        {
            if (enum1 == null && enum2 == null)
            {
                return;
            }
            // Each dictionary maps a key to the first element that produced it; later elements
            // with the same key are dropped and never compared.
            Dictionary<Object, Object> col1 = new Dictionary<Object, Object>();
            Dictionary<Object, Object> col2 = new Dictionary<Object, Object>();

            //key = null in a sub-collection with no key specification decendents will play out interfaces
            //IProgram  index 0
            //  IUserBlock index 0
            //     IUserBlock index 0
            //  IUserBlock index 1

            if (sKey == "")
            {
                // An empty key name is treated like null, so the property lookup below is skipped
                // and the fallback keys are used.
                sKey = null;
            }

            if (enum1 != null)
            {
                // Reset rewinds the enumerator, so one already advanced by the caller is still
                // read from the start.
                enum1.Reset();
                while (enum1.MoveNext())
                {
                    // Null elements are skipped outright, so they are neither matched nor
                    // reported.
                    if (enum1.Current != null)
                    {
                        Object key = null;
                        if (sKey != null)
                        {
                            // The key property is looked up on each element's runtime type; an
                            // element that has no such property falls through to the fallback key.
                            PropertyInfo p = enum1.Current.GetType().GetProperty(sKey);
                            if (p != null)
                            {
                                try
                                {
                                    // A getter that throws is swallowed and leaves key null, which
                                    // also falls through to the fallback; non-string values are
                                    // turned into text, e.g. an int 7 becomes "7", so keys from
                                    // both sides compare as strings.
                                    key = p.GetValue(enum1.Current, null);
                                    if (!(key is string) && key != null)
                                    {
                                        key = key.ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                       
                        // Fallback key is the Name of the first matching interface in the order
                        // IProgram, ITopUserBlock, IUserBlock, IBlock, IEgdPage, IEgdExchange,
                        // IEgdRefDevice, otherwise the element's ToString; the order decides the
                        // key for an element implementing several of them.
                        if (key == null)
                        {
                            if (enum1.Current is IProgram)
                            {
                                IProgram item = enum1.Current as IProgram;
                                key = item.Name;
                            }
                            else if (enum1.Current is ITopUserBlock)
                            {
                                ITopUserBlock item = enum1.Current as ITopUserBlock;
                                key = item.Name;
                            }
                            else if (enum1.Current is IUserBlock)
                            {
                                IUserBlock item = enum1.Current as IUserBlock;
                                key = item.Name;
                            }
                            else if (enum1.Current is IBlock)
                            {
                                IBlock item = enum1.Current as IBlock;
                                key = item.Name;
                            }                            
                            else if (enum1.Current is IEgdPage)
                            {
                                IEgdPage item = enum1.Current as IEgdPage;
                                key = item.Name;
                            }
                            else if (enum1.Current is IEgdExchange)
                            {
                                IEgdExchange item = enum1.Current as IEgdExchange;
                                key = item.Name;
                            }
                            else if (enum1.Current is IEgdRefDevice)
                            {
                                IEgdRefDevice item = enum1.Current as IEgdRefDevice;
                                key = item.Name;
                            }
                            else
                            {
                                key = enum1.Current.ToString();
                            }
                        }

                        // Elements whose key is null or empty are left out; the string cast
                        // requires every key to be a string at this point, as the property path
                        // and ToString give.
                        if (key != null && (string)key != "" && !col1.ContainsKey(key))
                        {
                            col1.Add(key, enum1.Current);
                        }
                    }
                }
            }

            // The second side is keyed exactly like the first, so the same element on both sides
            // yields the same key and can be matched.
            if (enum2 != null)
            {
                enum2.Reset();
                while (enum2.MoveNext())
                {
                    if (enum2.Current != null)                    
                    {
                        Object key = null;
                        if (sKey != null)
                        {
                            PropertyInfo p = enum2.Current.GetType().GetProperty(sKey);
                            if (p != null)
                            {
                                try
                                {
                                    key = p.GetValue(enum2.Current, null);
                                    if (!(key is string) && key != null)
                                    {
                                        key = key.ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (key == null)
                        {
                            if (enum2.Current is IProgram)
                            {
                                IProgram item = enum2.Current as IProgram;
                                key = item.Name;
                            }
                            else if (enum2.Current is ITopUserBlock)
                            {
                                ITopUserBlock item = enum2.Current as ITopUserBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IUserBlock)
                            {
                                IUserBlock item = enum2.Current as IUserBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IBlock)
                            {
                                IBlock item = enum2.Current as IBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdPage)
                            {
                                IEgdPage item = enum2.Current as IEgdPage;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdExchange)
                            {
                                IEgdExchange item = enum2.Current as IEgdExchange;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdRefDevice)
                            {
                                IEgdRefDevice item = enum2.Current as IEgdRefDevice;
                                key = item.Name;
                            }
                            else
                            {
                                key = enum2.Current.ToString();
                            }
                        }

                        if (key != null && (string)key != "" && !col2.ContainsKey(key))
                        {
                            col2.Add(key, enum2.Current);
                        }
                    }
                }
            }

            // Walks the first side's keys; every match is removed from col2, so after this loop
            // col2 holds only elements with no counterpart on the first side.
            IDictionaryEnumerator col1e = col1.GetEnumerator();

            while (col1e.MoveNext())
            {
                if (col2.ContainsKey(col1e.Key))
                {
                    Object o = col2[col1e.Key];
                    string location1 = "";
                    string location2 = "";
                    // A side's location comes from its element when that element is ILocatable
                    // with a non-null Location; otherwise the parent node's location for that side
                    // is inherited.
                    if (col1e.Value is ILocatable && 
                        ((ILocatable)col1e.Value).Location != null)
                    {
                        location1 = ((ILocatable)col1e.Value).Location.ToString();
                    }
                    if (o is ILocatable &&
                        ((ILocatable)o).Location != null)
                    {
                        location2 = ((ILocatable)o).Location.ToString();
                    }

                    if (location1 == "")
                    {
                        location1 = results.Location1;
                    }
                    if (location2 == "")
                    {
                        location2 = results.Location2;
                    }

                    // The child is created as Equal with NoDiff and named by the key; Compare
                    // fills it, and it is attached only if it gained at least one difference, so
                    // unchanged elements leave no trace in the tree.
                    CompareResultNode child = new CompareResultNode(col1e.Key.ToString(), location1, location2, CompareResult.Equal, CompareLevel.NoDiff);
                    Compare(child, schema, col1e.Value, o);
                    if (child.Differences.Count > 0)
                    {
                        results.Differences.Add(child);
                        // Attaching any difference clears the shared OnlyProgramNode flag.
                        m_OnlyProgramNode = false;
                    }

                    // Removing the matched key keeps it out of the Removed pass below; col2 is not
                    // the dictionary being enumerated, so this does not break the loop.
                    col2.Remove(col1e.Key);
                }
                else
                {
                    string location1 = "";
                    string location2 = "";
                    if (col1e.Value is ILocatable &&
                        ((ILocatable)col1e.Value).Location != null)
                    {
                        location1 = ((ILocatable)col1e.Value).Location.ToString();
                    }
                    if (location1 == "")
                    {
                        location1 = results.Location1;
                    }
                    // The element has no counterpart on the second side, so location2 is taken
                    // from the parent.
                    location2 = results.Location2;
                    // The description reads, for example, Item 'Block7' is; the node is marked
                    // Added and takes the parent's Level rather than a level of its own.
                    string descString = string.Format("Item '{0}' is", col1e.Key.ToString());
                    results.Differences.Add(new CompareResultNode(descString, location1, location2, CompareResult.Added, results.Level));
                    m_OnlyProgramNode = false;
                }
            }

            // Whatever is left in col2 had no key match on the first side and is reported as
            // Removed, with location1 taken from the parent.
            IDictionaryEnumerator col2e = col2.GetEnumerator();
            col2e.Reset();
            while (col2e.MoveNext())
            {
                string location1 = "";
                string location2 = "";
                if (col2e.Value is ILocatable &&
                        ((ILocatable)col2e.Value).Location != null)
                {
                    // Unlike the other branches, location2 gets no fallback from the parent here,
                    // so it stays an empty string when the element carries no location.
                    location2 = ((ILocatable)col2e.Value).Location.ToString();
                }
                location1 = results.Location1;

                string descString = string.Format("Item '{0}' is", col2e.Key.ToString());
                results.Differences.Add(new CompareResultNode(descString, location1, location2, CompareResult.Removed, results.Level));
                m_OnlyProgramNode = false;
            }
        }

        /// <summary>
        /// Compiles a delegate that reads an instance property from an object and returns it as
        /// object, boxing value types, so repeated reads avoid reflection invocation; returns null
        /// for a null property, one with no getter, or a static getter.
        /// </summary>
        static public CompareGetter NewGetter(PropertyInfo propertyInfo, System.Type rootType)
        {
            if (propertyInfo == null)
            {
                return null;
            }

            // GetGetMethod(true) also returns non-public getters, so private and internal property
            // getters are accepted.
            MethodInfo getMethodInfo = propertyInfo.GetGetMethod(true);
            if (getMethodInfo == null)
            {
                return null;
            }

            // Static getters are refused because the emitted body always passes its argument as
            // the instance.
            if (getMethodInfo.IsStatic)
            {
                return null;
            }

            // Interlocked.Increment keeps the counter consistent when several threads build
            // getters at once.
            int id = Interlocked.Increment(ref g_LastID);
            string methodName = "Getter" + id;
            System.Type getterReturnType = typeof(object);
            System.Type[] getterParamTypes = new System.Type[] { typeof(object) };

            // Tying the dynamic method to rootType gives its body the same access to rootType's
            // members that rootType's own methods have, which lets it call a non-public getter
            // declared there.
            DynamicMethod dynamicMethod =
                new DynamicMethod(methodName, getterReturnType, getterParamTypes, rootType);
            ILGenerator ilgen = dynamicMethod.GetILGenerator();

            // The object argument is handed to the getter with no cast or type check, so callers
            // must pass an instance of the property's declaring type.
            ilgen.Emit(OpCodes.Ldarg_0);
            // Callvirt calls the getter with virtual dispatch on that instance.
            ilgen.Emit(OpCodes.Callvirt, getMethodInfo);
            System.Type rt = getMethodInfo.ReturnType;
            // Value-type results such as int are boxed to fit the object return type;
            // reference-type results are returned as they are.
            if (rt.IsValueType)
            {
                ilgen.Emit(OpCodes.Box, rt);
            }
            ilgen.Emit(OpCodes.Ret);

            // CreateDelegate binds only if CompareGetter takes one object and returns object,
            // matching the signature built above.
            return (CompareGetter)dynamicMethod.CreateDelegate(typeof(CompareGetter));
        }

        /// <summary>
        /// Raised by the starting-node overload of CompareCollection when it adds its header node
        /// and lowered by each difference appended afterwards, so it stays true only if no
        /// difference followed; being static, it shows the latest write by any comparison.
        /// </summary>
        public static bool OnlyProgramNode
        {
            get
            {
                return m_OnlyProgramNode;
            }
            set
            {
                m_OnlyProgramNode = value;
            }
        }

        /// <summary>
        /// Matches elements exactly like the five-argument overload, except that a header node
        /// named sSrartingNode is appended to results just before the first element of the first
        /// side is handled; nested calls use the five-argument overload, so the header appears only
        /// at this level.
        /// </summary>
        public static void CompareCollection(CompareResultNode results, string sKey, 
            CompareSchema schema, IEnumerator enum1, IEnumerator enum2, string sSrartingNode)
        {
            if (enum1 == null && enum2 == null)
            {
                return;
            }
            Dictionary<Object, Object> col1 = new Dictionary<Object, Object>();
            Dictionary<Object, Object> col2 = new Dictionary<Object, Object>();

            //key = null in a sub-collection with no key specification decendents will play out interfaces
            //IProgram  index 0
            //  IUserBlock index 0
            //     IUserBlock index 0
            //  IUserBlock index 1

            if (sKey == "")
            {
                sKey = null;
            }

            if (enum1 != null)
            {
                enum1.Reset();
                while (enum1.MoveNext())
                {
                    if (enum1.Current != null)
                    {
                        Object key = null;
                        if (sKey != null)
                        {
                            PropertyInfo p = enum1.Current.GetType().GetProperty(sKey);
                            if (p != null)
                            {
                                try
                                {
                                    key = p.GetValue(enum1.Current, null);
                                    if (!(key is string) && key != null)
                                    {
                                        key = key.ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (key == null)
                        {
                            if (enum1.Current is IProgram)
                            {
                                IProgram item = enum1.Current as IProgram;
                                key = item.Name;
                            }
                            else if (enum1.Current is ITopUserBlock)
                            {
                                ITopUserBlock item = enum1.Current as ITopUserBlock;
                                key = item.Name;
                            }
                            else if (enum1.Current is IUserBlock)
                            {
                                IUserBlock item = enum1.Current as IUserBlock;
                                key = item.Name;
                            }
                            else if (enum1.Current is IBlock)
                            {
                                IBlock item = enum1.Current as IBlock;
                                key = item.Name;
                            }
                            else if (enum1.Current is IEgdPage)
                            {
                                IEgdPage item = enum1.Current as IEgdPage;
                                key = item.Name;
                            }
                            else if (enum1.Current is IEgdExchange)
                            {
                                IEgdExchange item = enum1.Current as IEgdExchange;
                                key = item.Name;
                            }
                            else if (enum1.Current is IEgdRefDevice)
                            {
                                IEgdRefDevice item = enum1.Current as IEgdRefDevice;
                                key = item.Name;
                            }
                            else
                            {
                                key = enum1.Current.ToString();
                            }
                        }

                        if (key != null && (string)key != "" && !col1.ContainsKey(key))
                        {
                            col1.Add(key, enum1.Current);
                        }
                    }
                }
            }

            if (enum2 != null)
            {
                enum2.Reset();
                while (enum2.MoveNext())
                {
                    if (enum2.Current != null)                    
                    {
                        Object key = null;
                        if (sKey != null)
                        {
                            PropertyInfo p = enum2.Current.GetType().GetProperty(sKey);
                            if (p != null)
                            {
                                try
                                {
                                    key = p.GetValue(enum2.Current, null);
                                    if (!(key is string) && key != null)
                                    {
                                        key = key.ToString();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (key == null)
                        {
                            if (enum2.Current is IProgram)
                            {
                                IProgram item = enum2.Current as IProgram;
                                key = item.Name;
                            }
                            else if (enum2.Current is ITopUserBlock)
                            {
                                ITopUserBlock item = enum2.Current as ITopUserBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IUserBlock)
                            {
                                IUserBlock item = enum2.Current as IUserBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IBlock)
                            {
                                IBlock item = enum2.Current as IBlock;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdPage)
                            {
                                IEgdPage item = enum2.Current as IEgdPage;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdExchange)
                            {
                                IEgdExchange item = enum2.Current as IEgdExchange;
                                key = item.Name;
                            }
                            else if (enum2.Current is IEgdRefDevice)
                            {
                                IEgdRefDevice item = enum2.Current as IEgdRefDevice;
                                key = item.Name;
                            }
                            else
                            {
                                key = enum2.Current.ToString();
                            }
                        }

                        if (key != null && (string)key != "" && !col2.ContainsKey(key))
                        {
                            col2.Add(key, enum2.Current);
                        }
                    }
                }
            }

            IDictionaryEnumerator col1e = col1.GetEnumerator();

            while (col1e.MoveNext())
            {
                if (col2.ContainsKey(col1e.Key))
                {
                    Object o = col2[col1e.Key];
                    string location1 = "";
                    string location2 = "";
                    if (col1e.Value is ILocatable &&
                        ((ILocatable)col1e.Value).Location != null)
                    {
                        location1 = ((ILocatable)col1e.Value).Location.ToString();
                    }
                    if (o is ILocatable &&
                        ((ILocatable)o).Location != null)
                    {
                        location2 = ((ILocatable)o).Location.ToString();
                    }

                    if (location1 == "")
                    {
                        location1 = results.Location1;
                    }
                    if (location2 == "")
                    {
                        location2 = results.Location2;
                    }

                    //add parent element '<Program Name = 'Prog01'>' to top of current node in tree
                    //Parent def: <Programs>
                    //node def: <Program Name = 'Prog01'>
                    if (!string.IsNullOrEmpty(sSrartingNode))
                    {
                        //CompareResult.Equal : CompareLevel.NoDiff, the parent has theist own coparison results.
                        //so the sSrartingNode here will not count into total node.
                        CompareResultNode oResultNodeNew = new CompareResultNode(sSrartingNode, location1, location2, CompareResult.Equal, CompareLevel.NoDiff);
                        // The header takes the first element's locations and is added before that
                        // element's own result node, so it precedes it in results.Differences.
                        results.Differences.Add(oResultNodeNew);
                        //only didn't have any differences between 2 program, we have to clear sSrartingNode
                        sSrartingNode = null;
                        // Clearing sSrartingNode limits the header to one per call; the flag
                        // raised here is lowered again by any difference added afterwards,
                        // including by the nested Compare just below.
                        m_OnlyProgramNode = true;
                    }

                    CompareResultNode child = new CompareResultNode(col1e.Key.ToString(), location1, location2, CompareResult.Equal, CompareLevel.NoDiff);
                    // Nested comparisons go through Compare and CompareInterface, which call the
                    // overload without a starting node.
                    Compare(child, schema, col1e.Value, o);
                    if (child.Differences.Count > 0)
                    {
                        results.Differences.Add(child);
                        m_OnlyProgramNode = false;
                    }

                    col2.Remove(col1e.Key);
                }
                else
                {
                    string location1 = "";
                    string location2 = "";
                    if (col1e.Value is ILocatable &&
                        ((ILocatable)col1e.Value).Location != null)
                    {
                        location1 = ((ILocatable)col1e.Value).Location.ToString();
                    }
                    if (location1 == "")
                    {
                        location1 = results.Location1;
                    }
                    location2 = results.Location2;

                    //add parent element '<Program Name = 'Prog01'>' to top of current node in tree
                    //Parent def: <Programs>
                    //node def: <Program Name = 'Prog01'>
                    if (!string.IsNullOrEmpty(sSrartingNode))
                    {
                        //CompareResult.Equal : CompareLevel.NoDiff, the parent has theist own coparison results.
                        //so the sSrartingNode here will not count into total node.
                        CompareResultNode oResultNodeNew = new CompareResultNode(sSrartingNode, location1, location2, CompareResult.Equal, CompareLevel.NoDiff);
                        // In this unmatched branch the flag raised here is lowered again at once
                        // by the Added node below, so it ends false.
                        results.Differences.Add(oResultNodeNew);
                        //only didn't have any differences between 2 program, we have to clear sSrartingNode
                        sSrartingNode = null;
                        m_OnlyProgramNode = true;
                    }

                    string descString = string.Format("Item '{0}' is", col1e.Key.ToString());
                    results.Differences.Add(new CompareResultNode(descString, location1, location2, CompareResult.Added, results.Level));
                    m_OnlyProgramNode = false;
                }
            }

            // When the first side had no elements no header was added, so removed items are
            // attached to results without it.
            IDictionaryEnumerator col2e = col2.GetEnumerator();
            col2e.Reset();
            while (col2e.MoveNext())
            {
                string location1 = "";
                string location2 = "";
                if (col2e.Value is ILocatable &&
                        ((ILocatable)col2e.Value).Location != null)
                {
                    location2 = ((ILocatable)col2e.Value).Location.ToString();
                }
                location1 = results.Location1;

                string descString = string.Format("Item '{0}' is", col2e.Key.ToString());
                results.Differences.Add(new CompareResultNode(descString, location1, location2, CompareResult.Removed, results.Level));
                m_OnlyProgramNode = false;
            }
        }

        /// <summary>
        /// Checks each property entry of one interface schema on both roots and appends a node per
        /// difference to results; PropertyMethod chooses a collection match, a recursive compare or
        /// a value check, and CustomCompare or any other method is passed over here.
        /// </summary>
        public static void CompareInterface(CompareResultNode results, System.Type iface,
            CompareSchema schema, CompareSchemaInterface ifSchema, Object root1, Object root2)
        {
            // Counts one visit per interface comparison across the whole recursive walk.
            schema.CompareCount++;

            System.Collections.IDictionaryEnumerator pE = ifSchema.Properties.GetEnumerator();
            pE.Reset();
            while (pE.MoveNext())
            {
                CompareSchemaProperty p = pE.Value as CompareSchemaProperty;
                CompareMethod method = p.PropertyMethod;
                if (method != CompareMethod.CustomCompare)
                {
                    if (method == CompareMethod.CollectionCompare)
                    {
                        Object collection1 = null;
                        Object collection2 = null;
                        try
                        {
                            // p.GetValue reads the property through the interface type; an
                            // exception from either side is swallowed and leaves that value null,
                            // which skips the property.
                            collection1 = p.GetValue(root1, iface);
                            collection2 = p.GetValue(root2, iface);
                        }
                        catch
                        {
                        }

                        // A null or non-enumerable value on either side means no comparison and no
                        // result for this property.
                        if (collection1 != null && collection2 != null &&
                            collection1 is System.Collections.IEnumerable &&
                            collection2 is System.Collections.IEnumerable)
                        {
                            IEnumerator enum1 = ((System.Collections.IEnumerable)collection1).GetEnumerator();
                            IEnumerator enum2 = ((System.Collections.IEnumerable)collection2).GetEnumerator();

                            // p.Description is a format string whose {0} becomes the property
                            // name, e.g. "Property {0}" with Items gives "Property Items"; literal
                            // braces in it must be doubled or string.Format throws.
                            string descString = string.Format(p.Description,p.PropertyName);
                            string location1 = "";
                            string location2 = "";
                            if (collection1 is ILocatable &&
                                        ((ILocatable)collection1).Location != null)
                            {
                                location1 = ((ILocatable)collection1).Location.ToString();
                            }
                            if (collection2 is ILocatable &&
                                ((ILocatable)collection2).Location != null)
                            {
                                location2 = ((ILocatable)collection2).Location.ToString();
                            }

                            if (location1 == "")
                            {
                                location1 = results.Location1;
                            }
                            if (location2 == "")
                            {
                                location2 = results.Location2;
                            }

                            // The child starts as Equal with the schema property's Level;
                            // CompareCollection fills it, keying elements by the property name
                            // held in p.CustomCompareMethod.
                            CompareResultNode child = new CompareResultNode(descString, location1,
                                location2, CompareResult.Equal, p.Level);

                            CompareCollection(child, p.CustomCompareMethod,
                                schema, enum1, enum2);

                            // Only a child that gathered differences is attached, so an unchanged
                            // collection adds nothing.
                            if (child.Differences.Count > 0)
                            {
                                results.Differences.Add(child);
                                m_OnlyProgramNode = false;
                            }
                        }
                    }
                    else if (method == CompareMethod.ValueCompare ||
                    method == CompareMethod.SubCompare || 
                    method==CompareMethod.SubCollectionCompare)
                    {
                        Object val1 = null;
                        Object val2 = null;
                        try
                        {
                            val1 = p.GetValue(root1, iface);
                            val2 = p.GetValue(root2, iface);
                        }
                        catch
                        {
                        }

                        // Properties where either side is null, or whose getter threw, produce no
                        // result, so a null against a value is not reported.
                        if (val1 != null && val2 != null)
                        {  
                            // Sub methods treat the values as objects in their own right: Compare
                            // checks their schema-listed interfaces, and SubCollectionCompare then
                            // also matches their elements.
                            if (method == CompareMethod.SubCompare ||
                                method == CompareMethod.SubCollectionCompare)
                            {

                                string descString = string.Format(p.Description, p.PropertyName);
                                string location1 = "";
                                string location2 = "";
                                if (val1 is ILocatable && 
                                    ((ILocatable)val1).Location != null)
                                {
                                    location1 = ((ILocatable)val1).Location.ToString();
                                }
                                if (val2 is ILocatable &&
                                    ((ILocatable)val2).Location != null)
                                {
                                    location2 = ((ILocatable)val2).Location.ToString();
                                }

                                if (location1 == "")
                                {
                                    location1 = results.Location1;
                                }
                                if (location2 == "")
                                {
                                    location2 = results.Location2;
                                }

                                CompareResultNode child = new CompareResultNode(descString, location1, location2, CompareResult.Equal, p.Level);
                                // Compare may itself run a collection match on the values when
                                // their own interfaces are configured for it, in addition to the
                                // match below.
                                Compare(child, schema, val1, val2);
                                if (method == CompareMethod.SubCollectionCompare &&
                                    val1 is System.Collections.IEnumerable &&
                                    val2 is System.Collections.IEnumerable)
                                {
                                    CompareCollection(child, p.CustomCompareMethod, schema,
                                        ((System.Collections.IEnumerable)val1).GetEnumerator(),
                                        ((System.Collections.IEnumerable)val2).GetEnumerator());
                                }
                                if (child.Differences.Count > 0)
                                {
                                    results.Differences.Add(child);
                                    m_OnlyProgramNode = false;
                                }
                            }
                            else if (!val1.Equals(val2))
                            {
                                //handling cases like 10 and 10.0
                                //issue: bug 169284

                                //equal strings?
                                string t1 = val1 as string;
                                string t2 = val2 as string;
                                // Two differing strings that both parse as the same double are not
                                // a change, e.g. "10" and "10.0" both parse to 10, so continue
                                // moves on to the next property; Double.TryParse here follows the
                                // current culture.
                                if (t1 != null && t2 != null)
                                {
                                    //convert the strings to doubles
                                    double val = 0.0;
                                    if (Double.TryParse(t1, out val))
                                    {
                                        double val2r = 0.0;
                                        if (Double.TryParse(t2, out val2r))
                                        {
                                            //equal doubles?
                                            if (val == val2r)
                                                continue;
                                        }
                                    }
                                }

                                //end issue bug 169284
                                string descString = string.Format(p.Description, p.PropertyName);
                                string location1 = "";
                                string location2 = "";
                                if (val1 is ILocatable && 
                                    ((ILocatable)val1).Location != null)
                                {
                                    location1 = ((ILocatable)val1).Location.ToString();
                                }
                                if (val2 is ILocatable &&
                                    ((ILocatable)val2).Location != null)
                                {
                                    location2 = ((ILocatable)val2).Location.ToString();
                                }

                                if (location1 == "")
                                {
                                    location1 = results.Location1;
                                }
                                if (location2 == "")
                                {
                                    location2 = results.Location2;
                                }

                                // The Modified node records both values as ToString text, e.g. "3"
                                // and "5", alongside the locations resolved as in the other
                                // branches.
                                CompareResultNode newResult = new CompareResultNode(descString, location1, location2, CompareResult.Modified, p.Level, val1.ToString(), val2.ToString());
                                results.Differences.Add(newResult);
                                m_OnlyProgramNode = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts true and changes only through the comparison methods above and the
        /// OnlyProgramNode setter.
        /// </summary>
        private static bool m_OnlyProgramNode = true;
    }
}
