/*
 * Supplies the names used for stored settings. There is a base path made from SwKey and MasterKey,
 * and group names such as general, editor_behavior, editor_visual, devicePalette,
 * editor_rules_batch, xpdt-evadt_config and Debug, each followed by its value names. Every field
 * is a plain string, and nothing here reads or writes storage. What matters is the text of each
 * value, since it does not always match the field name.
 */
using System;

namespace Ixvevo.San.SanXpert
{
    public class RegistryKeys
    {
        /// <summary>
        /// Version is the only const here. Const strings are copied into calling assemblies at
        /// compile time, so a change reaches other assemblies only when they are rebuilt, unlike
        /// the static readonly fields below.
        /// </summary>
        public const string Version = "Version";
        public RegistryKeys()
        {
        }
        /////////////////////////////////////////////////////////
        // 1. Memberdaten für Wizards, Filteroptionen
        #region Memberkeys
        public static readonly string SwKey = @"Software\";
        public static readonly string MasterKey = @"Velvito-Calmelix\SANXpert";
        public static readonly string masterReportsConsolidated = "reports_consolidated";
        public static readonly string masterReportsGeneral = "reports_general";
        public static readonly string general = "general";
        public static readonly string buildlunmap = "buildlunmap";
        public static readonly string maxRoutesComputed = "maxroutescomputed";
        public static readonly string buildzones = "buildzones";
        public static readonly string ConversionDone = "conversion_done";
        public static readonly string ReloadLastDesign = "reload_design";
        /// <summary>
        /// The stored text is lastLoadedDesign, not the field name, so a search of stored settings
        /// must use this value.
        /// </summary>
        public static readonly string LastWorkingDesign = "lastLoadedDesign";
        public static readonly string SystemGuid = "system_guid";
        /// <summary>
        /// Its default, RegistryDefaults.maxExcelRows, sits among the Excel debug switches there,
        /// even though this key is in the first block.
        /// </summary>
        public static readonly string maxExcelRows = "max_num_rows_xp_config_rpt";
        public static readonly string data = "data";
        public static readonly string CustTreeLocation = "customers_location";
        #endregion
        /////////////////////////////////////////////////////////
        // 2. Editorbehavior und -visuals
        public static readonly string editorBehaviourMaster = "editor_behavior";
        public static readonly string displayOpaque = "behavior_displayopaque";
        public static readonly string doNotDisplay = "behavior_donotdisplay";
        public static readonly string opacity = "behavior_opacity";
        public static readonly string lineQuality = "behavior_linequality";
        public static readonly string hitDistance = "behavior_hitdistance";
        public static readonly string zoneTreeAlgorithm = "behavior_zonetreealgorithm";
        /// <summary>
        /// One value name covers all the separator characters, while RegistryDefaults splits their
        /// default into visible, blank and combined strings.
        /// </summary>
        public static readonly string zoneTreeSeparatorchars = "behavior_zonetreeseparatorchars";
        public static readonly string zoneTreeMaxNumSubnodes = "behavior_zonetreemaxsubnodes";
        public static readonly string editorVisualMaster = "editor_visual";
        public static readonly string viewWorkloads = "view_Workloads";
        public static readonly string viewRoutes = "view_Routes";
        public static readonly string viewUnknownPorts = "view_UnknownPorts";
        public static readonly string viewPhysicalPaths = "view_PhysicalPaths";

        public static readonly string selectionColor = "selection_color";
        public static readonly string backgroundColor = "background_color";
        // Route Line Colors
        public static readonly string primRoutesColor = "prim_routes_color";
        public static readonly string secondaryRoutesColor = "secondary_routes_color";
        /// <summary>
        /// RegistryDefaults keeps the default for this entry as altRoutesColor.
        /// </summary>
        public static readonly string routesColor = "routes_color";
        public static readonly string workloadColor = "workload_color";
        // Physical Line Colors
        public static readonly string physicalPathColor = "physicalpath_color";
        public static readonly string virtualPathColor = "virtualpath_color";
        public static readonly string islColor = "isl_color";

        // Line Dash Pattern
        public static readonly string physicalPathLine = "physicalPathLine";
        public static readonly string virtualPathLine = "virtualPathLine";
        public static readonly string workloadLine = "workloadLine";
        public static readonly string islLine = "islLine";
        public static readonly string primaryRouteLine = "primaryRouteLine";
        public static readonly string secondaryRouteLine = "secondaryRouteLine";
        public static readonly string standardRouteLine = "standardRouteLine";
        /// <summary>
        /// The device palette group and its four value names likewise have no same-named defaults
        /// in RegistryDefaults.
        /// </summary>
        public static readonly string devicePaletteMaster = "devicePalette";
        public static readonly string devicePaletteTextOnly = "devicePaletteTextOnly";
        public static readonly string devicePaletteAscending = "devicePaletteAscending";
        public static readonly string devicePaletteShowAllDevices = "devicePaletteShowAllDevices";
        public static readonly string devicePaletteDevicesType = "devicePaletteDevicesType";
        /////////////////////////////////////////////////////////
        // 3. Rulesbatch
        public static readonly string EditorRulesBatchMaster = "editor_rules_batch";
        /// <summary>
        /// Each of the two WWN checks has its own _level and _run entry.
        /// </summary>
        public static readonly string wwnMateCheck_level = "wwnmatecheck_level";
        public static readonly string wwnMateCheck_run = "wwnmatecheck_run";
        public static readonly string dupWwnCheck_level = "dupwwn_level";
        public static readonly string dupWwnCheck_run = "dupwwn_run";
        /// <summary>
        /// Its default, RegistryDefaults.rgPatternsLimit, is 1076.
        /// </summary>
        public static readonly string rgPatternsLimit = "raid_groups_patterns_upper_limit";
        /////////////////////////////////////////////////////////
        // 3. Memberdaten für die XPDT Datenbank
        #region Memberkeys

        public static readonly string xpdtEvadtConfig = "xpdt-evadt_config";
        public static readonly string updateEvaDt = "update_EVADT";
        public static readonly string updateXpDt = "update_XPDT";
        public static readonly string addEvaDt = "add_EVADT";
        public static readonly string createXpBasicSheets = "create_xp_basic_sheets";
        /// <summary>
        /// The text is create_xp_physc_view. The matching default in RegistryDefaults is named
        /// createXpPhysView, so the two field names differ by one letter.
        /// </summary>
        public static readonly string createXpPhyscView = "create_xp_physc_view";
        public static readonly string createXpAssocView = "create_xp_assoc_view";
        public static readonly string createXpRaidGrpsViews = "create_xp_raid_grp_views";
        #endregion
        /////////////////////////////////////////////////////////
        // 4. Memberdaten für das Debug-Menü
        #region keys
        public static readonly string debugMaster = "Debug";
        public static readonly string doNotValidateXml = "Unterdruecke_XmlValidierung";
        public static readonly string showAllLayoutPlugins = "Zeige_alle_Layoutplugins";
        public static readonly string showDesignFilesMenuItem = "Zeige_DesignDateienMenueEintrag";
        public static readonly string saveTempXmlReportFiles = "Temporaere_XmlReportDateien_speichern";
        public static readonly string showAlsoGenPortsInPalette = "Zeige_generische_Ports_in_Palette";
        public static readonly string dumpXpdtDbToFile = "Erzeuge_Xpdt_Db_Dump_Dateien";
        public static readonly string allowOlderXpsInEnhancedCfgFiles = "Erlaube_aeltere_XP_Modelle_in_XML-Parser";
        public static readonly string showMousePosInToolTip = "Zeige_Mauskoordinaten_in_Hinweisen";
        public static readonly string showEditorObjBoundariesNPorts = "Zeige_Editorobjektrand_und_-ports";
        public static readonly string showEditorDocBoundaries = "Zeige_Dokumentrahmen";
        /// <summary>
        /// This begins with a non-ASCII letter, so the source file must keep an encoding that
        /// preserves it.
        /// </summary>
        public static readonly string checkReportResults = "Überprüfe_Reportergebnis";
        public static readonly string allowIntnlData = "Erlaube_nicht_US_Zeichen";
        public static readonly string showProgressInDetailWnd = "Zeige_Fortschrittswerte_in_Detailfenster";
        public static readonly string showTreeNodeTextInMenu = "Zeige_Kontextknoten_in_Menue";
        public static readonly string doNotRegroupZoneTreeNodes = "Unterdruecke_Komprimierung_des_Zonenbaums";
        public static readonly string drawGridOnPrintedLayoutPaperSheet = "Drucke_Raster_auf_Layoutausdruck";
        public static readonly string inhibitPdfConversion = "Unterdrücke_die_Pdfkonvertierung";
        public static readonly string showAllProps = "Zeige_alle_Eigenschaften_an";
        public static readonly string showXpdtExcel = "Mache_Excel_für_XPDT_sichtbar";
        public static readonly string createPhysViewPoolsAlsoForOffice2003 = "Erzeuge_PhysViewPools_auch_bei_office2003";
        public static readonly string showConsRptExcel = "Mache_Excel_für_Berichte_sichtbar";
        public static readonly string showExcelColorNPatterns = "Zeige_Muster-_und_Farbkombinationen_in_Excel";
        /// <summary>
        /// These three names pair with the RegistryDefaults test limits, whose defaults are all
        /// zero.
        /// </summary>
        public static readonly string maxExcelCharsInTextCellForTests = "Maximale_Anzahl_von_Zeichen_in_Exceltextzelle";
        public static readonly string maxExcelColsForTests = "Maximale_Anzahl_von_Spalten_in_Excel";
        public static readonly string maxExcelColorPatternsForTests = "Maximale_Anzahl_von_Farbmusterkombinationen";
        /// <summary>
        /// The last four debug entries have RegistryDefaults values of false, true, false and
        /// false, in that order.
        /// </summary>
        public static readonly string neverSendMetrics = "Berichte_nie_ueber_Statistiken";
        public static readonly string supportP9500CptFiles = "Unterstuetze_P9500_cpt_dateien";
        public static readonly string useLegacyParserCiscoSwSM3 = "UtiliseAnalyseurAchientDeCiscoSwSM3";
        public static readonly string useLegacyWinServerTran = "UtiliseAnalyseurAchientDeWinServerTran";
        #endregion
    }
}
