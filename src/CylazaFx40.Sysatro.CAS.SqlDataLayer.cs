// The data layer was written for SQL Server; here it runs the same queries against the SQLite file
// named by Web.config's "cas" connection string, through Mono.Data.Sqlite.
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace CylazaFx40.Sysatro.CAS.SqlDataLayer
{
    public static class SqlHelper
    {
        /// <summary>
        /// Runs a query whose values are bound in order as @p0, @p1, … and returns its rows.
        /// </summary>
        public static DataTable ExecuteDataTable(string sql, params object[] values)
        {
            using (SqliteConnection con = new SqliteConnection(ConfigurationManager.ConnectionStrings["cas"].ConnectionString))
            using (SqliteCommand cmd = new SqliteCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataTable dtbl = new DataTable();
                new SqliteDataAdapter(cmd).Fill(dtbl);
                return dtbl;
            }
        }
    }
}
