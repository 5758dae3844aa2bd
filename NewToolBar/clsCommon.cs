/*
 * Looks up and sets speech voices in the registry, and converts a rate setting to another scale.
 * GetVoiceName turns a token key under the machine-wide speech voice tokens into its display name.
 * SetVoice points the current user's default voice token at the token for a reader name.
 * GetRealSpeed maps a rate from -3 to 3 onto -5 to 2. SetVoice writes only while the shared
 * speaker instance reports S_READY, so its effect depends on the speaker's state at call time.
 */
using System;
using System.Management;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
namespace NewToolBar
{
    public class clsCommon
    {
        /// <summary>
        /// Markup text for the speech engine, set to a fixed value and not changed within this
        /// class.
        /// </summary>
        public string sMarkReader = "<set xml=true>";
        /// <summary>
        /// Markup for a 300 millisecond pause, in the same form as sMarkReader.
        /// </summary>
        public string sSilence = "<silence msec='300' />";
        /// <summary>
        /// Default reader name; it equals one of the names SetVoice recognises.
        /// </summary>
        public string sReaderName = "Paul";
        /// <summary>
        /// Speed and pitch start at 0; on the scale GetRealSpeed takes, a speed of 0 maps to -2.
        /// </summary>
        public int sSpeed = 0;
        public int sPitch = 0;
        /// <summary>
        /// The constructor is private, so code outside this class cannot create an instance; the
        /// static methods need no instance.
        /// </summary>
        private clsCommon() { }
        /// <summary>
        /// Returns the Name value under the Attributes subkey of the given voice token. A missing
        /// key or Name value throws inside the try, and the catch turns that into an empty string,
        /// so callers get "" instead of an exception.
        /// </summary>
        public static string GetVoiceName(string pKey)
        {
            try
            {
                string os = clsPublic.GetOSName();
                                
                // On these two systems, two built-in token keys are answered from fixed names
                // without reading the registry. Every other key, on any system, goes through the
                // same registry read.
                if (os == "Vista" || os == "Windows 7")
                {
                    if (pKey == "MS-Anna-1033-20-DSK")
                    {
                        return "Microsoft Anna";
                    }
                    else if (pKey == "MS-Lili-2052-20-DSK")
                    {
                        return "Microsoft Lili";
                    }

                    // The key is opened read-only, so a caller without write access to HKLM can
                    // read it too.
                    RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Speech\Voices\Tokens\" + pKey + @"\Attributes", false);
                    String value = reg.GetValue("Name").ToString();
                    reg.Close();

                    return value;
                }
                else
                {
                    RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Speech\Voices\Tokens\" + pKey + @"\Attributes", false);
                    String value = reg.GetValue("Name").ToString();
                    reg.Close();

                    return value;
                }
            }
            catch { return ""; }
        }
        /// <summary>
        /// Writes DefaultTokenId under the current user's speech voice settings, as the full HKLM
        /// path of the token that matches pReaderName. The key is opened writable. A name that
        /// matches no case writes nothing, and nothing is written unless the speaker is in S_READY.
        /// Any exception in the try, including one from a key that could not be opened, is
        /// swallowed.
        /// </summary>
        public static void SetVoice(string pReaderName) //  해당 목소리 설정
        {
            clsSpeaker cSpeaker = clsSpeaker.GetInstance();
            RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Speech\Voices", true);
            try
            {
                // Each name is tested by its own if, with exact, case-sensitive equality; the
                // names differ, so at most one write happens.
                if (cSpeaker.eState == SpeakState.S_READY)
                {
                    // PAUL
                    if (pReaderName == "Paul") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Paul");

                    // KATE
                    if (pReaderName == "Kate") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Kate");

                    // SHOW
                    if (pReaderName == "Show") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Show");

                    // MIYU (미유)
                    if (pReaderName == "Miyu") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Miyu");

                    // YUMI (유미)
                    if (pReaderName == "Yumi") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Yumi");

                    // JUNWOO (준우)
                    if (pReaderName == "Junwoo") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\VW Junwoo");

                    // ALBERTO16
                    if (pReaderName == "Alberto16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Alberto");

                    // KLARA16
                    if (pReaderName == "Klara16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Klara");

                    // MIKE16
                    if (pReaderName == "Mike16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Mike");
                    
                    // CRYSTAL16
                    if (pReaderName == "Crystal16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Crystal");

                    // AUDREY16
                    if (pReaderName == "Audrey16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Audrey");

                    // CHARLES16
                    if (pReaderName == "Charles16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Charles");

                    // CLAIRE16
                    if (pReaderName == "Claire16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Claire");
                    
                    // JULIA16
                    if (pReaderName == "Julia16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Julia");

                    // RAY16
                    if (pReaderName == "Ray16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Ray");

                    // REINER16
                    if (pReaderName == "Reiner16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Reiner");

                    // RICH16
                    if (pReaderName == "Rich16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Rich");

                    // ROSA16
                    if (pReaderName == "Rosa16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Rosa");

                    // LAUREN16
                    if (pReaderName == "Lauren16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Lauren");

                    // MEL16
                    if (pReaderName == "Mel16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Mel");

                    // JULIETTE16
                    if (pReaderName == "Juliette16") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\ATT-DT-14-Juliette");

                    // ANNA
                    if (pReaderName == "Microsoft Anna") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\MS-Anna-1033-20-DSK");

                    // LILI
                    if (pReaderName == "Microsoft Lili") reg.SetValue("DefaultTokenId", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\MS-Lili-2052-20-DSK");
                }
            }
            catch { }
            // Closed outside the try so the key is released whether or not a write threw; the null
            // check covers a key that could not be opened.
            if (reg != null) reg.Close();
        }
        public void readOneSen(string Sen)
        {
        }

        public void ReadToEnd(string pText)
        {
        }

        /// <summary>
        /// From 1 upward, each step adds 1 (1 gives 0, 3 gives 2). 0 jumps to -2, and each step
        /// below it subtracts 1 (-3 gives -5). Any value outside -3 to 3 leaves iRate at 0, the
        /// same result as 1.
        /// </summary>
        public static int GetRealSpeed(int pRate)
        {
            int iRate = 0;

            switch (pRate)
            {
                case 3:
                    iRate = 2;
                    break;
                case 2:
                    iRate = 1;
                    break;
                case 1:
                    iRate = 0;
                    break;
                case 0:
                    iRate = -2;
                    break;
                case -1:
                    iRate = -3;
                    break;
                case -2:
                    iRate = -4;
                    break;
                case -3:
                    iRate = -5;
                    break;
            }
            return iRate;
        }
    }

}
