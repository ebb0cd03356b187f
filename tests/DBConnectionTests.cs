/*
 * Checks that DBConnection reads host and catalog from two values under a current-user registry
 * key. It keeps its built-in defaults unless both values are present and non-empty.
 */
using JalnebexConfig;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class DBConnectionTests
    {
        private const string KeyPath = "SOFTWARE\\DORROBEX\\ATS\\PC_POSITION";

        /// <summary>
        /// Writes only the non-null values and builds the DBConnection while they exist. It then
        /// deletes both in finally so that no test sees another's values, which means the tests
        /// rely on the values being read during construction. DeleteValue with false ignores a
        /// value that was never written, and the key itself stays.
        /// </summary>
        private static DBConnection Connect(string serverIp, string dbName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                try
                {
                    if (serverIp != null) key.SetValue("DB_SERVER_IP", serverIp);
                    if (dbName != null) key.SetValue("DB_NAME", dbName);
                    return new DBConnection();
                }
                finally
                {
                    key.DeleteValue("DB_SERVER_IP", false);
                    key.DeleteValue("DB_NAME", false);
                }
            }
        }

        [Fact]
        public void NoRegistryValuesGiveDefaults()
        {
            DBConnection db = Connect(null, null);
            Assert.False(db.HasDBServerInfoOnRegistry);
            Assert.Equal("192.168.70.200", db.Host);
            Assert.Equal("JalnebexSolution_OP", db.Catalog);
            Assert.Equal("data source=192.168.70.200; initial catalog=JalnebexSolution_OP; user id=db_user; password=<DB_PASSWORD>; persist security info=true;APP=JalnebexSolution;", db.ConnectionString);
        }

        [Fact]
        public void BothRegistryValuesReplaceHostAndCatalog()
        {
            DBConnection db = Connect("db.local", "TestCatalog");
            Assert.Equal("db.local", db.Host);
            Assert.Equal("TestCatalog", db.Catalog);
            Assert.StartsWith("data source=db.local; initial catalog=TestCatalog;", db.ConnectionString);
        }

        [Fact]
        public void OneEmptyOrMissingValueKeepsDefaults()
        {
            // One valid value is not applied on its own: an empty catalog or a missing server
            // value leaves both host and catalog at their defaults.
            foreach (DBConnection db in new[] { Connect("db.local", ""), Connect(null, "TestCatalog") })
            {
                Assert.Equal("192.168.70.200", db.Host);
                Assert.Equal("JalnebexSolution_OP", db.Catalog);
            }
        }
    }
}
