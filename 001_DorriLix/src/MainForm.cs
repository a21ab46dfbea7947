using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FenneRex;
using WeifenLuo.WinFormsUI.Docking;

namespace DorriLix
{
    /// <summary>
    /// The main window: the menu and the docking windows of the project.
    /// </summary>
    public class MainForm : Form
    {
        const string FileFilter = "FenneRexCAD project (*.frx)|*.frx|All files (*.*)|*.*";

        protected ToolStripMenuItem importToolStripMenuItem;
        protected ToolStripMenuItem exportToolStripMenuItem;
        readonly MenuStrip menuStrip = new MenuStrip();
        readonly DockPanel dockPanel = new DockPanel();
        string fileName;
        bool refreshPending;

        public MainForm()
        {
            Text = "FenneRexCAD";
            ClientSize = new System.Drawing.Size(1000, 700);
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Theme = new DockTheme.PlainTheme();
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;

            ProjectTableForm = new ProjectTableForm(this);
            PropertiesForm = new PropertiesForm(this);
            LogForm = new LogForm(this);
            ProjectGraphForm = new ProjectGraphForm(this);
            ProjectReportForm = new ProjectReportForm(this);

            importToolStripMenuItem = new ToolStripMenuItem("Import");
            exportToolStripMenuItem = new ToolStripMenuItem("Export");
            var file = new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&New", null, (s, e) => NewProject(), Keys.Control | Keys.N),
                new ToolStripMenuItem("&Open...", null, (s, e) => Open(), Keys.Control | Keys.O),
                new ToolStripMenuItem("&Save", null, (s, e) => Save(), Keys.Control | Keys.S),
                new ToolStripMenuItem("Save &As...", null, (s, e) => SaveAs()),
                new ToolStripSeparator(),
                importToolStripMenuItem,
                exportToolStripMenuItem,
                new ToolStripSeparator(),
                new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
            // The import and export entries are filled by the plug-in; empty, they stay hidden.
            file.DropDownOpening += (s, e) =>
            {
                importToolStripMenuItem.Visible = importToolStripMenuItem.HasDropDownItems;
                exportToolStripMenuItem.Visible = exportToolStripMenuItem.HasDropDownItems;
            };
            var edit = new ToolStripMenuItem("&Edit", null,
                new ToolStripMenuItem("&Copy", null, (s, e) => ProjectTableForm.CopyData(), Keys.Control | Keys.Shift | Keys.C),
                new ToolStripMenuItem("Cu&t", null, (s, e) => ProjectTableForm.CutData(), Keys.Control | Keys.Shift | Keys.X),
                new ToolStripMenuItem("&Paste", null, (s, e) => Paste(), Keys.Control | Keys.Shift | Keys.V));
            var view = new ToolStripMenuItem("&View", null,
                new ToolStripMenuItem("&Properties", null, (s, e) => PropertiesForm.Show(dockPanel)),
                new ToolStripMenuItem("Analysis &log", null, (s, e) => LogForm.Show(dockPanel)),
                new ToolStripMenuItem("&Graph", null, (s, e) => ProjectGraphForm.Show(dockPanel)),
                new ToolStripMenuItem("&Report", null, (s, e) => ProjectReportForm.Show(dockPanel)));
            menuStrip.Items.AddRange(new ToolStripItem[] { file, edit, view });

            Controls.Add(dockPanel);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            SetProject(new Project(Project_Changed));

            ProjectTableForm.Show(dockPanel, DockState.Document);
            ProjectGraphForm.Show(dockPanel, DockState.Document);
            ProjectReportForm.Show(dockPanel, DockState.Document);
            PropertiesForm.Show(dockPanel);
            LogForm.Show(dockPanel);
            ProjectTableForm.Activate();
        }

        public Project Project { get; private set; }
        public ProjectTableForm ProjectTableForm { get; private set; }
        public ProjectGraphForm ProjectGraphForm { get; private set; }
        public ProjectReportForm ProjectReportForm { get; private set; }
        public PropertiesForm PropertiesForm { get; private set; }
        public LogForm LogForm { get; private set; }

        /// <summary>
        /// Shows the project in every view.
        /// </summary>
        void SetProject(Project project)
        {
            Project = project;
            // Mono's grid moves onto its new row while it rebinds, at a position an empty list lacks,
            // so the table is rebound without its new row.
            DataGridView grid = ProjectTableForm.Controls.OfType<DataGridView>().Single();
            grid.AllowUserToAddRows = false;
            ProjectTableForm.Project = project;
            grid.AllowUserToAddRows = true;
            PropertiesForm.SelectedObject = project;
            LogForm.SetData(null);
            ProjectGraphForm.RefreshMarkers();
            ProjectGraphForm.FitToView();
            ProjectReportForm.RefreshReport();
            project.IsDirty = false;
            UpdateTitle();
        }

        void UpdateTitle()
        {
            Text = "FenneRexCAD - " + (fileName == null ? "Untitled" : Path.GetFileName(fileName)) + (Project.IsDirty ? " *" : "");
        }

        /// <summary>
        /// Redraws the graph and report once the changes of one event have all been made.
        /// </summary>
        void Project_Changed(object sender)
        {
            if (refreshPending || !IsHandleCreated)
                return;
            refreshPending = true;
            BeginInvoke(new MethodInvoker(RefreshViews));
        }

        void RefreshViews()
        {
            refreshPending = false;
            UpdateTitle();
            ProjectGraphForm.RefreshMarkers();
            ProjectReportForm.RefreshReport();
        }

        protected override void OnLoad(EventArgs e)
        {
            RefreshViews();
            ProjectGraphForm.FitToView();
            base.OnLoad(e);
        }

        void NewProject()
        {
            if (!ConfirmDiscard())
                return;
            fileName = null;
            SetProject(new Project(Project_Changed));
        }

        void Open()
        {
            if (!ConfirmDiscard())
                return;
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenProject(dialog.FileName);
            }
        }

        bool Save()
        {
            if (fileName == null)
                return SaveAs();
            SaveProject(fileName);
            return true;
        }

        bool SaveAs()
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter, FileName = fileName })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return false;
                SaveProject(dialog.FileName);
                return true;
            }
        }

        public void OpenProject(string path)
        {
            Project project;
            using (Stream stream = File.OpenRead(path))
            {
                var formatter = new BinaryFormatter();
                formatter.Binder = new CustomBinder();
                project = (Project)formatter.Deserialize(stream);
            }
            project.Changed += Project_Changed;
            fileName = path;
            SetProject(project);
        }

        public void SaveProject(string path)
        {
            using (Stream stream = File.Create(path))
                new BinaryFormatter().Serialize(stream, Project);
            fileName = path;
            Project.IsDirty = false;
            UpdateTitle();
        }

        /// <summary>
        /// Asks whether to save unsaved changes; false when the user cancels.
        /// </summary>
        bool ConfirmDiscard()
        {
            if (Project == null || !Project.IsDirty)
                return true;
            switch (MessageBox.Show(this, "The project has unsaved changes. Save them?", "FenneRexCAD", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return Save();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!ConfirmDiscard())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Each clipboard line, split on tabs in the grid's column order, becomes a station.
        /// </summary>
        void Paste()
        {
            string text = Clipboard.GetText();
            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] values = line.Split('\t');
                if (values.Length >= 5)
                    ProjectTableForm.Insert(values);
            }
        }
    }
}
