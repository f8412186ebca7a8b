/*
 * Gathers static helpers used across the program: reflection calls that return rows as lists of
 * string dictionaries, text and number conversions, date formatting in the en-US culture, a WMI
 * driver query, and ways to start, wait on, read from, elevate and kill processes. Records built
 * from text or from objects share one layout, where each dictionary is one record closed by a DIV
 * key, and reflection failures come back as a row under the ERRO key. Helpers that catch
 * exceptions pass them to ErrorHandler, which writes through Logger, so they reach disk only in
 * debug mode. OutputProxy forwards text to a single delegate that callers set.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Threading;

public class Lib
{
    /// <summary>
    /// A null stringParam selects the lookup without arguments; any non-null array, even an empty
    /// one, goes through GetMethod and is passed as the argument list.
    /// </summary>
    public static List<Dictionary<string, string>> InvokeMethod(string namespaceName, string typeName, string methodName, Object[] stringParam)
    {
        if (stringParam != null)
        {
            return InvokeStringMethodList(namespaceName, typeName, methodName, stringParam);
        }
        else
        {
            return InvokeStringMethod(namespaceName, typeName, methodName);
        }
    }
    private static List<Dictionary<string, string>> InvokeStringMethod(String namespaceName, String typeName, String methodName)
    {
        // The assembly-qualified name assumes the assembly is named like the namespace, e.g. Foo
        // and Bar give Foo.Bar,Foo; when the type cannot be found, GetType returns null and the
        // ERRO row is returned.
        Type calledType = Type.GetType(namespaceName + "." + typeName + "," + namespaceName);

        if ((calledType != null))
        {
            // Only the type is checked here; a missing method makes InvokeMember throw instead of
            // returning the ERRO row, and a result of another type fails the cast.
            return (List<Dictionary<string, string>>)calledType.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, null);
        }
        else
        {
            var results = new List<Dictionary<string, string>>();
            var dict = new Dictionary<string, string>();
            dict.Add("ERRO", "Class #" + typeName + "# does not exist.");
            results.Add(dict);
            return results;
        }
    }
    private static List<Dictionary<string, string>> InvokeStringMethodList(String namespaceName, String typeName, String methodName, Object[] stringParam)
    {
        Type calledType = Type.GetType(namespaceName + "." + typeName + "," + namespaceName);

        // GetMethod matches public methods by name only, so argument count and types are checked
        // only when Invoke runs.
        MethodInfo method = calledType != null ? calledType.GetMethod(methodName) : null;

        if ((calledType != null) && (method != null))
        {
            return (List<Dictionary<string, string>>)method.Invoke(calledType, stringParam);
        }
        else
        {
            // A missing type and a missing method both yield this same one-row list.
            var results = new List<Dictionary<string, string>>();
            var dict = new Dictionary<string, string>();
            dict.Add("ERRO", "Class #" + typeName + "# does not exist.");
            results.Add(dict);
            return results;
        }
    }
}

public class Util
{
    private static string DEFAULT_CULTURE = "en-US";
    private static string DEFAULT_TIME_STAMP = "MM/dd/yyyy HH:mm:ss";
    /// <summary>
    /// Dates with a year before this, such as default(DateTime), format as an empty string.
    /// </summary>
    private static int MINIMUM_USEFUL_YEAR = 1980;
        
    /// <summary>
    /// Null gives an empty string; anything else is its ToString passed through GetStringUTF.
    /// </summary>
    public static string GetValue(object value)
    {
        if (value != null)
        {
            return GetStringUTF(value.ToString());
        }
        return String.Empty;
    }

    /// <summary>
    /// Parsing uses the current culture, and any value that is null, blank, out of range or not a
    /// number returns 0, which cannot be told apart from a real 0.
    /// </summary>
    public static int GetValueInt(object value)
    {
        int result = 0;

        if (Int32.TryParse(GetValue(value), out result))
        {
            return result;
        }

        return 0;
    }

    /// <summary>
    /// Same rule as GetValueInt; the machine culture decides the separators, so 1.5 may fail or
    /// parse as 15 under a culture that groups digits with dots.
    /// </summary>
    public static double GetValueFloat(object value)
    {
        double result = 0;

        if (Double.TryParse(GetValue(value), out result))
        {
            return result;
        }

        return 0;
    }

    public static decimal GetValueDecimal(object value)
    {
        decimal result = 0;

        if (decimal.TryParse(GetValue(value), out result))
        {
            return result;
        }

        return 0;
    }

    /// <summary>
    /// Each character of the first string is replaced by the one at the same index in the second,
    /// so both must stay the same length. Trim runs after every replacement, so outer spaces are
    /// dropped before the final space-to-underscore step; São Paulo! becomes Sao_Paulo_.
    /// </summary>
    public static string RemoveSpecialCarac(string texto)
    {
        string comAcento = "!@#$%¨&*()-?:{}][ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç ";
        string semAcento = "_________________AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc_";

        for (int i = 0; i < comAcento.Length; i++)
        {
            texto = texto.Replace(comAcento[i].ToString(), semAcento[i].ToString()).Trim();
        }
        return texto;
    }

    /// <summary>
    /// Divides in single precision and widens the float result, e.g. 1048576 bytes gives 1.
    /// </summary>
    public static double ConvertBytesToMegabytes(long bytes)
    {
        return (bytes / 1024f) / 1024f;
    }

    /// <summary>
    /// Three divisions by 1024, so 1073741824 gives 1; ConvertKBytesToGigabytes divides only twice
    /// because its input is in kilobytes.
    /// </summary>
    public static decimal ConvertBytesToGigabytes(decimal bytes)
    {
        return bytes / 1024 / 1024 / 1024;
    }

    public static decimal ConvertKBytesToGigabytes(decimal bytes)
    {
        return bytes / 1024 / 1024;
    }

    public static ManagementObjectCollection GetDriverInformationById(String id)
    {
        // Backslashes and single quotes are escaped for the WQL string literal, so an id A\B is
        // sent as A\\B.
        string query = "SELECT * FROM Win32_PnPSignedDriver WHERE DeviceId = '" + id.Replace(@"\", @"\\").Replace("'", @"\'") + "'";
        using (var searcher = new ManagementObjectSearcher("root\\CIMV2", query))
        {
            return searcher.Get();
        }
    }

    public static string GetStringASC(string messageCritical)
    {
        // create encoding objects
        Encoding ascii = Encoding.ASCII;
        Encoding unicode = Encoding.Unicode;

        //convert from unicode to ascii
        byte[] unicodeBytes = unicode.GetBytes(messageCritical);
        // Encoding.ASCII replaces each character above 127 with a question mark, so ção becomes
        // ??o.
        byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);
        char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
        ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

        return new string(asciiChars);
    }

    public static string GetStringEncode(string msg)
    {
        return HttpUtility.HtmlEncode(msg);
    }

    public static string GetStringUTF(string msg)
    {
        // Encoding to UTF-8 and decoding again returns the same text, except that unpaired
        // surrogates come back as U+FFFD.
        var encoding = Encoding.UTF8; // Using UTF8
        var encodedBytes = encoding.GetBytes(msg);

        return encoding.GetString(encodedBytes);
    }

    public static string ConvertToHexadecimal(string text)
    {
        // Returns Base64 of the UTF-16 little-endian bytes, e.g. A gives QQA=.
        return Convert.ToBase64String(Encoding.Unicode.GetBytes(text));
    }

    /// <summary>
    /// Uses MM/dd/yyyy HH:mm:ss in en-US, so the separators are / and : whatever the machine
    /// culture.
    /// </summary>
    public static string GetFormattedDate(DateTime date)
    {
        CultureInfo culture = new CultureInfo(DEFAULT_CULTURE);
        string regionalDateTimeStamp = DEFAULT_TIME_STAMP;
        string formattedDate = string.Empty;
        if(date.Year < MINIMUM_USEFUL_YEAR)
        {
            formattedDate = "";
        }else
        {
            formattedDate = date.ToString(regionalDateTimeStamp, culture);
        }

        return FormatDateOutput(formattedDate);
    }
    /// <summary>
    /// A null or empty format falls back to the default pattern; FormatDateOutput then changes
    /// hyphens and dots into slashes, so yyyy-MM-dd comes back as yyyy/MM/dd.
    /// </summary>
    public static string GetFormattedDate(DateTime date, string especificFormat)
    {
        CultureInfo culture = new CultureInfo(DEFAULT_CULTURE);
        string regionalDateTimeStamp = DEFAULT_TIME_STAMP;

        if (!string.IsNullOrEmpty(especificFormat))
        {
            regionalDateTimeStamp = especificFormat;
        }

        string formattedDate = string.Empty;
        if (date.Year < MINIMUM_USEFUL_YEAR)
        {
            formattedDate = "";
        }
        else
        {
            formattedDate = date.ToString(regionalDateTimeStamp, culture);
        }
        
        return FormatDateOutput(formattedDate);
    }

    public static string GetFormattedDate(string strDate, string especificFormat)
    {
        CultureInfo culture = new CultureInfo(DEFAULT_CULTURE);
        string regionalDateTimeStamp = DEFAULT_TIME_STAMP;

        if (!string.IsNullOrEmpty(especificFormat))
        {
            regionalDateTimeStamp = especificFormat;
        }

        string formattedDate = string.Empty;
        try
        {
            // This overload parses with the current culture, while the one-argument overload
            // parses as en-US, so the same text can give different dates; a null string parses to
            // DateTime.MinValue and so yields an empty string.
            DateTime date = Convert.ToDateTime(strDate);
            if (date.Year < MINIMUM_USEFUL_YEAR)
            {
                formattedDate = "";
            }
            else
            {
                formattedDate = date.ToString(regionalDateTimeStamp, culture);
            }
        }catch (Exception e)
            {
                // Text that cannot be parsed is logged and yields an empty string instead of
                // throwing.
                ErrorHandler.getInstance().handle(e);
                formattedDate = "";
            }

        return FormatDateOutput(formattedDate);
    }
    public static string GetFormattedDate(string strDate)
    {
        CultureInfo culture = new CultureInfo(DEFAULT_CULTURE);
        string regionalDateTimeStamp = DEFAULT_TIME_STAMP;
        
        string formattedDate = string.Empty;
        try
        {
            // In en-US, numeric dates are read month first.
            DateTime date = Convert.ToDateTime(strDate, culture);
            if (date.Year < MINIMUM_USEFUL_YEAR)
            {
                formattedDate = "";
            }
            else
            {
                formattedDate = date.ToString(regionalDateTimeStamp, culture);
            }
        }
        catch (Exception e)
        {
            ErrorHandler.getInstance().handle(e);
            formattedDate = "";
        }

        return FormatDateOutput(formattedDate);
    }

    /// <summary>
    /// Applied to every GetFormattedDate result; it also changes the dot in a format such as
    /// HH:mm:ss.fff, giving a slash before the milliseconds.
    /// </summary>
    private static string FormatDateOutput(string strDate)
    {
        return strDate.Replace('-', '/').Replace('.', '/');
    }

    public static void RunAsAdministrator(string fileName, string[] args)
    {
        var startInfo = new ProcessStartInfo();
        // The runas verb asks Windows to start the program elevated, which shows a consent prompt.
        startInfo.Verb = "runas";
        startInfo.FileName = fileName;
        // SplitArguments quotes elements that contain spaces and writes them back into the
        // caller's array.
        startInfo.Arguments = Util.SplitArguments(args);
        startInfo.CreateNoWindow = false;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;

        try
        {
            // The using only releases the Process handle; it does not wait for the elevated
            // program to end.
            using (var process = Process.Start(startInfo))
            {
            }

        }
        catch (System.ComponentModel.Win32Exception e)
        {
            // Declining the prompt raises Win32Exception; after logging, Environment.Exit ends the
            // whole current process with code -1.
            ErrorHandler.getInstance().handle(e);
            // E_ABORT cause by cancel "RunAs" prompt in Vista and 7
            Environment.Exit(-1);
        }
    }

    /// <summary>
    /// Unlike RunAsAdministrator, nothing is caught, so a declined prompt throws to the caller, and
    /// the argument string is passed as given.
    /// </summary>
    public static void RunApplicationAsAdministrator(string fileName, string args)
    {
        var startInfo = new ProcessStartInfo();
        startInfo.FileName = fileName;
        startInfo.Verb = "runas";
        if (args != null)
            startInfo.Arguments = args;
        Process.Start(startInfo);
    }
    
    /// <summary>
    /// Returns as soon as the process starts; null args leaves the argument string empty.
    /// </summary>
    public static void RunApplication(string fileName, string args, bool hideWindow)
    {
        var startInfo = new ProcessStartInfo();
        startInfo.FileName = fileName;

        startInfo.CreateNoWindow = false;
        if (hideWindow)
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        if (args != null)
            startInfo.Arguments = args;
        Process.Start(startInfo);
    }

    /// <summary>
    /// Blocks the calling thread until the started program exits; its output is not captured.
    /// </summary>
    public static void RunApplicationAndWaitForExit(string fileName, string args, bool hideWindow)
    {
        var startInfo = new ProcessStartInfo();
        startInfo.FileName = fileName;

        startInfo.CreateNoWindow = false;
        if (hideWindow)
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        if (args != null)
            startInfo.Arguments = args;
        Process.Start(startInfo).WaitForExit();
    }
    
    public static string SplitArguments(string[] args)
    {
        string params_filter = string.Empty;
        for (int i = 0; i < args.Length; i++)
        {
            // An element whose trimmed text still holds a space is wrapped in double quotes, so a
            // b and c give "a b" c; an element with only outer spaces stays unquoted.
            if (args[i].Trim().Contains(' '))
                args[i] = "\"" + args[i] + "\"";

            params_filter += args[i];
            if (i < args.Length - 1)
                params_filter += " ";
        }
        return params_filter;
    }

    private static List<Dictionary<string, string>> ConvertToListDictionary(string value)
    {
        var results = new List<Dictionary<string, string>>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        char[] newLineFilter = { '\n', '\r' }, propFilter = { ':' };
        string[] keyValue;

        // Splitting on \r and \n separately turns each CRLF into an extra empty piece, which the
        // length check skips.
        foreach (var driver in value.Split(newLineFilter))
        {
            // The limit of 2 keeps the key before the first colon; the remaining colons are then
            // removed from the value, so Time:12:30 stores Time with 1230.
            keyValue = driver.ToString().Split(propFilter, 2);

            // A DIV line closes the current record; lines after the last DIV are never added, and
            // a key repeated within one record makes Add throw.
            if (keyValue[0] == "DIV")
            {
                dict.Add("DIV", "DIV");
                results.Add(dict);
                dict = new Dictionary<string, string>();
            }
            else
                if (keyValue[0].Replace("\r", "").Length > 0)
                    dict.Add(keyValue[0], keyValue[1].Replace("\r", "").Replace(":", "") ?? "");
        }

        return results;
    }

    public static bool RunningAsAdministrator()
    {
        // Checks the role of the current token, so under UAC an administrator running unelevated
        // gets false.
        var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
        return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }
    
    public static String RunCmd32(string strClass, string strMethod)
    {
        try
        {
            String strOutput = string.Empty;
            ProcessStartInfo startInfo = new ProcessStartInfo("LorriliaService32.exe");
            // Class and method are joined with no separator into one argument string.
            startInfo.Arguments = strClass + strMethod;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.CreateNoWindow = true;

            using (Process exeProcess = Process.Start(startInfo))
            {
                var sIn = exeProcess.StandardInput;
                var sOut = exeProcess.StandardOutput;
                
                // Closing stdin first gives the child end of input, so it does not wait for input;
                // ReadToEnd then returns once the child closes its output.
                sIn.Close();
                strOutput = sOut.ReadToEnd();
            }

            return strOutput;
        }
        catch (Exception e)
        {
            // Any failure, including a helper that cannot be started, is logged and returns an
            // empty string.
            ErrorHandler.getInstance().handle(e);
            return "";
        }
    }

    public static string RunApplicationAndGetOutput(string path, string parameters)
    {
        // Both the Init and End lines go through Logger, so they are written only in debug mode.
        Logger.getInstance().info("Init CLI", path, parameters);

        string output = string.Empty;
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
        info.FileName = path;
        info.Arguments = parameters;

        System.Diagnostics.Process p = new System.Diagnostics.Process();
        p.StartInfo = info;
        p.StartInfo.UseShellExecute = false;
        p.StartInfo.RedirectStandardOutput = true;
        p.StartInfo.RedirectStandardError = true;

        try
        {
            p.Start();
            // Reading stderr asynchronously drains that pipe while stdout is read, so a child
            // writing a lot of error text is not held up by a full pipe; with no ErrorDataReceived
            // handler the error text is discarded.
            p.BeginErrorReadLine();
            System.IO.StreamReader myOutput = p.StandardOutput;
            // ReadToEnd returns when the child closes stdout; the exit code is not checked.
            output = myOutput.ReadToEnd();
        }
        catch (Exception exObj)
        {
            ErrorHandler.getInstance().handle(exObj);
            output = string.Empty;
        }

        Logger.getInstance().info("End CLI", path, parameters);
        return output;
    }

    public static List<Dictionary<string, string>> ConvertToListDictionary<T>(List<T> listToBeConverted)
    {
        var results = new List<Dictionary<string, string>>();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The Item indexer of List<T> has type T, so T's public properties are read once for all
        // items.
        Type type = listToBeConverted.GetType().GetProperty("Item").PropertyType;
        PropertyInfo[] properties = type.GetProperties();
        string value = string.Empty;

        foreach (var driver in listToBeConverted)
        {
            foreach (PropertyInfo prop in properties)
            {
                // Each property becomes a key holding its ToString, or an empty string for null,
                // and each item ends with DIV, the same record layout the text parser builds.
                if (prop.GetValue(driver, null) != null)
                {
                    value = prop.GetValue(driver, null).ToString();
                }
                else
                {
                    value = "";
                }

                dict.Add(prop.Name, value); 
            }
            dict.Add("DIV", "DIV");
            results.Add(dict);
            dict = new Dictionary<string, string>();
        }

        return results;
    }

	public static void KillProcess(string processName)
	{
        // Names are matched without the .exe extension.
        Process[] procs = Process.GetProcessesByName(processName);
        foreach (Process proc in procs)
        {
            proc.Kill();
        }
        // After a 250 ms pause the name is looked up again, and the method calls itself while any
        // match remains, catching processes that were still exiting or started meanwhile.
        Thread.Sleep(250);
        procs = Process.GetProcessesByName(processName);
        if (procs.Length > 0)
            KillProcess(processName);
	}
    
    /// <summary>
    /// Remove folder '%APPDATA%\LSC'
    /// </summary>
    public static void RemoveLORRILIAAppDataFolder()
    {
        try
        {
            // Deletes the folder and everything under it; a failure such as a missing folder is
            // logged and ignored.
            Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LORRILIA"), true);
        }
        catch (Exception e)
        {
            ErrorHandler.getInstance().handle(e);
        }
    }
}

public class OutputProxy
{
    /// <summary>
    /// Static, so every OutputProxy instance forwards to the same delegate; text written before it
    /// is set is dropped.
    /// </summary>
    public static Action<string> SendStringMethod { get; set; }
    
    public void WriteLine(string text)
    {
        if (SendStringMethod != null)
        {
            SendStringMethod(text);
        }
    }
}
