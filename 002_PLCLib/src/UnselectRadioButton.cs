using System.Drawing;
using System.Windows.Forms;

namespace PLCLib
{
    /// <summary>
    /// Radio button drawn without a focus rectangle. While checked its back colour is
    /// SelectionColor.
    /// </summary>
    public class UnselectRadioButton : RadioButton
    {
        private Color _NormalColor = SystemColors.Control;

        public Color SelectionColor { get; set; } = SystemColors.Highlight;

        protected override bool ShowFocusCues => false;

        protected override void OnCheckedChanged(System.EventArgs e)
        {
            if (Checked)
            {
                _NormalColor = BackColor;
                BackColor = SelectionColor;
            }
            else
            {
                BackColor = _NormalColor;
            }
            base.OnCheckedChanged(e);
        }
    }
}
