/*
 * Builds an HTML report of records tagged "s" in the application's input file, grouped by calendar
 * month with a total per month. ShowStatistics parses each line, and MakeMeNode files it under a
 * month node in a TreeNode tree used only as a container. MakeReportStr then joins each node's
 * Representingtext into the page that is written out and opened.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace DalsaLix
{
	/// <summary>
	/// класс для генерации отчета по данным в файле
	/// </summary>
	public class StatisticsMaker
	{
		/// <summary>
		/// Reads the input file, groups "s" lines by calendar month and opens the result as
		/// temp_stat.html. If the file reads as null, an empty report is still written and opened.
		/// </summary>
		public static void ShowStatistics()
		{
			TreeNode root_node = new TreeNode();
			root_node.Nodes.Clear();
			string file_data = FileIO.FileToString(FileIO.GetApplicationPath() + Consts.InputFile);
			
			if(file_data != null)
			{
				file_data = file_data.Replace("\r","");
				

				// чтение файла, генерация дерева
				foreach(string line in file_data.Split('\n'))
				{
					// The marker text "[*=*]" is removed before splitting on semicolons, so a
					// valid record has exactly five fields: tag, number, date, client and sum.
					string ln = line.Replace("[*=*]",""); // индефикаторы строк [*=*]
					string[] parts = ln.Split(';');

					if(parts[0] == "s" && parts.Length == 5 )
					{
						try
						{
							string num = parts[1];
							// The date is read with en-AU formats, which put the day before the
							// month, while the sum uses the current culture. Any line that fails
							// to parse is skipped silently by the empty catch.
							DateTime dat = DateTime.Parse(parts[2],CultureInfo.CreateSpecificCulture("en-AU").DateTimeFormat);
							string cli = parts[3];
							float sum = Convert.ToSingle(parts[4]);
							MakeMeNode(root_node, num, dat, cli, sum);
						}
						catch
						{
						}
					}
				}
			}

			// вывести древо
			{
				string rep = MakeReportStr(root_node);
				// вывести
				{
					string tempbrowserfile = FileIO.GetApplicationPath() + "temp_stat.html";
					System.IO.FileInfo _fileinfo = new System.IO.FileInfo(tempbrowserfile);
					// An existing report file is deleted first so the new one replaces it
					// entirely.
					if(_fileinfo.Exists)
					{
						_fileinfo.Delete();
					}
					FileIO.StringToFile(rep,tempbrowserfile);
					Shell.Execute(tempbrowserfile);
				}
			}
		}

		private static string MakeReportStr(TreeNode root_node)
		{
			string res_str = 

				@"

<html>
<head>
<title>statistics</title>
</head>
<style>
.s{
	font-family :Verdana, Geneva, Arial, Helvetica, sans-serif;
	font-size : 10px;
	text-decoration : none;
	color: #000000;
}
.dt{
	font-family : Courier new;
	font-size : 10px;
	font-weight : bold;
	text-decoration : none;
	color: #252525;
}
.tsm{
	font-family : Courier new;
	font-size : 10px;
	font-weight : bold;
	text-decoration : none;
	color: #000000;
}

.tatot {
	font-family : Verdana, Geneva, Arial, Helvetica, sans-serif;
	font-size : 10px;
	background-color: #d4d4d4;
	border-left : 1px solid black;
	border-bottom : 1px solid black;
	border-right : 1px solid black;
	margin-top: 0px;
	margin-bottom: 10px;
}

.tar {
	font-family : Verdana, Geneva, Arial, Helvetica, sans-serif;
	font-size : 10px;
	text-decoration : none;
	border : 1px solid black;
	margin-top: 0px;
	margin-bottom: 0px;
}

</style>
<body>



			";
			// print here
			foreach(NodeSTotal nst in root_node.Nodes)
			{
				// Months appear in the order they were first seen in the file, not sorted, and
				// each month's records table is followed by its totals table.
				res_str += @"<table class=""tar"" width=""100%"">";
				foreach(NodeSRecord rec in nst.Nodes)
				{
					res_str += rec.Representingtext;
				}
				res_str += @"</table>";
				res_str += nst.Representingtext;
			}

		   res_str += 
		   
			   @"

</body>
</html>


			";

			return res_str;
		}

		private static void MakeMeNode(TreeNode root_node, string nr, DateTime dat, string cli, float sum)
		{
			// ищем узел за нужную нам дату
			NodeSTotal node = null;

			// A month node covers StartDate inclusive to EndDate exclusive, so a record at
			// midnight on the first of the next month goes to the next bucket.
			foreach(NodeSTotal nst in root_node.Nodes)
			{
				if( nst.StartDate <= dat && nst.EndDate > dat)
				{
					node = nst;
					break;
				}
			}
			if(node == null)
			{
				// создаем
				node = new NodeSTotal();
				root_node.Nodes.Add(node);
				// задаем интервальчик
				node.StartDate = new DateTime(dat.Year,dat.Month,1);
				// For any date, StartDate is the 1st of its month and EndDate the 1st of the
				// following month; AddMonths rolls a December bucket into January of the next
				// year.
				node.EndDate = new DateTime(dat.Year, dat.Month, 1).AddMonths(1);
			}
			// создаем под узел
			{
				NodeSRecord node_rec = new NodeSRecord();
				node.Nodes.Add(node_rec);
				node_rec.ClientName = cli;
				node_rec.date = dat;
				node_rec.INumber = nr;
				node_rec.Sum = sum;
				node.total_sum += sum;
			}
		}
	}
	// классы для хранения результат
	public class NodeSTotal : TreeNode
	{
		/// <summary>
		/// Running total of this node's record sums, added to in MakeMeNode.
		/// </summary>
		public float total_sum;
		public DateTime StartDate;
		public DateTime EndDate;
		/// <summary>
		/// Prints the exclusive EndDate, so the range shown ends on the first day of the next
		/// month.
		/// </summary>
		public string Representingtext
		{
			get
			{
				// вернуть строку целиком
				return @"
<table class='tatot' width='100%'>
<tr>
<td width='75%' class='dt'>" + this.StartDate.ToString("dd.MM.yyyy") + @" - "
+ this.EndDate.ToString("dd.MM.yyyy") + @"</td>
<td width='25%' align='right' class='tsm'>" + this.total_sum.ToString() + @"</td>
</tr>
</table>
				";
			}
		}
	}
	public class NodeSRecord : TreeNode
	{
		public string INumber; // накладная
		public DateTime date; // дата
		public string ClientName; // клиент
		public float Sum; // cумма
		/// <summary>
		/// Shows only the day of the month, because the month's range is printed in the totals
		/// table that follows the records.
		/// </summary>
		public string Representingtext
		{
			get
			{
				// вернуть строку целиком
				return @"
<tr>
<td width='15%' class='dt'>" + this.date.ToString("dd") + @"</td>
<td width='65%' class='s'>" + this.ClientName + @"</td>
<td width='20%' align='right' class='tsm'>" + this.Sum.ToString() + @"</td>
</tr>				";
			}
		}

	}
}
