/*
 * Pairs a version with a compatibility code and keeps display text such as "1.2.3(A)" built from
 * both; the code appears only in that text, and ordering, through CompareTo or the nested
 * comparer, looks at the version alone.
 */
using System;
using QuataTro.Automation;

namespace QuataTro.Util
{    
    #region RevisionAndCompatCode
    public class RevisionAndCompatCode : IComparable
    {
        /// <summary>
        /// Orders two instances by AssociatedVersion.CompareTo, for generic sorting such as
        /// List.Sort; neither argument may be null.
        /// </summary>
        public class RevisionAndCompatCodeComparer : System.Collections.Generic.IComparer<RevisionAndCompatCode>
        {
            public int Compare(RevisionAndCompatCode revisionAndCompatCode1, RevisionAndCompatCode revisionAndCompatCode2)
            {
                return revisionAndCompatCode1.AssociatedVersion.CompareTo(revisionAndCompatCode2.AssociatedVersion);
            }
        }
        
        //ver: CompatCode
        private Version m_Version;
        private string m_VerCompatCode_DisplayString;

        public Version AssociatedVersion
        {
            get
            {
                return m_Version;
            }
        }


        public string VerCompatCode_DisplayString
        {
            get
            {
                return m_VerCompatCode_DisplayString;
            }
        }

        private RevisionAndCompatCode()
        {

        }

        public RevisionAndCompatCode(string version, string compatCode)
        {
            m_Version = new Version(version);
            m_VerCompatCode_DisplayString = version + "(" + compatCode + ")";
        }

        public RevisionAndCompatCode(Version version, string compatCode)
        {
            m_Version = version;
            // version must not be null, because its ToString is called to build the display text.
            m_VerCompatCode_DisplayString = version.ToString() + "(" + compatCode + ")";
        }

        public int CompareTo(object obj)
        {
            // A null argument or one of another type leaves obj2 null, so reading
            // AssociatedVersion throws NullReferenceException.
            RevisionAndCompatCode obj2 = obj as RevisionAndCompatCode;
            Version ver = obj2.AssociatedVersion;
            return Version.CompareVersions(m_Version, ver);
        }

        public override string ToString()
        {
            return m_VerCompatCode_DisplayString;
        }
    }
    #endregion
}
