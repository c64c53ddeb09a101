using System;
using System.Data;

namespace DalsaLix
{
	public class Data_ClientDetails
	{
		/// <summary>
		/// Shows the client's details for editing, captioned with the client's name. OK writes the
		/// text back into the catalog; Cancel changes nothing.
		/// </summary>
		public static void ChangeClientDetails(DataFiles Gdata, string ClientCode)
		{
			DataRow row = Gdata.clients.Rows.Find(ClientCode);
			if (row == null) { return; }
			string details = InputWnd.GetId(Convert.ToString(row["client_name"]), "client details", Convert.ToString(row["client_details"]));
			if (details != null)
			{
				row["client_details"] = details;
			}
		}
	}
}
