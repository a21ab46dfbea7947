// Stand-in: a plain theme for WeifenLuo's DockPanel Suite 3.1.1, whose theme packages are not
// served here. DockPanel shows nothing until its Theme is set; this one sets every Extender factory
// to plain painted tabs, captions, splitters and indicators, written from the library's public API.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockTheme
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            Skin = new DockPanelSkin();
            Extender.AutoHideStripFactory = new Factory();
            Extender.AutoHideWindowFactory = new Factory();
            Extender.WindowSplitterControlFactory = new Factory();
            Extender.DockWindowFactory = new Factory();
            Extender.DockPaneSplitterControlFactory = new Factory();
            Extender.DockPaneCaptionFactory = new Factory();
            Extender.DockPaneStripFactory = new Factory();
            Extender.DockIndicatorFactory = new Factory();
            Extender.DockOutlineFactory = new Factory();
            Extender.PaneIndicatorFactory = new Factory();
            Extender.PanelIndicatorFactory = new Factory();
        }

        class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new Strip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new AutoHideWindow(panel); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new Splitter(); }
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new Window(dockPanel, dockState); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new PaneStrip(pane); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new Indicator(); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new Indicator(); }
        }

        class Window : DockWindow
        {
            public Window(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        /// <summary>The slid-out window of an auto-hide tab: its splitter on the inner edge, the pane beside it.</summary>
        class AutoHideWindow : DockPanel.AutoHideWindowControl
        {
            public AutoHideWindow(DockPanel panel) : base(panel) { }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                const int size = 4;
                Rectangle r = ClientRectangle, splitter;
                switch (DockState)
                {
                    case DockState.DockBottomAutoHide: splitter = new Rectangle(0, 0, r.Width, size); r = new Rectangle(0, size, r.Width, r.Height - size); break;
                    case DockState.DockTopAutoHide: splitter = new Rectangle(0, r.Height - size, r.Width, size); r.Height -= size; break;
                    case DockState.DockLeftAutoHide: splitter = new Rectangle(r.Width - size, 0, size, r.Height); r.Width -= size; break;
                    default: splitter = new Rectangle(0, 0, size, r.Height); r = new Rectangle(size, 0, r.Width - size, r.Height); break;
                }
                if (m_splitter != null) m_splitter.Bounds = splitter;
                if (ActivePane != null) ActivePane.Bounds = r;
            }
        }

        class Splitter : SplitterBase
        {
            protected override int SplitterSize { get { return 4; } }
        }

        class Outline : DockOutlineBase
        {
            /// <summary>
            /// Both bodies are empty, so no outline of the drop target appears while a window is
            /// dragged, unlike the library's own themes, which draw one.
            /// </summary>
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        class Indicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator, DockPanel.IHitTest
        {
            public Indicator() { Size = new Size(24, 24); BackColor = SystemColors.Highlight; }
            public GraphicsPath DisplayingGraphicsPath { get { var p = new GraphicsPath(); p.AddRectangle(ClientRectangle); return p; } }
            public DockStyle Status { get; set; }
            /// <summary>
            /// Any point inside gives Fill, for pane and panel indicators alike, whereas the
            /// library's panel indicators report their own edge and its pane indicator tells the
            /// four edges apart from the centre.
            /// </summary>
            public DockStyle HitTest(Point pt) { return Bounds.Contains(PointToClient(pt)) ? DockStyle.Fill : DockStyle.None; }
        }

        /// <summary>Tabs painted as plain text boxes, laid out left to right.</summary>
        class PaneStrip : DockPaneStripBase
        {
            public PaneStrip(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

            protected override int MeasureHeight() { return Font.Height + 8; }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (Tab t in Tabs)
                {
                    int w = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 12;
                    if (t == tab) return new Rectangle(x, 0, w, Height);
                    x += w;
                }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point)) return i;
                return -1;
            }

            /// <summary>
            /// Empty, so tabs that overflow the strip are never brought into view, unlike the
            /// library's themes.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                if (index >= 0 && index < Tabs.Count) path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (Tab t in Tabs)
                {
                    var r = GetTabBounds(t);
                    bool active = t.Content == DockPane.ActiveContent;
                    e.Graphics.FillRectangle(active ? SystemBrushes.Window : SystemBrushes.Control, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, t.Content.DockHandler.TabText, Font, r, SystemColors.ControlText);
                }
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>A caption with the pane's text and a close box at its right.</summary>
        class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw, true); }

            protected override int MeasureHeight() { return Font.Height + 6; }

            Rectangle CloseBox { get { return new Rectangle(Width - Height, 0, Height, Height); } }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(4, 0, Width - Height - 4, Height), SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(e.Graphics, "x", Font, CloseBox, SystemColors.ActiveCaptionText);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Left && CloseBox.Contains(e.Location) && DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton)
                    DockPane.CloseActiveContent();
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>The auto-hide tabs at the panel's edges.</summary>
        class Strip : AutoHideStripBase
        {
            public Strip(DockPanel panel) : base(panel) { }

            protected override int MeasureHeight() { return Font.Height + 8; }

            PaneCollection[] AllPanes { get { return new[] { PanesTop, PanesBottom, PanesLeft, PanesRight }; } }

            static DockState[] States = { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide };

            protected override Rectangle GetTabBounds(Tab tab)
            {
                for (int s = 0; s < 4; s++)
                {
                    Rectangle strip = GetTabStripRectangle(States[s]);
                    int offset = 0;
                    foreach (Pane pane in AllPanes[s])
                        foreach (Tab t in pane.AutoHideTabs)
                        {
                            int w = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 12;
                            if (t == tab)
                                return s < 2 ? new Rectangle(strip.X + offset, strip.Y, w, strip.Height) : new Rectangle(strip.X, strip.Y + offset, strip.Width, w);
                            offset += w;
                        }
                }
                return Rectangle.Empty;
            }

            protected override IDockContent HitTest(Point point)
            {
                return AllPanes.SelectMany(ps => ps).SelectMany(p => p.AutoHideTabs).Where(t => GetTabBounds(t).Contains(point)).Select(t => t.Content).FirstOrDefault();
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                // Under Mono the strip's Region is ignored, so it stays behind the docked windows.
                SendToBack();
                base.OnPaintBackground(e);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                foreach (Tab t in AllPanes.SelectMany(ps => ps).SelectMany(p => p.AutoHideTabs))
                {
                    var r = GetTabBounds(t);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, t.Content.DockHandler.TabText, Font, r, SystemColors.ControlText);
                }
            }
        }
    }
}
