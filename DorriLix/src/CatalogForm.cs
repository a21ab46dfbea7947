using System.Windows.Forms;
using FenneRex;
using WeifenLuo.WinFormsUI.Docking;

namespace DorriLix
{
    /// <summary>
    /// The catalog as a tree of its categories and accessories; accessories are dragged from it
    /// onto the stations.
    /// </summary>
    public class CatalogForm : DockForm
    {
        readonly TreeView tree = new TreeView();
        readonly ImageList icons = new ImageList();

        public CatalogForm(MainForm mainform)
            : base(mainform)
        {
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ImageList = icons;
            tree.ItemDrag += tree_ItemDrag;
            tree.AfterSelect += (s, e) => MainForm.PropertiesForm.SelectedObject = e.Node.Tag;
            Controls.Add(tree);
            Text = TabText = "Catalog";
            HideOnClose = true;
            ShowHint = DockState.DockLeft;
        }

        public void SetCatalog(Category catalog)
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            icons.Images.Clear();
            if (catalog != null)
                AddCategory(tree.Nodes, catalog);
            tree.EndUpdate();
        }

        void AddCategory(TreeNodeCollection nodes, Category category)
        {
            if (category.Status == CategoryStatus.Hidden)
                return;
            TreeNode node = nodes.Add(category.Name);
            node.Tag = category;
            foreach (Category child in category.Categories)
                AddCategory(node.Nodes, child);
            foreach (Accessory accessory in category.Accessories)
            {
                TreeNode leaf = node.Nodes.Add(accessory.DisplayText);
                leaf.Tag = accessory;
                if (accessory.Icon != null)
                {
                    icons.Images.Add(accessory.Icon);
                    leaf.ImageIndex = leaf.SelectedImageIndex = icons.Images.Count - 1;
                }
            }
            if (category.Status == CategoryStatus.Open)
                node.Expand();
        }

        void tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node != null && node.Tag is Accessory)
                DoDragDrop(node, DragDropEffects.Copy);
        }
    }
}
