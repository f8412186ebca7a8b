using System;
using System.Reflection;

namespace QuataTro.Util
{
	/// <summary>
	/// Copies objects field by field.
	/// </summary>
	public class ObjectCopier
	{
		/// <summary>
		/// Copies every instance field, public and non-public, of type and its base types from source to target.
		/// </summary>
		public static void ShallowCopy(Type type, object source, object target)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					field.SetValue(target, field.GetValue(source));
				}
			}
		}
	}
}
