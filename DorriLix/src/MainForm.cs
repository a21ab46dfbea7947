using System;
using System.Collections.Generic;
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
        const string CatalogFile = "Catalog.cat";
        const string FileFilter = "FenneRexCAD project (*.frx)|*.frx|All files (*.*)|*.*";

        protected ToolStripMenuItem importToolStripMenuItem;
        protected ToolStripMenuItem exportToolStripMenuItem;
        readonly MenuStrip menuStrip = new MenuStrip();
        readonly DockPanel dockPanel = new DockPanel();
        readonly StatusStrip statusStrip = new StatusStrip();
        readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        readonly ToolStripProgressBar progressBar = new ToolStripProgressBar();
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
            CatalogForm = new CatalogForm(this);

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
                new ToolStripMenuItem("&Report", null, (s, e) => ProjectReportForm.Show(dockPanel)),
                new ToolStripMenuItem("&Catalog", null, (s, e) => CatalogForm.Show(dockPanel)));
            var analysis = new ToolStripMenuItem("&Analysis", null,
                new ToolStripMenuItem("&Run", null, (s, e) => RunAnalysis(), Keys.F5));
            menuStrip.Items.AddRange(new ToolStripItem[] { file, edit, view, analysis });
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, progressBar });
            progressBar.Visible = false;

            Controls.Add(dockPanel);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            SetProject(new Project(Project_Changed));

            ProjectTableForm.Show(dockPanel, DockState.Document);
            ProjectGraphForm.Show(dockPanel, DockState.Document);
            ProjectReportForm.Show(dockPanel, DockState.Document);
            PropertiesForm.Show(dockPanel);
            CatalogForm.Show(dockPanel);
            LogForm.Show(dockPanel);
            ProjectTableForm.Activate();
        }

        public Project Project { get; private set; }
        public ProjectTableForm ProjectTableForm { get; private set; }
        public ProjectGraphForm ProjectGraphForm { get; private set; }
        public ProjectReportForm ProjectReportForm { get; private set; }
        public PropertiesForm PropertiesForm { get; private set; }
        public LogForm LogForm { get; private set; }
        public CatalogForm CatalogForm { get; private set; }
        public Category Catalog { get; private set; }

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
            LogForm.SetData(new List<Section>());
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

        /// <summary>
        /// The catalog beside the program is loaded once the window shows, its progress in the
        /// status bar; without it the program goes on with no catalog.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            progressBar.Visible = true;
            string path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath), CatalogFile);
            Catalog = Category.FromFile(path, (s, args) =>
            {
                progressBar.Value = args.ProgressPercentage;
                statusLabel.Text = args.UserState as string;
                statusStrip.Refresh();
            });
            progressBar.Visible = false;
            CatalogForm.SetCatalog(Catalog);
            statusLabel.Text = Catalog == null ? "No catalog" : "Catalog: " + Catalog.Name;
            if (Catalog == null)
                MessageBox.Show(this, "The catalog " + path + " could not be loaded; the analysis has no valves to choose from.", "FenneRexCAD", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Analyses the sections of the project, puts the chosen valves on the stations and shows
        /// the results in the log, table, graph and report.
        /// </summary>
        void RunAnalysis()
        {
            if (Project.Stations.Count < 2)
            {
                MessageBox.Show(this, "The analysis needs at least two stations.", "FenneRexCAD", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var preferences = Project.Preferences;
            List<Section.ValveElement> candidates = Catalog == null ? new List<Section.ValveElement>()
                : Catalog.Where(v => true).AsValveElements(d => Accepts(preferences, d)).ToList();

            double running = 0;
            Station previous = null;
            foreach (Station station in Project.Stations)
            {
                if (previous != null)
                {
                    double dx = (station.Distance - previous.Distance).FromMeasureUnit(Project.DistanceUnits);
                    double dy = (station.Elevation - previous.Elevation).FromMeasureUnit(Project.ElevationUnits);
                    running += Math.Sqrt(dx * dx + dy * dy);
                }
                station.RunningDistance = running.ToMeasureUnit(Project.DistanceUnits);
                previous = station;
            }

            List<Section> sections = Project.Stations.Sections(Project).ToList();
            foreach (Section section in sections)
                section.Analize(Project, true);
            foreach (Section section in sections)
                section.Process(Project, candidates, true);
            AddSpacingValves(candidates);

            Project.AnalisysDate = DateTime.Now;
            LogForm.SetData(sections);
            ProjectTableForm.UpdateView();
            ProjectGraphForm.RefreshMarkers();
            ProjectGraphForm.FitToView();
            ProjectReportForm.RefreshReport();
        }

        /// <summary>
        /// Where a station lies further along the pipe than the maximum spacing from the last
        /// station with a valve (the first station counts), the cheapest valve of the spacing type
        /// is put on it.
        /// </summary>
        void AddSpacingValves(List<Section.ValveElement> candidates)
        {
            var type = Project.Preferences.SpacingValveType;
            if (type == Project.ProjectPreferences.SpacingValve.None)
                return;
            Section.ValveElement cheapest = candidates.Where(c => c.diameter.HasOption(type.ToString())).OrderBy(c => c.diameter.Cost).FirstOrDefault();
            if (cheapest == null)
                return;
            double last = Project.Stations[0].RunningDistance;
            foreach (Station station in Project.Stations)
            {
                if (station.Accessories.Has<Valve>())
                {
                    last = station.RunningDistance;
                }
                else if (station.RunningDistance - last > Project.MaxSpacing)
                {
                    var valve = (Valve)cheapest.valve.Clone();
                    valve.SelectedDiameter = cheapest.diameter;
                    valve.IsFromAnalysis = true;
                    valve.AddDebug("Added for the maximum air valve spacing");
                    station.Accessories.Add(valve);
                    last = station.RunningDistance;
                }
            }
        }

        /// <summary>
        /// Whether a valve diameter meets the project's preferences.
        /// </summary>
        static bool Accepts(Project.ProjectPreferences preferences, ValveDiameter d)
        {
            if (preferences.PressureClass != Project.ProjectPreferences.PressureClasses.Automatic && d.PressureRating < (int)preferences.PressureClass)
                return false;
            if (preferences.ConnectionSize != Project.ProjectPreferences.ConnectionSizes.Any && !d.HasOption(preferences.ConnectionSize.ToString()))
                return false;
            var m = preferences.Material;
            var materials = new[] { "Composite", "Cast_Covered_Composite", "Iron", "Stainless_Steel_and_Composite", "Stainless_Steel" };
            var chosen = materials.Where((name, i) => new[] { m.Composite, m.Cast_Covered_Composite, m.Iron, m.Stainless_Steel_and_Composite, m.Stainless_Steel }[i]).ToList();
            if (chosen.Count > 0 && chosen.Count < materials.Length && !chosen.Any(d.HasOption))
                return false;
            var g = preferences.Group;
            if (g.Nominal != Project.ProjectPreferences.ValveGroup.Nominals.Any && !d.HasOption(g.Nominal.ToString()))
                return false;
            if (g.Version != Project.ProjectPreferences.ValveGroup.Versions.Any && !d.HasOption(g.Version.ToString()))
                return false;
            if ((g.D040 && !d.HasOption("D040")) || (g.Underground && !d.HasOption("Underground")) || (g.Non_slam && !d.HasOption("NS")))
                return false;
            return (g.UseDynamic || !d.HasOption("Dynamic")) && (g.UseVB || !d.HasOption("VB"));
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
