using System;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// File extensions that support import/export
    /// </summary>
    /// <remarks>
    /// Some extensions may really have many variants...
    /// RTF, for example, might be RTFD 
    /// TXT could be CSV
    /// </remarks>
    public static class Extensions
    {
        #region File extensions

        public static readonly String HTML = ".html";
        public static readonly String HTM = ".htm";

        public static readonly String DOC = ".doc";
        public static readonly String DOCX = ".docx";
        public static readonly String DOCM = ".docm";

        public static readonly String PDF = ".pdf";

        public static readonly String RTF = ".rtf";

        public static readonly String XLS = ".xls";
        public static readonly String XLSX = ".xlsx";
        public static readonly String XLSM = ".xlsm";
        public static readonly String XLSB = ".xlsb";

        public static readonly String VSD = ".vsd";
        /// <summary>Openable, probably not Savable</summary>
        public static readonly String XML = ".xml";
        public static readonly String XSD = ".xsd";
        public static readonly String XSLT = ".xslt";
        public static readonly String DLL = ".dll";

        public static readonly String SVG = ".svg";
        public static readonly String BMP = ".bmp";
        public static readonly String GIF = ".gif";
        
        /// <summary>Enhanced MetaFile</summary>
        public static readonly String EMF = ".emf";
        #endregion File extensions

        /// <summary>
        /// A text file with Comma Separated Variables is a supported Opendable type
        /// </summary>
        public static readonly String TXT = ".txt";

        #region Deprecated

        /// <summary>
        /// Support for object model-based Excel
        /// </summary>
        public static readonly String[] XLS_ALL = new String[] { XLS, XLSX, XLSM, XLSB };

        /// <summary>
        /// Support for XML only Excel
        /// </summary>
        public static readonly String[] XLS_ONLY = new String[] { XLS };

        /// <summary>
        /// Support for object model-based Word
        /// </summary>
        public static readonly String[] DOC_ALL = new String[] { DOC, DOCX };

        /// <summary>
        /// Support for XML only Word
        /// </summary>
        public static readonly String[] DOC_ONLY = new String[] { DOC };

        #endregion Deprecated

        public static string Pattern(string ext)
        {
            return @"*" + ext;
        }
    }
}
