using System.Drawing;
using System.Windows.Forms;

namespace DorriLix
{
    /// <summary>
    /// Shows the machine's serial and takes a licence key.
    /// </summary>
    public class LicenseForm : Form
    {
        readonly TextBox keyBox = new TextBox();

        public LicenseForm(string serial)
        {
            Text = "Register FenneRexCAD";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 130);
            var serialLabel = new Label { Text = "Serial: " + serial, Location = new Point(12, 12), AutoSize = true };
            var keyLabel = new Label { Text = "Licence key:", Location = new Point(12, 44), AutoSize = true };
            keyBox.SetBounds(100, 40, 308, 22);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 92) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 92) };
            Controls.AddRange(new Control[] { serialLabel, keyLabel, keyBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Key
        {
            get { return keyBox.Text.Trim(); }
        }
    }
}
