/*
 * Records burn results in the SQLite file passed to the constructor. A new file is created with
 * three tables, and an existing file gets SnRepetitionHistory added if it lacks it. BurnContent
 * stores each distinct content text once under a GUID. SnHistory keeps one row per serial number,
 * while SnRepetitionHistory keeps every attempt. A caller gets a content ID from
 * InsertBurnContent, then passes it to InsertResult or InsertEveryResult. Each method opens and
 * closes its own connection, and the insert and query methods report errors through the ref
 * message string.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ellatro.TouchSetting.Help
{
    public class SqliteBurnDB
    {
        /// <summary>
        /// Database file path, fixed at construction and used in every connection string.
        /// </summary>
        private string FilePath;
        public SqliteBurnDB(string path)
        {
            FilePath = path;
            if (!File.Exists(path))
            {
                SQLiteConnection.CreateFile(path);
                System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + path);
                cnn.Open();
                // SN is the primary key, so there can be only one row per serial number;
                // InsertResult uses REPLACE to overwrite it.
                string commandString = "create table SnHistory (SN varchar(50) PRIMARY KEY, ConfigFile varchar(200),ConfigID varchar(100), Result vachar(20),HanleTime DateTime)";
                System.Data.SQLite.SQLiteCommand createSqlite = new SQLiteCommand(commandString, cnn);
                createSqlite.ExecuteNonQuery();
                createSqlite.Dispose();

                // ID holds the GUID from InsertBurnContent. SQLite does not enforce declared
                // varchar lengths, so Content can exceed 20480 characters.
                commandString = "create table BurnContent (ID varchar(100) PRIMARY KEY, Content vachar(20480),HanleTime DateTime)";
                createSqlite = new SQLiteCommand(commandString, cnn);
                createSqlite.ExecuteNonQuery();
                createSqlite.Dispose();


                // Has no key, so each attempt for a serial number is kept as its own row.
                commandString = "create table SnRepetitionHistory (SN varchar(50) , ConfigFile varchar(200),ConfigID varchar(100), Result vachar(20),HanleTime DateTime)";
                createSqlite = new SQLiteCommand(commandString, cnn);
                createSqlite.ExecuteNonQuery();
                createSqlite.Dispose();
                cnn.Close();
                cnn.Dispose();
                System.GC.Collect();
            }
            else
            {
                // FailIfMissing makes Open throw if the file disappeared after the Exists check,
                // instead of silently creating an empty database.
                using (System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection(string.Format("Data Source = {0};Pooling=true;FailIfMissing=true;synchronous=NORMAL;auto_vacuum=1;cache_size =8000;case_sensitive_like =1;page_size=2048;max page count=99999999;journal mode=Persist", path)))
                {
                    cnn.Open();
                    // Looks the table up in sqlite_master so that a file created without
                    // SnRepetitionHistory gets it before any insert needs it.
                    string commandString = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'SnRepetitionHistory'";
                    System.Data.SQLite.SQLiteCommand checkSqlite = new SQLiteCommand(commandString, cnn);
                    SQLiteDataReader dr = checkSqlite.ExecuteReader();
                    if (!dr.HasRows)
                    {
                        commandString = "create table SnRepetitionHistory (SN varchar(50) , ConfigFile varchar(200),ConfigID varchar(100), Result vachar(20),HanleTime DateTime)";
                        checkSqlite = new SQLiteCommand(commandString, cnn);
                        checkSqlite.ExecuteNonQuery();
                    }
                    if (checkSqlite != null)
                    {
                        checkSqlite.Dispose();
                    }
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }

        public string InsertBurnContent(string content,ref string message)
        {
            System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + this.FilePath);
            if (cnn == null)
            {
                message = "Connect DB Error";
            }
            System.Data.SQLite.SQLiteCommand cmd = null;
            string id = string.Empty;
            try
            {
                cnn.Open();

                cmd = cnn.CreateCommand();
                
             
                // Equal text returns the existing ID, so storing the same content twice yields the
                // same GUID both times. Matching is by exact string equality, and null content is
                // treated as an empty string.
                string sql = "select * from BurnContent where Content=@Content";
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Content", content ?? string.Empty);
                SQLiteDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {

                    id = Convert.ToString(dr["ID"]);
                    // Returning here still runs the finally block, which closes the connection.
                    return id;
                }

                cmd.Dispose();
                cmd = cnn.CreateCommand();
                id = Guid.NewGuid().ToString();
                sql = "INSERT INTO BurnContent(ID,Content,HanleTime) VALUES(@ID,@Content,@HanleTime)";
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@ID", id);
                cmd.Parameters.AddWithValue("@Content", content ?? string.Empty);
                // Times are stored as local-time text in yyyy-MM-dd HH:mm:ss form, which
                // GetHistoryByPn later parses with Convert.ToDateTime.
                cmd.Parameters.AddWithValue("@HanleTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                cnn.Close();
                cnn.Dispose();

            }
            return id;
        }

        /// <summary>
        /// REPLACE deletes any row with the same SN and inserts this one, so SnHistory keeps only
        /// the latest result for each serial number.
        /// </summary>
        public bool InsertResult(string sn,string result,string configFile,string contentId,ref string message)
        {
            System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + this.FilePath);
            if (cnn == null)
            {
                message="Connect DB Error";
            }
            System.Data.SQLite.SQLiteCommand cmd = null;
            try
            {
                cnn.Open();
                cmd = cnn.CreateCommand();
                string sql = "REPLACE INTO SnHistory(SN,ConfigFile,ConfigID,Result,HanleTime) VALUES(@SN,@ConfigFile,@ConfigID,@Result,@HanleTime)";
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@SN", sn ?? string.Empty);
                cmd.Parameters.AddWithValue("@ConfigFile", configFile ?? string.Empty);
                // contentId is stored as ConfigID: callers pass the BurnContent ID, not the
                // content itself.
                cmd.Parameters.AddWithValue("@ConfigID", contentId ?? string.Empty);
                cmd.Parameters.AddWithValue("@Result", result ?? string.Empty);
                cmd.Parameters.AddWithValue("@HanleTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                cnn.Close();
                cnn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Adds one row per call, so repeated burns of the same serial number each leave a record.
        /// </summary>
        public bool InsertEveryResult(string sn, string result, string configFile, string contentId, ref string message)
        {
            System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + this.FilePath);
            System.Data.SQLite.SQLiteCommand cmd = null;

            try
            {
                cnn.Open();
                cmd = cnn.CreateCommand();
                string sql = "INSERT INTO SnRepetitionHistory(SN,ConfigFile,ConfigID,Result,HanleTime) VALUES(@SN,@ConfigFile,@ConfigID,@Result,@HanleTime)";
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@SN", sn ?? string.Empty);
                cmd.Parameters.AddWithValue("@ConfigFile", configFile ?? string.Empty);
                cmd.Parameters.AddWithValue("@ConfigID", contentId ?? string.Empty);
                cmd.Parameters.AddWithValue("@Result", result ?? string.Empty);
                cmd.Parameters.AddWithValue("@HanleTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                cnn.Close();
                cnn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Single quotes are doubled before the ID goes into the SQL literal; for example, ab'c
        /// becomes ConfigID='ab''c'. On a query error the list is empty, so the count is 0 and
        /// message holds the error.
        /// </summary>
        public int GetCountFromContentID(string conditionId, string historyTable, ref string message)
        {
            List<HistoryData> list = GetHistoryByPn("ConfigID='"+(conditionId ?? string.Empty).Replace("'", "''") + "'",historyTable, ref message);
            return list.Count;
        }
        /// <summary>
        /// condition is appended as raw SQL after "where", and historyTable is inserted as the
        /// table name. An empty condition leaves the statement ending in "where", which fails and
        /// returns an empty list with message set.
        /// </summary>
        public List<HistoryData> GetHistoryByPn(string condition,string historyTable,ref string message)
        {
            List<HistoryData> list = new List<HistoryData>();
            using(System.Data.SQLite.SQLiteConnection cnn = new System.Data.SQLite.SQLiteConnection("Data Source=" + this.FilePath))
            {
                System.Data.SQLite.SQLiteCommand cmd = null;
                try
                {
                    cnn.Open();
                    cmd = cnn.CreateCommand();
                    string sql = string.Format("select * from "+ historyTable+" where ");
                    if (!string.IsNullOrWhiteSpace(condition))
                    {
                        sql += condition;
                    }
                    cmd.CommandText = sql;
                    SQLiteDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            HistoryData item = new HistoryData();
                            item.Result = Convert.ToString(dr["Result"]);
                            item.SerialNumber = Convert.ToString(dr["SN"]);
                            item.FileName = Convert.ToString(dr["ConfigFile"]);
                            // If a HanleTime value cannot be parsed, the exception ends the loop,
                            // and the rows read so far are still returned with message set.
                            item.ConfigTM = Convert.ToDateTime(dr["HanleTime"]);
                            item.contentID = Convert.ToString(dr["ConfigID"]);
                            list.Add(item);
                        }
                    }
                    // Cleared on success, so a caller that reuses its message variable does not
                    // see an earlier error.
                    message = string.Empty;
                }
                catch (Exception ex)
                {
                    message = ex.Message;

                }
                finally
                {
                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    cnn.Close();
                    cnn.Dispose();
                }
            }
            return list;
        }
    }
}
