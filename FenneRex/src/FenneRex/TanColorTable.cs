using System.Drawing;
using System.Windows.Forms;

namespace FenneRex
{
    /// <summary>
    /// A tan colour scheme for tool strips.
    /// </summary>
    public class TanColorTable : ProfessionalColorTable
    {
        static readonly Color Light = Color.FromArgb(250, 249, 245);
        static readonly Color Middle = Color.FromArgb(235, 230, 215);
        static readonly Color Dark = Color.FromArgb(193, 190, 174);

        public override Color ToolStripGradientBegin { get { return Light; } }
        public override Color ToolStripGradientMiddle { get { return Middle; } }
        public override Color ToolStripGradientEnd { get { return Dark; } }
        public override Color ToolStripBorder { get { return Dark; } }
        public override Color MenuStripGradientBegin { get { return Middle; } }
        public override Color MenuStripGradientEnd { get { return Light; } }
        public override Color ButtonSelectedHighlight { get { return Middle; } }
        public override Color ButtonSelectedGradientBegin { get { return Light; } }
        public override Color ButtonSelectedGradientEnd { get { return Middle; } }
    }
}
