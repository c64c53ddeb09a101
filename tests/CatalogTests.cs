/*
 * Checks the catalog loaded by DataFiles.ReadFromFile, line pricing in Temp_Calc, the
 * case-insensitive group search FindNext and the saving of settings, each from the fresh state the
 * ProgramTest constructor leaves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DalsaLix;
using Xunit;

namespace DalsaLix.Tests
{
	public class CatalogTests : ProgramTest
	{
		[Fact]
		public void ReadFromFileTakesEachKindAndSkipsOddLines()
		{
			string file = AppPath + "catalog_test.txt";
			// One line of each kind with mixed line endings, plus a short client line, an
			// unreadable price and an unknown kind "x"; group 12 comes before its parent 11.
			File.WriteAllText(file,
				"c;7;Delta[*=*];2.5;!;10(EUR);notes\r\n" +
				"c;8;too few fields\r\n" +
				"g;12;11;Child\n" +
				"g;11;0;Parent\n" +
				"p;5;Tea;12;3.5;1\n" +
				"p;6;Bad price;12;x;0\n" +
				"d;7;12;4\n" +
				"s;1;01.01.2026;Delta;5\n" +
				"x;1;2;3\n");
			DataFiles gdata = new DataFiles();
			gdata.ReadFromFile(file);
			File.Delete(file);

			// Only client 7 is kept, so client 8's short line is dropped.
			DataRow client = Assert.Single(gdata.clients.Select());
			Assert.Equal("Delta", client["client_name"]);
			Assert.Equal(2.5f, client["client_discount"]);
			Assert.Equal("10(EUR)", client["client_arrearinfo"]);
			Assert.Equal("notes", client["client_details"]);
			Assert.Equal(12, Assert.Single(gdata.products.Select())["product_group"]);
			// Group 11, with parent 0, is the only top-level node, and 12 still lands under it
			// though it was read first.
			GroupNode parent = (GroupNode)Assert.Single(gdata.root_node.Nodes);
			Assert.Equal("Child", ((GroupNode)Assert.Single(parent.Nodes)).Text);
			Assert.Equal(4f, gdata.GetDiscount("7", "12"));
			Assert.Equal(0f, gdata.GetDiscount("7", "11"));

			// The file is gone now, yet both the table and the tree come back empty, so each read
			// starts afresh.
			gdata.ReadFromFile(file);
			Assert.Empty(gdata.clients.Rows);
			Assert.Empty(gdata.root_node.Nodes);
		}

		[Fact]
		public void TempCalcTakesTheRightPriceAndDiscount()
		{
			DataFiles gdata = Catalog();
			List<DataRow> list = new List<DataRow>();
			DataRow p = gdata.products.Rows.Find("101");
			p["temp_id"] = "a";

			gdata.Temp_Calc(p, 5, 10, list);
			Assert.Equal(0f, p["temp_sum"]);
			p["temp_quant"] = 10f;
			gdata.Temp_Calc(p, 5, 10, list);
			// The figures fit a price of 2.4 with the larger of the two percents taken: 10 × 2.4 ×
			// 0.9 = 21.6, then 10 × 2.4 × 0.8 = 19.2.
			Assert.Equal(21.6f, (float)p["temp_sum"], 4);
			gdata.Temp_Calc(p, 20, 10, list);
			Assert.Equal(19.2f, (float)p["temp_sum"], 4);
			p["temp_discount"] = "50";
			gdata.Temp_Calc(p, 20, 10, list);
			Assert.Equal(12f, (float)p["temp_sum"], 4);
			p["fixed_price"] = 2f;
			gdata.Temp_Calc(p, 20, 10, list);
			Assert.Equal(20f, p["temp_sum"]);
			Assert.Equal(new DataRow[] { p }, list);

			p["temp_id"] = DBNull.Value;
			gdata.Temp_Calc(p, 20, 10, list);
			Assert.Empty(list);
		}

		[Fact]
		public void FindNextGoesDepthFirstFromTheGivenNode()
		{
			DataFiles gdata = Catalog();

			System.Windows.Forms.TreeNode juices = gdata.FindNext(null, "JUICE");
			Assert.Equal("Juices", juices.Text);
			Assert.Equal("Water", gdata.FindNext(juices, "er").Text);
			// The search starts after the given node and does not wrap back to it.
			Assert.Null(gdata.FindNext(juices, "juice"));
		}

		[Fact]
		public void SettingsAreWrittenOnCloseAndReadBack()
		{
			SettingsWnd.row["sett_userid"] = "U9";
			RunMain(new Ui());
			SettingsWnd.row["sett_userid"] = "other";

			SettingsWnd.ReadFromFile();
			Assert.Equal("U9", SettingsWnd.row["sett_userid"]);
		}
	}
}
