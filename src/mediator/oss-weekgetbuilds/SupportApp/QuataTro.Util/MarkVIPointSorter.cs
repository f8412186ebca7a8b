using System;
using System.Collections;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// This class is used to sort points by ByteOffset, BitOffset, and SimplexOnly
	/// </summary>
	public class MarkVIPointSorter : IComparer
	{
		/// <summary>
		/// This methods sorts the IMarkVIIoPoint objects by Byte, SimplexOnly, and Bit
		/// </summary>
		/// <param name="pointArray">The array of IMarkVIIoPoint objects</param>
		public static void Sort( IMarkVIIoPoint[] pointArray )
		{
			// Array.Sort is not stable, so points that compare equal may change their relative
			// order.
			Array.Sort( pointArray , new MarkVIPointSorter() );
		}

		/// <summary>
		/// Compares two IMarkVIIoPoint objects by Byte, SimplexOnly, and Bit
		/// </summary>
		/// <param name="x">The first IMarkVIIoPoint object</param>
		/// <param name="y">The second IMarkVIIoPoint object</param>
		public int Compare( object x, object y )
		{
			// Anything that is not an IMarkVIIoPoint compares equal to everything.
			IMarkVIIoPoint crntPoint = x as IMarkVIIoPoint;
			IMarkVIIoPoint otherPoint = y as IMarkVIIoPoint;

			//see if there is something wrong.
			if( crntPoint == null || otherPoint == null )
				return 0;
			if( crntPoint.ByteOffset < otherPoint.ByteOffset )
				return -1;
			else if( crntPoint.ByteOffset > otherPoint.ByteOffset )
				return  1;
			else  //if in the same byte
			{			
				//if both do NOT have the SimplexOnly attribute.
				if ( !crntPoint.SimplexOnly && !otherPoint.SimplexOnly )
				{ //sort by the BitOffset.
					if( crntPoint.BitOffset < otherPoint.BitOffset )
						return -1;
					else if( crntPoint.BitOffset > otherPoint.BitOffset )
						return 1;
					else					
						return 0;
				}
				else
				{	// if both DO have the SimplexOnly attribute 
					// The R/S/T order applies only when both points are SimplexOnly, their names
					// differ only in the last character, and that character is R, S or T
					// (case-insensitive). For example, "P_R" sorts before "P_S". All other cases
					// fall through to BitOffset.
					if ( crntPoint.SimplexOnly && otherPoint.SimplexOnly )
					{	// and the byte name and length is the same (i.e. _1, _2, or _3)
						if (crntPoint.Name.Substring( 0, crntPoint.Name.Length -1 ) == otherPoint.Name.Substring( 0, otherPoint.Name.Length -1 ))
						{	// and it's in the right numerical range
							char rChar = crntPoint.Name.ToUpper()[crntPoint.Name.Length -1];
							char sChar = otherPoint.Name.ToUpper()[otherPoint.Name.Length -1];
							if ( 'R' <= rChar && rChar <= 'T' && 'R' <= sChar && sChar <= 'T' )
							{	// sort by the character at the end of the name (R, S, or T)
								if( rChar < sChar )
									return -1;
								else if( rChar > sChar )
									return 1;
								else					
									return 0;
							}
						}
					}

					//otherwise, they must have different SimplexOnly attributes, so it does not matter how they compare to eachother. 
					if( crntPoint.BitOffset < otherPoint.BitOffset )
						return -1;
					else if( crntPoint.BitOffset > otherPoint.BitOffset )
						return 1;
					else					
						return 0;
				} 
			}
		}
	}
}
