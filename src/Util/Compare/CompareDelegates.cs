/*
 * Delegate shapes for custom two-object comparisons and for reading property values.
 */
using System;

namespace QuataTro.Util.Compare
{
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// </summary>
	public delegate void	CompareCustom( ICompareResultNode results, Object one, Object two);
	public delegate object	CompareGetter( object instance);
}
