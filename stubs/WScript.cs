// Stand-in for the "WScript.Shell" object of Windows Script Host: RegRead of a full registry
// path ("HKEY_CURRENT_USER\SOFTWARE\...\ValueName"), read through Microsoft.Win32.Registry.
using System;
using Microsoft.Win32;

namespace WScript
{
    public class Shell
    {
        /// <summary>
        /// Like the real RegRead, a missing key or value throws.
        /// </summary>
        public object RegRead(string Name)
        {
            int iSplit = Name.LastIndexOf('\\');
            object objValue = Registry.GetValue(Name.Substring(0, iSplit), Name.Substring(iSplit + 1), null);
            if (objValue == null)
            {
                throw new ArgumentException("Unable to open registry key \"" + Name + "\" for reading.");
            }
            return objValue;
        }
    }
}
