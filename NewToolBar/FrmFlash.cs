/*
 * Builds a small window that is fixed, topmost and kept off the taskbar, 260x60 and centered on
 * the screen, with one label filling it. The message is in Chinese when glbLangVersion is 0 and in
 * English otherwise, and the title is the program name.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NewToolBar
{
    /// <summary>
    /// The small window shown while an audio file is being saved.
    /// </summary>
    public class FrmFlash : Form
    {
        public FrmFlash()
        {
            Label lblMessage = new Label();
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            lblMessage.Text = clsPublic.glbLangVersion == 0 ? "正在保存音频文件，请稍候..." : "Saving the audio file, please wait...";
            this.Controls.Add(lblMessage);
            this.Text = clsPublic.glbProgramName;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(260, 60);
            this.ShowInTaskbar = false;
            this.TopMost = true;
        }
    }
}
