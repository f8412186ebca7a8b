using System;

namespace QuataTro.Automation
{
	/// <summary>
	/// The data type of a variable: one of the IEC 61131-3 elementary types.
	/// </summary>
	public struct DataType
	{
		/// <summary>
		/// The data types.
		/// </summary>
		public enum Types
		{
			Invalid,
			UNDEFINED,
			BOOL,
			SINT,
			INT,
			DINT,
			LINT,
			USINT,
			UINT,
			UDINT,
			ULINT,
			REAL,
			LREAL,
			TIME,
			DATE,
			TIME_OF_DAY,
			DATE_AND_TIME,
			STRING,
			WSTRING,
			BYTE,
			WORD,
			DWORD,
			LWORD
		}

		public static readonly DataType UNDEFINED = (DataType)Types.UNDEFINED;
		public static readonly DataType REAL = (DataType)Types.REAL;
		public static readonly DataType LREAL = (DataType)Types.LREAL;
		public static readonly DataType DINT = (DataType)Types.DINT;

		private Types m_Type;

		public static explicit operator DataType(Types type)
		{
			DataType result;
			result.m_Type = type;
			return result;
		}

		/// <summary>
		/// Reads a data type from its name, in any case.
		/// </summary>
		/// <exception cref="FormatException">The name is no data type's.</exception>
		public static DataType Parse(string name)
		{
			foreach (Types type in Enum.GetValues(typeof(Types)))
			{
				if (String.Compare(type.ToString(), name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return (DataType)type;
				}
			}
			throw new FormatException(String.Format("'{0}' is not a data type.", name));
		}

		public static bool operator ==(DataType a, DataType b)
		{
			return a.m_Type == b.m_Type;
		}

		public static bool operator !=(DataType a, DataType b)
		{
			return a.m_Type != b.m_Type;
		}

		public override bool Equals(object obj)
		{
			return obj is DataType && ((DataType)obj).m_Type == m_Type;
		}

		public override int GetHashCode()
		{
			return (int)m_Type;
		}

		public override string ToString()
		{
			return m_Type.ToString();
		}
	}
}
