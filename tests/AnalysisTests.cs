/*
 * Drives the program's main window through its catalog tree, its station grid and the Analysis
 * menu, then reads back stations, valves, the log grid, the report and the graph. The fixture
 * members used here (form, Grid, Menu, DismissNextDialog, Report, Graph) are inherited from
 * WindowTests. Drag-drop and double-click are raised by calling the controls' protected handlers
 * through reflection, not by real mouse input. Tests that need a terrain profile call PeakProfile
 * first, so the grid is refreshed before any row index is used.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorriLix;
using FenneRex;
using Xunit;

namespace Tests
{
    public class AnalysisTests : WindowTests
    {
        TreeView Tree { get { return form.CatalogForm.Controls.OfType<TreeView>().Single(); } }

        TreeNode Node(string text)
        {
            // Looks only at the third level (root, then category, then item) and matches by
            // prefix, so Single throws if two items share the prefix, say "Pump" and "Pump 2", or
            // if none has it.
            return Tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text.StartsWith(text));
        }

        DataGridView LogGrid { get { return form.LogForm.Controls.OfType<DataGridView>().Single(); } }

        void Drop(TreeNode node, int row)
        {
            // The drop point is 5 pixels inside the Accessories cell of the given row, turned into
            // screen coordinates because DragEventArgs carries screen coordinates.
            var cell = Grid.GetCellDisplayRectangle(Grid.Columns["Accessories"].Index, row, false);
            var at = Grid.PointToScreen(new System.Drawing.Point(cell.X + 5, cell.Y + 5));
            var args = new DragEventArgs(new DataObject(node), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy);
            // OnDragDrop is protected, so it is reached by reflection; this skips DragEnter and
            // DragOver entirely.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { args });
        }

        /// <summary>Double-clicks a cell of the Accessories column; returns the text of the dialog it opens.</summary>
        string DoubleClickAccessories(int row)
        {
            // Set up before the double-click so it is in place when the dialog opens inside the
            // invoked handler; calling the returned function afterwards gives the dialog's text.
            var dialog = DismissNextDialog();
            var args = new DataGridViewCellEventArgs(Grid.Columns["Accessories"].Index, row);
            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { args });
            return dialog();
        }

        void PeakProfile()
        {
            LibraryTests.PeakProject(form.Project);
            // The grid is refreshed and pending messages are pumped so its rows match the new
            // stations before tests index them.
            form.ProjectTableForm.UpdateView();
            Application.DoEvents();
        }

        [Fact]
        public void ShippedCatalogShowsAsATree()
        {
            Assert.NotNull(form.Catalog);
            var root = Tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal(new[] { "Air valves", "Accessories" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(root.Nodes[0].IsExpanded);
            // Counts the catalog's entries by enumerating them: three in all.
            Assert.Equal(3, form.Catalog.Where(v => true).Count());
            Assert.IsType<Pump>(Node("Pump").Tag);
            Assert.NotNull(form.Catalog.FindByLibId("PMP").Drawing);
            Tree.SelectedNode = Node("Pump");
            Assert.Same(Node("Pump").Tag, form.PropertiesForm.SelectedObject);
        }

        [Fact]
        public void ADroppedPumpShowsOnItsStationAndTheEditFormRemovesIt()
        {
            PeakProfile();
            Drop(Node("Pump"), 1);
            // Dropping on the new row is expected to add a station, bringing the count to three.
            Drop(Node("Pump"), Grid.NewRowIndex);
            Assert.Equal(3, form.Project.Stations.Count);
            Grid.CurrentCell = Grid.Rows[0].Cells[0];
            Assert.StartsWith("Pump", DoubleClickAccessories(1));
            var pump = Assert.IsType<Pump>(form.Project.Stations[1].Accessories.Single());
            // The station holds its own Pump, not the catalog node's instance.
            Assert.NotSame(Node("Pump").Tag, pump);
            Assert.Equal("Pump", Grid.Rows[1].Cells["Accessories"].FormattedValue);
            Assert.True(form.Project.IsDirty);

            using (var edit = new AccessoriesEditForm())
            {
                edit.Show();
                // The form gets the station's own list, so Remove below empties the station
                // itself.
                edit.Accessories = form.Project.Stations[1].Accessories;
                Assert.Same(pump, edit.Controls.OfType<PropertyGrid>().Single().SelectedObject);
                edit.Controls.OfType<Button>().Single(b => b.Text == "Remove").PerformClick();
                Assert.Empty(form.Project.Stations[1].Accessories);
            }
        }

        [Fact]
        public void APeakWithAPumpGetsValvesAndTheLogARowPerSection()
        {
            PeakProfile();
            Drop(Node("Pump"), 0);
            Menu("Analysis", "Run").PerformClick();
            // Lets queued UI updates run before the log, report and graph are read.
            Application.DoEvents();

            var stations = form.Project.Stations;
            var peakValves = stations[1].Accessories.OfType<Valve>().ToList();
            Assert.NotEmpty(peakValves);
            Assert.All(peakValves, v => Assert.True(v.IsFromAnalysis));
            Assert.Contains(stations[0].Accessories.OfType<Valve>(), v => v.IsSpecial);
            Assert.NotEqual(System.DateTime.MinValue, form.Project.AnalisysDate);

            Assert.Equal(2, LogGrid.RowCount);
            Assert.StartsWith("Rupture", LogGrid.Rows[1].Cells["QAnalysis"].FormattedValue.ToString());
            Assert.Contains(((Section)LogGrid.Rows[1].DataBoundItem).Log, l => l.StartsWith("Supplying valves"));
            Assert.Contains(peakValves[0].Name, Grid.Rows[1].Cells["Accessories"].FormattedValue.ToString());
            Assert.Contains("Adding valves", Report);
            Assert.Equal(3, Graph.CurveList["Accessories"].Points.Count);
            Assert.NotNull(Graph.CurveList["Grade line"]);

            Menu("Analysis", "Run").PerformClick();
            // A second run leaves the number of peak valves unchanged rather than adding more.
            Assert.Equal(peakValves.Count, stations[1].Accessories.OfType<Valve>().Count());
        }

        [Fact]
        public void OneStationIsRefusedWithAMessage()
        {
            form.Project.Stations.Add(new Station(form.Project) { StationID = "A" });
            var dialog = DismissNextDialog();
            Menu("Analysis", "Run").PerformClick();
            Assert.Equal("OKFenneRexCAD", dialog());
            // The refused run leaves the log empty.
            Assert.Equal(0, LogGrid.RowCount);
        }

        [Fact]
        public void SpacingValvesTakeTheCheapestOfThePreferredType()
        {
            var p = form.Project;
            for (int i = 0; i < 4; i++)
                p.Stations.Add(new Station(p) { StationID = "S" + i, Distance = i * 300, Elevation = 10 });
            p.Stations[0].Settings.Add(new Station.DiameterProperty(200));
            p.MaxSpacing = 500;
            p.Preferences.SpacingValveType = Project.ProjectPreferences.SpacingValve.Air_Release;
            Menu("Analysis", "Run").PerformClick();
            Assert.Empty(p.Stations[1].Accessories);
            Assert.Equal("1\"", p.Stations[2].Accessories.OfType<Valve>().Single().SelectedDiameter.Name);
            Assert.Empty(p.Stations[3].Accessories);

            // Cleared before each rerun so Single sees only the valve chosen under the changed
            // setting.
            p.Stations[2].Accessories.Clear();
            // With the PN40 class the chosen diameter rises from 1" to 2".
            p.Preferences.PressureClass = Project.ProjectPreferences.PressureClasses.PN40_580psi;
            Menu("Analysis", "Run").PerformClick();
            Assert.Equal("2\"", p.Stations[2].Accessories.OfType<Valve>().Single().SelectedDiameter.Name);

            p.Stations[2].Accessories.Clear();
            p.Preferences.PressureClass = Project.ProjectPreferences.PressureClasses.Automatic;
            // With the class back on Automatic, allowing stainless steel and composite also gives
            // 2".
            p.Preferences.Material.Stainless_Steel_and_Composite = true;
            Menu("Analysis", "Run").PerformClick();
            Assert.Equal("2\"", p.Stations[2].Accessories.OfType<Valve>().Single().SelectedDiameter.Name);

            p.Stations[2].Accessories.Clear();
            p.Preferences.SpacingValveType = Project.ProjectPreferences.SpacingValve.None;
            Menu("Analysis", "Run").PerformClick();
            // With no spacing valve type, every station is left with no accessories at all.
            Assert.Empty(p.Stations.SelectMany(s => s.Accessories));
        }
    }
}
