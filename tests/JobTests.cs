/*
 * Runs the main window's jobs end to end through Ui steps, then reads the results back from r.xml,
 * the result file and the report. RunMain ends each run by closing the main window, and a second
 * run in one test shows what survives a restart.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DalsaLix;
using Xunit;

namespace DalsaLix.Tests
{
	/// <summary>
	/// The main window's jobs, on the shipped in.txt.
	/// </summary>
	public class JobTests : ProgramTest
	{
		[Fact]
		public void NewOrderIsSavedWithItsTotalsAndACancelledOneIsNot()
		{
			// Bravo Shop's order is cancelled at the order window, so only Alpha Market's is
			// saved.
			Ui ui = Quantity(New(new Ui(), "Bravo Shop"), "Chocolate bar", "3")
				.On<Data_ProductsWnd>(w => Ui.Click(w, "Cancel"));
			// Alpha Market: 5% of its own, 15% on the snacks group.
			New(ui, "Alpha Market");
			Quantity(ui, "Chocolate bar", "10");
			Quantity(ui, "Orange juice 1l", "4");
			Quantity(ui, "Apple juice 1l", "2");
			// A quantity of "none" takes the apple juice line out again, leaving two lines.
			Quantity(ui, "Apple juice 1l", "none")
				.On<Data_ProductsWnd>(w => { Assert.Equal("Order: 2 lines, 19.32", w.Text); Ui.Click(w, "Save"); });
			RunMain(ui);

			ResultSets r = SavedOrders();
			DataRow order = Assert.Single(r.RClients.Select());
			Assert.Equal("1", order["client_code"]);
			Assert.Equal(DateTime.Now.ToString("dd.MM.yyyy"), order["date_when"]);
			// records counts the two lines, and the one save leaves one history entry and the
			// first backup.
			Assert.Equal(2, order["records"]);
			Assert.Equal(19.32f, (float)order["total_sum"], 3);
			Assert.Single(r.ResultHistory_GetList("1"));
			Assert.True(File.Exists(AppPath + @"backups/r(0).xml"));
		}

		[Fact]
		public void EditChangesTheOrderInPlace()
		{
			string title = null;
			Ui ui = NewOrder(new Ui(), "Corner Store", "Still water 1.5l", "10")
				.On<MainWnd>(w => Ui.Click(w, "Edit"))
				.On<Data_ProductsWnd>(w => title = w.Text);
			Quantity(ui, "Still water 1.5l", "20");
			Quantity(ui, "Salted crackers", "2")
				.On<Data_ProductsWnd>(w => Ui.Click(w, "Save"));
			RunMain(ui);

			// The window opens on the saved order, where ten waters cost 8.1.
			Assert.Equal("Order: 1 lines, 8.1", title);
			ResultSets r = SavedOrders();
			DataRow order = Assert.Single(r.RClients.Select());
			// Twenty waters at that rate make 16.2, so the two crackers add 2.7.
			Assert.Equal(18.9f, (float)order["total_sum"], 3);
			DataRow crackers = r.RProducts.Select("product_code = '201'")[0];
			Assert.Equal(2, crackers["temp_order"]);
			// The water's quantity is replaced by 20, not added to.
			Assert.Equal(20f, r.RProducts.Select("product_code = '103'")[0]["temp_quant"]);
		}

		[Fact]
		public void ViewShowsTheOrderLines()
		{
			Ui ui = NewOrder(new Ui(), "Corner Store", "Still water 1.5l", "10")
				.On<MainWnd>(w => Ui.Click(w, "View"))
				.On<Data_ViewWnd>(w =>
				{
					Assert.Equal(new string[] { "Still water 1.5l" }, Ui.GridColumn(w, "product_name"));
					Assert.Equal(new string[] { "8.1" }, Ui.GridColumn(w, "product_cost"));
					Ui.Click(w, "Close");
				});
			RunMain(ui);
		}

		[Fact]
		public void DeleteTakesOutTheSelectedOrderAfterARestart()
		{
			// The first run saves two orders; the second, after a restart, deletes Alpha Market's.
			RunMain(NewOrder(NewOrder(new Ui(), "Alpha Market", "Chocolate bar", "1"), "Bravo Shop", "Chocolate bar", "2"));
			RunMain(new Ui().On<MainWnd>(w => { Ui.SelectRow(w, "client_name", "Alpha Market"); Ui.Click(w, "Delete"); }));

			ResultSets r = SavedOrders();
			Assert.Equal("2", Assert.Single(r.RClients.Select())["client_code"]);
			// The line left is Bravo Shop's quantity of 2.
			Assert.Equal("2", Assert.Single(r.RProducts.Select())["temp_quant"].ToString());
		}

		[Fact]
		public void HistoryMakesANewOrderOfTheSameLines()
		{
			// History on the saved order, then Save, makes a second order for the same client.
			Ui ui = NewOrder(new Ui(), "Alpha Market", "Chocolate bar", "10")
				.On<MainWnd>(w => Ui.Click(w, "History"))
				.On<ResultHistory_ChooseItem>(w => { ((ListBox)w.Controls["listItems"]).SelectedIndex = 0; Ui.Click(w, "OK"); })
				.On<Data_ProductsWnd>(w => Ui.Click(w, "Save"));
			RunMain(ui);

			ResultSets r = SavedOrders();
			Assert.Equal(2, r.RClients.Rows.Count);
			Assert.Equal(r.RClients.Rows[0]["total_sum"], r.RClients.Rows[1]["total_sum"]);
			Assert.Equal("1", r.RClients.Rows[1]["client_code"]);
			Assert.Equal(2, r.RClients.Rows[1]["ix"]);
			// Two product rows: the single chocolate line and its copy.
			Assert.Equal(2, r.RProducts.Rows.Count);
			// Its lines are its own, so both orders are sent whole.
			Assert.Equal(2, r.GetTextToSend(MainWnd.ResultsGrid, "", "", new DataFiles(), true).Count);
		}

		[Fact]
		public void SendAppendsTheUnsentLinesAndMarksThemSent()
		{
			// These two settings start the sent line, as orgid and hisid.
			SettingsWnd.row["sett_orgkey"] = "ORG";
			SettingsWnd.row["sett_userid"] = "U1";
			string[] titles = new string[2];
			Ui ui = NewOrder(new Ui(), "Alpha Market", "Chocolate bar", "10")
				.On<MainWnd>(w => { titles[0] = w.Text; Ui.Click(w, "Send"); })
				.On<MainWnd>(w => { titles[1] = w.Text; Ui.Click(w, "Send"); });
			RunMain(ui);

			// The title counts unsent orders before and after the first Send; the second Send
			// finds none, so the file holds one line.
			Assert.Equal(new string[] { "Orders: 1 unsent", "Orders: 0 unsent" }, titles);
			string line = Assert.Single(File.ReadAllLines(AppPath + Consts.ResultFile));
			Assert.StartsWith("orgid=ORG&hisid=U1&gid=", line);
			Assert.Contains("&pc=202&qu=10&", line);
			Assert.Equal(1, SavedOrders().RProducts.Rows[0]["temp_sent"]);

			// After a restart, Send all writes the line again, appending a second to the file.
			RunMain(new Ui().On<MainWnd>(w => Ui.Click(w, "Send all")));
			Assert.Equal(2, File.ReadAllLines(AppPath + Consts.ResultFile).Length);
		}

		[Fact]
		public void StatisticsReportsEachMonthAndItsTotal()
		{
			RunMain(new Ui().On<MainWnd>(w => Ui.Click(w, "Statistics")));

			string report = File.ReadAllText(AppPath + "temp_stat.html");
			// Splitting on the total cell's class and taking one off counts the totals, one per
			// month.
			Assert.Equal(2, report.Split(new string[] { "class='tatot'" }, StringSplitOptions.None).Length - 1);
			// Carriage returns are removed so the match holds whatever line ends the report uses;
			// each month runs from its first day to the next month's first.
			Assert.Contains("01.11.2026 - 01.12.2026</td>\n<td width='25%' align='right' class='tsm'>338.5<", report.Replace("\r", ""));
			Assert.Contains("01.12.2026 - 01.01.2027</td>\n<td width='25%' align='right' class='tsm'>185.2<", report.Replace("\r", ""));
			Assert.Contains("Bravo Shop", report);
		}
	}
}
