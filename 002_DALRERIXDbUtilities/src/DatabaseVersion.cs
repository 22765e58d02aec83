using System;
using System.Net;
using System.Diagnostics;
using MySql.Data.MySqlClient;
using DALRERIX.DbUtilities.Constants;

namespace DALRERIX.DbUtilities
{
	/// <summary>
	/// Row shape of the version table; CorrectDbVersion reads the same column names directly from
	/// the reader.
	/// </summary>
	public class DatabaseVersion
	{
		public virtual string DatabaseServerIP {get; set;}

		public virtual string DatabaseName {get; set;}

		public virtual string DataBaseVersion {get; set;}

		public virtual int DateVerionedUtc {get; set;}

		public virtual string DalrerixDbCoreVersion {get; set;}

		public virtual string DalrerixDbDataVersion {get; set;}

		public static bool CorrectDbVersion(string ip, string port, string dbname, string pwd, out string msg)
		{
			msg = null;
			var ret = false;

			// Use admin despite a lower privileged user as this is a read only query and admin has it all.  Add
			// privileged user if we need it later down to keep admin pwd safe for only if nessesary.
			var connString = string.Format("Server={0};Port={1};Database={2};UID={3};PWD={4};UseCompression=True;", 
			                               ip ?? DbConstants.DALRERIX_PROD_SERVER_IP, 
			                               port ?? DbConstants.DALRERIX_PROD_SERVER_PORT, 
			                               DbConstants.DALRERIX_DB_VERSION_SCHEMA, "admin", pwd);

			// Opens a first connection only as a probe, so a bad server or missing version schema
			// gives the schema message instead of the generic exception message.
			if (!DatabaseConnectionValid(connString))
			{
				msg = string.Format("Schema {0} does not exist on this server, {1}, and proper versioning could not be determined.  Please check your settings.  If your settings are correct, please contact the DALRERIX IT Department for assistance.", DbConstants.DALRERIX_DB_VERSION_SCHEMA, ip);
				return ret;
			}

			var conn = new MySqlConnection(connString);

			try
			{
				conn.Open();

				// The connection string variable is reused to hold the query text from here on.
				connString = "SELECT * FROM gctprodversion WHERE DatabaseName = @dbname;";
				var cmd = new MySqlCommand(connString, conn);
				cmd.Parameters.AddWithValue("@dbname", dbname ?? string.Empty);

				// ExecuteScalar returns null when no row matches the name, so a missing entry is
				// reported before the reader is read.
				if (cmd.ExecuteScalar() == null)
				{
					msg = string.Format("A version entry for database schema {0} does not exist in the version table.   Please check your settings.  If your settings are correct, please contact the DALRERIX IT Department for assistance.", dbname);
					conn.Close();
					return ret;
				}

				// Check Database Assembly Versions
				var dalrerixDB_CoreVersionExePath = AppDomain.CurrentDomain.BaseDirectory;
				// Both DLLs are looked up in the application's base directory; if one is absent,
				// the catch below turns it into the read-error message.
				var dalrerixDB_CoreVersionInfo = FileVersionInfo.GetVersionInfo(dalrerixDB_CoreVersionExePath + "DalrerixDb.Core.dll");
				var dalrerixDB_DataVersionInfo = FileVersionInfo.GetVersionInfo(dalrerixDB_CoreVersionExePath + "DalrerixDb.Data.dll");


				var dr = cmd.ExecuteReader();
				dr.Read();

				// Comparison is exact and case-sensitive; when ip was null the stored address is
				// compared with the default address that went into the connection string.
				ret = dr.GetString("DatabaseServerIP") == (ip ?? DbConstants.DALRERIX_PROD_SERVER_IP) && dr.GetString("DatabaseName") == dbname &&
					dr.GetString("DalrerixDbCoreVersion") == dalrerixDB_CoreVersionInfo.FileVersion.Trim() &&
					dr.GetString("DalrerixDbDataVersion") == dalrerixDB_DataVersionInfo.FileVersion.Trim();
			}

			catch (Exception)
			{
				// Closed here and again below; the early return for a missing entry closes it itself.
				if (conn.State.ToString() == "Open") conn.Close();

				msg = "An exception occured reading version table.";
				return ret;
			}

			if (conn.State.ToString() == "Open") conn.Close();

			if (!ret)
				msg = string.Format("This version of the DALRERIX Database Software is not compatible with the current Production Database.{0}{1}You will have to upgrade to the latest version of the Database Software in order to continue.  Please contact Northwind Instruments IT Department at (555) 010-0100 in order to obtain the latest version of the Database Software.", Environment.NewLine, Environment.NewLine);

			return ret;
		}


		public static bool CheckServerIPValid(string ipaddress)
		{
			// Host names other than "localhost" are rejected.
			if (ipaddress == "localhost") return true;

			IPAddress ip;
			return IPAddress.TryParse(ipaddress, out ip);
		}

		public static bool DatabaseConnectionValid(string constring)
		{
			var conn = new MySqlConnection(constring);

			try
			{
				conn.Open();
				conn.Close();
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
