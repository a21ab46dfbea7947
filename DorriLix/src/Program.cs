using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Tests")]

namespace DorriLix
{
    static class Program
    {
        /// <summary>
        /// The licence is checked before any window of the program; unregistered, a key is asked
        /// for and the program goes on only if it registers.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!License.IsRegistered)
            {
                using (var form = new LicenseForm(License.WinSerial))
                {
                    if (form.ShowDialog() != DialogResult.OK)
                        return;
                    License.SetKey(form.Key);
                }
                if (!License.IsRegistered)
                {
                    MessageBox.Show("The licence key is not valid.", "FenneRexCAD", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            Application.Run(new MainForm());
        }
    }
}
