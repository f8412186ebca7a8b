/*
 * Appends timestamped lines to one log file per day under a folder in the roaming ApplicationData,
 * but only while settings.xml in that folder has config/DebugMode set to 1. The error, info and
 * warn methods all pass their arguments to save. save checks that flag, creates the folders and
 * the day file when they are missing, builds one line with the calling method's name and line
 * number, and appends it. Any failure, including a missing settings file, is swallowed, so logging
 * never throws to its callers.
 */
using System;
using System.IO;
using System.Xml;

public class Logger
{
    /// <summary>
    /// Created lazily by getInstance with no locking; the logger keeps no other state, so every
    /// entry rereads the settings and reopens the file.
    /// </summary>
    private static Logger instance = null;
    /// <summary>
    /// This one folder holds both settings.xml and the log subfolder.
    /// </summary>
    private static string LORRILIA_LOG_BASE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LSC", "Local Store");
    private static string LORRILIA_LOG_FOLDER = @"log";
    private static string LORRILIA_LOG_EXTENSION = ".log";
    private static string LORRILIA_LOG_NAME_FORMAT = "yyyy-MM-dd";
    private static string LORRILIA_LOG_MESSAGE_FORMAT = "yyyy/MM/dd HH:mm:ss:fff";
    private static string LORRILIA_LOG_PREFIX = "[BACK]";

    

    /**
* Returns the only instance of the logger
* */
    public static Logger getInstance()
    {
        if (instance == null)
        {
            instance = new Logger();
        }
        return instance;
    }

    /**
     * Calls the save sunction using ERROR mode
     * */
    public void error(params Object[] args)
    {
        save(ENTRY_TYPE.ENTRY_TYPE_ERROR, args);
    }

    /**
     * Calls the save sunction using INFO mode
     * */
    public void info(params Object[] args)
    {
        save(ENTRY_TYPE.ENTRY_TYPE_INFO, args);
    }

    /**
     * Calls the save sunction using WARN mode
     * */
    public void warn(params Object[] args)
    {
        save(ENTRY_TYPE.ENTRY_TYPE_WARNING, args);
    }

    /**
     * Saves the the content to the log file
     * */
    private void save(string entry_type, params Object[] args)
    {
        try
        {
            // settings.xml is read again for every entry, so a change to DebugMode takes effect
            // without a restart.
            if (isDebugMode())
            {
                //Verify if the folder exist to create it
                if (!Directory.Exists(LORRILIA_LOG_BASE_PATH))
                {
                    Directory.CreateDirectory(LORRILIA_LOG_BASE_PATH);
                }

                if (!Directory.Exists(Path.Combine(LORRILIA_LOG_BASE_PATH, LORRILIA_LOG_FOLDER)))
                {
                    Directory.CreateDirectory(Path.Combine(LORRILIA_LOG_BASE_PATH, LORRILIA_LOG_FOLDER));
                }

                //Verify if the the file exist to create it
                string logFile = Path.Combine(LORRILIA_LOG_BASE_PATH, LORRILIA_LOG_FOLDER, Util.GetFormattedDate(DateTime.Now, LORRILIA_LOG_NAME_FORMAT).Replace('/', '-') + LORRILIA_LOG_EXTENSION);
                // GetFormattedDate turns hyphens into slashes, so the Replace above turns them
                // back and the file is named yyyy-MM-dd.log for the local date.
                if (!File.Exists(logFile))
                {
                    // Dispose closes the handle returned by File.Create at once, so it cannot
                    // block the File.Open used for appending below.
                    File.Create(logFile).Dispose();
                }

                //Creates the entry body            
                var st = new System.Diagnostics.StackTrace(true);
                // Frame 0 is save and frame 1 is error, info or warn, so frame 2 is the code that
                // asked to log; this holds only while save is reached through those wrappers. The
                // line number is 0 when no symbol file is found.
                string entry = LORRILIA_LOG_PREFIX + entry_type + " " + Util.GetFormattedDate(DateTime.Now, LORRILIA_LOG_MESSAGE_FORMAT) + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "|" + st.GetFrame(2).GetMethod().Name + "|" + st.GetFrame(2).GetFileLineNumber();
                // A string[] argument is spread into separate words, nulls become empty text, and
                // each value is preceded by one space.
                foreach (Object o in args)
                {
                    if (o is string[])
                    {
                        foreach (string m in o as String[])
                        {
                            entry += " " + Convert.ToString(m == null ? "" : m);
                        }
                    }
                    else
                        entry += " " + Convert.ToString(o == null ? "" : o);
                }

                //Save the entry to the file
                using (FileStream fs = File.Open(logFile, FileMode.Append))
                {

                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        // The leading line break leaves a blank line before each entry in the
                        // file.
                        sw.WriteLine("\r\n" + entry);
                    }
                }                
            }
        }
        catch (Exception)
        {
            //Nothing to do here
        }
    }

    /**
     * Entry types used by the logger class
     * */
    public static class ENTRY_TYPE
    {
        public const string ENTRY_TYPE_ERROR = "[ERROR]";
        public const string ENTRY_TYPE_INFO = "[INFO]";
        public const string ENTRY_TYPE_WARNING = "[WARNING]";
    }

    /**
     * Open the settings.xml to get DebugMode mode 
     * */
    private bool isDebugMode()
    {
        // Only the exact text 1 turns logging on; a missing config or DebugMode element leaves it
        // off, while a missing or malformed file throws into the catch in save.
        bool isDebugMode = false;
        XmlDocument XmlSettings = new XmlDocument();
        // With no resolver, Load does not fetch external DTDs or entities.
        XmlSettings.XmlResolver = null;
        XmlSettings.Load(Path.Combine(LORRILIA_LOG_BASE_PATH, "settings.xml"));

        if (XmlSettings != null && XmlSettings["config"] != null && XmlSettings["config"]["DebugMode"] != null)
        {
            isDebugMode = XmlSettings["config"]["DebugMode"].InnerText == "1" ? true : false;
        }
        return isDebugMode;
    }
}
