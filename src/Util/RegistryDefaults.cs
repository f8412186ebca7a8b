/*
 * Holds the built-in default settings as static readonly fields: drawing colors and line types,
 * editor behavior numbers, zone tree grouping options, view flags, analysis switches and debug
 * switches. The only field built from other fields is zoneTreeSepChars. Most fields share their
 * name with a string field in RegistryKeys.
 */
using System.Drawing;

namespace Ixvevo.San.SanXpert
{
    public class RegistryDefaults {
        /// <summary>
        /// All members are static, so an instance made through this empty constructor carries no
        /// state of its own.
        /// </summary>
        public RegistryDefaults()
        {
        }
        public static readonly int lineType = 1;
        public static readonly int islLineType = -2;
        /// <summary>
        /// These are named System.Drawing colors, declared readonly rather than const because Color
        /// is a struct and so cannot be a C# constant.
        /// </summary>
        public static readonly Color selectionColor = Color.Yellow;
        public static readonly Color backgroundColor = Color.White;
        public static readonly Color primRoutesColor = Color.SkyBlue;
        public static readonly Color secondaryRoutesColor = Color.Orange;
        public static readonly Color altRoutesColor = Color.Blue;
        public static readonly Color workloadColor = Color.Green;
        public static readonly Color physicalPathColor = Color.Violet;
        public static readonly Color virtualPathColor = Color.Tan;
        public static readonly Color islColor = Color.Cyan;
        public static readonly int opacity = 85;
        public static readonly int lineQuality = 14;
        public static readonly int hitDistance = 4;
        public static readonly EnumZoneTreeGrouping zoneTreeAlgorithm = EnumZoneTreeGrouping.SeparatorBased;
        public static readonly string zoneTreeSepVisibleChars = "-_";
        public static readonly string zoneTreeSepBlankChars = "\t ";
        /// <summary>
        /// This joins "-_" and "\t " into "-_\t ", four characters: hyphen, underscore, tab and
        /// space. C# runs static field initializers in textual order, so this field must stay below
        /// the two fields it joins. Placed above them, it would concatenate two null strings and
        /// yield an empty string.
        /// </summary>
        public static readonly string zoneTreeSepChars = zoneTreeSepVisibleChars + zoneTreeSepBlankChars;
        public static readonly int zoneTreeMaxNumSubnodes = 20;
        public static readonly bool viewPhysicalPaths = true;
        public static readonly bool viewWorkloads = false;
        public static readonly bool viewRoutes = false;
        public static readonly bool viewUnknownPorts = true;
        public static readonly bool includeFilteredTopos = true;
        // -----------------------------------
        public static readonly bool displayOpaque = true;
        public static readonly bool doNotDisplay = false;
        // -------
        public static readonly bool lunMappingColSelection = true;
        // sowohl im VisioEditor als auch in der Palette werden auch unbekannte Hosts (Generic Devices)
        // sichtbar gemacht, wenn diese Variable auf true gesetzt wird:
        public static readonly bool genPortsVisibleInVisio = true;
        // Default = 1076
        public static readonly int rgPatternsLimit = 1076;
        // Default = 10000
        public static readonly long maxRoutesDefault = 10000;
        // --------------------
        // Analyseoptionen für das Zielsystem
        // Diese Parameter dienen nur der Verifizierung der SW
        public static readonly string createXpBasicSheets = "true";
        public static readonly string createXpAssocView = "true";
        public static readonly string createXpPhysView = "true";
        public static readonly string createXpRaidGrpsViews = "true";
        // ----------------------
        // Debug-Defaults
        public static readonly bool doNotValidateXml = false;
        public static readonly bool showAllLayoutPlugins = false;
        public static readonly bool showDesignFilesMenuItem = false;
        public static readonly bool dumpXpdtDbToFile = false;
        public static readonly bool allowOlderXpsInEnhancedCfgFiles = false;
        public static readonly bool saveTempXmlReportFiles = false;
        public static readonly bool showAlsoGenPortsInPalette = false;
        public static readonly bool showSubDeviceLimits = false;
        public static readonly bool showMousePosInToolTip = false;
        public static readonly bool showEditorObjBoundariesNPorts = false;
        public static readonly bool showEditorDocBoundaries = false;
        public static readonly bool checkReportResults = false;
        public static readonly bool showProgressInDetailWnd = false;
        public static readonly bool allowIntnlData = false;
        public static readonly bool showTreeNodeTextInMenu = false;
        public static readonly bool doNotRegroupZoneTreeNodes = false;
        public static readonly bool drawGridOnPrintedLayoutPaperSheet = false;
        public static readonly bool inhibitPdfConversion = false;
        public static readonly bool showAllProps = false;
        // Excel Debugging
        public static readonly bool showXpdtExcel = false;
        public static readonly bool createPhysViewPoolsAlsoForOffice2003 = false;
        public static readonly bool showConsRptExcel = false;
        public static readonly bool showExcelColorNPatterns = false;
        public static readonly int maxExcelRows = 0;
        public static readonly int maxExcelCharsInTextCellForTests = 0;
        public static readonly int maxExcelColsForTests = 0;
        public static readonly int maxExcelColorPatternsForTests = 0;
        public static readonly bool neverSendMetrics = false;
        /// <summary>
        /// From doNotValidateXml down, this is the only switch whose default is true.
        /// </summary>
        public static readonly bool supportP9500CptFiles = true;
        public static readonly bool useLegacyParserCiscoSwSM3 = false;
        public static readonly bool useLegacyWinServerTran = false;
    }
}
