/*
 * Drives the client and group pick dialogs through Ui steps and checks what they hand back by ref
 * and what they leave in the settings.
 */
using System;
using System.Windows.Forms;
using DalsaLix;
using Xunit;

namespace DalsaLix.Tests
{
	public class DialogTests : ProgramTest
	{
		[Fact]
		public void ClientDialogFiltersOnNameAndChangedDetailsAndSelects()
		{
			DataFiles gdata = Catalog();
			string name = null;
			string date = null;
			string code = null;
			// "maria" matches only Alpha Market, by something other than its name; the details
			// typed later in InputWnd, titled with the client's name, let the upper-case "MONDAY"
			// find Corner Store.
			Ui ui = new Ui()
				.On<Data_ClientsWnd>(w => { Ui.Type(w, "txtFilter", "maria"); Ui.Click(w, "filter"); })
				.On<Data_ClientsWnd>(w => { Assert.Equal(new string[] { "Alpha Market" }, Ui.GridColumn(w, "client_name")); Ui.Click(w, "StopFilter"); })
				.On<Data_ClientsWnd>(w => { Ui.SelectRow(w, "client_name", "Corner Store"); Ui.Click(w, "client details ..."); })
				.On<InputWnd>(w => { Assert.Equal("Corner Store", w.Text); Ui.Type(w, "InputText", "closed mondays"); Ui.Click(w, "OK"); })
				.On<Data_ClientsWnd>(w => { Ui.Type(w, "txtFilter", "MONDAY"); Ui.Click(w, "filter"); })
				.On<Data_ClientsWnd>(w => { Assert.Equal(new string[] { "Corner Store" }, Ui.GridColumn(w, "client_name")); Ui.Click(w, "Select"); });
			ui.Run(() => code = Data_ClientsWnd.GetClient(new ResultSets(), gdata, ref name, ref date));

			Assert.Equal("3", code);
			Assert.Equal("Corner Store", name);
			// The date handed back is today's, as dd.MM.yyyy.
			Assert.Equal(DateTime.Now.ToString("dd.MM.yyyy"), date);
			// The last filter is kept in the settings just as it was typed.
			Assert.Equal("MONDAY", SettingsWnd.row["sett_last_clientsfilter_used"]);
		}

		[Fact]
		public void GroupDialogFindsTheNextMatchAndSelectsIt()
		{
			DataFiles gdata = Catalog();
			int code = 0;
			string name = null;
			Ui ui = new Ui()
				.On<Data_GroupsWnd>(w => { Ui.Type(w, "txtSearch", "WAT"); Ui.Click(w, "search"); })
				.On<Data_GroupsWnd>(w => Ui.Click(w, "Select"));
			ui.Run(() => Data_GroupsWnd.GetGroup(gdata, ref code, ref name));
			// "WAT" finds Water, whose group code is 3.
			Assert.Equal(3, code);
			Assert.Equal("Water", name);

			// The dialog opens on the group chosen before; Cancel leaves it as it was.
			ui = new Ui().On<Data_GroupsWnd>(w => Ui.Click(w, "Cancel"));
			ui.Run(() => Data_GroupsWnd.GetGroup(gdata, ref code, ref name));
			Assert.Equal(3, code);
		}
	}
}
