using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DalsaLix;
using Xunit;

// The windows share MainWnd.ResultsGrid and the files beside the program: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalsaLix.Tests
{
	/// <summary>
	/// Drives the program's windows as a user would: a timer takes each step, in turn, on the
	/// newest open window once it is of the step's type.
	/// </summary>
	public class Ui
	{
		readonly Queue<KeyValuePair<Type, Action<Form>>> steps = new Queue<KeyValuePair<Type, Action<Form>>>();

		public Ui On<T>(Action<T> act) where T : Form
		{
			steps.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
			return this;
		}

		/// <summary>
		/// start opens the first window and returns once it is closed. A step that fails, or
		/// steps still waiting after 30 seconds, close every window and fail the test.
		/// </summary>
		public void Run(Action start)
		{
			Exception error = null;
			int ticks = 0;
			Timer timer = new Timer();
			timer.Interval = 100;
			System.Threading.ThreadExceptionEventHandler onError = (s, e) => { error = e.Exception; CloseAll(); };
			timer.Tick += delegate
			{
				Form top = null;
				foreach (Form f in Application.OpenForms)
				{
					if (f.Visible) { top = f; }
				}
				if (steps.Count > 0 && top != null && top.GetType() == steps.Peek().Key)
				{
					Action<Form> step = steps.Dequeue().Value;
					top.BeginInvoke((MethodInvoker)delegate
					{
						try { step(top); }
						catch (Exception ex) { error = ex; CloseAll(); }
					});
				}
				else if (++ticks > 300) { CloseAll(); }
			};
			Application.ThreadException += onError;
			timer.Start();
			try { start(); }
			finally
			{
				timer.Dispose();
				Application.ThreadException -= onError;
			}
			if (error != null) { throw new Exception("a step failed", error); }
			Assert.Empty(steps);
		}

		static void CloseAll()
		{
			List<Form> forms = new List<Form>();
			foreach (Form f in Application.OpenForms) { forms.Insert(0, f); }
			foreach (Form f in forms) { f.Close(); }
		}

		static Control Find(Control parent, Predicate<Control> match)
		{
			foreach (Control c in parent.Controls)
			{
				if (match(c)) { return c; }
				Control found = Find(c, match);
				if (found != null) { return found; }
			}
			return null;
		}

		/// <summary>
		/// Presses the button, or else the menu item, with this text.
		/// </summary>
		public static void Click(Form f, string text)
		{
			Button b = (Button)Find(f, c => c is Button && c.Text == text);
			if (b != null) { b.PerformClick(); return; }
			foreach (MenuItem mi in f.Menu.MenuItems)
			{
				if (mi.Text == text) { mi.PerformClick(); return; }
			}
			throw new Exception("no " + text + " on " + f.Name);
		}

		public static void Type(Form f, string name, string text)
		{
			Find(f, c => c.Name == name).Text = text;
		}

		/// <summary>
		/// Puts the grid's cursor on the first row whose column holds the value.
		/// </summary>
		public static void SelectRow(Form f, string column, string value)
		{
			DataGrid grid = (DataGrid)Find(f, c => c is DataGrid);
			DataView view = (DataView)grid.DataSource;
			for (int t = 0; t < view.Count; t++)
			{
				if (Convert.ToString(view[t][column]) == value) { grid.CurrentRowIndex = t; return; }
			}
			throw new Exception("no " + value + " in " + f.Name);
		}

		public static List<string> GridColumn(Form f, string column)
		{
			DataView view = (DataView)((DataGrid)Find(f, c => c is DataGrid)).DataSource;
			List<string> values = new List<string>();
			foreach (DataRowView row in view) { values.Add(Convert.ToString(row[column])); }
			return values;
		}
	}

	/// <summary>
	/// Each test starts with none of the files that the program writes beside itself.
	/// </summary>
	public class ProgramTest
	{
		protected static readonly string AppPath = FileIO.GetApplicationPath();

		public ProgramTest()
		{
			foreach (string file in new string[] { "r.xml", Consts.ResultFile, Consts.SettingsFile, "temp_stat.html" })
			{
				File.Delete(AppPath + file);
			}
			foreach (string dir in new string[] { "backups", "dochistory" })
			{
				if (Directory.Exists(AppPath + dir)) { Directory.Delete(AppPath + dir, true); }
			}
			SettingsWnd.row["sett_last_clientsfilter_used"] = "";
		}

		/// <summary>
		/// The catalog of the shipped in.txt.
		/// </summary>
		protected static DataFiles Catalog()
		{
			DataFiles gdata = new DataFiles();
			gdata.ReadFromFile(null);
			return gdata;
		}

		/// <summary>
		/// Runs the main window through the steps; the last closes it.
		/// </summary>
		protected static void RunMain(Ui ui)
		{
			ui.On<MainWnd>(w => w.Close()).Run(() => Application.Run(new MainWnd()));
		}

		/// <summary>
		/// The steps of New up to the order window: the client.
		/// </summary>
		protected static Ui New(Ui ui, string client)
		{
			return ui.On<MainWnd>(w => Ui.Click(w, "New"))
				.On<Data_ClientsWnd>(w => { Ui.SelectRow(w, "client_name", client); Ui.Click(w, "Select"); });
		}

		/// <summary>
		/// The steps of the order window's Quantity on one product.
		/// </summary>
		protected static Ui Quantity(Ui ui, string product, string quant)
		{
			return ui.On<Data_ProductsWnd>(w => { Ui.SelectRow(w, "product_name", product); Ui.Click(w, "Quantity"); })
				.On<InputWnd>(w => { Ui.Type(w, "InputText", quant); Ui.Click(w, "OK"); });
		}

		/// <summary>
		/// The steps of a new order of one line, saved.
		/// </summary>
		protected static Ui NewOrder(Ui ui, string client, string product, string quant)
		{
			return Quantity(New(ui, client), product, quant).On<Data_ProductsWnd>(w => Ui.Click(w, "Save"));
		}

		/// <summary>
		/// The orders as r.xml holds them.
		/// </summary>
		protected static ResultSets SavedOrders()
		{
			ResultSets r = new ResultSets();
			r.ReadFromFile(null);
			return r;
		}
	}
}
