/*
 * Reads and writes string values in the INI file at the stored path through the Windows kernel32
 * profile-string functions.
 */
using System.Runtime.InteropServices;
using System.Text;

public class IniFile
{
    public string path;


    public IniFile(string INIPath)
	{
		path = INIPath;
	}

    [DllImport("kernel32")]
    private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

	public void IniWriteValue(string Section, string Key, string Value)
	{
		WritePrivateProfileString(Section, Key, Value, path);
	}

	[DllImport("kernel32")]
	private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
	
	public string IniReadValue(string Section, string Key)
	{
		StringBuilder temp = new StringBuilder(255);
		// A missing section or key yields the empty default, and values longer than 254 characters
		// are truncated to fit the 255-character buffer.
		GetPrivateProfileString(Section, Key, "", temp, 255, path);
		return temp.ToString();
	}
}
