/*
 * Lets the user pick one product group from a tree, with text search, and returns its code and
 * name. GetGroup loads the supplied root node, preselects the node matching the incoming code and
 * runs the form modally. The Select item stores the chosen node's code and name in the form's
 * fields, and GetGroup copies them to its ref parameters only on OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// окно выбора групп товаров
	/// </summary>
	public class Data_GroupsWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeProducts;
		private System.Windows.Forms.ImageList ListImages;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.TextBox txtSearch;
		private System.Windows.Forms.Button bttSearch;
		private System.Windows.Forms.MainMenu FakeMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.MenuItem menuItem3;

		DataFiles Gdata;
		int GroupCode;
		string GroupName;

		public Data_GroupsWnd()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Data_GroupsWnd));
			this.treeProducts = new System.Windows.Forms.TreeView();
			this.ListImages = new System.Windows.Forms.ImageList();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblPath = new System.Windows.Forms.Label();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.bttSearch = new System.Windows.Forms.Button();
			this.FakeMenu = new System.Windows.Forms.MainMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// treeProducts
			this.treeProducts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeProducts.ImageIndex = 0;
			this.treeProducts.ImageList = this.ListImages;
			this.treeProducts.Location = new System.Drawing.Point(0, 24);
			this.treeProducts.Name = "treeProducts";
			this.treeProducts.SelectedImageIndex = 0;
			this.treeProducts.Size = new System.Drawing.Size(232, 238);
			this.treeProducts.TabIndex = 3;
			this.treeProducts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeProducts_AfterSelect);
			// ListImages
			this.ListImages.Images.Clear();
			this.ListImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.ListImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.ListImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.ListImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			// panel1
			this.panel1.BackColor = System.Drawing.Color.Silver;
			this.panel1.Controls.Add(this.lblPath);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 262);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(232, 33);
			// lblPath
			this.lblPath.BackColor = System.Drawing.Color.Silver;
			this.lblPath.Font = new System.Drawing.Font("Arial Narrow", 8.25F, System.Drawing.FontStyle.Regular);
			this.lblPath.Location = new System.Drawing.Point(2, 0);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(226, 32);
			this.lblPath.Text = "-";
			// txtSearch
			this.txtSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtSearch.Location = new System.Drawing.Point(3, 3);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(163, 19);
			this.txtSearch.TabIndex = 1;
			// bttSearch
			this.bttSearch.Location = new System.Drawing.Point(171, 3);
			this.bttSearch.Name = "bttSearch";
			this.bttSearch.Size = new System.Drawing.Size(20, 20);
			this.bttSearch.TabIndex = 0;
			this.bttSearch.Text = "search";
			this.bttSearch.Click += new System.EventHandler(this.bttSearch_Click);
			// FakeMenu
			this.FakeMenu.MenuItems.Add(this.menuItem2);
			this.FakeMenu.MenuItems.Add(this.menuItem3);
			// menuItem2
			this.menuItem2.Text = "Select";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// menuItem3
			this.menuItem3.Text = "Cancel";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// panel2
			this.panel2.Controls.Add(this.txtSearch);
			this.panel2.Controls.Add(this.bttSearch);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(232, 24);
			// Data_GroupsWnd
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(232, 295);
			this.ControlBox = false;
			this.Controls.Add(this.treeProducts);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MaximizeBox = false;
			this.Menu = this.FakeMenu;
			this.MinimizeBox = false;
			this.Name = "Data_GroupsWnd";
			this.Text = "Select group";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Data_GroupsWnd_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Walks the whole tree depth-first and selects each node whose Code equals GroupCode. It
		/// does not stop at a match, so with duplicate codes the last one visited stays selected.
		/// </summary>
		private void GotoNode(TreeNodeCollection nodes)
		{
			foreach(GroupNode gn in nodes)
			{
				if(gn.Code == GroupCode)
				{
					treeProducts.SelectedNode = gn;
				}
				GotoNode(gn.Nodes);
			}
		}

		public static void GetGroup(DataFiles Gdata, ref int GroupCode, ref string GroupName)
		{
			Data_GroupsWnd Gwnd = new Data_GroupsWnd();
			Gwnd.Gdata = Gdata;
			Gwnd.GroupCode = GroupCode;
			Gwnd.treeProducts.Nodes.Clear();
			Gwnd.treeProducts.Nodes.Add(Gdata.root_node);
			Gwnd.GotoNode(Gwnd.treeProducts.Nodes);
			// On Cancel both ref arguments keep the caller's values.
			if(Gwnd.ShowDialog() == DialogResult.OK)
			{
				GroupCode = Gwnd.GroupCode;
				GroupName = Gwnd.GroupName;
			}
			Gwnd.Dispose();
		}

		private void treeProducts_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string pth = "";
			TreeNode tn;
			// Climbs up to, but not including, the top node and prepends each node's text followed
			// by a dot, so for Root > A > B the label reads "A.B.".
			for(tn=e.Node; tn.Parent != null; tn=tn.Parent)
			{
				pth = tn.Text + "." + pth;
			}
			lblPath.Text = pth;
		}

		private void bttSearch_Click(object sender, System.EventArgs e)
		{
			TreeNode tn = Gdata.FindNext(treeProducts.SelectedNode, txtSearch.Text);

			if(tn != null)
			{
				treeProducts.SelectedNode = tn;
				return;
			}
			MessageBox.Show("not found");
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Nothing happens unless a GroupNode is selected, so the dialog stays open.
			if( treeProducts.SelectedNode != null && treeProducts.SelectedNode is GroupNode)
			{
				GroupNode gn = (GroupNode)(treeProducts.SelectedNode);
				GroupCode = gn.Code;
				GroupName = gn.Text;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void Data_GroupsWnd_Load(object sender, System.EventArgs e)
		{
			panel1.Top = this.ClientRectangle.Height - 80 - panel1.Height - 1;
			treeProducts.Height = panel1.Top - treeProducts.Top - 1;
			treeProducts.Width = this.ClientSize.Width - 10;
			panel1.Width = this.ClientSize.Width - 10;
			ButtonMaker.MakeButtons(this);
		}
	}
}
