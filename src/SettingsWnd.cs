/*
 * Keeps the program's settings in one static DataRow that other code reads by column name, and
 * edits that row in a grid. The static constructor makes the table and its single row before any
 * member is used. ReadFromFile fills the row from name=value lines, and WriteToFile writes every
 * column back in the same form. ShowSettings binds the grid to a view of the same table, so edits
 * go straight into the shared row, and they reach the file only when WriteToFile runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// The settings: one row, kept in settings.txt as name=value lines, and the window that
	/// edits it.
	/// </summary>
	public class SettingsWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.DataGrid resultsGrd;
		private System.Windows.Forms.MenuItem menuItem1;

		public static DataTable tab;
		/// <summary>
		/// The single row of tab; MainWnd reads sett_orgkey and sett_userid from it when sending.
		/// </summary>
		public static DataRow row;

		static SettingsWnd()
		{
			tab = new DataTable("settings");
			tab.Columns.Add("sett_orgkey", typeof(string));
			tab.Columns.Add("sett_userid", typeof(string));
			tab.Columns.Add("session_default_order_date", typeof(string));
			tab.Columns.Add("sett_last_clientsfilter_used", typeof(string));
			row = tab.NewRow();
			tab.Rows.Add(row);
		}

		public SettingsWnd()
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
			this.resultsGrd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultsGrd.Location = new System.Drawing.Point(0, 0);
			this.resultsGrd.Name = "resultsGrd";
			this.resultsGrd.Size = new System.Drawing.Size(240, 268);
			this.resultsGrd.TabIndex = 0;
			// menuItem1
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.menuItem1.Text = "Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// SettingsWnd
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.resultsGrd);
			this.Menu = this.mainMenu1;
			this.Name = "SettingsWnd";
			this.Text = "Settings";
			this.ResumeLayout(false);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// A value still being typed is taken into the row.
			this.BindingContext[resultsGrd.DataSource].EndCurrentEdit();
			this.Close();
		}

		/// <summary>
		/// Takes the settings that settings.txt holds, where it exists, into the row.
		/// </summary>
		public static void ReadFromFile()
		{
			string file_data = FileIO.FileToString(FileIO.GetApplicationPath() + Consts.SettingsFile);
			if (file_data == null) { return; }
			foreach (string line in file_data.Replace("\r", "").Split('\n'))
			{
				int eq = line.IndexOf('=');
				// The name runs up to the first '=' and the rest is the value, so
				// "sett_userid=a=b" stores "a=b"; lines with no '=', lines starting with '=' and
				// lines naming no column are skipped.
				if (eq > 0 && tab.Columns.Contains(line.Substring(0, eq)))
				{
					row[line.Substring(0, eq)] = line.Substring(eq + 1);
				}
			}
		}

		public static void WriteToFile()
		{
			string file_data = "";
			foreach (DataColumn dc in tab.Columns)
			{
				// A null value is written as empty text, so every column appears in the file even
				// if it was never set.
				file_data += dc.ColumnName + "=" + Convert.ToString(row[dc]) + "\r\n";
			}
			FileIO.StringToFile(file_data, FileIO.GetApplicationPath() + Consts.SettingsFile);
		}

		public static void ShowSettings()
		{
			SettingsWnd swnd = new SettingsWnd();

			MainWnd.FitWindow(swnd);
			ButtonMaker.MakeButtons(swnd);

			DataView dv = new DataView(tab);
			// No blank row for adding, so the grid only ever edits the single row.
			dv.AllowNew = false;
			swnd.resultsGrd.DataSource = dv;
			DataGridTableStyle stl = new DataGridTableStyle();
			// The style applies only because its MappingName equals the table's name.
			stl.MappingName = tab.TableName;
			foreach (DataColumn dc in tab.Columns)
			{
				DataGridTextBoxColumn clm = new DataGridTextBoxColumn();
				clm.MappingName = dc.ColumnName;
				clm.HeaderText = dc.ColumnName;
				clm.Width = 160;
				clm.NullText = "";
				stl.GridColumnStyles.Add(clm);
			}
			swnd.resultsGrd.TableStyles.Add(stl);

			// When the window closes, the edits are already in the shared row; they reach
			// settings.txt only through WriteToFile.
			swnd.ShowDialog();
			swnd.Dispose();
		}
	}
}
