using System;
using System.IO;

namespace SettingsReader
{
    /// <summary>
    /// Reads the speech engine's INI settings files.
    /// </summary>
    class SettingsLookup
    {
        /// <summary>
        /// The value of key in the file's [section]; "" when the file, the section or the key is
        /// missing. Names are compared ignoring case, as Windows does.
        /// </summary>
        public static string ReadValue(string section, string key, string file)
        {
            if (!File.Exists(file))
            {
                return "";
            }
            bool blnInSection = false;
            foreach (string strRaw in File.ReadAllLines(file))
            {
                string strLine = strRaw.Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    blnInSection = string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (blnInSection && strLine.Contains("="))
                {
                    int iEqual = strLine.IndexOf('=');
                    if (string.Equals(strLine.Substring(0, iEqual).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return strLine.Substring(iEqual + 1).Trim();
                    }
                }
            }
            return "";
        }
    }
}
