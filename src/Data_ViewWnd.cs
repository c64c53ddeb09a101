/*
 * Shows, in a modal grid, the products that belong to one result record, identified by its ix
 * value. ShowRecordInfo calls MakeTable, FillTable and MakeGrid in that order: the table must
 * exist before it is filled, and the grid is bound to it afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// окно просмотра
	/// </summary>
	public class Data_ViewWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.DataGrid resultsGrd;
        private System.Windows.Forms.MenuItem menuItem1;

		DataTable tab;

		public Data_ViewWnd()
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
			this.SuspendLayout();
			// resultsGrd
			this.resultsGrd.BackgroundColor = System.Drawing.Color.FromArgb((System.Byte)(128), (System.Byte)(128), (System.Byte)(128));
			this.resultsGrd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultsGrd.Location = new System.Drawing.Point(0, 0);
			this.resultsGrd.Name = "resultsGrd";
			this.resultsGrd.Size = new System.Drawing.Size(240, 268);
			this.resultsGrd.TabIndex = 0;
			// menuItem1
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.menuItem1.Text = "Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// Data_ViewWnd
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.resultsGrd);
			this.Menu = this.mainMenu1;
			this.Name = "Data_ViewWnd";
			this.Text = "View record";
			this.ResumeLayout(false);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void MakeTable()
		{
			tab = new DataTable("view_rws");
			tab.Columns.Add("product_code", typeof(string));
			tab.Columns.Add("product_name", typeof(string));
			tab.Columns.Add("product_cost", typeof(float));
			tab.Columns.Add("quantity", typeof(float));
		}

		/// <summary>
		/// Copies every RProducts row whose ix matches, taking quantity from temp_quant and cost
		/// from temp_sum. Code and name come from the products table, looked up by product code
		/// through Rows.Find, which searches on the table's primary key.
		/// </summary>
		private void FillTable(int ix, ResultSets GResults, DataFiles GData)
		{
			tab.Rows.Clear();

			foreach(DataRow dr in GResults.RProducts.Rows)
			{
				if(Convert.ToInt32(dr["ix"]) == ix)
				{
					// нужная строка
					DataRow nrow = tab.NewRow();
					nrow["quantity"] = dr["temp_quant"]; // скопировать количество
					// ищем продукт
					string temp_code = Convert.ToString(dr["product_code"]);

					DataRow prow = GData.products.Rows.Find(temp_code);
					
					if(prow != null)
					{
						// копируем данные
						nrow["product_code"] = prow["product_code"];
						nrow["product_name"] = prow["product_name"];

						// количество и сумма продукта из строки результата
						nrow["product_cost"] = dr["temp_sum"];
						
					}
						// The row is added even when no product was found, leaving code, name and
						// cost empty while quantity is still filled.
						tab.Rows.Add(nrow);
					
				}
			}
			
		}

		private void MakeGrid()
		{
			DataView nDV = new DataView();
			nDV.Table = tab;

			resultsGrd.DataSource = nDV;

			DataGridTableStyle stl = new DataGridTableStyle();
			// The style applies only because its MappingName equals the table name "view_rws".
			// Only the three styled columns appear, so product_code stays hidden.
			stl.MappingName = tab.TableName;
			
			DataGridTextBoxColumn clm;
			// product name
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "product_name";
			clm.HeaderText = "Product";
			clm.Width = 114;
			stl.GridColumnStyles.Add(clm);

			// quantity
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "quantity"; 
			clm.HeaderText = "Quantity";
			clm.Width = 40;
			// Shows null values as blank instead of the grid's default null text.
			clm.NullText = "";
			stl.GridColumnStyles.Add(clm);

			// price
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "product_cost"; 
			clm.HeaderText = "Cost";
			clm.Width = 40;
			clm.NullText = "";
			stl.GridColumnStyles.Add(clm);

			resultsGrd.TableStyles.Add(stl);
		}

		public static void ShowRecordInfo(int ix, ResultSets GResults, DataFiles GData)
		{
			Data_ViewWnd vwnd = new Data_ViewWnd();

			MainWnd.FitWindow(vwnd);
			ButtonMaker.MakeButtons(vwnd);

			vwnd.MakeTable();
			vwnd.FillTable(ix, GResults, GData);
			vwnd.MakeGrid();
			
			vwnd.ShowDialog();
			vwnd.Dispose();
		}
	}
}
