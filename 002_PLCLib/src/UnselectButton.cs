using System.Windows.Forms;

namespace PLCLib
{
    /// <summary>
    /// Button drawn without a focus rectangle.
    /// </summary>
    public class UnselectButton : Button
    {
        protected override bool ShowFocusCues => false;
    }
}
