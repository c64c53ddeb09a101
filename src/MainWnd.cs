/*
 * Runs the program's main window: on load it reads the settings, the catalog and the saved orders,
 * writes a backup of the orders and shows them in a grid whose menu has been turned into buttons.
 * The catalog's products table serves as the working copy of one order: New starts with an empty
 * list of lines, Edit and History fill it through ToDataFiles, EnterOrder hands it to the order
 * window, and on Save ResultSets takes the order from it. After loading, saving and deleting,
 * CalcMinuses is run again and the unsent count in the title is refreshed. Send appends the chosen
 * lines to the output file and marks them sent.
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
	/// The main window: the list of orders and the jobs on them.
	/// </summary>
	public class MainWnd : System.Windows.Forms.Form
	{
		/// <summary>
		/// The grid of the orders, there from the class's first use: ResultSets.CalcTotals locks
		/// and rebinds it. Each main window makes its own.
		/// </summary>
		public static DataGrid ResultsGrid = new DataGrid();
		/// <summary>
		/// The view over the saved orders, made in MainWnd_Load before the orders are read.
		/// </summary>
		public static DataView ResultsView;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuNew;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MenuItem menuHistory;
		private System.Windows.Forms.MenuItem menuSend;
		private System.Windows.Forms.MenuItem menuSendAll;
		private System.Windows.Forms.MenuItem menuStatistics;
		private System.Windows.Forms.MenuItem menuSettings;

		DataFiles Gdata;
		/// <summary>
		/// The saved orders, made on Load, so the menu handlers rely on Load having run.
		/// </summary>
		ResultSets GResults;

		public MainWnd()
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
			ResultsGrid = new DataGrid();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuNew = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuHistory = new System.Windows.Forms.MenuItem();
			this.menuSend = new System.Windows.Forms.MenuItem();
			this.menuSendAll = new System.Windows.Forms.MenuItem();
			this.menuStatistics = new System.Windows.Forms.MenuItem();
			this.menuSettings = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// ResultsGrid
			ResultsGrid.BackgroundColor = System.Drawing.Color.FromArgb((System.Byte)(128), (System.Byte)(128), (System.Byte)(128));
			ResultsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			ResultsGrid.Name = "ResultsGrid";
			ResultsGrid.ReadOnly = true;
			ResultsGrid.TabIndex = 0;
			// mainMenu1
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuNew,
																					  this.menuEdit,
																					  this.menuView,
																					  this.menuDelete,
																					  this.menuHistory,
																					  this.menuSend,
																					  this.menuSendAll,
																					  this.menuStatistics,
																					  this.menuSettings});
			this.menuNew.Text = "New";
			this.menuNew.Click += new System.EventHandler(this.menuNew_Click);
			this.menuEdit.Text = "Edit";
			this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
			this.menuView.Text = "View";
			this.menuView.Click += new System.EventHandler(this.menuView_Click);
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			this.menuHistory.Text = "History";
			this.menuHistory.Click += new System.EventHandler(this.menuHistory_Click);
			this.menuSend.Text = "Send";
			this.menuSend.Click += new System.EventHandler(this.menuSend_Click);
			this.menuSendAll.Text = "Send all";
			this.menuSendAll.Click += new System.EventHandler(this.menuSendAll_Click);
			this.menuStatistics.Text = "Statistics";
			this.menuStatistics.Click += new System.EventHandler(this.menuStatistics_Click);
			this.menuSettings.Text = "Settings";
			this.menuSettings.Click += new System.EventHandler(this.menuSettings_Click);
			// MainWnd
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(760, 400);
			this.Controls.Add(ResultsGrid);
			this.Menu = this.mainMenu1;
			this.Name = "MainWnd";
			this.Text = "Orders";
			this.Load += new System.EventHandler(this.MainWnd_Load);
			this.Closed += new System.EventHandler(this.MainWnd_Closed);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Windows Forms needs its UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.Run(new MainWnd());
		}

		/// <summary>
		/// Sizes a dialog to the screen's working area.
		/// </summary>
		public static void FitWindow(Form wnd)
		{
			// Manual is needed, or the form's default start position would override the Bounds set
			// next.
			wnd.StartPosition = FormStartPosition.Manual;
			wnd.Bounds = Screen.PrimaryScreen.WorkingArea;
		}

		private void MainWnd_Load(object sender, System.EventArgs e)
		{
			SettingsWnd.ReadFromFile();
			Gdata = new DataFiles();
			Gdata.ReadFromFile(null);
			// GResults must exist before MakeGrid, which takes its style's MappingName from
			// RClients.
			GResults = new ResultSets();
			MakeGrid();
			ResultsView = new DataView(GResults.RClients);
			ResultsView.AllowNew = false;
			GResults.ReadFromFile(null);
			// The backup holds the orders exactly as read, before any change is made.
			GResults.WriteToFile(GResults.GetNewBackupFileName());
			GResults.CalcMinuses(Gdata);
			ButtonMaker.MakeButtons(this);
			ShowUnsent();
		}

		private void MainWnd_Closed(object sender, System.EventArgs e)
		{
			// The orders and the settings are written back on close.
			GResults.WriteToFile();
			SettingsWnd.WriteToFile();
		}

		private void MakeGrid()
		{
			DataGridTableStyle stl = new DataGridTableStyle();
			// The style applies only while this name equals the name of the table the grid shows.
			stl.MappingName = GResults.RClients.TableName;

			DataGridTextBoxColumn clm;
			clm = new DataGridTextBoxColumn();
			clm.MappingName = "client_name";
			clm.HeaderText = "Client";
			clm.Width = 200;
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "date_when";
			clm.HeaderText = "Date";
			clm.Width = 80;
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "total_sum";
			clm.HeaderText = "Sum";
			clm.Width = 80;
			stl.GridColumnStyles.Add(clm);

			clm = new DataGridTextBoxColumn();
			clm.MappingName = "total_unsent";
			clm.HeaderText = "Unsent";
			clm.Width = 60;
			stl.GridColumnStyles.Add(clm);

			// Cleared first, so the style added next is the grid's only one.
			ResultsGrid.TableStyles.Clear();
			ResultsGrid.TableStyles.Add(stl);
		}

		private void ShowUnsent()
		{
			this.Text = "Orders: " + GResults.GetUnsentCount(ResultsGrid) + " unsent";
		}

		/// <summary>
		/// Opens the order window on what the catalog holds and saves it on Save as the order ix,
		/// -1 for a new one; on Cancel the catalog is cleared.
		/// </summary>
		private void EnterOrder(int ix, string ClientCode, string date_when, int ordering_max, List<DataRow> OrderedListOfPrices)
		{
			if (Data_ProductsWnd.GetProducts(Gdata, ClientCode, ref ordering_max, OrderedListOfPrices))
			{
				// ix is passed by reference into FromDataFiles, and the value it comes back with
				// is the one given to ResultHistory_make.
				GResults.FromDataFiles(ref ix, Gdata, ClientCode, date_when);
				GResults.ResultHistory_make(ix);
				GResults.CalcMinuses(Gdata);
			}
			else
			{
				// On Cancel the temp columns are emptied, so the next order does not start with
				// this one's lines; the list is simply dropped.
				Gdata.ClearTempCols();
			}
			ShowUnsent();
		}

		private void menuNew_Click(object sender, System.EventArgs e)
		{
			string ClientName = "";
			string date_when = "";
			string ClientCode = Data_ClientsWnd.GetClient(GResults, Gdata, ref ClientName, ref date_when);
			// A null code means no client was chosen; nothing changes.
			if (ClientCode == null) { return; }
			// -1 marks a new order; with ordering_max at 0, its first line gets temp_order 1.
			EnterOrder(-1, ClientCode, date_when, 0, new List<DataRow>());
		}

		private void menuEdit_Click(object sender, System.EventArgs e)
		{
			DataRow row = Data_ClientsWnd.GetCurrentDatarow(ResultsGrid);
			if (row == null) { return; }
			int ix = Convert.ToInt32(row["ix"]);
			int ordering_max = 0;
			List<DataRow> OrderedListOfPrices = new List<DataRow>();
			GResults.ToDataFiles(ix, Gdata, ref ordering_max, OrderedListOfPrices);
			// The order keeps its client and date, and Save replaces order ix instead of adding a
			// new one.
			EnterOrder(ix, Convert.ToString(row["client_code"]), Convert.ToString(row["date_when"]), ordering_max, OrderedListOfPrices);
		}

		private void menuView_Click(object sender, System.EventArgs e)
		{
			DataRow row = Data_ClientsWnd.GetCurrentDatarow(ResultsGrid);
			if (row == null) { return; }
			Data_ViewWnd.ShowRecordInfo(Convert.ToInt32(row["ix"]), GResults, Gdata);
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			DataRow row = Data_ClientsWnd.GetCurrentDatarow(ResultsGrid);
			if (row == null) { return; }
			GResults.DeleteResult(Convert.ToInt32(row["ix"]));
			// The deletion changes what is already ordered, so CalcMinuses is run again.
			GResults.CalcMinuses(Gdata);
			ShowUnsent();
		}

		/// <summary>
		/// Makes a new order of the selected order's client, dated today, from one of that
		/// client's saved orders.
		/// </summary>
		private void menuHistory_Click(object sender, System.EventArgs e)
		{
			DataRow row = Data_ClientsWnd.GetCurrentDatarow(ResultsGrid);
			if (row == null) { return; }
			string ClientCode = Convert.ToString(row["client_code"]);
			Dictionary<String, DateTime> list = GResults.ResultHistory_GetList(ClientCode);
			string path = ResultHistory_ChooseItem.GetHistoryItem(Gdata, list);
			if (path == null) { return; }
			// The list maps each saved order's path to its date, and the date of the chosen path
			// picks the order to read.
			ResultSets hist = GResults.ResultHistory_read(ClientCode, list[path]);
			// A history set with no order rows ends here; otherwise its first order is the one
			// copied.
			if (hist.RClients.Rows.Count == 0) { return; }
			int ordering_max = 0;
			List<DataRow> OrderedListOfPrices = new List<DataRow>();
			hist.ToDataFiles(Convert.ToInt32(hist.RClients.Rows[0]["ix"]), Gdata, ref ordering_max, OrderedListOfPrices);
			// The new order's lines are lines of their own, so they get new ids.
			foreach (DataRow p in OrderedListOfPrices)
			{
				p["temp_id"] = Guid.NewGuid().ToString();
			}
			// Dated today, in the dd.MM.yyyy form that the program's dates use.
			EnterOrder(-1, ClientCode, DateTime.Now.ToString("dd.MM.yyyy"), ordering_max, OrderedListOfPrices);
		}

		/// <summary>
		/// Appends the lines to send to out.txt, one a line, and marks them sent.
		/// </summary>
		private void Send(bool SendEverything)
		{
			// The returned lines are keyed by the temp_id of the product line each one comes from,
			// which is how the matching rows are marked below.
			Dictionary<String, String> lines = GResults.GetTextToSend(ResultsGrid, Convert.ToString(SettingsWnd.row["sett_orgkey"]), Convert.ToString(SettingsWnd.row["sett_userid"]), Gdata, SendEverything);
			string file_data = "";
			foreach (string line in lines.Values)
			{
				file_data += line + "\r\n";
			}
			// AppendAllText creates the file if it is missing and keeps what earlier sends wrote;
			// two lines a and b append "a\r\nb\r\n".
			System.IO.File.AppendAllText(FileIO.GetApplicationPath() + Consts.ResultFile, file_data);
			foreach (DataRow p in GResults.RProducts.Rows)
			{
				if (lines.ContainsKey(Convert.ToString(p["temp_id"]))) { p["temp_sent"] = 1; }
			}
			// Written at once, so the sent marks are on disk without waiting for the window to
			// close.
			GResults.WriteToFile();
			ShowUnsent();
		}

		private void menuSend_Click(object sender, System.EventArgs e)
		{
			Send(false);
		}

		private void menuSendAll_Click(object sender, System.EventArgs e)
		{
			Send(true);
		}

		private void menuStatistics_Click(object sender, System.EventArgs e)
		{
			StatisticsMaker.ShowStatistics();
		}

		private void menuSettings_Click(object sender, System.EventArgs e)
		{
			SettingsWnd.ShowSettings();
		}
	}
}
