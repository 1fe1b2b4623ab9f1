using System.Drawing;

namespace CallMeManager.Properties
{
    /// <summary>
    /// The application's images. The artwork is not in the repository, so each one is a blank
    /// (transparent) placeholder of the size the code shows it at.
    /// </summary>
    internal static class Resources
    {
        // device status icons and the edit/delete buttons of the device and user grids (32x32 cells)
        internal static Bitmap wrench { get { return new Bitmap(32, 32); } }

        internal static Bitmap normal_op { get { return new Bitmap(32, 32); } }

        internal static Bitmap edit { get { return new Bitmap(32, 32); } }

        internal static Bitmap edit_on { get { return new Bitmap(32, 32); } }

        internal static Bitmap edit_off { get { return new Bitmap(32, 32); } }

        internal static Bitmap del { get { return new Bitmap(32, 32); } }

        internal static Bitmap del_on { get { return new Bitmap(32, 32); } }

        internal static Bitmap del_off { get { return new Bitmap(32, 32); } }

        // logo of the print and licence dialogs (93x53 picture box)
        internal static Bitmap belbedex_logo { get { return new Bitmap(93, 53); } }

        // magnifier of the residents editor's search bar (24 pixels wide)
        internal static Bitmap search { get { return new Bitmap(24, 24); } }

        internal static Icon CallMeManagerIcon { get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); } }
    }
}
