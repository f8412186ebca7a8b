namespace QuataTro.Util {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UtilResources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UtilResources() {
        }
        
        // <summary>
        //   Returns the cached ResourceManager instance used by this class.
        // </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuataTro.Util.UtilResources", typeof(UtilResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        // <summary>
        //   Overrides the current thread's CurrentUICulture property for all
        //   resource lookups using this strongly typed resource class.
        // </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AdditionalExceptionInfo {
            get {
                return ResourceManager.GetString("AdditionalExceptionInfo", resourceCulture);
            }
        }
        
        public static string AutoReconfigBuildFilesMissing {
            get {
                return ResourceManager.GetString("AutoReconfigBuildFilesMissing", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffAppRevNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffAppRevNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffAvailHWFormNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffAvailHWFormNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffBaseNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffBaseNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffBootNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffBootNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffConnectionFailMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffConnectionFailMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffEqualMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffEqualMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffFirmwareNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffFirmwareNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffIOPackNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffIOPackNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffNoDiffFoundNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffNoDiffFoundNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffNotEqualMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffNotEqualMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffNotPresentMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffNotPresentMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffParamRevNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffParamRevNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffPresentMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffPresentMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffProcessorNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffProcessorNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffSelHWFormNodeText {
            get {
                return ResourceManager.GetString("AutoReconfigDiffSelHWFormNodeText", resourceCulture);
            }
        }
        
        public static string AutoReconfigDiffUnknownPackMsg {
            get {
                return ResourceManager.GetString("AutoReconfigDiffUnknownPackMsg", resourceCulture);
            }
        }
        
        public static string AutoReconfigFilesAlreadyIncluded {
            get {
                return ResourceManager.GetString("AutoReconfigFilesAlreadyIncluded", resourceCulture);
            }
        }
        
        
        public static string AutoReconfigurationNotSupported {
            get {
                return ResourceManager.GetString("AutoReconfigurationNotSupported", resourceCulture);
            }
        }

        public static string BadImportedValue {
            get {
                return ResourceManager.GetString("BadImportedValue", resourceCulture);
            }
        }
        
        public static string BoardIdentifier {
            get {
                return ResourceManager.GetString("BoardIdentifier", resourceCulture);
            }
        }
        
        public static string BoardKeyID {
            get {
                return ResourceManager.GetString("BoardKeyID", resourceCulture);
            }
        }
        
        public static string CannotFindRequiredNode {
            get {
                return ResourceManager.GetString("CannotFindRequiredNode", resourceCulture);
            }
        }
        
        public static string CannotFindVar {
            get {
                return ResourceManager.GetString("CannotFindVar", resourceCulture);
            }
        }
        
        public static string CannotImportEncrypted {
            get {
                return ResourceManager.GetString("CannotImportEncrypted", resourceCulture);
            }
        }
        
        public static string CFDataError {
            get {
                return ResourceManager.GetString("CFDataError", resourceCulture);
            }
        }
        
        public static string CFReadError {
            get {
                return ResourceManager.GetString("CFReadError", resourceCulture);
            }
        }
        
        public static string CFSizeFault {
            get {
                return ResourceManager.GetString("CFSizeFault", resourceCulture);
            }
        }
        
        public static string ErorCreatingAppUpgradeBackup {
            get {
                return ResourceManager.GetString("ErorCreatingAppUpgradeBackup", resourceCulture);
            }
        }
        
        public static string ErrorWhileSaving {
            get {
                return ResourceManager.GetString("ErrorWhileSaving", resourceCulture);
            }
        }
        
        public static string FileImportCompleted {
            get {
                return ResourceManager.GetString("FileImportCompleted", resourceCulture);
            }
        }
        
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        public static string ImportCompleted {
            get {
                return ResourceManager.GetString("ImportCompleted", resourceCulture);
            }
        }
        
        public static string ImportedIncorrectFormat {
            get {
                return ResourceManager.GetString("ImportedIncorrectFormat", resourceCulture);
            }
        }
        
        public static string ImportedProductVerMisMatch {
            get {
                return ResourceManager.GetString("ImportedProductVerMisMatch", resourceCulture);
            }
        }
        
        public static string IncludeTreeFileFileNotExists {
            get {
                return ResourceManager.GetString("IncludeTreeFileFileNotExists", resourceCulture);
            }
        }
        
        public static string InvalidDataType {
            get {
                return ResourceManager.GetString("InvalidDataType", resourceCulture);
            }
        }
        
        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }
        
        public static string IoPackCommonName1 {
            get {
                return ResourceManager.GetString("IoPackCommonName1", resourceCulture);
            }
        }
        
        public static string IoPackCommonName2 {
            get {
                return ResourceManager.GetString("IoPackCommonName2", resourceCulture);
            }
        }
        
        public static string MissingSubKey {
            get {
                return ResourceManager.GetString("MissingSubKey", resourceCulture);
            }
        }

        public static string NodeTooManyChildNodes {
            get {
                return ResourceManager.GetString("NodeTooManyChildNodes", resourceCulture);
            }
        }
        
        public static string NodeTooManySubLevels {
            get {
                return ResourceManager.GetString("NodeTooManySubLevels", resourceCulture);
            }
        }
        
        public static string NodeWrongChildDepth {
            get {
                return ResourceManager.GetString("NodeWrongChildDepth", resourceCulture);
            }
        }
        
        public static string NodeWrongChildNodes {
            get {
                return ResourceManager.GetString("NodeWrongChildNodes", resourceCulture);
            }
        }
        
        public static string NoNoteText {
            get {
                return ResourceManager.GetString("NoNoteText", resourceCulture);
            }
        }
        
        public static string NotOneSubKeyValues {
            get {
                return ResourceManager.GetString("NotOneSubKeyValues", resourceCulture);
            }
        }
        
        public static string NotProjectFile {
            get {
                return ResourceManager.GetString("NotProjectFile", resourceCulture);
            }
        }

        public static string NotTreeFile {
            get {
                return ResourceManager.GetString("NotTreeFile", resourceCulture);
            }
        }
        
        public static string ResolvedIPName {
            get {
                return ResourceManager.GetString("ResolvedIPName", resourceCulture);
            }
        }
        
        public static string StartingImport {
            get {
                return ResourceManager.GetString("StartingImport", resourceCulture);
            }
        }
        
        public static string SyntaxError {
            get {
                return ResourceManager.GetString("SyntaxError", resourceCulture);
            }
        }
        
        public static string UnknownKeyword {
            get {
                return ResourceManager.GetString("UnknownKeyword", resourceCulture);
            }
        }
    }
}
