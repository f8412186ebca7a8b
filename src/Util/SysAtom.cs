using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Wraps a persistent registry key.  Values are cached in memory under lower-case
    /// names and written back to the registry.
    /// </summary>
    public class RegistryAtom
    {
        // Logical key for this atom
        private string m_key;

        /// <summary>
        /// Has boolean value
        /// </summary>
        public bool GetValue(string key, bool defValue)
        {
            bool bRet = false;
            try
            {
                // Only the trimmed text "true" (case-sensitive) or "1" counts as true, so "True"
                // or "yes" read as false. A DWORD value is not a string, so it reads as the
                // default.
                String strValue = GetValue(key, defValue ? RegistryAtom.trueStr : RegistryAtom.falseStr);
                strValue = strValue.Trim();

                bRet = strValue == trueStr ||
                        strValue == "1";
            }
            catch (System.Exception myError)
            {
                System.Diagnostics.Trace.WriteLineIf(
                    TraceMonitor.GeneralSwitch.TraceError,
                    "Registry - key: " + key + ", Msg:" + myError.Message + "Stack:" + myError.StackTrace);
                bRet = false;
                throw;
            }
            return bRet;
        }

        /// <summary>
        /// Has string value
        /// </summary>
        public string GetValue(string key, string sDefault)
        {
            string sTemp;
            try
            {
                // Keys are lower-cased because PullRegistry and SetValue store them that way, so
                // lookups ignore case.
                string lowerkey = key.ToLower();
                if (m_values.ContainsKey(lowerkey))
                    sTemp = m_values[lowerkey] as string;
                else
                    sTemp = sDefault;

                // An empty string counts as missing, and so does a non-string value, for which the
                // as cast gives null.
                if (sTemp == null || sTemp.Length == 0)
                    sTemp = sDefault;
            }
            catch (System.Exception myError)
            {
                System.Diagnostics.Trace.WriteLineIf(
                    TraceMonitor.GeneralSwitch.TraceError,
                    "Registry - key: " + key + ", Msg:" + myError.Message + "Stack:" + myError.StackTrace);
                throw;
            }

            return sTemp;
        }

        /// <summary>
        /// Has integer value
        /// </summary>
        public int GetValue(string key, int sDefault)
        {
            int bRet;
            try
            {
                string lowerkey = key.ToLower();
                if (m_values.ContainsKey(lowerkey))
                {
                    try
                    {
                        // Unboxing needs a boxed int, which only DWORD values pulled from the
                        // registry give. A string such as "5", or the null kept for other kinds,
                        // throws here and yields the default.
                        bRet = (int)m_values[lowerkey];
                    }
                    catch
                    {
                        bRet = sDefault;
                    }
                }
                else
                    bRet = sDefault;
            }
            catch (System.Exception myError)
            {
                System.Diagnostics.Trace.WriteLineIf(
                    TraceMonitor.GeneralSwitch.TraceError,
                    "Registry - key: " + key + ", Msg:" + myError.Message + "Stack:" + myError.StackTrace);
                throw;
            }

            return bRet;
        }

        /// <summary>
        /// Set a value in the registry.
        /// </summary>
        public void SetValue(string key, string defValue)
        {
            // SetValue always caches a string. A name overwritten here is written back as a string
            // value, and the int overload then returns its default for it.
            string lowerkey = key.ToLower();
            if (!m_values.ContainsKey(lowerkey))
            {
                try
                {
                    m_values.Add(lowerkey, defValue);
                }
                catch
                {
                }
            }
            else
                m_values[lowerkey] = defValue;

            // Auto-push is on from construction, so each SetValue rewrites every cached non-null
            // value under the key, not only this one.
            if (AutoPushRegistry)
                PushRegistry();
        }

        /// <summary>
        /// Key name maps
        /// </summary>
        private Hashtable m_values = new Hashtable();

        /// <summary>
        /// if true update the registry whenever we change a value
        /// </summary>
        private bool m_autoPush;

        public bool AutoPushRegistry
        {
            get { return m_autoPush; }
            set { m_autoPush = value; }
        }

        /// <summary>
        /// True value
        /// </summary>
        public const string trueStr = "true";

        /// <summary>
        /// False value
        /// </summary>
        public const string falseStr = "false";

        /// <summary>
        /// has this registry key been created yet
        /// </summary>
        private Boolean Exists
        {
            get
            {
                if (RegistryKeys.MasterKey.Length == 0)
                {
                    throw new Exception("RegistryKeys.MasterKey must be set");
                }

                try
                {
                    RegistryKey reg = m_root.OpenSubKey(RegistryKeys.SwKey + RegistryKeys.MasterKey + "\\" + m_key);
                    if (reg != null)
                    {
                        reg.Close();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// root key
        /// </summary>
        private RegistryKey m_root = null;

        /// <summary>
        /// The full path of the registry key in the Root registry
        /// e.g. HKEY_LOCAL_MACHINE/SOFTWARE/Velvito-Calmelix/Sandata
        /// </summary>
        public String FullPath
        {
            get {
                // Prefixes the hive name from m_root.Name, e.g. HKEY_CURRENT_USER, to RootRelPath.
                return m_root.Name + "\\" + RootRelPath;
            }
        }

        /// <summary>
        /// A registry path intended to be relative to the root key supplied in the constructor
        /// </summary>
        public String RootRelPath
        {
            get
            {
                return RegistryKeys.SwKey + RegistryKeys.MasterKey + "\\" + m_key;
            }
        }

        /// <summary>
        /// Constructs a regkey atom in HKCU
        /// </summary>
        /// <param name="key">registry key storing these values</param>
        public RegistryAtom(string key)
            : this(key, Registry.CurrentUser)
        {
        }

        /// <summary>
        /// Obtains the values stored in the registry for this key.
        /// </summary>
        /// <param name="key">registry key storing these values</param>
        /// <param name="root">Registry Root (eg HKCU)</param>
        public RegistryAtom(string key, RegistryKey root)
        {
            m_key = key;
            m_root = root;
            m_autoPush = true;
            // Values are pulled once here; a later change in the registry is seen only after
            // another PullRegistry.
            PullRegistry();
        }

        /// <summary>
        /// Pulls the keys and their corresponding value from the specified registry into in-memory structures.
        /// Needs the type of each value
        /// </summary>
        public void PullRegistry()
        {
            // This check sits outside the try, so an unset MasterKey throws out of the constructor
            // as well.
            if (RegistryKeys.MasterKey.Length == 0)
            {
                throw new Exception("RegistryKeys.MasterKey must be set");
            }

            try
            {
                // A missing key leaves the cache as it was. Pulling merges into the cache and
                // never removes names that are absent from the registry.
                using (RegistryKey hMetricKey = m_root.OpenSubKey(RootRelPath))
                {
                    if (hMetricKey != null)
                    {
                        String[] valueNames = hMetricKey.GetValueNames();
                        foreach (String s in valueNames)
                        {
                            // Only String and DWord values are kept. Other kinds are cached as
                            // null, so reads give the default and PushRegistry leaves them
                            // untouched.
                            RegistryValueKind kind = hMetricKey.GetValueKind(s);
                            object ret;
                            switch (kind)
                            {
                                case RegistryValueKind.String:
                                    ret = hMetricKey.GetValue(s) as string;
                                    break;
                                case RegistryValueKind.DWord:
                                    ret = hMetricKey.GetValue(s);
                                    break;
                                default:
                                    ret = null;
                                    break;
                            }
                            m_values[s.ToLower()] = ret;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the keys and their corresponding value to the registry,
        /// creating the registry key if needed.
        /// </summary>
        public void PushRegistry()
        {
            if (RegistryKeys.MasterKey.Length == 0)
            {
                throw new Exception("RegistryKeys.MasterKey must be set");
            }

            try
            {
                // The key is created first because OpenSubKey returns null for a key that doesn't
                // exist.
                if (!Exists)
                {
                    m_root.CreateSubKey(RegistryKeys.SwKey + RegistryKeys.MasterKey + "\\" + m_key).Close();
                }
                using (RegistryKey regKeySand = m_root.OpenSubKey(RegistryKeys.SwKey + RegistryKeys.MasterKey + "\\" + m_key, true))
                {
                    if (regKeySand != null)
                    {
                        foreach (String s in m_values.Keys)
                        {
                            // values of a kind that is not pulled are cached as null and left as they are
                            if (m_values[s] != null)
                                regKeySand.SetValue(s.ToLower(), m_values[s]);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Registry key Accessor
        /// </summary>
        public string RegistryKey
        {
            get { return m_key; }
            // Changing the key doesn't re-pull. The cached values stay, and the next push writes
            // them under the new key.
            set { m_key = value; }
        }

        /// <summary>
        /// Values Accessor
        /// </summary>
        public Hashtable Values
        {
            get { return m_values; }
            // A table set here must use lower-case keys, or the GetValue overloads won't find its
            // entries.
            set { m_values = value; }
        }

        /// <summary>
        /// On registry change event
        /// </summary>
        public static event RegistryChanged OnRegistryChanged;
        
        /// <summary>
        /// Notify all parties that the registry has changed.
        /// </summary>
        public static void NotifyRegistryChanged()
        {
            // SetValue and PushRegistry don't raise this event; it fires only when this method is
            // called.
            if (OnRegistryChanged != null)
            {
                OnRegistryChanged();
            }
        }
    }
}
