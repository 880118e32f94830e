/*
 * Appends timestamped text to log files for each day in the folder PelnoLor.GetLogFileLocation
 * returns, with separate error, debug and info files, and inserts audit rows into AUDIT_LOGS_T.
 * Every file write runs under one lock and reuses the static path field, and the lock keeps two
 * writers from changing that field at once. If writing to the configured folder fails, the
 * exception from that failure, not the original text, is appended to C:\LogError\Error.txt.
 * WriteError passes its text to WriteToLog, and WriteDebug writes only when PelnoLor.GetDebugMode
 * is true.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace FenleRex.DordaTia.Utils
{
    public class LogHelper
    {
        /// <summary>
        /// Guards the shared path field as well as the files; C# locks are reentrant, so WriteError
        /// can call WriteToLog while already holding this one.
        /// </summary>
        private static readonly object balanceLock = new object();
        
        public static void WriteError(Exception ex)
        {
            lock (balanceLock)
            {
                StringBuilder logMessage = new StringBuilder("");
                // A "starting_message" entry in ex.Data is put in front; the value "Loading
                // prices" gives "Loading prices: <Message>" followed by the full exception text.
                if (ex.Data.Contains("starting_message"))
                    logMessage.Append(ex.Data["starting_message"]).Append(": ");
                // ex.ToString() repeats the message and adds the exception type and stack trace.
                logMessage.Append(ex.Message).Append("\n").Append(ex.ToString());
                WriteToLog(logMessage.ToString(), true);
            }
        }

        public static void WriteError(string message)
        {
            lock (balanceLock)
            {
                WriteToLog(message, true);
            }
        }

        public static void WriteToLog(string text, bool FromError = false)
        {
            lock (balanceLock)
            {
                // DateTime.Now.ToString() uses the current culture's default date and time format.
                text = new StringBuilder(System.DateTime.Now.ToString()).Append(": ").Append(text).ToString();

                try
                {
                    path = PelnoLor.GetLogFileLocation();

                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);

                    // Builds "<location>\<name>_error_dd-MM-yyyy.txt" for errors or
                    // "<location>\<name>_dd-MM-yyyy.txt" otherwise, so each local day gets a new
                    // file; the separator is always a backslash.
                    path = new StringBuilder(PelnoLor.GetLogFileLocation())
                        .Append(@"\").Append(PelnoLor.GetLogFileName())
                        .Append(FromError ? "_error" : "")
                        .Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString();

                    // A new file first gets a header line with its creation time.
                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    // append: true adds to the end, so earlier entries stay.
                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(text);
                        sw.Close();
                    }
                }
                catch (Exception ex)
                {
                    // The original text is dropped here and the write failure logged instead; an
                    // exception thrown in this block is not caught and reaches the caller.
                    path = @"C:\LogError";
                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);
                    path = @"C:\LogError\Error.txt";
                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(ex.ToString());
                        sw.Close();
                    }
                }
            }
        }

        public static void WriteDebug(string text)
        {
            // Checked before taking the lock, so with debug mode off nothing is formatted and the
            // lock is never taken.
            if (!PelnoLor.GetDebugMode()) return;

            lock (balanceLock)
            {
                text = new StringBuilder(System.DateTime.Now.ToString()).Append(": ").Append(text).ToString();

                try
                {
                    path = PelnoLor.GetLogFileLocation();

                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);


                    // The debug file is "<location>\<name>_debug_dd-MM-yyyy.txt".
                    path = new StringBuilder(PelnoLor.GetLogFileLocation())
                        .Append(@"\").Append(PelnoLor.GetLogFileName()).Append("_debug")
                        .Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString();

                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(text);
                        sw.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Same fallback as WriteToLog: only the write failure is recorded, in
                    // C:\LogError\Error.txt.
                    path = @"C:\LogError";
                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);
                    path = @"C:\LogError\Error.txt";
                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(ex.ToString());
                        sw.Close();
                    }

                }
            }
        }

        /// <summary>
        /// Works like WriteToLog but writes to "&lt;name&gt;_info_dd-MM-yyyy.txt", with no
        /// debug-mode check.
        /// </summary>
        public static void WriteInfo(string text)
        {

            lock (balanceLock)
            {
                text = new StringBuilder(System.DateTime.Now.ToString()).Append(": ").Append(text).ToString();

                try
                {
                    path = PelnoLor.GetLogFileLocation();

                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);


                    path = new StringBuilder(PelnoLor.GetLogFileLocation())
                        .Append(@"\").Append(PelnoLor.GetLogFileName()).Append("_info")
                        .Append("_").Append(System.DateTime.Now.ToString("dd-MM-yyyy")).Append(".txt").ToString();

                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(text);
                        sw.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Same fallback as WriteToLog; an exception here reaches the caller.
                    path = @"C:\LogError";
                    bool isExists = Directory.Exists(path);
                    if (!isExists)
                        Directory.CreateDirectory(path);
                    path = @"C:\LogError\Error.txt";
                    if (!File.Exists(path))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            Byte[] newText = new UTF8Encoding(true).GetBytes("Log File Initialized... " + System.DateTime.Now.ToString() + "\n");
                            fs.Write(newText, 0, newText.Length);
                            fs.Close();
                        }

                    }

                    using (StreamWriter sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(ex.ToString());
                        sw.Close();
                    }

                }
            }
        }

        /// <summary>
        /// Set when the class is first used; each write method assigns it again before use. If
        /// PelnoLor.GetLogFileLocation throws here, the type initializer fails and no LogHelper
        /// method can run.
        /// </summary>
        private static string path = PelnoLor.GetLogFileLocation();

        /// <summary>
        /// Numbers the row as the largest SERIAL_NO plus one, then inserts it through the given
        /// command. Any exception, including one from a null SQL_QUERY, is caught and discarded, so
        /// the caller isn't told when no row is written.
        /// </summary>
        public static void InsertAuditLogs(Models.AuditLogsModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            try
            {
                var sysdate = DBSyntax.GetSysdateSyntax();
                
              // DBSyntax.IsNull maps the null maximum of an empty table to 0, so the first row is
              // numbered 1.
              StringBuilder sql = new StringBuilder("select ").Append(DBSyntax.IsNull("max(SERIAL_NO)", "0")).Append("+1 from AUDIT_LOGS_T");
                // With rows numbered up to 41 this gives 42, stored in record.SERIAL_NO, so the
                // caller sees the number used.
                record.SERIAL_NO = Convert.ToInt32(DB.ExecuteQuery(sql.ToString()).Rows[0][0].ToString());
                sql = new StringBuilder("insert into AUDIT_LOGS_T (");

                sql.Append("SERIAL_NO");
                sql.Append(",TABLENAME");
                sql.Append(",USERID");
                sql.Append(",LOG_DATE");
                sql.Append(",SQL_QUERY");
                sql.Append(") values (");
                sql.Append("'").Append(record.SERIAL_NO).Append("'");
                // Convert.ToString keeps null as null, ?. skips Replace, and appending null adds
                // nothing, so a null value is written as ''.
                sql.Append(",'").Append(Convert.ToString(record.TABLENAME)?.Replace("'", "''")).Append("'");
                sql.Append(",'").Append(Convert.ToString(record.USERID)?.Replace("'", "''")).Append("'");
                // sysdate is inserted unquoted as SQL text, so the database supplies the log time.
                sql.Append(",").Append(sysdate);
                sql.Append(",'").Append(record.SQL_QUERY.Replace("'", "''")).Append("'");
                sql.Append(") ");

                DB.ExecuteDML(sql.ToString(), command);

            }
            catch (Exception ex)
            {

            }
        }

       
    }
}
