using System;
using System.IO;
using DALRERIX.DbUtilities;
using MySql.Data.MySqlClient;
using Xunit;

namespace SyroLin.Tests
{
	// Needs MariaDB on 127.0.0.1:3306 with the setup user made by 002_DALRERIXDbUtilities/db/start-mariadb.sh.
	// Every call passes 127.0.0.1, never the addresses in DbConstants.
	public class DbUtilitiesTests
	{
		const string Ip = "127.0.0.1", Port = "3306", Pwd = "version-test", Db = "welrefen_gctproduction", OldDb = "old_production";

		static DbUtilitiesTests()
		{
			// Loads the shipped schema afresh, the admin user CorrectDbVersion logs in as, a row matching the
			// stand-in DLLs' file versions (1.2.3.4 / 1.2.3.5) and one row of another version.
			using (var conn = new MySqlConnection("Server=127.0.0.1;Port=3306;UID=syrolin_setup;PWD=syrolin_setup;"))
			{
				conn.Open();
				new MySqlCommand("DROP DATABASE IF EXISTS gctdatabase_version;", conn).ExecuteNonQuery();
				new MySqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gctdatabase_version.sql")), conn).ExecuteNonQuery();
				var cmd = new MySqlCommand("CREATE OR REPLACE USER 'admin'@'127.0.0.1' IDENTIFIED BY @pwd;" +
					"GRANT SELECT ON gctdatabase_version.* TO 'admin'@'127.0.0.1';" +
					"INSERT INTO gctprodversion VALUES (@ip, @db, '5', 1700000000, '1.2.3.4', '1.2.3.5'), (@ip, @old, '4', 1600000000, '1.1.0.0', '1.2.3.5');", conn);
				cmd.Parameters.AddWithValue("@pwd", Pwd);
				cmd.Parameters.AddWithValue("@ip", Ip);
				cmd.Parameters.AddWithValue("@db", Db);
				cmd.Parameters.AddWithValue("@old", OldDb);
				cmd.ExecuteNonQuery();
			}
		}

		// CorrectDbVersion appends the DLL names to the base directory. A program's domain has it ending in a
		// separator, but the domain the test runner makes under Mono has not: the calls run in a domain set up
		// as a program's is, where the stand-in DLLs lie beside the caller.
		static readonly AppDomain ProgramDomain = AppDomain.CreateDomain("DbUtilities", null, new AppDomainSetup
			{ ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar });

		public class VersionCheck : MarshalByRefObject
		{
			public bool Run(string dbname, string pwd, out string msg)
			{
				return DatabaseVersion.CorrectDbVersion(Ip, Port, dbname, pwd, out msg);
			}
		}

		static bool CorrectDbVersion(string dbname, string pwd, out string msg)
		{
			var check = (VersionCheck)ProgramDomain.CreateInstanceAndUnwrap(typeof(VersionCheck).Assembly.FullName, typeof(VersionCheck).FullName);
			return check.Run(dbname, pwd, out msg);
		}

		[Fact]
		public void CorrectDbVersionTrueForMatchingRow()
		{
			string msg;
			Assert.True(CorrectDbVersion(Db, Pwd, out msg));
			Assert.Null(msg);
		}

		[Theory]
		[InlineData("no_such_db", Pwd, "A version entry for database schema no_such_db does not exist")]
		[InlineData(Db, "wrong", "Schema gctdatabase_version does not exist on this server, 127.0.0.1")]
		[InlineData(OldDb, Pwd, "is not compatible with the current Production Database")]
		public void CorrectDbVersionFalseWithMessage(string dbname, string pwd, string expected)
		{
			string msg;
			Assert.False(CorrectDbVersion(dbname, pwd, out msg));
			Assert.Contains(expected, msg);
		}

		[Theory]
		[InlineData("localhost", true)]
		[InlineData("127.0.0.1", true)]
		[InlineData("dbserver.example", false)]
		public void CheckServerIPValidTakesLocalhostAndAddresses(string ip, bool valid)
		{
			Assert.Equal(valid, DatabaseVersion.CheckServerIPValid(ip));
		}

		[Theory]
		[InlineData("Server=127.0.0.1;Port=3306;Database=gctdatabase_version;UID=admin;PWD=version-test;", true)]
		[InlineData("Server=127.0.0.1;Port=1;Database=gctdatabase_version;UID=admin;PWD=version-test;", false)]
		public void DatabaseConnectionValidProbesTheServer(string connString, bool valid)
		{
			Assert.Equal(valid, DatabaseVersion.DatabaseConnectionValid(connString));
		}
	}
}
