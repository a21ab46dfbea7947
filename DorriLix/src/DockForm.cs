using WeifenLuo.WinFormsUI.Docking;

namespace DorriLix
{
    /// <summary>
    /// A docking window of the main window.
    /// </summary>
    public class DockForm : DockContent
    {
        public DockForm()
        {
        }

        public DockForm(MainForm mainform)
        {
            MainForm = mainform;
        }

        public MainForm MainForm { get; private set; }
    }
}
