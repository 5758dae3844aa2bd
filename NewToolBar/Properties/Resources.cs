/*
 * Every button face, Chinese and English alike, is a new blank 16x16 bitmap built on each read, so
 * each call hands the caller a separate object to own and dispose.
 */
using System.Drawing;

namespace NewToolBar.Properties
{
    /// <summary>
    /// The toolbar's button faces. The art is missing: each is a blank 16x16 placeholder.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// A new Bitmap of this size uses 32-bit ARGB with every pixel zero, so it is fully
        /// transparent and the button shows no image.
        /// </summary>
        private static Bitmap Blank() { return new Bitmap(16, 16); }

        internal static Bitmap SmallPlayCN { get { return Blank(); } }
        internal static Bitmap SmallPlayEN { get { return Blank(); } }
        internal static Bitmap SmallPauseCN { get { return Blank(); } }
        internal static Bitmap SmallPauseEN { get { return Blank(); } }
        internal static Bitmap SmallStopCN { get { return Blank(); } }
        internal static Bitmap SmallStopEN { get { return Blank(); } }
        internal static Bitmap SmallSaveCN { get { return Blank(); } }
        internal static Bitmap SmallSaveEN { get { return Blank(); } }
        internal static Bitmap SmallSaveblkCN { get { return Blank(); } }
        internal static Bitmap SmallSaveblkEN { get { return Blank(); } }
        internal static Bitmap SmallOptionCN { get { return Blank(); } }
        internal static Bitmap SmallOptionEN { get { return Blank(); } }
    }
}
