/*
 * Shows the catalog's products in a read-only grid sorted by name and lets the user set quantities
 * for one client's order, writing them into the products table's temp columns rather than into a
 * separate order. GetProducts is the only entry point: it fills the window's fields, turns the
 * menu into buttons, builds the grid and blocks in ShowDialog. The caller's list of ordered rows
 * and the products table are shared with the window, so changes made here are seen by the caller
 * whether or not Save is chosen. Each quantity change recomputes the line's sum through
 * DataFiles.Temp_Calc and refreshes the total in the title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// The order window: enters the lines of one order into the catalog's temp columns.
	/// </summary>
	public class Data_ProductsWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.DataGrid resultsGrd;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;

		DataFiles Gdata;
		DataView dw;
		string ClientCode;
		float ClientDiscount;
		/// <summary>
		/// The highest temp_order handed out so far; GetProducts copies it in before the dialog and
		/// back out after it, whatever the dialog result.
		/// </summary>
		int ordering_max;
		int GroupCode;
		/// <summary>
		/// The caller's own list object, not a copy: Temp_Calc adds rows to it and removes rows
		/// from it, and ShowTotals sums it.
		/// </summary>
		List<DataRow> OrderedListOfPrices;

		public Data_ProductsWnd()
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
			this.resultsGrd = new DataGrid();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// resultsGrd
			this.resultsGrd.BackgroundColor = System.Drawing.Color.FromArgb((System.Byte)(128), (System.Byte)(128), (System.Byte)(128));
			this.resultsGrd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultsGrd.Location = new System.Drawing.Point(0, 0);
			this.resultsGrd.Name = "resultsGrd";
			this.resultsGrd.ReadOnly = true;
			this.resultsGrd.Size = new System.Drawing.Size(240, 268);
			this.resultsGrd.TabIndex = 0;
			// mainMenu1
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.mainMenu1.MenuItems.Add(this.menuItem3);
			this.mainMenu1.MenuItems.Add(this.menuItem4);
			// menuItem1
			this.menuItem1.Text = "Group";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// menuItem2
			this.menuItem2.Text = "Quantity";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// menuItem3
			this.menuItem3.Text = "Save";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// menuItem4
			this.menuItem4.Text = "Cancel";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// Data_ProductsWnd
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.resultsGrd);
			this.Menu = this.mainMenu1;
			this.Name = "Data_ProductsWnd";
			this.Text = "Order";
			this.ResumeLayout(false);
		}

		private void MakeGrid()
		{
			dw = new DataView();
			dw.Table = Gdata.products;
			dw.Sort = "product_name";
			// No blank new row at the end of the grid, so only catalog products can be ordered.
			dw.AllowNew = false;
			resultsGrd.DataSource = dw;

			DataGridTableStyle stl = new DataGridTableStyle();
			// The style applies only because its MappingName equals the table's name; columns
			// without a style here are not shown.
			stl.MappingName = Gdata.products.TableName;

			DataGridTextBoxColumn clm;
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "product_name";
			clm.HeaderText = "Product";
			clm.Width = 114;
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "product_price";
			clm.HeaderText = "Price";
			clm.Width = 40;
			stl.GridColumnStyles.Add(clm);

			// already in saved orders
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "product_quant_minus";
			clm.HeaderText = "Ordered";
			clm.Width = 60;
			clm.NullText = "";
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "temp_quant";
			clm.HeaderText = "Quantity";
			clm.Width = 60;
			clm.NullText = "";
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "temp_sum";
			clm.HeaderText = "Sum";
			clm.Width = 40;
			clm.NullText = "";
			stl.GridColumnStyles.Add(clm);

			resultsGrd.TableStyles.Add(stl);
		}

		/// <summary>
		/// The title shows the order's line count and total.
		/// </summary>
		private void ShowTotals()
		{
			float total = 0;
			foreach (DataRow p in OrderedListOfPrices)
			{
				total += Convert.ToSingle(p["temp_sum"]);
			}
			// Two lines with sums 27 and 12.5 give "Order: 2 lines, 39.5".
			this.Text = "Order: " + OrderedListOfPrices.Count + " lines, " + total;
		}

		/// <summary>
		/// Returns whether Save was chosen. ordering_max comes back as the highest temp_order
		/// given out.
		/// </summary>
		public static bool GetProducts(DataFiles Gdata, string ClientCode, ref int ordering_max, List<DataRow> OrderedListOfPrices)
		{
			Data_ProductsWnd pwnd = new Data_ProductsWnd();
			pwnd.Gdata = Gdata;
			pwnd.ClientCode = ClientCode;
			pwnd.ordering_max = ordering_max;
			pwnd.OrderedListOfPrices = OrderedListOfPrices;
			DataRow client = Gdata.clients.Rows.Find(ClientCode);
			// A client code that is not in the catalog leaves ClientDiscount at 0.
			if (client != null) { pwnd.ClientDiscount = Convert.ToSingle(client["client_discount"]); }

			MainWnd.FitWindow(pwnd);
			// MakeButtons reads the form's menu and then removes it, so it runs once per window,
			// after InitializeComponent has attached the menu.
			ButtonMaker.MakeButtons(pwnd);
			pwnd.MakeGrid();
			// The fields must be set before these calls: MakeGrid reads Gdata, and ShowTotals
			// reads OrderedListOfPrices.
			pwnd.ShowTotals();

			bool saved = pwnd.ShowDialog() == DialogResult.OK;
			ordering_max = pwnd.ordering_max;
			pwnd.Dispose();
			return saved;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			string GroupName = null;
			// GroupCode is a field, so it carries from one choice to the next within this window
			// and is passed in as it stands.
			Data_GroupsWnd.GetGroup(Gdata, ref GroupCode, ref GroupName);
			// GroupName stays null on Cancel, and the list stays as it was.
			if (GroupName != null)
			{
				// The filter matches the code exactly, so products of subgroups are not listed.
				dw.RowFilter = "product_group = " + GroupCode;
			}
		}

		/// <summary>
		/// A number sets the quantity, and a product new to the order gets its id and place.
		/// Empty, 0 or not a number takes the product out of the order; Cancel changes nothing.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DataRow row = Data_ClientsWnd.GetCurrentDatarow(resultsGrd);
			if (row == null) { return; }
			string text = InputWnd.GetId(Convert.ToString(row["product_name"]), "quantity", Convert.ToString(row["temp_quant"]));
			if (text == null) { return; }
			float quant = 0;
			try
			{
				quant = Convert.ToSingle(text);
			}
			catch { }
			if (quant == 0)
			{
				row["temp_quant"] = DBNull.Value;
				row["temp_id"] = DBNull.Value;
				row["temp_order"] = DBNull.Value;
			}
			else
			{
				row["temp_quant"] = quant;
				if (row["temp_id"] == DBNull.Value)
				{
					row["temp_id"] = Guid.NewGuid().ToString();
					// With ordering_max at 3, a newly ordered product gets temp_order 4; a product
					// already in the order keeps its id and place, and only its quantity changes.
					row["temp_order"] = ++ordering_max;
				}
			}
			// Example: price 10, quantity 3, client discount 5 and group discount 10 give a
			// discount of 10, so the sum is 3 x 10 x 90 / 100 = 27; a row whose temp_id was just
			// cleared leaves the list here.
			Gdata.Temp_Calc(row, ClientDiscount, Gdata.GetDiscount(ClientCode, Convert.ToString(row["product_group"])), OrderedListOfPrices);
			ShowTotals();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Only this sets OK; closing the window any other way makes ShowDialog return Cancel.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
