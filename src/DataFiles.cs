using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// The catalog: clients, products, product groups and client discounts, read from in.txt.
	/// </summary>
	public class DataFiles
	{
		public DataTable clients;
		public DataTable products;
		DataTable discounts;
		public GroupNode root_node;

		public DataFiles()
		{
			clients = new DataTable("clients");
			clients.Columns.Add("client_code", typeof(string));
			clients.Columns.Add("client_name", typeof(string));
			clients.Columns.Add("client_discount", typeof(float));
			clients.Columns.Add("client_bad", typeof(string));
			clients.Columns.Add("client_visited", typeof(string));
			clients.Columns.Add("client_details", typeof(string));
			clients.Columns.Add("client_arrearinfo", typeof(string));
			clients.PrimaryKey = new DataColumn[] { clients.Columns["client_code"] };

			products = new DataTable("products");
			products.Columns.Add("product_code", typeof(string));
			products.Columns.Add("product_name", typeof(string));
			products.Columns.Add("product_group", typeof(int));
			products.Columns.Add("product_price", typeof(float));
			products.Columns.Add("product_discount", typeof(float));
			products.Columns.Add("product_quant_minus", typeof(float));
			products.Columns.Add("temp_quant", typeof(float));
			products.Columns.Add("temp_sum", typeof(float));
			products.Columns.Add("temp_discount", typeof(string));
			products.Columns.Add("temp_id", typeof(string));
			products.Columns.Add("temp_order", typeof(int));
			products.Columns.Add("temp_note", typeof(string));
			products.Columns.Add("fixed_price", typeof(float));
			products.Columns["product_quant_minus"].DefaultValue = 0f;
			products.PrimaryKey = new DataColumn[] { products.Columns["product_code"] };

			discounts = new DataTable("discounts");
			discounts.Columns.Add("client_code", typeof(string));
			discounts.Columns.Add("product_group", typeof(int));
			discounts.Columns.Add("discount", typeof(float));
			discounts.PrimaryKey = new DataColumn[] { discounts.Columns["client_code"], discounts.Columns["product_group"] };

			root_node = new GroupNode(0, "groups");
		}

		/// <summary>
		/// A null name means in.txt in the program's folder. A missing file leaves the catalog
		/// empty. A line of an unknown kind, with another number of fields, or that the tables
		/// refuse is skipped.
		/// </summary>
		public void ReadFromFile(string ifilename)
		{
			string filename = ifilename; if (filename == null) { filename = FileIO.GetApplicationPath() + Consts.InputFile; }
			clients.Rows.Clear();
			products.Rows.Clear();
			discounts.Rows.Clear();
			root_node.Nodes.Clear();
			string file_data = FileIO.FileToString(filename);
			if (file_data == null) { return; }

			Dictionary<int, GroupNode> groups = new Dictionary<int, GroupNode>();
			Dictionary<int, int> parents = new Dictionary<int, int>();
			foreach (string line in file_data.Replace("\r", "").Split('\n'))
			{
				string[] parts = line.Replace("[*=*]", "").Split(';');
				try
				{
					if (parts[0] == "c" && parts.Length == 7)
					{
						DataRow row = clients.NewRow();
						row["client_code"] = parts[1];
						row["client_name"] = parts[2];
						row["client_discount"] = Convert.ToSingle(parts[3]);
						row["client_bad"] = parts[4];
						row["client_arrearinfo"] = parts[5];
						row["client_details"] = parts[6];
						clients.Rows.Add(row);
					}
					else if (parts[0] == "g" && parts.Length == 4)
					{
						GroupNode gn = new GroupNode(Convert.ToInt32(parts[1]), parts[3]);
						parents.Add(gn.Code, Convert.ToInt32(parts[2]));
						groups.Add(gn.Code, gn);
					}
					else if (parts[0] == "p" && parts.Length == 6)
					{
						DataRow row = products.NewRow();
						row["product_code"] = parts[1];
						row["product_name"] = parts[2];
						row["product_group"] = Convert.ToInt32(parts[3]);
						row["product_price"] = Convert.ToSingle(parts[4]);
						row["product_discount"] = Convert.ToSingle(parts[5]);
						products.Rows.Add(row);
					}
					else if (parts[0] == "d" && parts.Length == 4)
					{
						discounts.Rows.Add(parts[1], Convert.ToInt32(parts[2]), Convert.ToSingle(parts[3]));
					}
				}
				catch { }
			}
			// Groups are hung on their parents once all are read, so a child may come before its
			// parent in the file. An unknown parent puts the group at the top.
			foreach (GroupNode gn in groups.Values)
			{
				GroupNode parent;
				if (!groups.TryGetValue(parents[gn.Code], out parent)) { parent = root_node; }
				parent.Nodes.Add(gn);
			}
		}

		public void ClearTempCols()
		{
			foreach (DataRow p in products.Rows)
			{
				p["temp_quant"] = DBNull.Value;
				p["temp_sum"] = DBNull.Value;
				p["temp_discount"] = DBNull.Value;
				p["temp_id"] = DBNull.Value;
				p["temp_order"] = DBNull.Value;
				p["temp_note"] = DBNull.Value;
				p["fixed_price"] = DBNull.Value;
			}
		}

		/// <summary>
		/// The client's discount on one product group, 0 where there is none.
		/// </summary>
		public float GetDiscount(string ClientCode, string ProductGroup)
		{
			DataRow row = discounts.Rows.Find(new object[] { ClientCode, Convert.ToInt32(ProductGroup) });
			if (row == null) { return 0f; }
			return Convert.ToSingle(row["discount"]);
		}

		/// <summary>
		/// Sets temp_sum = temp_quant x price x (100 - discount) / 100. A fixed_price is taken as
		/// the price with no discount; otherwise the line's temp_discount where it has one, else
		/// the larger of the two discounts given. The product is kept in OrderedListOfPrices while
		/// it has a temp_id.
		/// </summary>
		public void Temp_Calc(DataRow product, float ClientDiscount, float ProductDiscount, List<DataRow> OrderedListOfPrices)
		{
			float quant = product["temp_quant"] == DBNull.Value ? 0 : Convert.ToSingle(product["temp_quant"]);
			float price = Convert.ToSingle(product["product_price"]);
			float discount = Math.Max(ClientDiscount, ProductDiscount);
			if (product["fixed_price"] != DBNull.Value)
			{
				price = Convert.ToSingle(product["fixed_price"]);
				discount = 0;
			}
			else if (Convert.ToString(product["temp_discount"]).Trim() != "")
			{
				discount = Convert.ToSingle(product["temp_discount"]);
			}
			product["temp_sum"] = quant * price * (100 - discount) / 100;

			if (product["temp_id"] == DBNull.Value) { OrderedListOfPrices.Remove(product); }
			else if (!OrderedListOfPrices.Contains(product)) { OrderedListOfPrices.Add(product); }
		}

		public void MakeAllClientsUnvisited()
		{
			foreach (DataRow row in clients.Rows)
			{
				row["client_visited"] = "";
			}
		}

		public void MakeClientVisited(string ClientCode)
		{
			DataRow row = clients.Rows.Find(ClientCode);
			if (row != null) { row["client_visited"] = "*"; }
		}

		/// <summary>
		/// The next group node after 'from', depth first from the top, whose text holds the
		/// given text, case ignored; null where there is none.
		/// </summary>
		public TreeNode FindNext(TreeNode from, string text)
		{
			List<TreeNode> all = new List<TreeNode>();
			AddNodes(all, root_node);
			for (int t = all.IndexOf(from) + 1; t < all.Count; t++)
			{
				if (all[t].Text.ToLower().IndexOf(text.ToLower()) >= 0) { return all[t]; }
			}
			return null;
		}

		private void AddNodes(List<TreeNode> all, TreeNode node)
		{
			all.Add(node);
			foreach (TreeNode child in node.Nodes)
			{
				AddNodes(all, child);
			}
		}
	}
}
