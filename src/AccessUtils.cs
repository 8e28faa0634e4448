using System;
using System.Data;

namespace AccessUtils
{
	public class AccessUtils
	{
		/// <summary>
		/// An empty table of users, with one column for each user field that SetUserInfo takes.
		/// </summary>
		public static DataTable GenerateUserInformationTable()
		{
			DataTable table = new DataTable("UserInformation");
			table.Columns.Add("dwEnrollNumber", typeof(int));
			table.Columns.Add("name", typeof(string));
			table.Columns.Add("password", typeof(string));
			table.Columns.Add("privilege", typeof(int));
			table.Columns.Add("enabled", typeof(bool));
			table.Columns.Add("RFIDCardnumber", typeof(string));
			table.Columns.Add("hasAccess", typeof(bool));
			table.Columns.Add("group", typeof(string));
			table.Columns.Add("startTime", typeof(string));
			table.Columns.Add("endTime", typeof(string));
			return table;
		}
	}
}
