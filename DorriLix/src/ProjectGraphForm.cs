using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenneRex;
using ZedGraph;

namespace DorriLix
{
    /// <summary>
    /// The profile of the stations, the grade line once an analysis has set the heads, and a
    /// marker labelled with the accessories at each station that carries any.
    /// </summary>
    public class ProjectGraphForm : DockForm
    {
        readonly ZedGraphControl graph = new ZedGraphControl();

        public ProjectGraphForm(MainForm mainform)
            : base(mainform)
        {
            graph.Dock = DockStyle.Fill;
            graph.GraphPane.Title.Text = "Profile";
            graph.GraphPane.XAxis.Title.Text = "Distance";
            graph.GraphPane.YAxis.Title.Text = "Elevation";
            Controls.Add(graph);
            Text = TabText = "Graph";
            HideOnClose = true;
        }

        public void RefreshMarkers()
        {
            Project p = MainForm.Project;
            GraphPane pane = graph.GraphPane;
            pane.CurveList.Clear();
            pane.GraphObjList.Clear();
            if (p == null)
                return;

            var profile = new PointPairList();
            var markers = new PointPairList();
            foreach (Station s in p.Stations)
            {
                profile.Add(s.Distance, s.Elevation);
                if (s.Accessories.Count > 0)
                {
                    markers.Add(s.Distance, s.Elevation);
                    var label = new TextObj(String.Join("\n", s.Accessories.Select(a => a.Name).ToArray()), s.Distance, s.Elevation, CoordType.AxisXYScale, AlignH.Center, AlignV.Bottom);
                    label.FontSpec.Border.IsVisible = false;
                    label.FontSpec.Fill.IsVisible = false;
                    label.FontSpec.Size = 9;
                    pane.GraphObjList.Add(label);
                }
            }
            pane.AddCurve("Profile", profile, Color.SaddleBrown, SymbolType.Circle);
            if (p.Stations.Any(s => s.Head(0) != 0 || s.Head(1) != 0))
            {
                var grade = new PointPairList();
                foreach (var point in p.Stations.GradeLine(p))
                    grade.Add(point.X, point.Y);
                pane.AddCurve("Grade line", grade, Color.Blue, SymbolType.None);
            }
            LineItem accessories = pane.AddCurve("Accessories", markers, Color.Red, SymbolType.Triangle);
            accessories.Line.IsVisible = false;
            accessories.Symbol.Fill = new Fill(Color.Red);
            graph.AxisChange();
            graph.Invalidate();
        }

        public void FitToView()
        {
            graph.RestoreScale(graph.GraphPane);
        }
    }
}
