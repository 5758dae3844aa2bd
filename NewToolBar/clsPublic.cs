using System;
using System.Globalization;

namespace NewToolBar
{
    /// <summary>
    /// Settings and helpers that all the add-in's classes share.
    /// </summary>
    public class clsPublic
    {
        /// <summary>
        /// 0 is the Chinese version, any other value the English one.
        /// </summary>
        public static int glbLangVersion = CultureInfo.CurrentUICulture.Name.StartsWith("zh") ? 0 : 1;
        public static string glbProgramName = glbLangVersion == 0 ? "昕辰朗读" : "Reader";
        /// <summary>
        /// True until the first button fetches the speaker and hooks its events.
        /// </summary>
        public static bool HadInstantiate = true;
        /// <summary>
        /// The default voices of the Chinese version, in order of preference.
        /// </summary>
        public static string[] glbVoice = { "莉莉", "安娜" };
        /// <summary>
        /// Outlook, kept by the Outlook add-in when it connects.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.Application glbOutlookApp = null;

        /// <summary>
        /// The voice's own (English) name for a name of glbVoice; other names come back unchanged.
        /// </summary>
        public static string GetVoiceEN(string pVoice)
        {
            switch (pVoice)
            {
                case "莉莉":
                    return "Microsoft Lili";
                case "安娜":
                    return "Microsoft Anna";
            }
            return pVoice;
        }

        /// <summary>
        /// "XP", "Vista", "Windows 7", or the platform's name on other systems.
        /// </summary>
        public static string GetOSName()
        {
            OperatingSystem objOS = Environment.OSVersion;
            if (objOS.Platform == PlatformID.Win32NT)
            {
                if (objOS.Version.Major == 5) return "XP";
                if (objOS.Version.Major == 6 && objOS.Version.Minor == 0) return "Vista";
                if (objOS.Version.Major == 6 && objOS.Version.Minor == 1) return "Windows 7";
            }
            return objOS.Platform.ToString();
        }

        /// <summary>
        /// The text selected in the active mail window when its editor offers a selection (Word's
        /// does); otherwise "".
        /// </summary>
        public static string GetActiveInspectorSelectedText()
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Inspector objInspector = glbOutlookApp.ActiveInspector();
                if (objInspector.EditorType == Microsoft.Office.Interop.Outlook.OlEditorType.olEditorWord)
                {
                    Microsoft.Office.Interop.Word.Selection objSelection = ((Microsoft.Office.Interop.Word.Document)objInspector.WordEditor).Application.Selection;
                    if (objSelection.Start != objSelection.End)
                    {
                        return objSelection.Text;
                    }
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Whether pChar is a punctuation mark or symbol rather than part of a word.
        /// </summary>
        public static bool SymbolIsIncluded(char pChar)
        {
            return char.IsPunctuation(pChar) || char.IsSymbol(pChar);
        }
    }
}
