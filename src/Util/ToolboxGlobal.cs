using System.Collections;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// The product's global settings, by key (for example "Application\\System\\MaxBuildErrors").
	/// </summary>
	public class ToolboxGlobal
	{
		private static GlobalValues s_Values = new GlobalValues();

		/// <summary>
		/// Gets the store of the global values.
		/// </summary>
		public static GlobalValues Values
		{
			get { return s_Values; }
		}

		/// <summary>
		/// The store of the global values; reading a key that was never set throws GEException.
		/// </summary>
		public class GlobalValues
		{
			private Hashtable m_Values = Hashtable.Synchronized(new Hashtable());

			public object this[string key]
			{
				get
				{
					if (!m_Values.ContainsKey(key))
					{
						throw new GEException(GEExceptionResources.NoDefaultForGlobalValue, key);
					}
					return m_Values[key];
				}
				set { m_Values[key] = value; }
			}
		}
	}
}
