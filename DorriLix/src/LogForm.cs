/*
 * Shows analysis results as a read-only grid of FenneRex.Section items, bound column by column
 * through a BindingSource. SetData swaps the whole data source and can be called from any thread.
 * Clicking a row's Details link opens a modal list of that section's Log messages, and hovering a
 * cell shows either the section's LogString or the cell's raw value. Closing the window only hides
 * it, so the same instance and its data stay available.
 */
namespace DorriLix {
    using System.Windows.Forms;

    /// <summary>
    /// Dockable, read-only grid of per-section analysis results.
    /// </summary>
    public class LogForm : DockForm {

        /// <summary>
        /// Owns the binding source and is disposed with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DataGridView2 dataGridView1;
        /// <summary>
        /// Sits between the caller's data and the grid; its design-time type FenneRex.Section lets
        /// each column bind by property name.
        /// </summary>
        private System.Windows.Forms.BindingSource logBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn leftStationDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn rightStationDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QAnalysis;
        private System.Windows.Forms.DataGridViewLinkColumn Details;
        private System.Windows.Forms.DataGridViewTextBoxColumn horisontalDistanceDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn trueDistanceDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn elevationDeltaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn diameterDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn areaDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn hazenWilliamsCoefficientDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn VelocityHeadLoss;
        private System.Windows.Forms.DataGridViewTextBoxColumn headDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn qOperatingDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn qFillDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QSection;

        /// <summary>
        /// Passes the main form to DockForm, then builds the controls.
        /// </summary>
        public LogForm(MainForm mainform)
            : base(mainform) {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with fifteen read-only columns bound by DataPropertyName. Cells default
        /// to N3; VelocityHeadLoss, QOperating, QFill and QSection use N5. For example, 0.0123456
        /// shows as 0.012 under N3 and 0.01235 under N5. HideOnClose keeps the form alive after the
        /// user closes it, so later SetData calls still reach it.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle gridCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle detailsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle horisontalDistanceCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle velocityHeadLossCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle qOperatingCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle qFillCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle qSectionCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogForm));
            this.dataGridView1 = new DataGridView2();
            this.logBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.leftStationDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rightStationDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QAnalysis = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Details = new System.Windows.Forms.DataGridViewLinkColumn();
            this.horisontalDistanceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.trueDistanceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.elevationDeltaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.diameterDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.areaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VelocityHeadLoss = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.headDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.qOperatingDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.qFillDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QSection = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.leftStationDataGridViewTextBoxColumn,
            this.rightStationDataGridViewTextBoxColumn,
            this.QAnalysis,
            this.Details,
            this.horisontalDistanceDataGridViewTextBoxColumn,
            this.trueDistanceDataGridViewTextBoxColumn,
            this.elevationDeltaDataGridViewTextBoxColumn,
            this.diameterDataGridViewTextBoxColumn,
            this.areaDataGridViewTextBoxColumn,
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn,
            this.VelocityHeadLoss,
            this.headDataGridViewTextBoxColumn,
            this.qOperatingDataGridViewTextBoxColumn,
            this.qFillDataGridViewTextBoxColumn,
            this.QSection});
            this.dataGridView1.DataSource = this.logBindingSource;
            gridCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = System.Drawing.SystemColors.Window;
            gridCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            gridCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            gridCellStyle.Format = "N3";
            gridCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            gridCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            gridCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = gridCellStyle;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new System.Drawing.Size(769, 235);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dataGridView1_CellToolTipTextNeeded);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // logBindingSource
            // 
            this.logBindingSource.DataSource = typeof(FenneRex.Section);
            this.logBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.logBindingSource_AddingNew);
            // 
            // leftStationDataGridViewTextBoxColumn
            // 
            this.leftStationDataGridViewTextBoxColumn.DataPropertyName = "LeftStation";
            this.leftStationDataGridViewTextBoxColumn.HeaderText = "LeftStation";
            this.leftStationDataGridViewTextBoxColumn.Name = "leftStationDataGridViewTextBoxColumn";
            this.leftStationDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // rightStationDataGridViewTextBoxColumn
            // 
            this.rightStationDataGridViewTextBoxColumn.DataPropertyName = "RightStation";
            this.rightStationDataGridViewTextBoxColumn.HeaderText = "RightStation";
            this.rightStationDataGridViewTextBoxColumn.Name = "rightStationDataGridViewTextBoxColumn";
            this.rightStationDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // QAnalysis
            // 
            this.QAnalysis.DataPropertyName = "QAnalysis";
            this.QAnalysis.HeaderText = "QAnalysis";
            this.QAnalysis.Name = "QAnalysis";
            this.QAnalysis.ReadOnly = true;
            // 
            // Details
            // 
            this.Details.ActiveLinkColor = System.Drawing.Color.White;
            this.Details.DataPropertyName = "LogString";
            detailsCellStyle.NullValue = null;
            this.Details.DefaultCellStyle = detailsCellStyle;
            this.Details.HeaderText = "Details";
            this.Details.Name = "Details";
            this.Details.ReadOnly = true;
            this.Details.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Details.Text = "Click for details...";
            this.Details.UseColumnTextForLinkValue = true;
            // 
            // horisontalDistanceDataGridViewTextBoxColumn
            // 
            this.horisontalDistanceDataGridViewTextBoxColumn.DataPropertyName = "HorisontalDistance";
            horisontalDistanceCellStyle.Format = "N3";
            this.horisontalDistanceDataGridViewTextBoxColumn.DefaultCellStyle = horisontalDistanceCellStyle;
            this.horisontalDistanceDataGridViewTextBoxColumn.HeaderText = "HorisontalDistance";
            this.horisontalDistanceDataGridViewTextBoxColumn.Name = "horisontalDistanceDataGridViewTextBoxColumn";
            this.horisontalDistanceDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // trueDistanceDataGridViewTextBoxColumn
            // 
            this.trueDistanceDataGridViewTextBoxColumn.DataPropertyName = "TrueDistance";
            this.trueDistanceDataGridViewTextBoxColumn.HeaderText = "TrueDistance";
            this.trueDistanceDataGridViewTextBoxColumn.Name = "trueDistanceDataGridViewTextBoxColumn";
            this.trueDistanceDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // elevationDeltaDataGridViewTextBoxColumn
            // 
            this.elevationDeltaDataGridViewTextBoxColumn.DataPropertyName = "ElevationDelta";
            this.elevationDeltaDataGridViewTextBoxColumn.HeaderText = "ElevationDelta";
            this.elevationDeltaDataGridViewTextBoxColumn.Name = "elevationDeltaDataGridViewTextBoxColumn";
            this.elevationDeltaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // diameterDataGridViewTextBoxColumn
            // 
            this.diameterDataGridViewTextBoxColumn.DataPropertyName = "Diameter";
            this.diameterDataGridViewTextBoxColumn.HeaderText = "Diameter";
            this.diameterDataGridViewTextBoxColumn.Name = "diameterDataGridViewTextBoxColumn";
            this.diameterDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // areaDataGridViewTextBoxColumn
            // 
            this.areaDataGridViewTextBoxColumn.DataPropertyName = "Area";
            this.areaDataGridViewTextBoxColumn.HeaderText = "Area";
            this.areaDataGridViewTextBoxColumn.Name = "areaDataGridViewTextBoxColumn";
            this.areaDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // hazenWilliamsCoefficientDataGridViewTextBoxColumn
            // 
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn.DataPropertyName = "HazenWilliamsCoefficient";
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn.HeaderText = "HazenWilliamsCoefficient";
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn.Name = "hazenWilliamsCoefficientDataGridViewTextBoxColumn";
            this.hazenWilliamsCoefficientDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // VelocityHeadLoss
            // 
            this.VelocityHeadLoss.DataPropertyName = "VelocityHeadLoss";
            velocityHeadLossCellStyle.Format = "N5";
            this.VelocityHeadLoss.DefaultCellStyle = velocityHeadLossCellStyle;
            this.VelocityHeadLoss.HeaderText = "VelocityHeadLoss";
            this.VelocityHeadLoss.Name = "VelocityHeadLoss";
            this.VelocityHeadLoss.ReadOnly = true;
            // 
            // headDataGridViewTextBoxColumn
            // 
            this.headDataGridViewTextBoxColumn.DataPropertyName = "Head";
            this.headDataGridViewTextBoxColumn.HeaderText = "Head";
            this.headDataGridViewTextBoxColumn.Name = "headDataGridViewTextBoxColumn";
            this.headDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // qOperatingDataGridViewTextBoxColumn
            // 
            this.qOperatingDataGridViewTextBoxColumn.DataPropertyName = "QOperating";
            qOperatingCellStyle.Format = "N5";
            this.qOperatingDataGridViewTextBoxColumn.DefaultCellStyle = qOperatingCellStyle;
            this.qOperatingDataGridViewTextBoxColumn.HeaderText = "QOperating";
            this.qOperatingDataGridViewTextBoxColumn.Name = "qOperatingDataGridViewTextBoxColumn";
            this.qOperatingDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // qFillDataGridViewTextBoxColumn
            // 
            this.qFillDataGridViewTextBoxColumn.DataPropertyName = "QFill";
            qFillCellStyle.Format = "N5";
            this.qFillDataGridViewTextBoxColumn.DefaultCellStyle = qFillCellStyle;
            this.qFillDataGridViewTextBoxColumn.HeaderText = "QFill";
            this.qFillDataGridViewTextBoxColumn.Name = "qFillDataGridViewTextBoxColumn";
            this.qFillDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // QSection
            // 
            this.QSection.DataPropertyName = "QSection";
            qSectionCellStyle.Format = "N5";
            this.QSection.DefaultCellStyle = qSectionCellStyle;
            this.QSection.HeaderText = "QSection";
            this.QSection.Name = "QSection";
            this.QSection.ReadOnly = true;
            // 
            // LogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(769, 235);
            this.CloseButton = true;
            this.Controls.Add(this.dataGridView1);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom)
                        | WeifenLuo.WinFormsUI.Docking.DockAreas.Document)));
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LogForm";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockBottomAutoHide;
            this.TabText = "Analysis log";
            this.Text = "Analysis log";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Scrolls so the newest row is in view when an item is added through the binding source.
        /// </summary>
        private void logBindingSource_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e) {
            //move to last (ie added) row
            if (this.dataGridView1.Rows.Count > 0)
                this.dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.Rows.Count - 1;
        }

        /// <summary>
        /// The row and column index checks skip header cells, which report an index of -1.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            //ignore column headers
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            
            //handle only clicks on LogString cells
            DataGridViewLinkCell cell = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewLinkCell;
            // Only the Details column uses link cells, so this test limits the dialog to clicks on
            // that link.
            if (null != cell) {
                // The cast assumes every bound row is a FenneRex.Section, as SetData supplies.
                FenneRex.Section section = (FenneRex.Section)dataGridView1.Rows[e.RowIndex].DataBoundItem;

                //instantiate and customize form
                using Form frm = new Form();
                // A sizable tool window with no taskbar entry keeps the details popup light.
                frm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
                frm.ShowInTaskbar = false;
                frm.SizeGripStyle = SizeGripStyle.Hide;
                frm.Text = "Analysis details for section: " + section.ToString();
                frm.StartPosition = FormStartPosition.CenterParent;

                //instantiate and customize listbox
                ListBox lb = new ListBox();
                // One list entry per message in the section's Log.
                lb.Items.AddRange(section.Log.ToArray()); //fill it with data
                // Fill docking lets the list resize with the dialog.
                lb.Dock = DockStyle.Fill;

                //add listbox to form
                frm.Controls.Add(lb);
                // Only the width is set; the height stays at the Form default.
                frm.Width = 600;
                // Modal and owned by this window, so CenterParent centres it over the log.
                frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Accepts any object the BindingSource takes as a data source, such as a list of sections.
        /// </summary>
        public void SetData(object data) {
            if (this.InvokeRequired == true) {
                // Binding changes must run on the UI thread, so calls from other threads are
                // marshalled with a synchronous Invoke and re-enter this method.
                this.Invoke(new SetDataInvoker(SetData), data);
            } else {
                // Replaces the whole data source; the grid keeps its fixed columns because
                // AutoGenerateColumns is false.
                this.logBindingSource.DataSource = data;
            }
        }

        /// <summary>
        /// Matches SetData's signature so Invoke can call it again on the UI thread.
        /// </summary>
        public delegate void SetDataInvoker(object data);

        /// <summary>
        /// Supplies tooltip text per cell as the pointer hovers.
        /// </summary>
        private void dataGridView1_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
            // Header cells have negative indexes and get no tooltip.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            // The Details cell always displays the column's link text, so the section's LogString
            // is fetched from the bound item to give the tooltip real content.
            if (this.dataGridView1.Columns[e.ColumnIndex] == this.Details) {
                // The row index is used as the position in the binding source's list, which the
                // grid's rows follow.
                FenneRex.Section section = this.logBindingSource[e.RowIndex] as FenneRex.Section;
                e.ToolTipText = section.LogString;
                return;
            }
            // Tooltip shows the cell's raw bound value, so the grid's N3/N5 formatting does not
            // apply here.
            e.ToolTipText = this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
        }
    }
}
