/*
 * Runs Oracle SQL and stored procedures through ODP.NET and builds the insert, update, delete and
 * where text that those calls execute. Every execution ends in the five-argument ExecuteQuery or
 * the four-argument ExecuteDML. Each of these either opens a fresh connection from PelnoLor's
 * connection string for one statement, or reuses an OracleCommand passed in by the caller so
 * several statements share its connection and transaction. The SQL builders turn each
 * OracleParameter's name into both a column name and a :name placeholder, and the Record methods
 * pass the same parameter array on for binding. The core methods write statements and parameter
 * values through LogHelper when PelnoLor enables logs, and always on failure before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Web;
using System.Data.Common;
using System.Net.Http;

namespace FenleRex.DordaTia.Utils
{
    /// <summary>
    /// Holds no state of its own; the connection string and the log switch are fetched from
    /// PelnoLor on every call, so changing them takes effect with the next statement.
    /// </summary>
    public static class DB
    {
        //ExecuteQuery(query) and ExecuteDML(query) are deprecated to convert to parameterized sql to avoid sql injections.
        [Obsolete("Due to Security Reasons ExecuteDML is deprecated, please use ExecuteDML (with Parameters Array) instead.")]
        public static int ExecuteDML(String query)
        {
            return ExecuteDML(query, (OracleParameter[])null);
        }

        [Obsolete("Due to Security Reasons ExecuteDML is deprecated, please use ExecuteDML (with Parameters Array) instead.")]
        public static DataTable ExecuteQuery(String query)
        {
            return ExecuteQuery(query, (OracleParameter[])null);
        }

        /// <summary>
        /// Read on every call rather than cached, so PelnoLor.SetConnectionString must run before
        /// the first statement that opens its own connection.
        /// </summary>
        private static string GetConnectionString()
        {
            return PelnoLor.GetConnectionString();
        }

        /// <summary>
        /// Concatenates the pieces as given, e.g. table T with cols "A,B" and vals "1,2" gives
        /// "insert into T (A,B) values (1,2) ", so cols and vals must already be SQL fragments in
        /// matching order.
        /// </summary>
        public static string GetInsertQueryFromParam(string TableName, string cols, string vals)
        {
            return new StringBuilder("insert into ").Append(TableName).Append(" (").Append(cols).Append(") values (").Append(vals).Append(") ").ToString();
        }

        /// <summary>
        /// Each parameter name serves as both column and placeholder: names ID and NAME on table T
        /// give "insert into T (ID,NAME) values (:ID,:NAME) ", with the placeholders in array
        /// order.
        /// </summary>
        public static string GetInsertQueryFromParam(string TableName, OracleParameter[] query_params)
        {
            return new StringBuilder("insert into ").Append(TableName).Append(" (").Append(string.Join(",", query_params.Select(p => p.ParameterName))).Append(") values (").Append(string.Join(",", query_params.Select(p => ":"+ p.ParameterName))).Append(") ").ToString();
        }

        /// <summary>
        /// Joins one equality per parameter with and, prefixing the alias and a dot when the alias
        /// is non-empty: alias t with ID and CODE gives " where t.ID = :ID and t.CODE = :CODE". An
        /// empty array returns only " where ", so callers need at least one parameter for a
        /// complete clause.
        /// </summary>
        public static string GetWhereFromParamWithAlias(OracleParameter[] query_params, string alias)
        {
            StringBuilder sql_query = new StringBuilder(" where ");
            int i = 0;
            foreach (OracleParameter op in query_params)
            {
                if (i > 0)
                    sql_query.Append(" and ");
                if(!String.IsNullOrEmpty(alias))
                    sql_query.Append(alias).Append(".").Append(op.ParameterName).Append(" = :").Append(op.ParameterName);
                else
                    sql_query.Append(op.ParameterName).Append(" = :").Append(op.ParameterName);

                i++;
            }
            return sql_query.ToString();
        }

        /// <summary>
        /// Builds the same shape of clause but writes each value into the text as a quoted literal,
        /// doubling any single quote: a value of O'Brien gives NAME = 'O''Brien', and a null value
        /// gives NAME = ''.
        /// </summary>
        public static string GetWhereCond(OracleParameter[] query_params, string alias = null)
        {
            StringBuilder sql_query = new StringBuilder(" where ");
            int i = 0;
            foreach (OracleParameter op in query_params)
            {
                if (i > 0)
                    sql_query.Append(" and ");
                string value = op.Value?.ToString()?.Replace("'", "''");
                if (!String.IsNullOrEmpty(alias))
                    sql_query.Append(alias).Append(".").Append(op.ParameterName).Append(" = '").Append(value).Append("'");
                else
                    sql_query.Append(op.ParameterName).Append(" = '").Append(value).Append("'");

                i++;
            }
            return sql_query.ToString();
        }
        /// <summary>
        /// The same clause without an alias, e.g. " where ID = :ID".
        /// </summary>
        public static string GetWhereFromParam(OracleParameter[] query_params)
        {
            return GetWhereFromParamWithAlias(query_params, null);
        }

        /// <summary>
        /// Comma-joins name = :name pairs, so A and B give " set A = :A , B = :B".
        /// </summary>
        public static string GetSetForUpdateFromParam(OracleParameter[] query_params)
        {
            StringBuilder sql_query = new StringBuilder(" set ");
            int i = 0;
            foreach (OracleParameter op in query_params)
            {
                if (i > 0)
                    sql_query.Append(" , ");
                sql_query.Append(op.ParameterName).Append(" = :").Append(op.ParameterName);
                i++;
            }
            return sql_query.ToString();
        }
        /// <summary>
        /// Returns ExecuteDML's affected-row count; command may be null to run on a new connection,
        /// or be the caller's command so the delete joins its transaction.
        /// </summary>
        public static int DeleteRecord(string TableName, OracleParameter[] parameters, OracleCommand command)
        {
            StringBuilder sql_query = new StringBuilder("delete from ").Append(TableName).Append(" ").Append(GetWhereFromParam(parameters));
            return ExecuteDML(sql_query.ToString(), parameters, command);
        }
        /// <summary>
        /// The row count from ExecuteDML is discarded.
        /// </summary>
        public static void InsertRecord(string TableName, OracleParameter[] parameters, OracleCommand command)
        {
            string sql_query = GetInsertQueryFromParam(TableName, parameters);
            ExecuteDML(sql_query.ToString(), parameters, command);
        }
        /// <summary>
        /// The bound list holds the set parameters followed by the where parameters, matching the
        /// order in which their placeholders appear in the built statement. ODP.NET binds by
        /// position unless the command's BindByName is set, so this order matters.
        /// </summary>
        public static void UpdateRecord(string TableName, OracleParameter[] parameters, OracleParameter[] where_parameters, OracleCommand command)
        {
            List<OracleParameter> l = new List<OracleParameter>();
            foreach (OracleParameter op in parameters)
            {
                l.Add(op);
            }
            foreach (OracleParameter op in where_parameters)
            {
                l.Add(op);
            }
            StringBuilder sql_query = new StringBuilder("update ").Append(TableName).Append(" ").Append(GetSetForUpdateFromParam(parameters)).Append(" ").Append(GetWhereFromParam(where_parameters));
            ExecuteDML(sql_query.ToString(), l.ToArray(), command);
        }

        /// <summary>
        /// Builds log text only: ID=5 and NAME=null give "ID=5, NAME=", because a null value
        /// renders as empty.
        /// </summary>
        private static string GetParams(OracleParameter[] commandParameters)
        {
            string p = "";
            int i = 0;
            foreach (OracleParameter param in commandParameters)
            {
                if (i > 0)
                    p += ", ";
                p += param.ParameterName + "=" + param.Value?.ToString();
                i++;
            }
            return p;
        }

        /// <summary>
        /// Clears first because a caller's command may be reused across statements and could still
        /// hold the previous statement's parameters. An InputOutput parameter with a null Value is
        /// given DBNull.Value so it is sent as a database NULL rather than treated as unset; this
        /// changes the caller's own parameter object.
        /// </summary>
        private static void AttachParameters(OracleCommand command, OracleParameter[] commandParameters)
        {
                command.Parameters.Clear();
                foreach (OracleParameter p in commandParameters)
                {
                    if ((p.Direction == ParameterDirection.InputOutput) && (p.Value == null))
                        p.Value = DBNull.Value;
                    command.Parameters.Add(p);
                }

        }

        /// <summary>
        /// The overloads below all end in the five-argument version; a null parameter array skips
        /// binding, and a null command means a new connection for each call.
        /// </summary>
        public static DataTable ExecuteQuery(String query, params OracleParameter[] commandParameters)
        {
            return ExecuteQuery(query, commandParameters, false);
        }

        public static DataTable ExecuteQuery(String query, OracleCommand trans)
        {
            return ExecuteQuery(query, null, false, trans);
        }

        /// <summary>
        /// Passes PrintLog false, which mutes only the routine statement log; failures are still
        /// written by the catch block.
        /// </summary>
        public static DataTable ExecuteQuerySilent(String query, OracleCommand trans)
        {
            return ExecuteQuery(query, null, false, trans, false);
        }

        public static DataTable ExecuteQuery(String query, OracleParameter[] commandParameters, bool ExecuteSp)
        {
            return ExecuteQuery(query, commandParameters, ExecuteSp, null);
        }

        public static DataTable ExecuteQuery(String query, OracleParameter[] commandParameters, OracleCommand trans)
        {
            return ExecuteQuery(query, commandParameters, false, trans);
        }
        /// <summary>
        /// With trans null, opens a connection from GetConnectionString, fills a DataTable and
        /// closes the connection in finally even if Fill throws. Otherwise it overwrites trans's
        /// CommandType, CommandText and parameters and fills through that command, leaving its
        /// connection and transaction to the caller.
        /// </summary>
        public static DataTable ExecuteQuery(String query, OracleParameter[] commandParameters, bool ExecuteSp, OracleCommand trans, bool PrintLog = true)
        {
            
            try
            {
                DataTable dtSet = new DataTable();
                // The text is rewritten by Sanitizer.SanitizeFieldName before it is logged or run,
                // so both the log and the database see the sanitized form.
                query = Sanitizer.SanitizeFieldName(query, true);
                if(PrintLog && PelnoLor.GetEnableLogs())
                {
                    if (commandParameters != null)
                        LogHelper.WriteToLog(query + " params: " + GetParams(commandParameters), false);
                    else
                        LogHelper.WriteToLog(query, false);
                }
                if (trans == null)
                {
                    using (OracleConnection conn = new OracleConnection(GetConnectionString()))
                    {
                        using (OracleCommand cmd = new OracleCommand(query, conn))
                        {
                            try
                            {
                                // With ExecuteSp the text is a procedure name rather than a
                                // statement.
                                if (ExecuteSp)
                                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                                else
                                    cmd.CommandType = System.Data.CommandType.Text;

                                conn.Open();

                                if (commandParameters != null)
                                    AttachParameters(cmd, commandParameters);


                                // SuppressGetDecimalInvalidCastException stops Fill from throwing
                                // when an Oracle NUMBER holds more precision than a .NET decimal
                                // can.
                                using (var da = new OracleDataAdapter() { SelectCommand = cmd, SuppressGetDecimalInvalidCastException = true })
                                {
                                    da.Fill(dtSet);
                                }
                            }
                            finally
                            {
                                conn.Close();
                            }
                        }
                    }
                }
                else
                {
                    if (ExecuteSp)
                        trans.CommandType = System.Data.CommandType.StoredProcedure;
                    else
                        trans.CommandType = System.Data.CommandType.Text;

                    // The caller's command is reused, so any text and parameters from an earlier
                    // statement are replaced here.
                    trans.CommandText = query;

                    if (commandParameters != null)
                        AttachParameters(trans, commandParameters);

                    // DbDataAdapter.Fill opens a closed connection itself and closes it again
                    // afterwards; an already open connection, and any transaction on it, is left
                    // as it is.
                    using (OracleDataAdapter da = new OracleDataAdapter() { SelectCommand = trans, SuppressGetDecimalInvalidCastException = true })
                    {
                        da.Fill(dtSet);
                    }
                }
                return dtSet;
            }
            catch (Exception)
            {
                if (commandParameters != null)
                    LogHelper.WriteError(query + " params: " + GetParams(commandParameters));
                else
                    LogHelper.WriteError(query);
                // A bare throw keeps the original exception and its stack trace after the
                // statement has been logged.
                throw;
            }
        }

        /// <summary>
        /// These overloads mirror ExecuteQuery's and end in the four-argument version, which
        /// returns ExecuteNonQuery's count of affected rows.
        /// </summary>
        public static int ExecuteDML(String query, OracleCommand command)
        {
            return ExecuteDML(query, null, false, command);
        }
        public static int ExecuteDML(String query, OracleParameter[] commandParameters)
        {
            return ExecuteDML(query, commandParameters, false);
        }

        public static int ExecuteDML(String query, OracleParameter[] commandParameters, bool ExecuteSp)
        {
            return ExecuteDML(query, commandParameters, ExecuteSp, null);
        }

        public static int ExecuteDML(String query, OracleParameter[] commandParameters, OracleCommand trans)
        {
            return ExecuteDML(query, commandParameters, false, trans);
        }

        /// <summary>
        /// Follows the same flow as the query path, but runs the text exactly as given and has no
        /// PrintLog switch. A null trans gets a fresh connection that is closed in finally. A
        /// supplied command must already have an open connection, because ExecuteNonQuery does not
        /// open one.
        /// </summary>
        public static int ExecuteDML(String query, OracleParameter[] commandParameters, bool ExecuteSp, OracleCommand trans)
        {
            try
            {
                if (PelnoLor.GetEnableLogs())
                {
                    if (commandParameters != null)
                        LogHelper.WriteToLog(query + " params: " + GetParams(commandParameters), false);
                    else
                        LogHelper.WriteToLog(query, false);
                }
                int record = 0;
                DataTable dtsSet = new DataTable();
                if (trans == null)
                {
                    using (OracleConnection connection = new OracleConnection(GetConnectionString()))
                    {
                        using (OracleCommand command = new OracleCommand(query, connection))
                        {
                            try
                            {
                                if (ExecuteSp)
                                    command.CommandType = System.Data.CommandType.StoredProcedure;
                                else
                                    command.CommandType = System.Data.CommandType.Text;


                                connection.Open();
                                if (commandParameters != null)
                                    AttachParameters(command, commandParameters);
                                record = command.ExecuteNonQuery();
                            }
                            finally
                            {
                                connection.Close();
                            }
                        }
                    }
                }
                else
                {
                    if (ExecuteSp)
                        trans.CommandType = System.Data.CommandType.StoredProcedure;
                    else
                        trans.CommandType = System.Data.CommandType.Text;

                    trans.CommandText = query;

                    if (commandParameters != null)
                        AttachParameters(trans, commandParameters);

                    record = trans.ExecuteNonQuery();
                }
                return record;
            }
            catch (Exception)
            {
                if (commandParameters != null)
                    LogHelper.WriteError(query + " params: " + GetParams(commandParameters));
                else
                    LogHelper.WriteError(query);
                throw;
            }
        }

        /// <summary>
        /// These private helpers set ExecuteSp so the name runs with CommandType.StoredProcedure;
        /// the DML forms drop the row count.
        /// </summary>
        private static void DMLSp(string SpName, OracleParameter[] commandParameters)
        {
            ExecuteDML(SpName, commandParameters, true);
        }

        private static void DMLSp(string SpName, OracleParameter[] commandParameters, OracleCommand trans)
        {
            ExecuteDML(SpName, commandParameters, true, trans);
        }

        private static DataTable SelectSp(string SpName, OracleParameter[] commandParameters)
        {
            return ExecuteQuery(SpName, commandParameters, true);
        }

        private static DataTable SelectSp(string SpName, OracleParameter[] commandParameters, OracleCommand trans)
        {
            return ExecuteQuery(SpName, commandParameters, true, trans);
        }
        /// <summary>
        /// On failure writes the procedure name, then each parameter on its own error line, then
        /// rethrows; a call with no parameters passes an empty array.
        /// </summary>
        public static DataSet ExecuteSP(string procedureName, params OracleParameter[] oracleParameters)
        {
            DataSet result = new DataSet();
            try
            {
                result = SelectProc_Dataset(procedureName, oracleParameters);
            }
            catch (Exception)
            {
                LogHelper.WriteError("Executing Procedure " + procedureName + " params: ");
                oracleParameters.ToList().ForEach(i => LogHelper.WriteError(i.ParameterName + "=" + i.Value?.ToString()));
                throw;
            }
            return result;
        }

        /// <summary>
        /// Logs the call and every parameter regardless of PelnoLor's log switch. Parameters are
        /// added directly, so neither the clearing nor the InputOutput null handling of
        /// AttachParameters applies here. Filling a DataSet gives each returned result set its own
        /// table.
        /// </summary>
        public static DataSet SelectProc_Dataset(string SpName, OracleParameter[] param)
        {
            LogHelper.WriteToLog("Executing Procedure " + SpName + " params: ", false);
            param.ToList().ForEach(i => LogHelper.WriteToLog(i.ParameterName + "=" + i.Value?.ToString(), false));
            DataSet dtSet = new DataSet();
            using (OracleConnection conn = new OracleConnection(GetConnectionString()))
                {
                using (OracleCommand cmd = new OracleCommand(SpName, conn))
                {
                    try
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = SpName;
                        cmd.Parameters.AddRange(param);
                        conn.Open();
                        var da = new OracleDataAdapter(cmd) { SuppressGetDecimalInvalidCastException = true };
                        da.Fill(dtSet);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return dtSet;
        }

        /// <summary>
        /// Dispatches on the lowercased CRUDType. Insert and update run the procedure as DML and
        /// return an empty table, while select and select_active return its rows. Any other value,
        /// such as delete, runs nothing and returns the empty table. A null CRUDType throws at
        /// ToLower, after the parameters have already been logged.
        /// </summary>
        public static DataTable ExecuteSP(string SpName, OracleParameter[] oracleParameters, string CRUDType)
        {
            LogHelper.WriteToLog("Executing Procedure " + SpName + " params: ", false);
            oracleParameters.ToList().ForEach(i => LogHelper.WriteToLog(i.ParameterName + "=" + i.Value?.ToString(), false));
            DataTable dtSet = new DataTable();
            try
            {
                switch (CRUDType.ToLower())
                {
                    case "insert":
                    case "update":
                        DMLSp(SpName, oracleParameters);
                        break;
                    case "select":
                    case "select_active":
                        dtSet = SelectSp(SpName, oracleParameters);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dtSet;
        }

        /// <summary>
        /// The same dispatch, run on the caller's command so the procedure joins that command's
        /// connection and transaction.
        /// </summary>
        public static DataTable ExecuteSP(string SpName, OracleParameter[] oracleParameters, string CRUDType, OracleCommand trans)
        {
            LogHelper.WriteToLog("Executing Procedure " + SpName + " params: ", false);
            oracleParameters.ToList().ForEach(i => LogHelper.WriteToLog(i.ParameterName + "=" + i.Value?.ToString(), false));
            DataTable dtSet = new DataTable();
            try
            {
                switch (CRUDType.ToLower())
                {
                    case "insert":
                    case "update":
                        DMLSp(SpName, oracleParameters, trans);
                        break;
                    case "select":
                    case "select_active":
                        dtSet = SelectSp(SpName, oracleParameters, trans);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dtSet;
        }

    }
}
