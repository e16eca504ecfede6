using System.Globalization;
using System.Windows.Forms;

namespace PLCLib
{
    /// <summary>
    /// Text box for a number. The Up and Down keys step the value by one within
    /// IMinimum..IMaximum, in decimal or, for INTH, in hex.
    /// </summary>
    public class UpDownTextBox : TextBox
    {
        public enum Type { INT, INTH }

        public Type DataType { get; set; } = Type.INT;

        public long IMinimum { get; set; } = int.MinValue;

        public long IMaximum { get; set; } = int.MaxValue;

        public ulong UMinimum { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                bool hex = DataType == Type.INTH;
                if (!long.TryParse(Text, hex ? NumberStyles.HexNumber : NumberStyles.Integer, null, out long n))
                {
                    n = IMinimum;
                }
                n += e.KeyCode == Keys.Up ? 1 : -1;
                if (n < IMinimum) n = IMinimum;
                if (n > IMaximum) n = IMaximum;
                Text = hex ? n.ToString("X") : n.ToString();
                SelectAll();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
