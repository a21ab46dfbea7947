using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FenneRex;

namespace DorriLix
{
    /// <summary>
    /// A read-only text report of the project and its stations.
    /// </summary>
    public class ProjectReportForm : DockForm
    {
        readonly TextBox report = new TextBox();

        public ProjectReportForm(MainForm mainform)
            : base(mainform)
        {
            report.Multiline = true;
            report.ReadOnly = true;
            report.ScrollBars = ScrollBars.Both;
            report.WordWrap = false;
            report.Dock = DockStyle.Fill;
            report.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9);
            Controls.Add(report);
            Text = TabText = "Report";
            HideOnClose = true;
        }

        public void RefreshReport()
        {
            Project p = MainForm.Project;
            if (p == null)
                return;
            var sb = new StringBuilder();
            sb.AppendLine("Project: " + p.Title);
            sb.AppendLine("Author: " + p.Author);
            sb.AppendLine("Description: " + p.Description);
            sb.AppendLine("Created: " + p.CreationDate);
            sb.AppendLine("Analysed: " + (p.AnalisysDate == DateTime.MinValue ? "" : p.AnalisysDate.ToString()));
            sb.AppendLine(String.Format("Units: distance {0}, elevation {1}, diameter {2}, flow {3}, pressure {4}, velocity {5}",
                p.DistanceUnits.UnitToString(), p.ElevationUnits.UnitToString(), p.DiameterUnits.UnitToString(),
                p.FlowUnits.UnitToString(), p.PressureUnits.UnitToString(), p.VelocityUnits.UnitToString()));
            sb.AppendLine("Analysis types: " + p.AnalysisTypes);
            sb.AppendLine("Preferences: " + p.Preferences);
            sb.AppendLine();
            foreach (Station s in p.Stations)
            {
                sb.AppendLine(s.LongDescription);
                if (s.Accessories.Count > 0)
                    sb.AppendLine("Accessories: " + String.Join(", ", s.Accessories.Select(a => a.Name).ToArray()));
                sb.AppendLine();
            }
            report.Lines = sb.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }
    }
}
