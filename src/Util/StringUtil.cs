/*
 * Turns any object into text through its own ToString, and returns an empty string when the input
 * is null.
 */
using System;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// String helper functions
    /// </summary>
    public sealed class StringUtil
    {
        /// <summary>
        /// Private, so the class cannot be instantiated from outside.
        /// </summary>
        private StringUtil()
        {
        }
        
        public static String NullSafeStr(Object inputVal)
        {
            if (inputVal != null)
                return inputVal.ToString();

            return String.Empty;
        }
    }
}
