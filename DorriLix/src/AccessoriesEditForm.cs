using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenneRex;

namespace DorriLix
{
    /// <summary>
    /// Lists a station's accessories, edits the selected one and removes it.
    /// </summary>
    public class AccessoriesEditForm : Form
    {
        readonly ListBox list = new ListBox();
        readonly PropertyGrid propertyGrid = new PropertyGrid();
        readonly Button removeButton = new Button();
        ObservableCollection<Accessory> accessories;

        public AccessoriesEditForm()
        {
            Text = "Accessories";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 360);
            list.SetBounds(8, 8, 200, 310);
            list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            list.DisplayMember = "Name";
            list.SelectedIndexChanged += (s, e) => propertyGrid.SelectedObject = list.SelectedItem;
            propertyGrid.SetBounds(216, 8, 336, 310);
            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrid.BrowsableAttributes = new AttributeCollection(new CustomerBrowsableAttribute(true));
            propertyGrid.PropertyValueChanged += (s, e) => RefreshList();
            removeButton.Text = "Remove";
            removeButton.SetBounds(8, 326, 90, 26);
            removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            removeButton.Click += removeButton_Click;
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Bounds = new Rectangle(462, 326, 90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { list, propertyGrid, removeButton, close });
            AcceptButton = CancelButton = close;
        }

        /// <summary>
        /// The station's accessories, edited in place.
        /// </summary>
        public ObservableCollection<Accessory> Accessories
        {
            get { return accessories; }
            set { accessories = value; RefreshList(); }
        }

        void RefreshList()
        {
            object selected = list.SelectedItem;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (Accessory a in accessories)
                list.Items.Add(a);
            list.EndUpdate();
            if (selected != null && list.Items.Contains(selected))
                list.SelectedItem = selected;
            else if (list.Items.Count > 0)
                list.SelectedIndex = 0;
            else
                propertyGrid.SelectedObject = null;
        }

        void removeButton_Click(object sender, System.EventArgs e)
        {
            Accessory a = list.SelectedItem as Accessory;
            if (a != null)
            {
                accessories.Remove(a);
                RefreshList();
            }
        }
    }
}
