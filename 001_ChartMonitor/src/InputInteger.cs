using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChartMonitor
{
    /// <summary>
    /// 整数値入力ダイアログ
    /// </summary>
    public class InputInteger : Form
    {
        /// <summary>
        /// Free: any integer may be typed and the result is kept within min..max.
        /// FromMinToMax: a value outside min..max is refused.
        /// </summary>
        public enum LimitType { Free, FromMinToMax }

        private readonly TextBox _txtValue;
        private readonly int _Min;
        private readonly int _Max;
        private readonly LimitType _Limit;

        public int ResultToINT32 { get; private set; }

        public InputInteger(string title, int value, int min, int max, LimitType limit)
        {
            _Min = min;
            _Max = max;
            _Limit = limit;
            ResultToINT32 = value;

            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 72);

            _txtValue = new TextBox { Location = new Point(12, 12), Size = new Size(236, 19), Text = value.ToString() };
            var btnOK = new Button { Text = "OK", Location = new Point(92, 40), Size = new Size(75, 23) };
            var btnCancel = new Button { Text = "キャンセル", Location = new Point(173, 40), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { _txtValue, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Takes the typed value. It returns false, leaving the dialog open, for text that is not
        /// an integer or, with FromMinToMax, for a value outside min..max.
        /// </summary>
        public bool Accept()
        {
            if (!long.TryParse(_txtValue.Text.Trim(), out long n)) { return false; }
            if (n < _Min || n > _Max)
            {
                if (_Limit == LimitType.FromMinToMax) { return false; }
                n = Math.Max(_Min, Math.Min(_Max, n));
            }
            ResultToINT32 = (int)n;
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (Accept())
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                _txtValue.SelectAll();
                _txtValue.Focus();
            }
        }
    }
}
