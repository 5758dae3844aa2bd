/*
 * A dialog for voice, speed and output format. Its choices come from the installed SAPI voices and
 * from the SpeechAudioFormatType names that contain kHz, and it preselects them from a per-user
 * registry key. The key's path and the value names both depend on the host, which is read from the
 * assembly name. OK writes the three values and closes; Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using SpeechLib;

namespace NewToolBar
{
    /// <summary>
    /// The options window: voice, speed (-3..3) and the format of saved audio. OK writes them
    /// as the host's Reader, Rate and Output values, where the add-in's buttons read them.
    /// </summary>
    public class FrmOption : Form
    {
        private ComboBox cboVoice = new ComboBox();
        private TrackBar trkRate = new TrackBar();
        private ComboBox cboOutput = new ComboBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();
        private string strKey;
        private string strHost;

        public FrmOption()
        {
            // The assembly names the host: NewToolBarForWord, NewToolBarForPowerPoint, NewToolBarForOutlook.
            strHost = typeof(FrmOption).Assembly.GetName().Name.Replace("NewToolBarFor", "");
            // Outlook uses a different product key from the other hosts. For NewToolBarForWord,
            // for example, strHost is Word, the key is SOFTWARE\FlameReader\Office and the values
            // are WordReader, WordRate and WordOutput.
            strKey = @"SOFTWARE\" + (strHost == "Outlook" ? "JalriVo" : "FlameReader") + @"\Office";
            bool blnCN = clsPublic.glbLangVersion == 0;

            this.Text = blnCN ? "选项" : "Option";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(300, 170);
            AddRow(blnCN ? "朗读者：" : "Voice:", cboVoice, 10);
            AddRow(blnCN ? "语速：" : "Speed:", trkRate, 45);
            AddRow(blnCN ? "输出格式：" : "Output:", cboOutput, 90);

            cboVoice.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (ISpeechObjectToken objToken in new SpVoiceClass().GetVoices("", ""))
            {
                cboVoice.Items.Add(objToken.GetAttribute("Name"));
            }
            trkRate.Minimum = -3;
            trkRate.Maximum = 3;
            cboOutput.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (string strFormat in Enum.GetNames(typeof(SpeechAudioFormatType)))
            {
                if (strFormat.Contains("kHz")) cboOutput.Items.Add(strFormat);
            }

            RegistryKey objKey = Registry.CurrentUser.OpenSubKey(strKey);
            // If the key is missing, or the stored name matches none of the listed voices, no
            // voice is selected; OK then writes no Reader value and leaves the stored one as it
            // is.
            cboVoice.SelectedItem = objKey == null ? null : objKey.GetValue(strHost + "Reader");
            // Rate is written as a string and parsed back here. TrackBar.Value accepts only values
            // from -3 to 3 and throws on any other.
            trkRate.Value = objKey == null ? 0 : Convert.ToInt32(objKey.GetValue(strHost + "Rate", 0));
            // With no key the default is SAFT16kHz16BitStereo; a stored name that is not in the
            // list leaves nothing selected.
            cboOutput.SelectedItem = objKey == null ? "SAFT16kHz16BitStereo" : objKey.GetValue(strHost + "Output", "SAFT16kHz16BitStereo");

            btnOK.Text = blnCN ? "确定" : "OK";
            btnOK.SetBounds(120, 135, 80, 25);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = blnCN ? "取消" : "Cancel";
            btnCancel.SetBounds(210, 135, 80, 25);
            btnCancel.Click += delegate { this.Close(); };
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// Places the caption at x 10 and the control at x 95 on one row whose top is pTop; the
        /// label sits 3 pixels lower so it lines up with the control's text.
        /// </summary>
        private void AddRow(string pCaption, Control pControl, int pTop)
        {
            Label lblCaption = new Label();
            lblCaption.Text = pCaption;
            lblCaption.SetBounds(10, pTop + 3, 80, 20);
            pControl.SetBounds(95, pTop, 195, 25);
            this.Controls.Add(lblCaption);
            this.Controls.Add(pControl);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // CreateSubKey opens the key for writing and creates it on the first save.
            RegistryKey objKey = Registry.CurrentUser.CreateSubKey(strKey);
            if (cboVoice.SelectedItem != null)
            {
                objKey.SetValue(strHost + "Reader", cboVoice.SelectedItem.ToString());
            }
            objKey.SetValue(strHost + "Rate", trkRate.Value.ToString());
            objKey.SetValue(strHost + "Output", cboOutput.SelectedItem.ToString());
            objKey.Close();
            this.Close();
        }
    }
}
