/*
 * Drives the BravaVan main window against a drawing host. Each test writes a drawing as text lines
 * of polylines and opens it through Host.Program. It answers the plug-in's prompts by swapping
 * Console.In for a string of answers, then clicks an Import or Export item in the File menu. The
 * project's stations or the working database's entities are then checked. Console output is
 * captured so that printed errors can be checked, and both console streams are restored on
 * disposal.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using FenneRex;
using Xunit;

namespace Tests
{
    /// <summary>Drives the plug-in's main window in the example host's stand-in drawing.</summary>
    public class PluginTests : WindowTests
    {
        /// <summary>
        /// A random folder per test; its name also prefixes any stray temp files that Dispose
        /// removes.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly TextWriter output = new StringWriter();
        readonly TextReader stdin = Console.In;
        readonly TextWriter stdout = Console.Out;

        public PluginTests() : base(new BravaVan.MainForm())
        {
            Directory.CreateDirectory(folder);
            Console.SetOut(output);
        }

        public override void Dispose()
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            base.Dispose();
            Directory.Delete(folder, true);
            foreach (var stray in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(folder) + "*"))
                File.Delete(stray);
        }

        Database Drawing(string text)
        {
            string path = Path.Combine(folder, "drawing.dwg");
            File.WriteAllText(path, text);
            // Opening the file makes it the working database, which is returned for entity checks.
            Host.Program.Open(path);
            return HostApplicationServices.WorkingDatabase;
        }

        void Run(string menu, string item, string answers)
        {
            // Each line of answers feeds one prompt, read in order; events are pumped after the
            // click so the command finishes.
            Console.SetIn(new StringReader(answers));
            Menu("File", menu).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Each station as "ID distance elevation", for compact comparison.
        /// </summary>
        object[] Stations { get { return form.Project.Stations.Select(s => (object)(s.StationID + " " + s.Distance + " " + s.Elevation)).ToArray(); } }

        [Fact]
        public void TheHostLoadsThePluginWhoseCommandShowsTheMainWindow()
        {
            var commands = Host.Program.Load(typeof(BravaVan.MainForm).Assembly.Location);
            Assert.Contains("ARIAVCAD", Autodesk.AutoCAD.ApplicationServices.Application.PartialMenus);
            Form shown = null;
            var timer = new Timer { Interval = 200 };
            // The tick can only run inside the command's own message loop, so the checks after
            // Invoke show that the command opened a second MainForm and returned once it closed.
            timer.Tick += (s, e) => { timer.Stop(); shown = Application.OpenForms.OfType<BravaVan.MainForm>().Last(f => f != form); shown.Close(); };
            timer.Start();
            commands["ariavcad"].Invoke(null, null);
            Assert.NotNull(shown);
            Assert.True(shown.IsDisposed);
        }

        [Fact]
        public void ImportProfileFollowsTheFlowDirectionStartAndScales()
        {
            Drawing("POLYLINE 100,5 50,6 0,3\nPOLYLINE3D 0,0,0 1,1,1\n");
            Assert.Equal(new[] { "Import profile", "Import 3D polyline" }, Menu("File", "Import").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal("Export profile", Menu("File", "Export").DropDownItems[0].Text);

            Run("Import", "Import profile", "3 100,5\n200,5\n10\n5\n\n2\n10\n");
            // Vertices are taken from x=0 to x=100, the reverse of the polyline's order: drawing
            // gaps of 50 become 100, and y steps of +3 and -1 become +30 and -10 from the starting
            // elevation of 5.
            Assert.Equal(new object[] { "STA_000 10 5", "STA_001 110 35", "STA_002 210 25" }, Stations);
            // Only the maximum negative pressure setting is added to the first station.
            Assert.IsType<Station.MaximumNegativePressureProperty>(form.Project.Stations[0].Settings.Single());
            Assert.Equal(3, Graph.CurveList["Profile"].Points.Count);

            form.Project.Stations.Clear();
            Run("Import", "Import profile", "3 100,5\ncancel\n\n\n5\n\n\n");
            // With these answers only the two end vertices yield stations, and the ids keep the
            // vertex index, so STA_001 is skipped.
            Assert.Equal(new object[] { "STA_000 0 0", "STA_002 100 -2" }, Stations);

            // Picking an entity that does not qualify as a profile polyline prints an error and
            // leaves the stations unchanged.
            Run("Import", "Import profile", "4 0,0\n");
            Assert.Equal(2, form.Project.Stations.Count);
            Assert.Contains("Illegal polyline picked for profile", output.ToString());
        }

        [Fact]
        public void Import3DPolylineTakesHorizontalDistancesAndZ()
        {
            Drawing("POLYLINE3D 0,0,1 3,4,2 6,8,3.5 12,8,3\n");
            Run("Import", "Import 3D polyline", "3 0,0\n\n100\n");
            // Distances are summed horizontal lengths of 5, 5 and 6; vertex 2 gives no station,
            // and elevations come out as z plus 100.
            Assert.Equal(new object[] { "STA_000 0 101", "STA_001 5 102", "STA_003 16 103" }, Stations);
        }

        [Fact]
        public void ExportAddsThePolylineAndTheAccessoryBlocks()
        {
            var db = Drawing("");
            var p = form.Project;
            p.Stations.Add(new Station(p) { StationID = "A", Distance = 0, Elevation = 50 });
            p.Stations.Add(new Station(p) { StationID = "B", Distance = 100, Elevation = 48 });
            p.Stations[1].Accessories.Add(form.Catalog.FindByName("Pump").Clone());
            p.Stations[1].Accessories.Add(form.Catalog.FindByName("Pump").Clone());

            // The polyline starts at the picked point 10,20, and B's drop of 2 appears as a y drop
            // of 20; the two pumps at B are stacked 1.1 apart at scale 0.5.
            Run("Export", "Export profile", "10,20\n\n10\n0.5\n");
            var entities = db.List().ToList();
            Assert.Equal(3, entities.Count);
            // Block references are listed first and the polyline last.
            Assert.EndsWith("POLYLINE 10,20 110,0", entities[2]);
            Assert.EndsWith("BLOCKREFERENCE Pump at 110,0,0 scale 0.5 extents 110,0,0 111,1,0", entities[0]);
            Assert.EndsWith("BLOCKREFERENCE Pump at 110,1.1,0 scale 0.5 extents 110,1.1,0 111,2.1,0", entities[1]);

            // A pump whose Drawing bytes are not a usable block makes the export add nothing at
            // all, not even the polyline.
            p.Stations[0].Accessories.Add(new Pump { Name = "Broken", Drawing = new byte[] { 66, 65, 68, 10 } });
            Run("Export", "Export profile", "0,0\n\n\n\n");
            Assert.Equal(3, db.List().Count());
        }
    }
}
