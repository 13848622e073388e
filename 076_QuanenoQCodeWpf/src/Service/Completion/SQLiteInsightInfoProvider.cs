/*
 * Looks up call-syntax help in the same SQLite file for the text before a parenthesis. Each syntax
 * row that starts with that text and belongs to the current body becomes an InsightItem, with its
 * parameters and their accepted values attached. The queries run as a chain on one connection,
 * which LookupContents opens and disposes: first the body id, then the matching syntaxes, then
 * their parameters, then the accepted values. The language code picks the desc_ column for every
 * description.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLQuery = System.Data.SQLite.SQLiteCommand;
using System.Collections;

namespace Quaneno.QCode.Wpf.Service.Completion
{
    class SQLiteInsightInfoProvider : IInsightInfoProvider
    {
        public string Body { get; set; }

        public IEnumerable<InsightItem> LookupContents(string text, string lang)
        {
            // Without a body nothing is looked up.
            if (string.IsNullOrEmpty(Body))
                return new InsightItem[0];

            // lang is pasted into column names below, so it may hold only letters, digits and
            // underscores. For example, "zh_TW" passes but "zh-TW" returns no items.
            if (string.IsNullOrEmpty(lang) || !lang.All(c => char.IsLetterOrDigit(c) || c == '_'))
                return new InsightItem[0];

            var conn = this.openConnection();
            if (conn == null)
                return new InsightItem[0];

            List<InsightItem> results = new List<InsightItem>();
            using (conn)
            {
                try
                {
                    // queryInsight is a lazy iterator. AddRange enumerates it here, inside the try
                    // and before the connection closes, so every query runs on the open connection
                    // and any error it raises is caught.
                    var queryResults = this.queryInsight(text, lang, Body, conn);
                    results.AddRange(queryResults);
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

        SQLiteConnection openConnection()
        {
            var dbPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "Q-Code.insight");
            if (!File.Exists(dbPath))
            {
                return null;
            }

            SQLiteConnection conn = new SQLiteConnection($"Data Source={dbPath};Version=3;New=False;Compress=True;");

            if (conn.State == System.Data.ConnectionState.Closed)
            {
                conn.Open();
            }

            return conn;
        }

        IEnumerable<InsightItem> queryInsight(string text, string lang, string body, SQLiteConnection conn)
        {
            // An unknown body gives -1, and then no syntax rows are returned.
            var bodyId = this.queryBody(body, conn);
            if (bodyId != -1)
            {
                foreach (var item in this.querySyntax(text, bodyId, lang, conn))
                {
                    var completionData = item.Item1;
                    long syntaxId = item.Item2;
                    string cmdName = item.Item3;

                    // Parameters are queried for each syntax row while the syntax reader is still
                    // open on the same connection.
                    foreach (var param in this.queryParameters(syntaxId, cmdName, bodyId, lang, conn))
                        completionData.Parameters.Add(param);

                    yield return completionData;
                }
            }
        }

        /// <summary>
        /// Returns the id of the first row for the body name, or -1 when there is none.
        /// </summary>
        long queryBody(string body, SQLiteConnection conn)
        {
            var cmd = new SQLQuery("SELECT id FROM qc_body WHERE body = @Body", conn);
            cmd.Parameters.AddWithValue("Body", body);

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    return (long)reader["id"];
            }
            return -1;
        }

        IEnumerable<Tuple<InsightItem, long, string>> querySyntax(string text, long body, string lang, SQLiteConnection conn)
        {
            long syntaxId = -1;
            string cmdName = string.Empty;
            var cmd = new SQLQuery(
@"
SELECT * FROM qc_syntax WHERE
    text LIKE $text
AND id IN (
    SELECT syntax_id AS id
        FROM qc_body_syntax WHERE body_id = $body)", conn);
            // This is a prefix match: "MOVE" becomes the LIKE pattern "MOVE%". A % or _ inside the
            // text also acts as a wildcard, and SQLite's LIKE ignores ASCII case by default.
            cmd.Parameters.AddWithValue("$text", text + "%");
            cmd.Parameters.AddWithValue("$body", body);

            using (var cmdReader = cmd.ExecuteReader())
            {
                while (cmdReader.Read())
                {
                    var cmdText = (string)cmdReader["text"];
                    // The description column is picked by language, so "en_US" reads desc_en_US.
                    var comment = (string)cmdReader["desc_" + lang];
                    syntaxId = (long)cmdReader["id"];
                    cmdName = (string)cmdReader["cmd_name"];

                    yield return Tuple.Create(new InsightItem()
                    {
                        Syntax = cmdText,
                        Description = comment,
                    },
                    syntaxId, cmdName);
                }
            }
        }

        IEnumerable<InsightParameterItem> queryParameters(long syntaxId, string cmdName, long body, string lang, SQLiteConnection conn)
        {
            // lang is spliced into the column name, which is why LookupContents restricts its
            // characters. The syntax id is bound as a parameter.
            var cmd = new SQLQuery(@"
    SELECT id, name, desc_" + lang + @" AS desc FROM qc_parameter WHERE id IN
        (SELECT param_id FROM qc_syntax_parameter WHERE
            syntax_id = $syntax_id)", conn);
            cmd.Parameters.AddWithValue("syntax_id", syntaxId);
            // Keyed by parameter id so accepted values can be attached by id. Being sorted, it
            // returns the parameters in ascending id order.
            SortedDictionary<long, InsightParameterItem> paramItems = new SortedDictionary<long, InsightParameterItem>();
            using (var cmdReader = cmd.ExecuteReader())
            {
                while (cmdReader.Read())
                {
                    long paramId = (long)cmdReader["id"];
                    string paramName = (string)cmdReader["name"];
                    string paramComment = (string)cmdReader["desc"];

                    InsightParameterItem paramItem = new InsightParameterItem()
                    {
                        Name = paramName,
                        Description = paramComment,
                    };

                    paramItems[paramId] = paramItem;
                }
            }


            // Each accepted value is attached to its parameter by id. The query asks only for ids
            // taken from these keys.
            foreach (var item in this.queryAccepts(paramItems.Keys, body, lang, conn))
                paramItems[item.Item1].Accepts.Add(item.Item2);

            return paramItems.Values;
        }

        IEnumerable<Tuple<long, string>> queryAccepts(IEnumerable<long> paramIds, long body, string lang, SQLiteConnection conn)
        {
            // Parameter ids are joined straight into the IN list. They are the long keys from
            // above, so ids 3 and 7 give "IN (3,7)". Only accepts linked to the body through
            // qc_body_accept are returned.
            var querySql = @"
SELECT param_id, desc_" + lang + @" AS desc FROM qc_parameter_accept WHERE
    param_id IN (" + string.Join(",", paramIds) + @")
AND
    id IN (SELECT accept_id FROM qc_body_accept WHERE body_id = $BodyId)";

            var cmd = new SQLQuery(querySql, conn);
            cmd.Parameters.AddWithValue("BodyId", body);

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    long paramId = (long)reader["param_id"];
                    string comment = (string)reader["desc"];
                    // Rows are yielded one at a time while the reader is open, and queryParameters
                    // consumes them in its loop.
                    yield return new Tuple<long, string>(paramId, comment);
                }
            }
        }
    }
}
