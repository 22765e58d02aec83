/*
 * Schema names, server addresses and port strings for building MySQL connection strings; the
 * production address and port fill in when no address or port is supplied.
 */
namespace DALRERIX.DbUtilities.Constants
{
	public static class DbConstants
	{
		public const string DALRERIX_DB_PRODUCTION_SCHEMA = "welrefen_gctproduction";
		/// <summary>
		/// The version check connects to this schema to read its version table.
		/// </summary>
		public const string DALRERIX_DB_VERSION_SCHEMA = "gctdatabase_version";
		public const string DALRERIX_DB_QUICKBOOKS_SCHEMA = "qbooksdata";
		public const string DALRERIX_PROD_SERVER_IP = "192.168.16.70";
		public const string DALRERIX_DEV_SERVER_IP = "192.168.16.62";
		public const string DALRERIX_PROD_SERVER_PORT = "3306";
		public const string DALRERIX_DEV_SERVER_PORT = "3306";
	}
}
