/*
 * Wraps the kernel32 profile functions to write and read string values in one INI file, whose path
 * is set in the constructor and used by every call.
 */
using System.Text;

namespace CYTATOR.Utilities.Ini
{
    public class IniFile   // iniden okuma yazma
    {
        public string path;
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
        public IniFile(string INIPath) { path = INIPath; }
        public void IniWriteValue(string Section, string Key, string Value)
        { WritePrivateProfileString(Section, Key, Value, this.path); }
        public string IniReadValue(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // The default is an empty string, so a missing section or key reads back as "". Values
            // longer than the 255-character buffer come back cut short.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
