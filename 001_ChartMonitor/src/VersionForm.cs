using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ChartMonitor
{
    /// <summary>
    /// バージョン情報ダイアログ: the title, version and copyright of an assembly.
    /// </summary>
    public class VersionForm : Form
    {
        public VersionForm(Assembly asm)
        {
            var title = (AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(asm, typeof(AssemblyTitleAttribute));
            var copyright = (AssemblyCopyrightAttribute)System.Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute));
            // A missing or empty title falls back to the assembly's simple name.
            string name = title != null && title.Title != "" ? title.Title : asm.GetName().Name;

            Text = "バージョン情報";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(280, 110);

            var lblInfo = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(256, 56),
                Text = name + "\r\nVersion " + asm.GetName().Version + "\r\n" + (copyright != null ? copyright.Copyright : "")
            };
            var btnOK = new Button { Text = "OK", Location = new Point(193, 76), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { lblInfo, btnOK });
            AcceptButton = btnOK;
            // Esc also closes through the OK button, so the dialog always returns DialogResult.OK.
            CancelButton = btnOK;
        }
    }
}
