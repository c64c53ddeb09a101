/*
 * Keeps saved order results in memory as two related tables, client headers keyed by ix and
 * product lines that carry the same ix, and writes them to and from XML files. FromDataFiles turns
 * the working product set held by DataFiles into result lines for one client, and ToDataFiles
 * copies those lines back for editing. CalcTotals recounts each header's sent, unsent, sum and
 * line count, and runs before every save and after every load, so stored totals follow the lines.
 * GetTextToSend turns each line into a field string keyed by its temp_id. ResultHistory_make keeps
 * a few dated per-client copies, and the ResultHistory_ChooseItem dialog lets the user pick one
 * and preview its lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
namespace DalsaLix
{
 
	public class ResultSets
	{
        /// <summary>
        /// One row per saved result, keyed by the unique ix column; total_sent, total_unsent,
        /// total_sum and records are derived by CalcTotals.
        /// </summary>
        public DataTable RClients;
        /// <summary>
        /// Product lines; each line's ix names its row in RClients, and one client row can own many
        /// lines.
        /// </summary>
        public DataTable RProducts;

        /// <summary>
        /// Holds both tables with a relation from RClients.ix to RProducts.ix, so WriteXml and
        /// ReadXml handle them together.
        /// </summary>
        public DataSet Rds;
        /// <summary>
        /// Each instance builds its own empty tables and schema, so copies made for history files
        /// share no rows with this one.
        /// </summary>
        public ResultSets()
		{
            MakeTables();
        }
        /// <summary>
        /// Creates the folder on each read if it is missing; the name is joined to the application
        /// path with no separator added, and callers add their own backslash.
        /// </summary>
        public string BackupPath
        {
            get
            {
                string filename =FileIO.GetApplicationPath() + "backups";
                DirectoryInfo di = new DirectoryInfo(filename);
                if (!di.Exists) { di.Create(); }
                return filename;
            }           
        }

        public string DocumentPath
        {
            get
            {
                string filename = FileIO.GetApplicationPath() + "dochistory";
                DirectoryInfo di = new DirectoryInfo(filename);
                if (!di.Exists) { di.Create(); }
                return filename;
            }
        }


        /// <summary>
        /// Rotates numbered backups: r(70) is dropped, then each r(t) is moved to r(t+1) from 69
        /// down to 0, which leaves the slot r(0) free for the caller.
        /// </summary>
        public string GetNewBackupFileName()
        {
            string path = BackupPath;
            FileInfo old = new FileInfo(path + @"\r(70).xml");
            if (old.Exists) { old.Delete(); }
            // Going downward makes sure each target slot has already been emptied; for example
            // r(3) becomes r(4) only after r(4) has moved on to r(5).
            for (int t = 69; t >=0; t--) {
                string filename=path + @"\r(" + Convert.ToString(t) + ").xml";
                string filename2=path + @"\r(" + Convert.ToString(t+1) + ").xml";

                FileInfo fi=new FileInfo(filename);
                FileInfo fi2=new FileInfo(filename2);
                if (fi2.Exists) { fi2.Delete(); }
                if (fi.Exists) { fi.MoveTo(filename2); }                
            }
            return path + @"\r(0).xml";
        }

        /// <summary>
        /// Default file used when WriteToFile or ReadFromFile get a null name.
        /// </summary>
        public string XMLFile
        {
            get { return FileIO.GetApplicationPath() + "r.xml"; }
        }
        /// <summary>
        /// Recounts every header from the product lines by a nested scan, so the cost grows with
        /// clients times lines.
        /// </summary>
        public void CalcTotals()
        {
            RClients.BeginLoadData();

            try
            {//to avoid errors during table operations
                // The grid's data source is taken off while rows change and is put back below only
                // if it is still null.
                lock (MainWnd.ResultsGrid)
                {

                    try
                    {
                        MainWnd.ResultsGrid.DataSource = null;
                    }
                    catch { }
                }
                foreach (DataRow dr in RClients.Rows)
                {
                    dr["total_sent"] = 0;
                    dr["total_unsent"] = 0;
                    dr["total_sum"] = 0;
                    dr["records"] = 0;
                    foreach (DataRow prod in RProducts.Rows)
                    {
                        // Lines are matched to their header by ix; a DBNull ix makes Convert
                        // throw, and the outer catch then stops the recount for the rest of the
                        // rows.
                        if (Convert.ToInt32(dr["ix"])==Convert.ToInt32(prod["ix"])) {
                            // Only a temp_sent value of 1 counts as sent; 0, the column default,
                            // or any other value counts as unsent.
                            if (Convert.ToInt32(prod["temp_sent"]) == 1){
                                dr["total_sent"] = Convert.ToInt32(dr["total_sent"]) + 1;
                            }
                            else {
                                dr["total_unsent"] = Convert.ToInt32(dr["total_unsent"]) + 1;
                            }
                            // For example, lines with sums 10 (sent), 5 and 2.5 (unsent) give
                            // total_sent 1, total_unsent 2, total_sum 17.5 and records 3.
                            dr["total_sum"] = Convert.ToSingle(dr["total_sum"]) + Convert.ToSingle(prod["temp_sum"]);
                            dr["records"] = Convert.ToInt32(dr["records"]) + 1;
                        }
                    }
                }        
            }
            catch { }
            if (MainWnd.ResultsGrid.DataSource == null)
            {
                lock (MainWnd.ResultsGrid)
                {

                    try
                    {
                        MainWnd.ResultsGrid.DataSource = MainWnd.ResultsView;
                    }
                    catch { }
                }
            }
            // Ends the load mode begun above.
            RClients.EndLoadData();            
        }

        /// <summary>
        /// Sets each working product's product_quant_minus to the summed temp_quant of all result
        /// lines with that product code, across every client.
        /// </summary>
        public void CalcMinuses(DataFiles gdata)
        {
            //single-call procedure to calc the minuses
            foreach (DataRow ggood in gdata.products.Rows) {
                ggood["product_quant_minus"] = 0;
            }
            foreach (DataRow rgood in RProducts.Rows) {
                try
                {
                    string _productCode= Convert.ToString(rgood["product_code"]);
                    // A missing quantity counts as 0; for example, lines of 3, 2 and null for one
                    // code give 5.
                    float _quant = rgood["temp_quant"] == DBNull.Value ? 0 : Convert.ToSingle(rgood["temp_quant"]);
                    DataRow ggood = gdata.products.Rows.Find(_productCode);
                    if (ggood != null) {
                        float currentMinus = Convert.ToSingle(ggood["product_quant_minus"]);
                        ggood["product_quant_minus"] = currentMinus + _quant;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Removes the lines and then the header for ix, comparing ix values as text, and saves the
        /// remaining results to the default file.
        /// </summary>
        public void DeleteResult(int ix)
        {
            for (int t = 0; t < RProducts.Rows.Count; t++)
            {
                DataRow row = RProducts.Rows[t];
                if (row["ix"].ToString() == ix.ToString())
                {
                    RProducts.Rows.RemoveAt(t);
                    // The row is taken out of Rows, so this steps back and the row that moved
                    // into slot t is not skipped.
                    t--;
                }
            }
            for (int t = 0; t < RClients.Rows.Count; t++)
            {
                DataRow row = RClients.Rows[t];
                if (row["ix"].ToString() == ix.ToString())
                {
                    RClients.Rows.RemoveAt(t);
                    t--;
                }
            }
            WriteToFile();
        }

        /// <summary>
        /// Builds the schema; column names here are the ones the XML files, DataFiles and the send
        /// strings use.
        /// </summary>
        private void MakeTables()
        {
            RClients = new DataTable("results_clients");
            RClients.Columns.Add("ix", typeof(int));
            RClients.Columns["ix"].Unique = true;
            RClients.Columns.Add("client_code", typeof(string));
            RClients.Columns.Add("client_name", typeof(string));
            RClients.Columns.Add("client_discount", typeof(float));

            RClients.Columns.Add("total_sent", typeof(int));
            RClients.Columns.Add("total_unsent", typeof(int));
            RClients.Columns.Add("total_sum", typeof(float));
            RClients.Columns.Add("date_made", typeof(string));
            RClients.Columns.Add("date_when", typeof(string));
            RClients.Columns.Add("type_of", typeof(string));
            RClients.Columns.Add("records", typeof(int));
        	// New headers default to ix 0 and a record count of 0 until CalcTotals runs.
        	RClients.Columns["ix"].DefaultValue = 0;
            
            RClients.Columns["records"].DefaultValue = 0;


            RProducts = new DataTable("results_products");
            RProducts.Columns.Add("ix", typeof(int));
            RProducts.Columns.Add("product_code", typeof(string));
            RProducts.Columns.Add("temp_quant", typeof(float));
            RProducts.Columns.Add("temp_sum", typeof(float));
            RProducts.Columns.Add("temp_discount", typeof(string));
            RProducts.Columns.Add("temp_id", typeof(string));
            RProducts.Columns.Add("temp_sent", typeof(int));
            RProducts.Columns.Add("temp_order", typeof(int));
            RProducts.Columns.Add("temp_note", typeof(string));
            RProducts.Columns.Add("fixed_price", typeof(float));

            // New lines default to unsent.
            RProducts.Columns["temp_sent"].DefaultValue = 0;

            Rds = new DataSet("results_cp");
            Rds.Tables.Add(RClients);
            Rds.Tables.Add(RProducts);
            // The relation also adds key constraints, so a product line can be added only when a
            // header with its ix already exists.
            Rds.Relations.Add(RClients.Columns["ix"] , RProducts.Columns["ix"]);
        }

        /// <summary>
        /// Loads one history copy into a fresh ResultSets; when the file is missing or cannot be
        /// read, an empty set comes back.
        /// </summary>
        public ResultSets ResultHistory_read(string ClientCode, DateTime datepoint) {
            ResultSets r = new ResultSets();
            r.RClients.Rows.Clear();
            r.RProducts.Rows.Clear();
            try
            {
                string path = DocumentPath + "\\";
                // The file name is the client code, '#', and the time to the minute as
                // yyyyMMddHHmm, the same pattern ResultHistory_make writes.
                string fileName = path + ClientCode + "#" + datepoint.ToString("yyyyMMddHHmm") + ".dc";
                r.ReadFromFile(fileName);
            }
            catch{}
            return r;
        }

        /// <summary>
        /// Saves a copy of the header and lines for ix as a history file for that client, named by
        /// the header's date_made.
        /// </summary>
        public void ResultHistory_make(int ix)
        {
            ResultSets r = new ResultSets();
            r.RClients.Rows.Clear();
            r.RProducts.Rows.Clear();
            string clientCode="";
            DateTime dateMade=DateTime.Now;
            foreach (DataRow client in RClients.Rows)
            {
                if (Convert.ToInt32(client["ix"]) == ix)
                {
                    clientCode = Convert.ToString(client["client_code"]);
                    try
                    {
                        // If date_made is missing or not in dd.MM.yyyy_HH.mm.ss form, the current
                        // time is used instead.
                        dateMade = DateTime.ParseExact(Convert.ToString(client["date_made"]), "dd.MM.yyyy_HH.mm.ss", CultureInfo.CurrentCulture);                    
                    
                    }catch {}
                    DataRow rowR = r.RClients.NewRow();
                    // Copies column by column into a row of the new set, since a DataRow cannot
                    // belong to two tables.
                    foreach (DataColumn dc in RClients.Columns) {
                        rowR[dc.ColumnName] = client[dc.ColumnName];
                    }
                    r.RClients.Rows.Add(rowR);
                }

            }

            foreach (DataRow product in RProducts.Rows)
            {
                if (Convert.ToInt32(product["ix"]) == ix)
                {
                    DataRow rowR = r.RProducts.NewRow();
                    foreach (DataColumn dc in RProducts.Columns)
                    {
                        rowR[dc.ColumnName] = product[dc.ColumnName];
                    }
                    r.RProducts.Rows.Add(rowR);
                }
            }
            if (clientCode.Trim() != "") { 
                string path = DocumentPath + "\\";
                DirectoryInfo di=new DirectoryInfo(path);
                List<string> filelist=new List<string>();
                foreach (FileInfo fi in di.GetFiles(clientCode + "#*.dc"))
                {
                    filelist.Add(fi.FullName);
                }
                // The name embeds the time as yyyyMMddHHmm after the same prefix, so name order is
                // time order and index 0 is the oldest.
                filelist.Sort();
                // Prunes down to four older files before writing, so a client has at most five
                // history files.
                while (filelist.Count >= 5) {
                    File.Delete(filelist[0]);
                    filelist.RemoveAt(0);
                }    
                try
                {
                    // A copy from the same minute replaces the earlier file of that name.
                    string fileName = path + clientCode + "#" + dateMade.ToString("yyyyMMddHHmm") + ".dc";
                    if (File.Exists(fileName)) { File.Delete(fileName); }
                    r.WriteToFile(fileName);
                }
                catch { }
            }
        }
        /// <summary>
        /// Lists a client's history files as full path mapped to save time, filled newest first; an
        /// empty code gives an empty list.
        /// </summary>
        public Dictionary<String,DateTime> ResultHistory_GetList(string ClientCode) {
            Dictionary<String, DateTime> retVal = new Dictionary<string, DateTime>();
            if (ClientCode == null || ClientCode.Trim() == "") { return retVal; }
            try
            {
                string path = DocumentPath + "\\";
                DirectoryInfo di = new DirectoryInfo(path);
                List<string> filelist = new List<string>();
                foreach (FileInfo fi in di.GetFiles(ClientCode + "#*.dc"))
                {
                    filelist.Add(fi.Name);

                }
                filelist.Sort();
                for (int op = filelist.Count - 1; op >= 0; op--) { 
                    // With code "C1", the name "C1#" plus 12 digits plus ".dc" loses three
                    // characters at the front here and three at the end next, leaving the 12
                    // digits.
                    string datetime=filelist[op].Substring(ClientCode.Length+1);
                    datetime=datetime.Substring(0,datetime.Length-3);
                    // A name that does not parse throws, and the catch keeps only the entries
                    // already added.
                    DateTime saved_datetime = DateTime.ParseExact(datetime, "yyyyMMddHHmm", CultureInfo.CurrentCulture);
                    retVal.Add(path+filelist[op], saved_datetime);
                }
            }
            catch { }
            return retVal;
        }
		/// <summary>
		/// Saves to the default XMLFile.
		/// </summary>
		public bool WriteToFile()
        {
            return WriteToFile(null);
        }

		public bool WriteToFile(string iFileName)
		{
            string filename = iFileName; if (filename == null) {
                filename = XMLFile;
            }
            // Deleting a file that does not exist does not throw, so the first save works.
            System.IO.File.Delete(filename);
            // Totals are recalculated so the XML holds current counts.
            CalcTotals();            
            Rds.WriteXml(filename);
            return File.Exists(filename);
			
		}
		/// <summary>
		/// Replaces the in-memory rows with the file's content; a missing file leaves both tables
		/// empty.
		/// </summary>
		public void ReadFromFile(string ifilename)
		{
            string filename = ifilename; if (filename == null) { filename = XMLFile; }
            try
            {
                RProducts.Rows.Clear();
                RClients.Rows.Clear();
            }
            catch { }
            FileInfo fi = new FileInfo(filename);
            if (fi.Exists)
            {
                // ReadXml merges into the tables just cleared, using the schema built by
                // MakeTables.
                Rds.ReadXml(filename);
            }
			CalcTotals();
		}
        /// <summary>
        /// Loads the lines of result ix into the working products for editing: temporary columns
        /// are cleared first, then each line's values are copied onto the product with the same
        /// code and priced through Temp_Calc.
        /// </summary>
        public void ToDataFiles(int ix, DataFiles Gdata, ref int ordering_max, List<DataRow> OrderedListOfPrices)
        {
            Gdata.ClearTempCols();
            string ClientCode = null;
            float ClientDiscount=0f;

            foreach (DataRow r in RClients.Rows)
            {
                if (r["ix"].ToString() == ix.ToString())
                {
                    ClientCode = r["client_code"].ToString();
                    ClientDiscount = Convert.ToSingle(r["client_discount"]);
                    break;

                }
            }
            // If no header has this ix, only the clearing above takes effect.
            if (ClientCode == null) { return; }
            foreach (DataRow r in RProducts.Rows)
            {
                if (r["ix"].ToString() == ix.ToString())
                {
                    DataRow ProductFound=Gdata.products.Rows.Find(r["product_code"]);
                    if (ProductFound != null) {
                        ProductFound["temp_note"] = r["temp_note"];
                        ProductFound["temp_quant"] = r["temp_quant"];
                        ProductFound["temp_sum"] = r["temp_sum"];
                        ProductFound["temp_discount"] = r["temp_discount"];
                        ProductFound["fixed_price"] = r["fixed_price"];
                        ProductFound["temp_id"] = r["temp_id"];
                        ProductFound["temp_order"] = r["temp_order"];
                        try
                        {
                            int _ordering= Convert.ToInt32(ProductFound["temp_order"]);                            
                            // ordering_max is only ever raised, so the caller can number further
                            // lines after the highest loaded temp_order.
                            if (_ordering > ordering_max) { ordering_max = _ordering; }
                        }
                        catch { }

                        float ProductDiscount = Gdata.GetDiscount(ClientCode, Convert.ToString(ProductFound["product_group"]));
                        Gdata.Temp_Calc(ProductFound, ClientDiscount, ProductDiscount, OrderedListOfPrices);
                    }
                }
            }
        }
        /// <summary>
        /// Saves the working products with a temp_id as result ix for ClientCode: -1 creates a new
        /// result, and any other value replaces the lines of that ix. The ix used is returned
        /// through the ref parameter.
        /// </summary>
        public void FromDataFiles(ref int ix, DataFiles Gdata, string ClientCode, string date_when)
        {
            float ClientDiscount = 0f;
            string ClientName = "";
            // If the code is not among the clients, discount 0 and an empty name are used.
            foreach (DataRow r in Gdata.clients.Rows) {
                if (r["client_code"].ToString() == ClientCode) {
                    ClientDiscount = Convert.ToSingle(r["client_discount"]);
                    ClientName = Convert.ToString(r["client_name"]);
                    break;
                }
            }
            int client_ix = 1;
            DataRow findThis =null;
            // A new ix is one above the largest present, and at least 1; for ixs 1, 2 and 5 it is
            // 6.
            if (ix == -1)
            {
                foreach (DataRow client in RClients.Rows )
                {
                    client_ix=Math.Max(client_ix,Convert.ToInt32(client["ix"])+1);
                }
            }
            else
            {
                client_ix = ix;
                foreach (DataRow client in RClients.Rows)
                {
                    if (Convert.ToInt32(client["ix"]) == ix)
                    {
                        findThis = client;
                    }
                }
            }
            bool isNew = findThis == null;
            if (findThis == null)
            {
                findThis = RClients.NewRow();
                findThis["ix"] = client_ix;
                findThis["client_code"] = ClientCode;
                findThis["client_name"] = ClientName;
                findThis["client_discount"] = ClientDiscount;
                findThis["date_when"] = date_when;
                // The header is added before its lines, as the relation requires.
                RClients.Rows.Add(findThis);
            }
            //refresh
            findThis["client_discount"] = ClientDiscount;
            // date_made is stamped only for new orders, also one made under a given ix. Edits keep
            // the original time, and with it the history file name.
            if (isNew)
            {
                findThis["date_made"] = DateTime.Now.ToString("dd.MM.yyyy_HH.mm.ss");
            }

            //Завършване и продължение: Първо преди това да почиствам 
            //products от други записани резултати

            for (int t = 0; t < RProducts.Rows.Count; t++)
            {
                DataRow row=RProducts.Rows[t];
                if (row["ix"].ToString() == client_ix.ToString())
                {                    
                    RProducts.Rows.RemoveAt(t);
                    t--;
                }
            }

            // Only products given a temp_id count as part of the result.
            foreach (DataRow p in Gdata.products.Rows) {
                if (p["temp_id"] != DBNull.Value) {
                    DataRow rowR = RProducts.NewRow();
                    rowR["ix"] = client_ix ;
                    rowR["product_code"] = p["product_code"];
                    rowR["temp_quant"] = p["temp_quant"];
                    rowR["temp_sum"] = p["temp_sum"];
                    rowR["temp_discount"] = p["temp_discount"];
                    rowR["temp_id"] = p["temp_id"];
                    rowR["temp_order"] = p["temp_order"];
                    rowR["temp_note"] = p["temp_note"];
                    rowR["fixed_price"] = p["fixed_price"];
                    RProducts.Rows.Add(rowR);
                }
            }
            // Working values are cleared once copied, and the save follows.
            Gdata.ClearTempCols();
            WriteToFile();
            ix = client_ix;
        }
        /// <summary>
        /// Gives "0" for null or blank text so numeric fields in the send string are never empty.
        /// </summary>
        static string neverEmptyStr(string inp) {
            if (inp == null || inp.Trim() == "") { return "0"; }
            return inp;
        }

        /// <summary>
        /// Strips &amp;, ?, /, \ and : from notes; &amp; is the field separator in the send
        /// strings.
        /// </summary>
        string normalizeStr(string input) {
            return input.Replace("&", "").Replace("?", "").Replace("/", "").Replace("\\","").Replace(":","");
        }
        /// <summary>
        /// For each client with unsent lines, or for all when SendEverything is set, builds one
        /// '&amp;'-separated field string per line, including lines already sent. Header totals are
        /// repeated in each string.
        /// </summary>
        public Dictionary<String, String> GetTextToSend(DataGrid grid, string orgkey, string UserId, DataFiles Gdata, bool SendEverything)
        {
            Dictionary<String, String> RetStruct = new Dictionary<string, string>();
            CalcTotals();
            foreach (DataRow row in RClients.Rows)
            {
                // total_unsent is current because CalcTotals ran just above.
                if (Convert.ToInt32(row["total_unsent"]) > 0 || SendEverything)
                {
                    foreach (DataRow rowx in RProducts.Rows)
                    {
                        if (rowx["ix"].ToString() == row["ix"].ToString())
                        {
                            DataRow row2 = Gdata.products.Rows.Find(rowx["product_code"].ToString());
                            String disc = "0";
                            if (row2 != null)
                            {
                                disc = row2["product_discount"].ToString();
                            }
                            String str = "";
                            str += "orgid=" + orgkey + "&";
                            str += "hisid=" + UserId + "&";
                            str += "gid=" + rowx["temp_id"].ToString() + "&";
                            str += "pc=" + rowx["product_code"].ToString() + "&";
                            str += "qu=" + neverEmptyStr(rowx["temp_quant"].ToString()) + "&";
                            str += "dt=" + Convert.ToString(row["date_made"]) + "&";
                            // date_when and type_of travel in one field, joined by '$'.
                            str += "dw=" + row["date_when"].ToString() + "$" + row["type_of"].ToString() + "&";
                            str += "tt=" + row["total_sum"].ToString() + "&";
                            str += "rc=" + row["records"].ToString() + "&";
                            str += "cc=" + row["client_code"].ToString() + "&";
                            str += "cd=" + neverEmptyStr(row["client_discount"].ToString()) + "&";
                            // A fixed price, when set, is sent in place of the line discount.
                            if (rowx["fixed_price"] != DBNull.Value)
                            {
                                str += "dis=" + neverEmptyStr(rowx["fixed_price"].ToString()) + "&";
                            }
                            else
                            {
                                str += "dis=" + neverEmptyStr(rowx["temp_discount"].ToString()) + "&";
                            }
                            str += "pd=" + neverEmptyStr(disc) + "&";
                            str += "so=" + rowx["temp_order"] + "&";
                            // A note that is only "$" after stripping is sent empty.
                            str += "nt=" + (normalizeStr(Convert.ToString(rowx["temp_note"])).Trim() == "$" ? "" : normalizeStr(Convert.ToString(rowx["temp_note"]))) + "&";
                            try
                            {
                                // Strings are keyed by temp_id; a repeated temp_id makes Add
                                // throw, and the first string for it is kept.
                                RetStruct.Add(rowx["temp_id"].ToString(), str);
                            }
                            catch { }
                        }
                    }
                }
            }
            return RetStruct;
        }
        /// <summary>
        /// Total number of unsent lines across all results after a fresh recount.
        /// </summary>
        public int GetUnsentCount(DataGrid grid)
        {
            CalcTotals();
            int retVal = 0;
            foreach (DataRow row in RClients.Rows)
            {
                retVal += Convert.ToInt32(row["total_unsent"]);
            }
            return retVal;
        }
    }


	/// <summary>
	/// Modal picker for a client's history files, with a preview of the selected file's lines.
	/// </summary>
	public class ResultHistory_ChooseItem : Form
	{
        private Dictionary<String, DateTime> MyList;
        private DataFiles GData;
        private IContainer components;
        private MainMenu mainMenu1;
        private ListBox listItems;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private ListBox listDetails;

		public ResultHistory_ChooseItem()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Shows the save times as text to the minute, and on OK maps the chosen text back to its
        /// path by formatting each time again; returns null on Cancel.
        /// </summary>
        public static String GetHistoryItem(DataFiles gdata, Dictionary<String, DateTime> possible_ones)
        {
            String RetVal=null;
            ResultHistory_ChooseItem d = new ResultHistory_ChooseItem();
            d.MyList = possible_ones;
            d.GData = gdata;
            d.listItems.Items.Clear();
            foreach ( DateTime d1 in possible_ones.Values)
            {
                d.listItems.Items.Add(d1.ToString("dd.MM.yyyy HH:mm"));
            }
            if (d.ShowDialog() == DialogResult.OK)
            {
                string selectedItem = Convert.ToString(d.listItems.Items[d.listItems.SelectedIndex]);
                foreach (String path in possible_ones.Keys)
                {
                    if (possible_ones[path].ToString("dd.MM.yyyy HH:mm") == selectedItem) { RetVal = path;break; }
                }
            }
            d.Dispose();
            return RetVal;
        }

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
            // OK does nothing until an item is selected.
            if (listItems.Items.Count <= 0 || listItems.SelectedIndex<0) { return; }
			this.DialogResult = DialogResult.OK;
			this.Close();
        }

        /// <summary>
        /// Reads the selected history file and lists each line's product name, quantity and sum; a
        /// failure, including no selection, leaves the list empty.
        /// </summary>
        private void listItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            listDetails.Items.Clear();
            try
            {
                string selectedFilePath = "";
                string start_str = Convert.ToString(listItems.Items[listItems.SelectedIndex]);
                foreach (String record_path in MyList.Keys)
                {
                    if (MyList[record_path].ToString("dd.MM.yyyy HH:mm") == start_str)
                    {
                        selectedFilePath = record_path;
                        break;
                    }
                }
                ResultSets r = new ResultSets();
                r.ReadFromFile(selectedFilePath);
                foreach (DataRow row in r.RProducts.Rows)
                {
                    string pname = Convert.ToString(row["product_code"]);
                    DataRow prow = GData.products.Rows.Find(row["product_code"]);
                    if (prow != null)
                    {
                        pname = Convert.ToString(prow["product_name"]);
                    }
                    // Names are cut to 13 characters and padded to columns of 13, 4 and 10 so they
                    // line up in the fixed-width font.
                    if (pname.Length > 13) { pname = pname.Substring(0, 13); }
                    string calc_str = pname.PadLeft(13) + Convert.ToString(row["temp_quant"]).PadLeft(4) + Convert.ToString(row["temp_sum"]).PadLeft(10);
                    listDetails.Items.Add(calc_str);
                }
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The item list is anchored on all sides and grows with the form, while the details list
        /// stays at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.menuItem1 = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.listItems = new ListBox();
            this.listDetails = new ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "OK";
            this.menuItem1.Click += new EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Cancel";
            this.menuItem2.Click += new EventHandler(this.menuItem2_Click);
            // 
            // listItems
            // 
            this.listItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listItems.Location = new Point(3, 3);
            this.listItems.Name = "listItems";
            this.listItems.Size = new Size(234, 128);
            this.listItems.TabIndex = 0;
            this.listItems.SelectedIndexChanged += new EventHandler(this.listItems_SelectedIndexChanged);
            // 
            // listDetails
            // 
            this.listDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listDetails.Font = new Font("Courier New", 9F, FontStyle.Regular);
            this.listDetails.Location = new Point(3, 137);
            this.listDetails.Name = "listDetails";
            this.listDetails.Size = new Size(234, 128);
            this.listDetails.TabIndex = 1;
            // 
            // ResultHistory_ChooseItem
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.listDetails);
            this.Controls.Add(this.listItems);
            this.Menu = this.mainMenu1;
            this.Name = "ResultHistory_ChooseItem";
            this.Text = "Choose history item";
            this.ResumeLayout(false);
        }
    }


	/// <summary>
	/// Holds file names as static fields; the constructor does nothing.
	/// </summary>
	public class Consts {
        public static string InputFile = "in.txt";
        public static string ResultFile = "out.txt";
        public static string SettingsFile = "settings.txt";
        public Consts() { }
    }
}
