namespace BravaVan
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuImport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.importProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.import3DPolylineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImport.SuspendLayout();
            this.mnuExport.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuImport
            // 
            this.mnuImport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importProfileToolStripMenuItem,
            this.import3DPolylineToolStripMenuItem});
            this.mnuImport.Name = "mnuInsert";
            this.mnuImport.Size = new System.Drawing.Size(173, 48);
            // 
            // importProfileToolStripMenuItem
            // 
            this.importProfileToolStripMenuItem.Name = "importProfileToolStripMenuItem";
            this.importProfileToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.importProfileToolStripMenuItem.Text = "Import profile";
            this.importProfileToolStripMenuItem.Click += new System.EventHandler(this.importProfileToolStripMenuItem_Click);
            // 
            // import3DPolylineToolStripMenuItem
            // 
            this.import3DPolylineToolStripMenuItem.Name = "import3DPolylineToolStripMenuItem";
            this.import3DPolylineToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.import3DPolylineToolStripMenuItem.Text = "Import 3D polyline";
            this.import3DPolylineToolStripMenuItem.Click += new System.EventHandler(this.import3DPolylineToolStripMenuItem_Click);
            // 
            // mnuExport
            // 
            this.mnuExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportProfileToolStripMenuItem});
            this.mnuExport.Name = "mnuExport";
            this.mnuExport.Size = new System.Drawing.Size(145, 26);
            // 
            // exportProfileToolStripMenuItem
            // 
            this.exportProfileToolStripMenuItem.Name = "exportProfileToolStripMenuItem";
            this.exportProfileToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.exportProfileToolStripMenuItem.Text = "Export profile";
            this.exportProfileToolStripMenuItem.Click += new System.EventHandler(this.exportProfileToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(847, 503);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FenneRexCAD for AutoCAD";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mnuImport.ResumeLayout(false);
            this.mnuExport.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ContextMenuStrip mnuImport;
        private System.Windows.Forms.ToolStripMenuItem importProfileToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip mnuExport;
        private System.Windows.Forms.ToolStripMenuItem exportProfileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem import3DPolylineToolStripMenuItem;
    }
}
