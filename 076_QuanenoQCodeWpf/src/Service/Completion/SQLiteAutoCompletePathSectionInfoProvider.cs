/*
 * Supplies auto-complete items for the PATH section from an SQLite file named Q-Code.insight in
 * the entry assembly's folder. A body string fixed at construction selects which rows apply.
 * GetAvailableItem opens a connection and runs one joined query. It returns command names with
 * descriptions in three languages, with duplicates removed, or nothing when the body is empty, the
 * file is absent or the query throws.
 */
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.Service.Completion
{
    internal class SQLiteAutoCompletePathSectionInfoProvider : IAutoCompleteSectionInfoProvider
    {
        string body = null;

        /// <summary>
        /// The body is fixed here. An empty or null body makes every lookup return no items.
        /// </summary>
        public SQLiteAutoCompletePathSectionInfoProvider(string body)
        {
            this.body = body;
        }

        /// <summary>
        /// The commands are those written in paths.
        /// </summary>
        public IEnumerable<SectionId> TargetSections { get; } = new[] { SectionId.PATH };

        public IEnumerable<AutoCompleteItem> GetAvailableItem()
        {
            if (string.IsNullOrEmpty(this.body))
                return new AutoCompleteItem[0];

            var conn = this.openConnection();
            if (conn == null)
                return new AutoCompleteItem[0];

            List<AutoCompleteItem> results = new List<AutoCompleteItem>();
            // The using disposes the connection. queryItems builds its whole list before
            // returning, so a failing query adds nothing and only writes the error to the console.
            using (conn)
            {
                try
                {
                    results.AddRange(this.queryItems(body, conn));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                }
                finally
                {
                    conn.Close();
                }
            }
            return results;
        }

        System.Data.SQLite.SQLiteConnection openConnection()
        {
            // The database is looked for next to the entry assembly. If the file is absent, this
            // returns null and the caller returns no items.
            var dbPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "Q-Code.insight");
            if (!File.Exists(dbPath))
            {
                return null;
            }

            // The connection is opened here. Open runs outside the caller's try block.
            var conn = new System.Data.SQLite.SQLiteConnection($"Data Source={dbPath};Version=3;New=False;Compress=True;");

            if (conn.State == System.Data.ConnectionState.Closed)
            {
                conn.Open();
            }

            return conn;
        }

        IEnumerable<AutoCompleteItem> queryItems(string body, System.Data.SQLite.SQLiteConnection conn)
        {
            // Joins syntax rows to the body-syntax link table and keeps rows whose body id belongs
            // to the given body name. $body is bound as a parameter.
            var cmd = new System.Data.SQLite.SQLiteCommand(
@"SELECT cmd_name, desc_en_US, desc_zh_TW, desc_zh_CN
FROM qc_syntax AS s JOIN qc_body_syntax AS bs
ON bs.syntax_id = s.id WHERE bs.body_id in (SELECT id FROM qc_body WHERE body = $body)", conn);
            cmd.Parameters.AddWithValue("$body", body);
            using (var reader = cmd.ExecuteReader())
            {
                List<AutoCompleteItem> allSyntax = new List<AutoCompleteItem>();
                while (reader.Read())
                {
                    var result = (string)reader["cmd_name"];
                    var desc_en_US = (string)reader["desc_en_US"];
                    var desc_zh_TW = (string)reader["desc_zh_TW"];
                    var desc_zh_CN = (string)reader["desc_zh_CN"];

                    // Duplicates are removed ignoring case, keeping the first row for each name.
                    // For example, "Move" after "MOVE" is skipped. Each row is checked against the
                    // whole list.
                    if (!allSyntax.Any(item => string.Compare(result, item.Text, true) == 0))
                    {
                        var item = new AutoCompleteItem()
                        {
                            Text = result
                        };

                        // Descriptions are stored under underscore culture keys, the same form
                        // CompletionService builds from culture names.
                        item.SetDescription("en_US", desc_en_US);
                        item.SetDescription("zh_TW", desc_zh_TW);
                        item.SetDescription("zh_CN", desc_zh_CN);

                        allSyntax.Add(item);
                    }
                }

                return allSyntax;
            };
        }
    }
}
