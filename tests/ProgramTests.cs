/*
 * Drives the program's main window directly through its controls. WindowTests shows a form and
 * finds the table, report, graph and property windows inside it. It simulates typing into grid
 * cells, right-clicking row headers, clicking menu items and closing modal dialogs, pumping
 * Windows messages after each step so the form's handlers run. ProgramTests uses these helpers to
 * check that typed stations reach the project, graph, report and properties window, that edit
 * commands reshape the station list, and that projects save and reopen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorriLix;
using FenneRex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the program's main window, created directly as a try behind the licence.</summary>
    public abstract class WindowTests : IDisposable
    {
        /// <summary>
        /// One form per test, shown in the constructor and closed in Dispose.
        /// </summary>
        protected readonly MainForm form;

        protected WindowTests() : this(new MainForm()) { }

        protected WindowTests(MainForm form)
        {
            this.form = form;
            form.Show();
            Application.DoEvents();
        }

        public virtual void Dispose()
        {
            // The dirty flag is cleared first so that closing meets no unsaved changes.
            form.Project.IsDirty = false;
            form.Close();
            form.Dispose();
        }

        /// <summary>
        /// Each child window holds exactly one control of the given kind; Single fails if that ever
        /// changes.
        /// </summary>
        protected DataGridView Grid { get { return form.ProjectTableForm.Controls.OfType<DataGridView>().Single(); } }

        protected string Report { get { return form.ProjectReportForm.Controls.OfType<TextBox>().Single().Text; } }

        protected ZedGraph.GraphPane Graph { get { return form.ProjectGraphForm.Controls.OfType<ZedGraph.ZedGraphControl>().Single().GraphPane; } }

        protected ToolStripMenuItem Menu(string top, string item)
        {
            // Ampersand accelerator marks are stripped, so items are matched by their shown text.
            var t = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == top);
            return t.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == item);
        }

        /// <summary>Right-clicks a row's header as the mouse does; returns the menu that shows.</summary>
        protected ContextMenuStrip RowMenu(int row)
        {
            // Column -1 is the row header, and the click lands 5 pixels inside it.
            var header = Grid.GetCellDisplayRectangle(-1, row, false);
            var args = new MouseEventArgs(MouseButtons.Right, 1, header.X + 5, header.Y + 5, 0);
            // OnMouseUp is protected, so reflection calls it to run the grid's own handling of a
            // real click.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { args });
            Application.DoEvents();
            // All rows share the row template's context menu; null means the click did not open
            // it.
            var menu = Grid.RowTemplate.ContextMenuStrip;
            return menu.Visible ? menu : null;
        }

        protected void Type(int row, int column, string text)
        {
            // BeginEdit(true) selects the cell's text so the new text replaces it; EndEdit commits
            // the value before focus moves back to column 0.
            Grid.CurrentCell = Grid.Rows[row].Cells[column];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = text;
            Grid.EndEdit();
            Grid.CurrentCell = Grid.Rows[row].Cells[0];
            Application.DoEvents();
        }

        protected void AddStation(string id, double distance, double elevation)
        {
            // NewRowIndex is read only once: after the first cell is typed, that row becomes a
            // real row at the same index, and its other cells are filled there.
            int row = Grid.NewRowIndex;
            Type(row, 0, id);
            Type(row, 1, distance.ToString());
            Type(row, 2, elevation.ToString());
        }

        /// <summary>Closes the next modal dialog that opens, keeping its text.</summary>
        protected Func<string> DismissNextDialog()
        {
            string text = null;
            // Because a modal dialog blocks the caller, a timer polls every 100 ms and runs inside
            // the dialog's own message loop.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // OpenForms is copied first, since closing a form changes the collection.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.Modal)
                    {
                        timer.Stop();
                        // The captured text is the controls' texts joined by spaces, followed by
                        // the caption.
                        text = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + f.Text;
                        f.Close();
                    }
            };
            timer.Start();
            // The returned function stops the timer and returns the captured text, or null if no
            // dialog appeared.
            return () => { timer.Stop(); return text; };
        }
    }

    public class ProgramTests : WindowTests
    {
        [Fact]
        public void LicenceRefusesAMissingOrWrongKey()
        {
            // The licence key is held on the License type, so it is set back at the end for the
            // other tests.
            License.SetKey("");
            Assert.False(License.IsRegistered);
            License.SetKey(Convert.ToBase64String(new byte[16]));
            Assert.False(License.IsRegistered);
            License.SetKey("");
        }

        [Fact]
        public void StationsTypedInTheTableShowInGraphReportAndProperties()
        {
            AddStation("S1", 0, 10);
            AddStation("S2", 250, 30);
            Application.DoEvents();

            Assert.Equal(new[] { "S1", "S2" }, form.Project.Stations.Select(s => s.StationID));
            Assert.Equal(250, form.Project.Stations[1].Distance);
            Assert.True(form.Project.IsDirty);
            Assert.Contains("Station: S2", Report);
            var profile = Graph.CurveList["Profile"];
            Assert.Equal(2, profile.Points.Count);
            Assert.Equal(30, profile.Points[1].Y);

            Grid.CurrentCell = Grid.Rows[1].Cells[0];
            Application.DoEvents();
            // Making row 1 current shows its station in the properties window, and the title's
            // asterisk marks unsaved changes.
            Assert.Same(form.Project.Stations[1], form.PropertiesForm.SelectedObject);
            Assert.Contains("FenneRexCAD - Untitled *", form.Text);
        }

        [Fact]
        public void InsertInterpolatesAndCopyCutPasteMoveStations()
        {
            // With no stations there is only the new row, and its header opens no menu.
            Assert.Null(RowMenu(0));
            AddStation("A", 0, 10);
            AddStation("B", 100, 30);
            Grid.ClearSelection();
            Grid.Rows[1].Selected = true;
            // With B's whole row selected, the inserted station lands before B, halfway from A:
            // distance 50, elevation 20, id A.1.
            RowMenu(1).Items.OfType<ToolStripItem>().Single(i => i.Text == "Insert station").PerformClick();
            Assert.Equal(new[] { "A", "A.1", "B" }, form.Project.Stations.Select(s => s.StationID));
            Assert.Equal(50, form.Project.Stations[1].Distance);
            Assert.Equal(20, form.Project.Stations[1].Elevation);

            Grid.ClearSelection();
            Grid.Rows[0].Cells[1].Selected = true;
            // With only a cell selected rather than a row, a blank station is appended at the end
            // instead; the test then removes it.
            RowMenu(0).Items.OfType<ToolStripItem>().Single(i => i.Text == "Insert station").PerformClick();
            Assert.Equal(new[] { "A", "A.1", "B", "" }, form.Project.Stations.Select(s => s.StationID));
            form.Project.Stations.RemoveAt(3);

            Grid.ClearSelection();
            Grid.Rows[1].Selected = true;
            Menu("Edit", "Cut").PerformClick();
            Assert.Equal(new[] { "A", "B" }, form.Project.Stations.Select(s => s.StationID));

            Grid.ClearSelection();
            // Paste with nothing selected appends the cut station with a copy suffix and keeps its
            // distance.
            Menu("Edit", "Paste").PerformClick();
            Assert.Equal(new[] { "A", "B", "A.1 copy" }, form.Project.Stations.Select(s => s.StationID));
            Assert.Equal(50, form.Project.Stations[2].Distance);

            Grid.ClearSelection();
            Grid.Rows[0].Selected = true;
            Menu("Edit", "Copy").PerformClick();
            // Copy writes tab-separated fields with two decimals.
            Assert.StartsWith("A\t0.00\t10.00", Clipboard.GetText());
        }

        [Fact]
        public void ThePropertiesWindowShowsThePreferencesAndKeepsTheProjectAfterAnEdit()
        {
            AddStation("A", 0, 10);
            form.PropertiesForm.SelectedObject = form.Project;
            var grid = form.PropertiesForm.Controls.OfType<PropertyGrid>().Single();
            GridItem root = grid.SelectedGridItem;
            // Walks up from the selected item to the root to reach the Preferences category.
            while (root.Parent != null)
                root = root.Parent;
            var preferences = root.GridItems.Cast<GridItem>().Single(i => i.Label == "Preferences");
            // The tab is part of the first label's text.
            Assert.Equal(new[] { "\tPreferences", "Manifold Usage" }, preferences.GridItems.Cast<GridItem>().Select(i => i.Label));

            var manifold = preferences.GridItems.Cast<GridItem>().Single(i => i.Label == "Manifold Usage");
            form.Project.ManifoldMultiplier = Project.ManifoldUsage.No_Additional_Charge;
            var args = new PropertyValueChangedEventArgs(manifold, Project.ManifoldUsage.Manifold_Surcharge_10percent);
            // OnPropertyValueChanged is protected and is raised by reflection as an edit would
            // raise it; afterwards the window must still show the same project object.
            typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { args });
            Assert.Same(form.Project, form.PropertiesForm.SelectedObject);
        }

        [Fact]
        public void ASavedProjectOpensWithItsStations()
        {
            form.Project.Title = "Saved";
            AddStation("A", 0, 10);
            form.Project.Stations[0].Accessories.Add(new Pump { Name = "P" });
            string path = Path.GetTempFileName();
            try
            {
                form.SaveProject(path);
                // Saving clears the dirty flag.
                Assert.False(form.Project.IsDirty);
                Menu("File", "New").PerformClick();
                Assert.Empty(form.Project.Stations);
                // A new project leaves only the grid's new row.
                Assert.Equal(1, Grid.RowCount);

                form.OpenProject(path);
                Assert.Equal("Saved", form.Project.Title);
                Assert.Equal("P", form.Project.Stations.Single().Accessories.Single().Name);
                // One station row plus the new row.
                Assert.Equal(2, Grid.RowCount);
                Assert.Same(form.Project, form.PropertiesForm.SelectedObject);
                Assert.Contains("Project: Saved", Report);

                // Changing a property of the opened project marks it dirty again.
                form.Project.Author = "Me";
                Assert.True(form.Project.IsDirty);

                // Reopening replaces the project, and removing a station from the new one must
                // also mark it dirty.
                form.OpenProject(path);
                form.Project.Stations.RemoveAt(0);
                Assert.True(form.Project.IsDirty);
            }
            finally { File.Delete(path); }
        }
    }
}
