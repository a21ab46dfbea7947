using System.Drawing;
using System.Windows.Forms;

namespace FenneRex
{
    /// <summary>
    /// A button drawn with a drop-down arrow; with AlwaysDropDown a click anywhere on it opens the
    /// drop-down, which its Click handler shows.
    /// </summary>
    public class SplitButton : Button
    {
        public bool AlwaysDropDown { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            int x = Width - 14, y = Height / 2 - 1;
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }
}
