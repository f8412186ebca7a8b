using System;
using System.Reflection;

namespace QuataTro.Util
{
	/// <summary>
	/// Represents an loaded IO Module used for Load L2.  Type specific to load L2.
	/// </summary>
	public class LoadedIOModule
	{

		#region Protected and Private Fields and Properties

		/// <summary>
		/// Fields are set only in the constructor and never change afterwards.
		/// </summary>
		private Assembly m_Assembly;

		/// <summary>
		/// The constructor always overwrites these defaults, so a null argument stays null.
		/// </summary>
		private string m_sName = "";
		private string m_sIOType = "";
		private string m_sVersion = "";

		#endregion

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sName"></param>
		/// <param name="sIOType"></param>
		/// <param name="sVersion"></param>
		/// <param name="assembly"></param>
		public LoadedIOModule(string sName, string sIOType, string sVersion, Assembly assembly)
		{
			// All three are strings, so swapping IO type and version at a call still compiles;
			// nothing here checks them.
			m_sName = sName;
			m_sVersion = sVersion;
			m_sIOType = sIOType;
			m_Assembly = assembly;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Name property
		/// </summary>
		public string Name
		{
			get { return m_sName; }
		}

		/// <summary>
		/// Version property
		/// </summary>
		public string Version
		{
			get { return m_sVersion; }
		}

		/// <summary>
		/// IO Type property
		/// </summary>
		public string IOType
		{
			get { return m_sIOType; }
		}


		/// <summary>
		/// Gets this instance of LoadedIOModule's asseymbly
		/// </summary>
		public Assembly Assembly
		{
			get { return m_Assembly; }
		}

		#endregion
		
	}
}
