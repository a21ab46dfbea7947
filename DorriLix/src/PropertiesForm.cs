using System.ComponentModel;
using System.Windows.Forms;
using FenneRex;
using WeifenLuo.WinFormsUI.Docking;

namespace DorriLix
{
    /// <summary>
    /// Edits the selected object's [CustomerBrowsable] properties.
    /// </summary>
    public class PropertiesForm : DockForm
    {
        readonly PropertyGrid propertyGrid = new PropertyGrid();

        public PropertiesForm(MainForm mainform)
            : base(mainform)
        {
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.BrowsableAttributes = new AttributeCollection(new CustomerBrowsableAttribute(true));
            propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;
            Controls.Add(propertyGrid);
            Text = TabText = "Properties";
            HideOnClose = true;
            ShowHint = DockState.DockRight;
        }

        public object SelectedObject
        {
            get { return propertyGrid.SelectedObject; }
            set { propertyGrid.SelectedObject = value; }
        }

        void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            MainForm.Project.IsDirty = true;
            // The table shows stations only; its refresh would also show its current station here.
            if (SelectedObject is Station)
                MainForm.ProjectTableForm.UpdateView();
            MainForm.ProjectGraphForm.RefreshMarkers();
            MainForm.ProjectReportForm.RefreshReport();
        }
    }
}
