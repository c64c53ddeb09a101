/*
 * Modal client picker. GetClient builds the form, restores the last filter and default order date
 * from SettingsWnd.row, marks each client in GResults.RClients as visited in Gdata, binds a
 * DataView of Gdata.clients sorted by name to the grid, and shows the dialog. The Select handler
 * stores the chosen code, name and date text in fields, which GetClient copies out only when the
 * dialog returns OK. Moving the grid cursor reformats the current client's arrear text into the
 * info box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalsaLix
{
	public class Data_ClientsWnd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridTableStyle def_style;
		private System.Windows.Forms.DataGridTextBoxColumn col_code;
		private System.Windows.Forms.DataGridTextBoxColumn col_name;
		private System.Windows.Forms.MainMenu FakeMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.DataGrid resultsgrd;
		private System.Windows.Forms.TextBox txtFilter;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.TextBox txtAInfo;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel _panelDateHolder;
		private System.Windows.Forms.MenuItem menuItem3;
		private DateTimeNullableCtl Date;
		private string ClientCode;
		private string ClientName;
		private string DateWhen;
		private DataFiles Gdata;
		private System.Data.DataView dw;
		public Data_ClientsWnd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.def_style = new System.Windows.Forms.DataGridTableStyle();
			this.col_code = new System.Windows.Forms.DataGridTextBoxColumn();
			this.col_name = new System.Windows.Forms.DataGridTextBoxColumn();
			this.FakeMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.resultsgrd = new System.Windows.Forms.DataGrid();
			this.txtFilter = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.txtAInfo = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this._panelDateHolder = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// def_style
			// 
			this.def_style.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										 this.col_code,
																										 this.col_name});
			// 
			// col_code
			// 
			this.col_code.Format = "";
			this.col_code.FormatInfo = null;
			this.col_code.HeaderText = "code";
			// 
			// col_name
			// 
			this.col_name.Format = "";
			this.col_name.FormatInfo = null;
			this.col_name.HeaderText = "name";
			// 
			// FakeMenu
			// 
			this.FakeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem2,
																					  this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Select";
			this.menuItem1.Click += new System.EventHandler(this.bttSelect_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.button1_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "client details ...";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// resultsgrd
			// 
			this.resultsgrd.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.resultsgrd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultsgrd.Location = new System.Drawing.Point(0, 28);
			this.resultsgrd.Name = "resultsgrd";
			this.resultsgrd.Size = new System.Drawing.Size(216, 152);
			this.resultsgrd.TabIndex = 3;
			this.resultsgrd.CurrentCellChanged += new System.EventHandler(this.resultsgrd_CurrentCellChanged);
			// 
			// txtFilter
			// 
			this.txtFilter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtFilter.Location = new System.Drawing.Point(45, 3);
			this.txtFilter.Name = "txtFilter";
			this.txtFilter.Size = new System.Drawing.Size(112, 20);
			this.txtFilter.TabIndex = 2;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(163, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(20, 20);
			this.button1.TabIndex = 1;
			this.button1.Text = "filter";
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(185, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(20, 20);
			this.button2.TabIndex = 0;
			this.button2.Text = "StopFilter";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// txtAInfo
			// 
			this.txtAInfo.BackColor = System.Drawing.SystemColors.Info;
			this.txtAInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtAInfo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txtAInfo.Location = new System.Drawing.Point(0, 206);
			this.txtAInfo.Multiline = true;
			this.txtAInfo.Name = "txtAInfo";
			this.txtAInfo.ReadOnly = true;
			this.txtAInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtAInfo.Size = new System.Drawing.Size(216, 56);
			this.txtAInfo.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.txtFilter,
																				 this.label1,
																				 this.button2,
																				 this.button1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(216, 28);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "Filter";
			// 
			// _panelDateHolder
			// 
			this._panelDateHolder.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._panelDateHolder.Location = new System.Drawing.Point(0, 180);
			this._panelDateHolder.Name = "_panelDateHolder";
			this._panelDateHolder.Size = new System.Drawing.Size(216, 26);
			// 
			// Data_ClientsWnd
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(216, 262);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.resultsgrd,
																		  this._panelDateHolder,
																		  this.panel1,
																		  this.txtAInfo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MaximizeBox = false;
			this.Menu = this.FakeMenu;
			this.MinimizeBox = false;
			this.Name = "Data_ClientsWnd";
			this.Text = "Clients";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Data_ClientsWnd_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public static string GetClient(ResultSets GResults, DataFiles Gdata, ref string Clientname,ref string date_out)
		{
			// Stays null on cancel, and the ref parameters are then left unchanged.
			string ClientCode=null;
			Data_ClientsWnd q=new Data_ClientsWnd();
			q.Gdata=Gdata;
			q.txtFilter.Text=Convert.ToString(SettingsWnd.row["sett_last_clientsfilter_used"]);

			q.Date=new DateTimeNullableCtl();
			
			q.Date.Parent= q._panelDateHolder;
			q.Date.Dock=DockStyle.Fill;
			q.Date.Text=SettingsWnd.row["session_default_order_date"].ToString();
			// An empty default date falls back to today, formatted as dd.MM.yyyy.
			if (q.Date.Text=="")q.Date.Text=System.DateTime.Now.ToString("dd.MM.yyyy");
			
			
			// Visited flags are cleared first, so only clients in the current result set end up
			// marked.
			Gdata.MakeAllClientsUnvisited();			
			foreach (System.Data.DataRow dr in GResults.RClients.Rows)
			{
				Gdata.MakeClientVisited(Convert.ToString(dr["client_code"]));
			}
			q.MakeGrid();
			
			MainWnd.FitWindow(q);
			// The saved filter is applied before showing, after MakeGrid has created dw, because
			// the filter handler works on dw.
			if (q.txtFilter.Text!="")q.button1_Click_1(null,EventArgs.Empty);
			
			if (q.ShowDialog()==DialogResult.OK)
			{
				ClientCode=q.ClientCode;
				Clientname=q.ClientName;
				date_out=q.DateWhen;
			}
			
			// The trimmed filter is saved on both OK and cancel.
			SettingsWnd.row["sett_last_clientsfilter_used"]=q.txtFilter.Text.Trim();

			q.Dispose();
			return ClientCode;
		}

		/// <summary>
		/// The table style's MappingName must equal the table name, or the DataGrid ignores these
		/// four columns; a null discount shows as blank.
		/// </summary>
		void MakeGrid()
		{
			
			dw=new System.Data.DataView();
			dw.Table=Gdata.clients;
			resultsgrd.DataSource=dw;

			DataGridTableStyle tableStyle = 
				new DataGridTableStyle();		
			tableStyle.MappingName = Gdata.clients.TableName;
			
			DataGridTextBoxColumn cs;
			
			cs = new DataGridTextBoxColumn();		
			cs.MappingName="client_bad";
			cs.HeaderText = "bad";
			cs.Width = 19;
			tableStyle.GridColumnStyles.Add(cs);
			
			cs = new DataGridTextBoxColumn();		
			cs.MappingName="client_visited";
			cs.HeaderText = "visit";
			cs.Width = 19;
			tableStyle.GridColumnStyles.Add(cs);
			
			cs = new DataGridTextBoxColumn();		
			cs.MappingName="client_name";
			cs.HeaderText = "Client";
			cs.Width = 114;
			tableStyle.GridColumnStyles.Add(cs);


			cs = new DataGridTextBoxColumn();		
			cs.MappingName="client_discount";
			cs.HeaderText = "Discount";
			cs.Width = 40;
			cs.NullText="";
			tableStyle.GridColumnStyles.Add(cs);

			resultsgrd.TableStyles.Add(tableStyle);			
			dw.Sort="client_name";
		}
		
		/// <summary>
		/// Reads the grid's current position through its binding manager. Any failure, such as an
		/// empty view, returns null.
		/// </summary>
		internal static System.Data.DataRow GetCurrentDatarow(DataGrid grid)
		{
			System.Data.DataRow row=null;
			try
			{
				BindingManagerBase bmb=grid.BindingContext[grid.DataSource];
				System.Data.DataRowView drv=(System.Data.DataRowView )bmb.Current;
				row=drv.Row;
			}catch{}
			return row;
		}
		private void bttSelect_Click(object sender, System.EventArgs e)
		{
			ClientCode=null;
			ClientName=null;
			// Setting DialogResult on a modal form ends ShowDialog, so with no current row the
			// picker closes as cancelled.
			DialogResult=DialogResult.Cancel;
			System.Data.DataRow row=GetCurrentDatarow(resultsgrd);
			if (row!=null)
			{ 
				ClientCode=row["client_code"].ToString();			
				ClientName=row["client_name"].ToString();			
				DateWhen=Date.Text;			
				DialogResult=DialogResult.OK;			
				Close();
			}
		}

		/// <summary>
		/// Handler for the Cancel menu item.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			ClientCode=null;
			ClientName=null;
			DialogResult=DialogResult.Cancel;
			Close();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			System.Data.DataRow row=GetCurrentDatarow(resultsgrd);
			if (row!=null)
			{ 
				string code=row["client_code"].ToString();							
				Data_ClientDetails.ChangeClientDetails(Gdata,code);
			}
		}

		private void button1_Click_1(object sender, System.EventArgs e)
		{
			try
			{
				dw.BeginInit();
				// Single quotes are doubled so the text stays inside the RowFilter literal, e.g.
				// O'Neil becomes O''Neil. A row matches when the text occurs anywhere in its name
				// or details. Any exception while filtering is ignored.
				string flt=txtFilter.Text.Trim().Replace("'","''");
				dw.RowFilter="(client_name like '%"+ flt+"%') or (client_details like '%"+ flt+"%')";
				dw.EndInit();
			}catch{}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			try
			{ 
				// Shows all rows again but keeps the filter text, which GetClient still saves.
				dw.RowFilter="";
			}catch{}
		}

		private void Data_ClientsWnd_Load(object sender, System.EventArgs e)
		{
			ButtonMaker.MakeButtons(this);
		}

		private void resultsgrd_CurrentCellChanged(object sender, System.EventArgs e)
		{
			System.Data.DataRow row=GetCurrentDatarow(resultsgrd);
			if (row!=null)
			{ 
				string  info=row["client_arrearinfo"].ToString();
				string  newinfo="";
				try
				{
					// Each space-separated token such as "120(EUR)" loses ")" to give "120(EUR";
					// num is "120", currency is "EUR", and the output is "D[ EUR]=120". A token
					// without "(" makes Substring throw, and the raw text is shown instead.
					foreach (string p in info.Split(' '))
					{
						if (p.Trim()!="")
						{
							string token=p.Trim().Replace(")","");
							string num=token.Substring(0,token.IndexOf('('));
							string currency=token.Substring(token.IndexOf('(')+1);
							newinfo+="D["+currency.PadLeft(4)+"]="+num+"   ";
						}
					}
					txtAInfo.Text=newinfo;
				}
				catch
				{
					txtAInfo.Text=info;									
				}

			}
		}
	}
}
