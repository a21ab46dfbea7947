/*
 * Shows a project's stations in an editable grid bound through a BindingSource, so row edits,
 * context menu actions, clipboard operations and drag-and-drop all change the project's Stations
 * list directly. Assigning Project rebinds the grid, and UpdateView and UpdateItem refresh it
 * after outside changes. Dropping an accessory tree node on the Accessories column, or editing
 * that column in a dialog, updates the station, asks the main form to refresh its graph markers
 * and report, and marks the project dirty. The current row drives the main form's properties
 * panel, and stations that have Settings are drawn in bold tomato text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FenneRex;
using DorriLix.Properties;
using WeifenLuo.WinFormsUI.Docking;

namespace DorriLix
{
    public class ProjectTableForm : DockForm
    {
        #region Members
        private IContainer components;
        private DataGridView2 dataGridView1;

        /// <summary>
        /// Stays null until the Project setter runs; handlers that read this.Project rely on it
        /// having been set.
        /// </summary>
        private Project _project;
        private BindingSource stationsBindingSource;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem insertStationToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private DataGridViewTextBoxColumn stationIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn distanceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn elevationDataGridViewTextBoxColumn;
        DataGridViewAccessoriesColumn Accessories;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        /// <summary>
        /// Created lazily from the first highlighted cell's font and then reused for every
        /// highlighted cell.
        /// </summary>
        private Font boldFont;
     
        #endregion Members

        #region Main
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds five bound columns, the binding source and the row context menu, and wires every
        /// handler below; AutoGenerateColumns is off, so only these columns appear.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectTableForm));
            this.dataGridView1 = new DataGridView2();
            this.stationIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.distanceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.elevationDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Accessories = new DorriLix.DataGridViewAccessoriesColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stationsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertStationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stationsBindingSource)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowDrop = true;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.stationIDDataGridViewTextBoxColumn,
            this.distanceDataGridViewTextBoxColumn,
            this.elevationDataGridViewTextBoxColumn,
            this.Accessories,
            this.descriptionDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.stationsBindingSource;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(888, 549);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView1_UserDeletingRow);
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridView1_DragOver);
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_DefaultValuesNeeded);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
            this.dataGridView1.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_RowHeaderMouseClick);
            this.dataGridView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridView1_DragDrop);
            // 
            // stationIDDataGridViewTextBoxColumn
            // 
            this.stationIDDataGridViewTextBoxColumn.DataPropertyName = "StationID";
            dataGridViewCellStyle3.NullValue = null;
            this.stationIDDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.stationIDDataGridViewTextBoxColumn.HeaderText = "StationID";
            this.stationIDDataGridViewTextBoxColumn.Name = "stationIDDataGridViewTextBoxColumn";
            // 
            // distanceDataGridViewTextBoxColumn
            // 
            this.distanceDataGridViewTextBoxColumn.DataPropertyName = "Distance";
            dataGridViewCellStyle4.Format = "N2";
            this.distanceDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.distanceDataGridViewTextBoxColumn.HeaderText = "Distance";
            this.distanceDataGridViewTextBoxColumn.Name = "distanceDataGridViewTextBoxColumn";
            // 
            // elevationDataGridViewTextBoxColumn
            // 
            this.elevationDataGridViewTextBoxColumn.DataPropertyName = "Elevation";
            dataGridViewCellStyle5.Format = "N2";
            this.elevationDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.elevationDataGridViewTextBoxColumn.HeaderText = "Elevation";
            this.elevationDataGridViewTextBoxColumn.Name = "elevationDataGridViewTextBoxColumn";
            // 
            // Accessories
            // 
            this.Accessories.DataPropertyName = "Accessories";
            this.Accessories.HeaderText = "Accessories";
            this.Accessories.MinimumWidth = 50;
            this.Accessories.Name = "Accessories";
            this.Accessories.Width = 300;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            this.descriptionDataGridViewTextBoxColumn.HeaderText = "Comments";
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            // 
            // stationsBindingSource
            // 
            this.stationsBindingSource.AllowNew = true;
            this.stationsBindingSource.DataMember = "Stations";
            this.stationsBindingSource.DataSource = typeof(FenneRex.Project);
            this.stationsBindingSource.CurrentChanged += new System.EventHandler(this.stationsBindingSource_CurrentChanged);
            this.stationsBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.stationsBindingSource_AddingNew);
            this.stationsBindingSource.PositionChanged += new System.EventHandler(this.stationsBindingSource_PositionChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertStationToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(143, 48);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // insertStationToolStripMenuItem
            // 
            this.insertStationToolStripMenuItem.Image = global::DorriLix.Properties.Resources.table_row_insert;
            this.insertStationToolStripMenuItem.Name = "insertStationToolStripMenuItem";
            this.insertStationToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.insertStationToolStripMenuItem.Text = "Insert station";
            this.insertStationToolStripMenuItem.Click += new System.EventHandler(this.insertStationToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::DorriLix.Properties.Resources.table_row_delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // ProjectTableForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(888, 549);
            this.Controls.Add(this.dataGridView1);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ProjectTableForm";
            this.TabText = "Project Table";
            this.Text = "Project Table";
            this.Load += new System.EventHandler(this.ProjectTableForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stationsBindingSource)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        

        public ProjectTableForm(MainForm mainform)
            : base(mainform)
        {
            InitializeComponent();

        }
        /// <summary>
        /// When called from another thread, it re-invokes itself on the UI thread and returns;
        /// ResetBindings(false) rereads every item without treating it as a schema change.
        /// </summary>
        public void UpdateView()
        {

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(UpdateView));
                return;
            }
            this.stationsBindingSource.ResetBindings(false);
            dataGridView1.Refresh();

        }

        public void UpdateItem(int index)
        {
            // The index must be a valid position in the binding source.
            this.stationsBindingSource.ResetItem(index);
        }

        private void ProjectTableForm_Load(object sender, EventArgs e)
        {

        }

        public Project Project
        {
            get
            {
                return this._project;
            }
            set
            {
                this._project = value;
                // Stations is read from the new value, so assigning null throws here.
                this.stationsBindingSource.DataSource = this._project.Stations;
            }
        }

        public int CurrentRowIndex
        {
            get
            {
                // Returns -1 when no row is current.
                if (dataGridView1.CurrentRow == null)
                    return -1;
                return dataGridView1.CurrentRow.Index;
            }
        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            // Drop coordinates arrive in screen space and must be converted before hit testing.
            Point p = dataGridView1.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo hit = dataGridView1.HitTest(p.X, p.Y);

            // The row check excludes the new-row placeholder, whose index equals Count.
            if (hit.Type == DataGridViewHitTestType.Cell && hit.ColumnIndex == dataGridView1.Columns["Accessories"].Index && hit.RowIndex < this.Project.Stations.Count)
            {
                TreeNode node = (TreeNode)e.Data.GetData(typeof(TreeNode));
                if (node != null)
                {
                    Accessory accessory = (Accessory)node.Tag;
                    // The valve's diameter is cleared on the dragged object before cloning, so the
                    // copy starts with no diameter.
                    if (accessory is Valve)
                    {
                        Valve valve = (Valve)accessory;
                        valve.SelectedDiameter = null;
                    }
                    // A clone is added, so stations never share the accessory object held by the
                    // tree node.
                    this.Project.Stations[hit.RowIndex].Accessories.Add(accessory.Clone());
                    this.stationsBindingSource.ResetItem(hit.RowIndex);

                    MainForm.ProjectGraphForm.RefreshMarkers();
                    MainForm.ProjectReportForm.RefreshReport();
                    this.MainForm.Project.IsDirty = true;


                }
            }

        }

        private void dataGridView1_DragOver(object sender, DragEventArgs e)
        {
            // The default of None means Copy is shown only over Accessories cells while a TreeNode
            // is dragged; the row range is checked later, on drop.
            e.Effect = DragDropEffects.None;
            Point p = dataGridView1.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo hit = dataGridView1.HitTest(p.X, p.Y);

            if (hit.Type == DataGridViewHitTestType.Cell && hit.ColumnIndex == dataGridView1.Columns["Accessories"].Index)
            {
                TreeNode node = (TreeNode)e.Data.GetData(typeof(TreeNode));
                if (node != null)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }



        private void dataGridView1_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // Pads the row index to three digits, so row 7 gets "STA_007".
            e.Row.Cells[0].Value = "STA_" + e.Row.Index.ToString("D3");
        }



        private void insertStationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Station s = new Station(this.Project);
            // With no selection, the station is appended at the end; when the first row is
            // selected, it is inserted at the top with default values.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                if (dataGridView1.SelectedRows[0].Index > 0)
                {
                    Station current = (Station)stationsBindingSource[dataGridView1.SelectedRows[0].Index];
                    Station previous = (Station)stationsBindingSource[dataGridView1.SelectedRows[0].Index - 1];
                    // Averages the neighbours, so distances 100 and 140 give 120.
                    s.Distance = (previous.Distance + current.Distance) / 2;
                    s.Elevation = (previous.Elevation + current.Elevation) / 2;
                    // The ID is derived from the previous row: "A.2" becomes "A.3" and "A" becomes
                    // "A.1". Text after the last dot must parse as Int16.
                    if (previous.StationID.LastIndexOf('.') >= 0)
                        s.StationID = previous.StationID.Substring(0, previous.StationID.LastIndexOf('.') + 1) + (Convert.ToInt16(previous.StationID.Substring(previous.StationID.LastIndexOf('.') + 1)) + 1).ToString();
                    else
                        s.StationID = previous.StationID + ".1";
                }
            }
            this.stationsBindingSource.Insert(
                dataGridView1.SelectedRows.Count == 0 ? this.stationsBindingSource.Count : dataGridView1.SelectedRows[0].Index, s);
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Suppresses the menu when the project has no stations.
            if (this.stationsBindingSource.Count == 0)
                e.Cancel = true;
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reached from both the menu and the Delete key; removing grid rows removes the bound
            // stations.
            if (MessageBox.Show(this, "Are you sure, you would like to delete those objects?", "Delete stations", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (DataGridViewRow r in dataGridView1.SelectedRows)
                {
                    dataGridView1.Rows.Remove(r);
                }
            }
        }


        private void stationsBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            // Shows the current station in the main form's properties panel; a row header click
            // does the same.
            MainForm.PropertiesForm.SelectedObject = this.stationsBindingSource.Current;
        }

        private void stationsBindingSource_PositionChanged(object sender, EventArgs e)
        {
        }



        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The range check skips the header and the new-row placeholder.
            if (e.ColumnIndex == dataGridView1.Columns["Accessories"].Index && e.RowIndex >= 0 && e.RowIndex < this.stationsBindingSource.Count)
            {
                Station s = (Station)this.stationsBindingSource[e.RowIndex];

                using AccessoriesEditForm form = new AccessoriesEditForm();
                form.Accessories = s.Accessories;
                form.ShowDialog();

                // The dialog's list is assigned back however the dialog closed, and the project is
                // always marked dirty.
                s.Accessories = form.Accessories;
                this.MainForm.Project.IsDirty = true;
                MainForm.ProjectGraphForm.RefreshMarkers();
                MainForm.ProjectReportForm.RefreshReport();

            }
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The new-row placeholder has no bound station, so it is left unformatted.
            if (e.RowIndex >= this.stationsBindingSource.Count)
                return;
            Station s = (Station)this.stationsBindingSource[e.RowIndex];

            if (s.Settings.Count > 0)
            {
                e.CellStyle.Font = boldFont ?? (boldFont = new System.Drawing.Font(e.CellStyle.Font, System.Drawing.FontStyle.Bold));
                e.CellStyle.ForeColor = System.Drawing.Color.Tomato;
                e.CellStyle.SelectionForeColor = System.Drawing.Color.Tomato;
            }
        }

        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                deleteToolStripMenuItem_Click(sender, e);
            }
        }

        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Cancels the grid's own deletion, so rows are removed only after the confirmation in
            // deleteToolStripMenuItem_Click.
            e.Cancel = true;
        }

        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void stationsBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            Station station = new Station(this.Project);
            if (this.stationsBindingSource.Count == 0)
            {
                // Only the first station of an empty list gets this setting, so it renders
                // highlighted through CellFormatting.
                station.Settings.Add(new Station.MaximumNegativePressureProperty(4));
            }
            e.NewObject = station;
        }

        private void dataGridView1_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            MainForm.PropertiesForm.SelectedObject = this.stationsBindingSource.Current;
        }


        #endregion Main

        #region OpperationsInController

        /// <summary>
        /// Copies the selected cells; false when the clipboard could not be accessed.
        /// </summary>
        public bool CopyData()
        {
            if (this.dataGridView1.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(this.dataGridView1.GetClipboardContent());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    return false; //The Clipboard could not be accessed.
                }
            }
            // Also returns true when nothing is selected, so CutData then finds no rows to remove.
            return true;
        }

        public void CutData()
        {
            // Rows are removed without confirmation, and only after a successful copy.
            if (!CopyData())
                return;
            foreach (DataGridViewRow r in dataGridView1.SelectedRows)
            {
                dataGridView1.Rows.Remove(r);
            }
        }
        public void Insert(string[] values)
        {

            Station s = new Station(this.Project);
            // Values follow the column order: ID, distance, elevation, accessories (skipped) and
            // description at index 4, so at least five entries are needed; double.Parse uses the
            // current culture.
            s.StationID = values[0] + " copy";
            s.Distance = double.Parse(values[1]);
            s.Elevation = double.Parse(values[2]);
            s.Description = values[4];
            this.stationsBindingSource.Insert(
                dataGridView1.SelectedRows.Count == 0 ? this.stationsBindingSource.Count : dataGridView1.SelectedRows[0].Index, s);
        }

        #endregion OpperationsInController

        #region EDITOR SERVICE FOR ACCESSORIES COLUMN
        /// <summary>
        /// Returns a new EditorService when an IWindowsFormsEditorService is requested and null for
        /// any other service type.
        /// </summary>
        public class SvsProvider : IServiceProvider
        {
            public Object GetService(Type serviceType)
            {
                if (serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
                {
                    return new EditorService();
                }

                return null;

            }
        }

        /// <summary>
        /// Supports only modal dialogs; the drop-down methods do nothing.
        /// </summary>
        public class EditorService : System.Windows.Forms.Design.IWindowsFormsEditorService
        {
            public void CloseDropDown()
            {
            }

            public void DropDownControl(Control control)
            {
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return dialog.ShowDialog();
            }



        }
        #endregion
    }
    
}
