using System.Windows.Forms;

namespace CallMeManager.TwoVoice
{
    /// <summary>
    /// The module picker of the info editor, filled item by item as a plain list (no groups).
    /// </summary>
    public class GroupedComboBox : ComboBox
    {
    }
}
