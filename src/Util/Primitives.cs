using System;
using System.Drawing;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Class Object wrapper for RectangleF
    /// </summary>
    public class RectangleFObj
    {
        /// <summary> store the RectangleF value in an Object</summary>
        private RectangleF m_val;

        // Create a Boxed RectangleF
        public RectangleFObj(RectangleF val)
        {
            m_val = val;
        }

        /// <summary> return the RectangleF value in the object</summary>
        public RectangleF Val
        {
            get
            {
                return m_val;
            }
        }
    }

    /// <summary>
    /// A Boxed SizeF value
    /// </summary>
    public class SizeFObj
    {
        /// <summary>The boxed value</summary>
        private SizeF m_val;
        public SizeFObj(SizeF val)
        {
            m_val = val;
        }
        /// <summary>Accessors for the boxed value</summary>
        public SizeF Val
        {
            get { return m_val;}
            set { m_val = value; }
        }
    }
}
