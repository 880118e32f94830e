/*
 * Reads, inserts, updates and deletes rows of an Oracle table described by a SaveDataModel, whose
 * parallel Columns and Values arrays carry field names and their text values. Save, Update and
 * Delete each take a static lock, validate the model and hand a body delegate to a
 * TransactionHandler. That body runs a virtual Before hook, writes the row through OracleParameter
 * arrays, inserts an audit row holding a separately built readable SQL text, and runs an After
 * hook. Save and Update also check mandatory fields and call an AndCommit hook once
 * ExecuteTransaction returns; Delete refuses reserved codes instead. Read paths build a select
 * from columns, date fields and an ExtraClause, turning simple where clauses into parameters, and
 * the Secure variants first decrypt TableName in place.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.DordaTia.Services
{
    /// <summary>
    /// Subclasses override the empty virtual hooks to add table-specific checks or side effects.
    /// The hooks run inside the same transaction body and receive its OracleCommand, so anything
    /// they execute on that command joins the write they surround.
    /// </summary>
    public class DBService
    {
        /// <summary>
        /// The balance lock, this to ensure transaction not occured in +1
        /// </summary>
        private static readonly object balanceLock = new object();
        /// <summary>
        /// Delete calls this after the reserved-record check and before the row is removed; an
        /// exception thrown here stops the delete.
        /// </summary>
        public virtual void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        public virtual void AfterDelete(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        /// <summary>
        /// Save calls this after GetMaxValue has set record.MaxValue and before the parameters are
        /// built, so an override can still change record.Values and have the change inserted.
        /// </summary>
        public virtual void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        public virtual void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        /// <summary>
        /// Runs outside the transaction body, only after ExecuteTransaction has returned without
        /// throwing, and still inside balanceLock.
        /// </summary>
        public virtual void AfterSaveAndCommit(SaveDataModel record)
        {
            // No validation in base class
        }
        public virtual void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        public virtual void AfterUpdateAndCommit(SaveDataModel record)
        {
            // No validation in base class
        }
        /// <summary>
        /// Update calls this before the where parameters and set columns are derived, so changes an
        /// override makes to Values or ExtraClause reach the statement.
        /// </summary>
        public virtual void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // No validation in base class
        }
        public virtual void InitializeOtherServices()
        {
            // No custom services to initialize in base class, but will be implemented in inherited class if any custom services are used
        }
        public string GetUserName()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Caches the database time for the lifetime of this instance: the first call to
        /// GetSysdateObject queries it, and every later call, including calls for later records on
        /// the same instance, reuses that first value.
        /// </summary>
        private DateTime? _SysdateObject = null;

        public DateTime GetSysdateObject(OracleCommand command)
        {
            if (!_SysdateObject.HasValue) _SysdateObject = DBSyntax.GetSysdateObject(command);
            return _SysdateObject.Value;
        }

        /// <summary>
        /// Returns the next serial number for record.snofield, or 0 when no serial field is set.
        /// For example, if the highest existing value is 41, the query returns 42; on an empty
        /// table IsNull turns the null max into 0, giving 1.
        /// </summary>
        public int GetMaxValue(SaveDataModel record, OracleCommand command)
        {
            int maxvalue = 0;
            if (record.snofield != null && record.snofield.Length > 0)
            {
                // The query has the shape "select <max(snofield as number), or 0 if null>+1 from
                // TableName <snofield_qei>".
                StringBuilder countQuery = new StringBuilder("select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber(record.snofield) + ")", "0") + "+1 ");
                countQuery.Append(" from ");
                countQuery.Append(record.TableName).Append(" ");
                // snofield_qei is appended directly after the table name, so it must carry its own
                // "where" keyword. It lets numbering restart within a subset of rows.
                if (record.snofield_qei != null && record.snofield_qei.Length > 0) countQuery.Append(record.snofield_qei);
                // The query runs on the transaction's command, and Save calls this under
                // balanceLock. Two saves in this process therefore cannot read the same maximum at
                // the same moment.
                maxvalue = Convert.ToInt32(DB.ExecuteQuery(countQuery.ToString(), command).Rows[0][0].ToString());
            }
            return maxvalue;
        }
        /// <summary>
        /// Overwrites record.TableName with its decrypted form before reading, so afterwards the
        /// record holds the plain table name.
        /// </summary>
        public DataTable GetDataSecure(SaveDataModel record)
        {
            record.TableName = ZealEncryption.Decrypt(record.TableName);
            return GetData(record);
        }
        /// <summary>
        /// Builds the select in one of three ways. custom_grid_query, when set, is run verbatim.
        /// Otherwise a column list and table name are built, and ExtraClause is appended either as
        /// text or, for a simple where clause, as parameters.
        /// </summary>
        public DataTable GetData(SaveDataModel record)
        {
            List<string> datefields = new List<string>();

            if (!string.IsNullOrEmpty(record.datefields))
            {
                // datefields is upper-cased and split on commas without trimming, so the list has
                // to be written without spaces after the commas for names to match here.
                datefields = new List<string>(record.datefields.ToUpper().Split(','));
            }
            StringBuilder sb = new StringBuilder("");
            if (record.custom_grid_query != null && record.custom_grid_query.Length > 0)
            {
                sb = new StringBuilder(record.custom_grid_query);
            }
            else
            {
                sb = new StringBuilder("select ");
                if (record.Columns != null && record.Columns.Length > 0)
                {
                    for (int i = 0; i < record.Columns.Length; i++)
                    {
                        if (i > 0) sb.Append(",");
                        // Date columns are formatted to text with the global input date format and
                        // aliased back to their own name, so the DataTable column keeps the
                        // requested name.
                        if (record.datefields != null && record.datefields.Length > 0 && datefields.Contains(record.Columns[i].ToUpper()))
                        {
                            sb.Append(DBSyntax.GetDateAsString(record.Columns[i], PelnoLor.GetGlobalInputDateFormat().ToLower())).Append(" ").Append(record.Columns[i]);
                        }
                        else sb.Append(record.Columns[i]);
                    }
                }
                else
                    sb.Append(" * ");
                sb.Append(" from ");
                sb.Append(record.TableName).Append(" ");

                // Logs the whole model as JSON before the where clause is handled.
                LogHelper.WriteDebug(Newtonsoft.Json.JsonConvert.SerializeObject(record));
                if (record.ExtraClause != null && record.ExtraClause.Length > 0)
                {
                    // The parameter path is taken only when the clause mentions "where" in any
                    // case and contains neither "." nor "(". For "where ORG_ID='5' and CODE='A'
                    // order by CODE", quotes are dropped and the text is split at "order by" and
                    // at " and ", giving ORG_ID=5 and CODE=A as two parameters.
                    if (!record.ExtraClause.Contains(".") && !record.ExtraClause.ToLower().Contains("(") && record.ExtraClause.ToLower().Contains("where"))
                    {
                        List<OracleParameter> param = new List<OracleParameter>();
                        // Only the listed casings of where, and and order by are normalised. Parts
                        // are split on " and " with surrounding spaces, so any other spelling
                        // stays inside one part.
                        string[] whereValues = record.ExtraClause.Replace("where", "").Replace("Where", "").Replace("WHERE", "").Replace("AND", "and").Replace("ORDER BY", "order by").Replace("Order By", "order by").Replace("And", "and").Replace("'", "").Split(new string[] { "order by" }, StringSplitOptions.None)[0].Split(new string[] { " and " }, StringSplitOptions.None);
                        foreach (string whereValue in whereValues)
                        {
                            // A part without "=" is skipped, and the text after the first "=" up
                            // to any second "=" becomes the parameter value.
                            if (whereValue.Split('=').Length > 1)
                                param.Add(new OracleParameter(whereValue.Split('=')[0].Trim(), whereValue.Split('=')[1].Trim()));
                        }
                        OracleParameter[] para = param.ToArray();
                        sb.Append(DB.GetWhereFromParam(para));
                        // The order-by tail is taken from the lower-cased clause, so it reaches
                        // the query in lower case.
                        if (record.ExtraClause.ToLower().Contains("order by")) sb.Append(" order by ").Append(record.ExtraClause.ToLower().Split(new string[] { "order by" }, StringSplitOptions.None)[1]);
                        return DB.ExecuteQuery(sb.ToString(), para);
                    }
                    else
                    {
                        // Clauses with a dotted name, a bracket or no "where" are appended
                        // unchanged after the table name.
                        sb.Append(record.ExtraClause);
                    }
                }
            }
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Each record goes through the single-record Save, so each takes the lock and runs its own
        /// transaction. An exception stops the loop, and later records are not attempted.
        /// </summary>
        public void Save(SaveDataModel[] records)
        {
            foreach (SaveDataModel record in records)
            {
                Save(record);
            }
        }

        /// <summary>
        /// Throws when the table name, columns or values are missing. Only saves (FromSave true)
        /// run the duplicate-name check, so an update that keeps a row's existing name is not
        /// rejected for matching itself.
        /// </summary>
        public void ValidateCommonValues(SaveDataModel record, bool FromSave)
        {
            if (record.TableName == null || record.TableName.Length == 0)
            {
                throw new Exception("TableName not Found, Please Re-check");
            }
            if (record.Columns == null || record.Columns.Length == 0)
            {
                throw new Exception("Columns not Found, Please Re-check");
            }
            if (record.Values == null || record.Values.Length == 0)
            {
                throw new Exception("Values not Found, Please Re-check");
            }
            // The duplicate check runs before any transaction is opened and uses no command.
            if (FromSave) CheckDuplicateNameField(record);
        }
        /// <summary>
        /// Turns each column into a parameter value by the first matching rule. The serial field
        /// takes record.MaxValue. A null or blank value becomes null. A date field gets the
        /// server's current time of day appended. Unicode fields are sanitised but left untrimmed,
        /// and everything else is sanitised and trimmed.
        /// </summary>
        public OracleParameter[] GetColumnsForSave(SaveDataModel record, OracleCommand command)
        {
            var columns = new List<OracleParameter>();
            for (int i = 0; i < record.Values.Length; i++)
            {
                string val = null;
                if (record.snofield != null && record.snofield.Length > 0 && record.Columns[i].ToUpper() == record.snofield.ToUpper())
                {
                    val = record.MaxValue.ToString();
                }
                else if (string.IsNullOrEmpty(record.Values[i]))
                {
                    val = null;
                }
                else if (string.IsNullOrEmpty(record.Values[i].Trim()))
                {
                    val = null;
                }
                else if (record.datefields != null && record.datefields.Length > 0 && record.datefields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    // The value is expected as dd/MM/yyyy, and " HH:mm:ss" from the local clock is
                    // appended. Without the time part, ParseExact below would reject the text.
                    var dt = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''");
                    var timePart = DateTime.Now.ToString("HH:mm:ss");
                    dt = dt + " " + timePart;
                    val = dt;
                }
                else if (record.unicode_fields != null && record.unicode_fields.Length > 0 && record.unicode_fields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding);
                }
                else if (record.Columns[i].ToUpper().Contains("CIK"))
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim();
                }
                else
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim();
                }
                // The date parameter is a DateTime parsed with the invariant culture. A value in
                // any other shape throws FormatException, which ends the transaction body before
                // the insert.
                if (!string.IsNullOrEmpty(record.Values[i]) && record.datefields != null && record.datefields.Length > 0 && record.datefields.ToUpper().Contains(record.Columns[i].ToUpper()))
                    columns.Add(new OracleParameter(record.Columns[i], DateTime.ParseExact(val, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                else
                    columns.Add(new OracleParameter(record.Columns[i], val));
            }
            // The four audit columns follow the record's columns. Both dates come from the cached
            // GetSysdateObject, so CREATION_DATE equals LAST_UPDATE_DATE.
            if (record.IncludeAuditCols)
            {
                columns.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                columns.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                columns.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                columns.Add(new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command)));
            }
            return columns.ToArray();
        }
        /// <summary>
        /// Uses the same value rules as GetColumnsForSave, but leaves out every column that also
        /// appears in pk_columns, because those values select the row through the where parameters.
        /// Only the two LAST_UPDATE audit columns are added.
        /// </summary>
        public OracleParameter[] GetColumnsForUpdate(SaveDataModel record, OracleParameter[] pk_columns, OracleCommand command)
        {
            var columns = new List<OracleParameter>();
            for (int i = 0; i < record.Values.Length; i++)
            {
                string val = null;
                if (record.snofield != null && record.snofield.Length > 0 && record.Columns[i].ToUpper() == record.snofield.ToUpper())
                {
                    val = record.MaxValue.ToString();
                }
                else if (string.IsNullOrEmpty(record.Values[i]))
                {
                    val = null;
                }
                else if (string.IsNullOrEmpty(record.Values[i].Trim()))
                {
                    val = null;
                }
                else if (record.datefields != null && record.datefields.Length > 0 && record.datefields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    var dt = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''");
                    var timePart = DateTime.Now.ToString("HH:mm:ss");
                    dt = dt + " " + timePart;
                    val = dt;
                }
                else if (record.unicode_fields != null && record.unicode_fields.Length > 0 && record.unicode_fields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding);
                }
                else if (record.Columns[i].ToUpper().Contains("CIK"))
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim();
                }
                else
                {
                    val = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim();
                }
                var exits = false;
                // Names are compared case-insensitively, so a where parameter ORG_ID excludes a
                // column given as org_id.
                foreach (var pkc in pk_columns)
                {
                    if (string.Equals(pkc.ParameterName, record.Columns[i], StringComparison.OrdinalIgnoreCase)) exits = true;
                }
                if (!exits)
                {
                    if (!string.IsNullOrEmpty(record.Values[i]) && record.datefields != null && record.datefields.Length > 0 && record.datefields.ToUpper().Contains(record.Columns[i].ToUpper()))
                        columns.Add(new OracleParameter(record.Columns[i], DateTime.ParseExact(val, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                    else
                        columns.Add(new OracleParameter(record.Columns[i], val));
                }
            }
            if (record.IncludeAuditCols)
            {
                columns.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                columns.Add(new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command)));
            }
            return columns.ToArray();
        }
        /// <summary>
        /// Builds a literal-value INSERT text that mirrors the parameterised insert, and Save
        /// stores it as the audit SQL. Quotes are doubled, unicode values get an N prefix, dates
        /// are wrapped in to_date, and blank values become null.
        /// </summary>
        public string PrepareInsertQuery(SaveDataModel record)
        {
            StringBuilder sb = new StringBuilder("insert into ").Append(record.TableName).Append(" (");
            if (record.Columns != null && record.Columns.Length > 0)
            {
                for (int i = 0; i < record.Columns.Length; i++)
                {
                    if (i > 0) sb.Append(",");
                    // Column names are sanitised here but passed unchanged to the parameters in
                    // GetColumnsForSave.
                    sb.Append(Sanitizer.SanitizeFieldName(record.Columns[i], false));
                }
            }
            if (record.IncludeAuditCols)
            {
                sb.Append(",CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE");
            }
            sb.Append(") values (");
            for (int i = 0; i < record.Values.Length; i++)
            {
                if (i > 0) sb.Append(",");
                if (record.snofield != null && record.snofield.Length > 0 && record.Columns[i].ToUpper() == record.snofield.ToUpper())
                {
                    sb.Append("'").Append(record.MaxValue).Append("'");
                }
                else if (string.IsNullOrEmpty(record.Values[i]) || string.IsNullOrEmpty(record.Values[i].Trim()))
                {
                    sb.Append("null");
                }
                else if (record.datefields != null && record.datefields.Length > 0 && record.datefields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    var dt = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''");
                    // DateTime.Now is read again here, so the time in the audit text is taken at a
                    // different moment from the one in the inserted parameter.
                    var timePart = DateTime.Now.ToString("HH:mm:ss");
                    dt = dt + " " + timePart;
                    sb.Append("to_date('").Append(dt).Append("','dd/mm/yyyy hh24:mi:ss')");
                }
                else if (record.unicode_fields != null && record.unicode_fields.Length > 0 && record.unicode_fields.ToUpper().Contains(record.Columns[i].ToUpper()))
                {
                    sb.Append("N'").Append(Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Replace("'", "''")).Append("'");
                }
                else if (record.Columns[i].ToUpper().Contains("CIK"))
                {
                    sb.Append("'").Append(Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Replace("'", "''")).Append("'");
                }
                else
                {
                    sb.Append("'").Append(Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''")).Append("'");
                }
            }
            // The audit text uses the database's sysdate expression rather than the cached value
            // that was actually inserted.
            var sysdate = DBSyntax.GetSysdateSyntax();
            if (record.IncludeAuditCols)
            {
                sb.Append(",'").Append(GetUserName()).Append("',").Append(sysdate).Append(",'").Append(GetUserName()).Append("',").Append(sysdate);
            }
            sb.Append(")");
            return sb.ToString();
        }
        /// <summary>
        /// Inside the lock the steps are: validate and check duplicates, require as many values as
        /// columns, then run the body. The body checks mandatory fields, takes the next serial,
        /// calls BeforeSave, inserts, writes the audit row and calls AfterSave. AfterSaveAndCommit
        /// follows only if ExecuteTransaction returns normally, and the same record is returned
        /// with Message and MaxValue set.
        /// </summary>
        public SaveDataModel Save(SaveDataModel record)
        {
            lock (DBService.balanceLock)
            {
                ValidateCommonValues(record, true);

                // This count check comes after ValidateCommonValues, so the duplicate lookup has
                // already run on arrays that may not line up.
                if (record.Columns.Length != record.Values.Length)
                {
                    throw new Exception("No. of Columns and Values not Match, Please Re-check");
                }
                var th = new TransactionHandler();
                th.PrintTransactionErrorLog = true;
                TransactionHandler.TransactionBody body = command =>
                {
                    record.Message = "Record Saved Successfully";
                    // Mandatory values are checked before MaxValue is set. GetColumnValue
                    // therefore returns the record's existing MaxValue for an empty serial field
                    // at this point.
                    CheckMandatoryValues(record, command);
                    int MaxValue = 0;
                    if (record.snofield != null && record.snofield.Length > 0)
                    {
                        // MaxValue must be stored on the record before BeforeSave,
                        // GetColumnsForSave and PrepareInsertQuery, all of which read
                        // record.MaxValue.
                        MaxValue = GetMaxValue(record, command);
                        record.MaxValue = MaxValue;
                    }
                    BeforeSave(record, command);
                    OracleParameter[] columns = GetColumnsForSave(record, command);
                    DB.InsertRecord(record.TableName, columns, command);
                    AuditLogsModel audit = new AuditLogsModel();
                    audit.SQL_QUERY = PrepareInsertQuery(record);
                    audit.USERID = GetUserName();
                    audit.TABLENAME = record.TableName;
                    // The audit row is inserted with the same command as the data row, so it
                    // belongs to the same transaction body.
                    LogHelper.InsertAuditLogs(audit, command);
                    AfterSave(record, command);
                };
                th.ExecuteTransaction(body);
                AfterSaveAndCommit(record);
                return record;
            }
        }
        /// <summary>
        /// Builds a literal-value UPDATE text for the audit row. Unlike GetColumnsForUpdate, it
        /// keeps the where columns in the set list and does no serial substitution. Date fields are
        /// matched by exact list membership rather than by substring.
        /// </summary>
        private string PrepareUpdateQuery(SaveDataModel record, OracleParameter[] where_params)
        {
            List<string> datefields = new List<string>();

            if (!string.IsNullOrEmpty(record.datefields))
            {
                datefields = new List<string>(record.datefields.ToUpper().Split(','));
            }
            StringBuilder sb = new StringBuilder("update ").Append(record.TableName).Append(" set ");
            if (record.Columns != null && record.Columns.Length > 0)
            {
                for (int i = 0; i < record.Columns.Length; i++)
                {
                    if (i > 0) sb.Append(",");
                    if (string.IsNullOrEmpty(record.Values[i]) || string.IsNullOrEmpty(record.Values[i].Trim()))
                    {
                        sb.Append(record.Columns[i]).Append("= null ");
                    }
                    else
                    {
                        if (record.datefields != null && record.datefields.Length > 0 && datefields.Contains(record.Columns[i].ToUpper()))
                        {
                            var dt = Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''");
                            var timePart = DateTime.Now.ToString("HH:mm:ss");
                            dt = dt + " " + timePart;
                            sb.Append(record.Columns[i]).Append("=to_date('").Append(dt).Append("','dd/mm/yyyy hh24:mi:ss') ");
                        }
                        else if (record.unicode_fields != null && record.unicode_fields.Length > 0 && record.unicode_fields.ToUpper().Contains(record.Columns[i].ToUpper()))
                        {
                            sb.Append(record.Columns[i]).Append("= N'").Append(Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''")).Append("'");
                        }
                        else
                            sb.Append(record.Columns[i]).Append("='").Append(Sanitizer.SanitizeFieldName(record.Values[i], record.ignore_encoding).Trim().Replace("'", "''")).Append("'");
                    }
                }
            }
            var sysdate = DBSyntax.GetSysdateSyntax();
            if (record.IncludeAuditCols)
            {
                sb.Append(",LAST_UPDATED_BY='").Append(GetUserName()).Append("', LAST_UPDATE_DATE=").Append(sysdate);
            }
            // The where clause text comes from DB.GetWhereFromParam with the same parameters the
            // real update uses.
            sb.Append(" ").Append(DB.GetWhereFromParam(where_params));
            return sb.ToString();
        }
        public SaveDataModel UpdateSecure(SaveDataModel record)
        {
            record.TableName = ZealEncryption.Decrypt(record.TableName);
            return Update(record);
        }
        public SaveDataModel SaveSecure(SaveDataModel record)
        {
            record.TableName = ZealEncryption.Decrypt(record.TableName);
            return Save(record);
        }
        public SaveDataModel DeleteSecure(SaveDataModel record)
        {
            record.TableName = ZealEncryption.Decrypt(record.TableName);
            return Delete(record);
        }
        /// <summary>
        /// Requires a non-empty ExtraClause and runs no duplicate check. The where parameters are
        /// parsed once and shared by the audit text, the set-column filter and DB.UpdateRecord, so
        /// all three describe the same rows.
        /// </summary>
        public SaveDataModel Update(SaveDataModel record)
        {
            lock (DBService.balanceLock)
            {
                ValidateCommonValues(record, false);
                if (record.ExtraClause == null || record.ExtraClause.Length == 0)
                {
                    throw new Exception("Where Clause not Found, Please Re-check");
                }
                var th = new TransactionHandler();
                th.PrintTransactionErrorLog = true;
                TransactionHandler.TransactionBody body = command =>
                {
                    record.Message = "Record Updated Successfully";
                    CheckMandatoryValues(record, command);
                    BeforeUpdate(record, command);
                    OracleParameter[] param = GetUpdateWhereParams(record);
                    // The audit text is built before the update executes and after BeforeUpdate,
                    // so it reflects any value changes the hook made.
                    string sql_query = PrepareUpdateQuery(record, param);
                    var updatecolumns = GetColumnsForUpdate(record, param, command);
                    DB.UpdateRecord(record.TableName, updatecolumns, param, command);
                    AuditLogsModel audit = new AuditLogsModel();
                    audit.SQL_QUERY = sql_query;
                    audit.USERID = GetUserName();
                    audit.TABLENAME = record.TableName;
                    LogHelper.InsertAuditLogs(audit, command);
                    AfterUpdate(record, command);
                };
                th.ExecuteTransaction(body);
                AfterUpdateAndCommit(record);
                return record;
            }
        }

        /// <summary>
        /// The update's where clause (ExtraClause, e.g. "where ORG_ID=1 and CODE=5") as one bound
        /// parameter per column, which selects the rows that Update overwrites.
        /// </summary>
        protected static OracleParameter[] GetUpdateWhereParams(SaveDataModel record)
        {
            List<OracleParameter> param = new List<OracleParameter>();
            // Apart from keyword casing and quote removal, the parsing matches GetData's. Here,
            // though, every part must contain "=": a part without one makes index [1] throw
            // IndexOutOfRangeException. Values are bound as strings.
            string[] whereValues = record.ExtraClause.Replace("where", "").Replace("Where", "").Replace("WHERE", "")
                .Replace("AND", "and").Replace("And", "and").Replace("ORDER BY", "order by")
                .Replace("Order By", "order by").Replace("'", "").Split(new string[] { "order by" }, StringSplitOptions.None)[0]
                .Split(new string[] { " and " }, StringSplitOptions.None);
            foreach (string whereValue in whereValues)
            {
                param.Add(new OracleParameter(whereValue.Split('=')[0].Trim(), whereValue.Split('=')[1].Trim()));
            }
            return param.ToArray();
        }

        /// <summary>
        /// Runs only when mandatory_check equals "yes" in any case, and then a container_id is
        /// required. Each SM_MANDATORY_FIELDS_T row for that container with VISIBLE 'Y' must have a
        /// non-empty value in the record. A null VISIBLE counts as 'N' here, and a field missing
        /// from Columns counts as empty.
        /// </summary>
        public void CheckMandatoryValues(SaveDataModel model, OracleCommand command)
        {
            if (model.mandatory_check != null && model.mandatory_check.ToLower() == "yes")
            {
                if (string.IsNullOrEmpty(model.container_id)) throw new Exception("Error in DBControls Page, container_id is not set, and mandatory_check set to yes");
                StringBuilder sb = new StringBuilder("select FIELD_ID,FIELD_LABEL, nvl(VISIBLE,'N') VISIBLE from SM_MANDATORY_FIELDS_T where CONTAINER_ID='")
                    .Append(model.container_id.Replace("'", "''")).Append("' ");
                DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string isVisible = dr["VISIBLE"].ToString();
                        if (isVisible == "Y" && string.IsNullOrEmpty(GetColumnValue(model, dr["FIELD_ID"].ToString().ToUpper())))
                        {
                            throw new CustomException("Please Enter Value for: " + dr["FIELD_LABEL"].ToString());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same lock and validation as Update, so Columns and Values must be non-empty
        /// even though ExtraClause selects the rows. There is no AndCommit hook, and Message is set
        /// at the start of the body.
        /// </summary>
        public SaveDataModel Delete(SaveDataModel record)
        {
            lock (DBService.balanceLock)
            {
                ValidateCommonValues(record, false);
                if (string.IsNullOrEmpty(record.ExtraClause))
                {
                    throw new Exception("Where Clause not Found, Please Re-check");
                }
                var th = new TransactionHandler();
                th.PrintTransactionErrorLog = true;
                TransactionHandler.TransactionBody body = command =>
                {
                    record.Message = "Record Deleted Successfully";
                    //To Check if the record is system generated
                    var reservedRecords = PelnoLor.GetReservedRecords();
                    if (reservedRecords != null && reservedRecords.ContainsKey(record.TableName.ToLower()))
                    {
                        var reserved = PelnoLor.GetReservedRecords()[record.TableName.ToLower()];
                        for (int i = 0; i < record.Columns.Length; i++)
                        {
                            var c = record.Columns[i];
                            var val = record.Values[i];
                            if (string.Equals(c, reserved.FieldName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (reserved.Codes.Contains(val)) throw new CustomException("Unable to Delete, Record is used in System");
                            }
                        }
                    }

                    BeforeDelete(record, command);

                    List<OracleParameter> param = new List<OracleParameter>();
                    // The where text here is split on " and ", " AND " and " And ", and "order by"
                    // is not separated. Every part must contain "=", or index [1] throws.
                    string where = record.ExtraClause.Replace("where", "").Replace("Where", "").Replace("WHERE", "").Replace("'", "");
                    string[] whereValues = where.Split(new string[] { " and ", " AND ", " And " }, StringSplitOptions.None);
                    foreach (string whereValue in whereValues)
                    {
                        param.Add(new OracleParameter(whereValue.Split('=')[0].Trim(), whereValue.Split('=')[1].Trim()));
                    }
                    OracleParameter[] columns = param.ToArray();
                    DB.DeleteRecord(record.TableName, columns, command);
                    AuditLogsModel audit = new AuditLogsModel();
                    // The audit text repeats the raw ExtraClause, quotes included, rather than the
                    // parsed parameters.
                    audit.SQL_QUERY = "delete from " + record.TableName + " " + record.ExtraClause;
                    audit.USERID = GetUserName();
                    audit.TABLENAME = record.TableName;
                    LogHelper.InsertAuditLogs(audit, command);
                    AfterDelete(record, command);
                };
                th.ExecuteTransaction(body);
                return record;
            }
        }

        /// <summary>
        /// Finds the first column matching ColName case-insensitively and returns its value, or
        /// null when no column matches. If that column is the serial field and its value is empty,
        /// it returns MaxValue as text instead. For example, SNO with value "" and MaxValue 42
        /// gives "42".
        /// </summary>
        public string GetColumnValue(SaveDataModel record, string ColName)
        {
            for (int i = 0; i < record.Columns.Length; i++)
            {
                if (string.Equals(record.Columns[i], ColName, StringComparison.OrdinalIgnoreCase) && string.Equals(ColName, record.snofield, StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(record.Values[i]))
                {
                    return record.MaxValue.ToString() ?? "";
                }
                if (string.Equals(record.Columns[i], ColName, StringComparison.OrdinalIgnoreCase))
                {
                    return record.Values[i];
                }
            }
            return null;
        }
        /// <summary>One parameter per column, named by it and holding the record's value, in the order given.</summary>
        public OracleParameter[] GetParameters(SaveDataModel record, params string[] columns)
        {
            // A column not present in the record produces a parameter whose value is null.
            OracleParameter[] parameters = new OracleParameter[columns.Length];
            for (int i = 0; i < columns.Length; i++)
                parameters[i] = new OracleParameter(columns[i], GetColumnValue(record, columns[i]));
            return parameters;
        }
        /// <summary>
        /// Unlike GetColumnValue, this compares names case-sensitively and overwrites every
        /// matching position. An absent column leaves the record unchanged.
        /// </summary>
        public void SetColumnValue(SaveDataModel record, string ColName, string ColValue)
        {
            for (int i = 0; i < record.Columns.Length; i++)
            {
                if (record.Columns[i] == ColName)
                {
                    record.Values[i] = ColValue;
                }
            }
        }

        /// <summary>
        /// Looks for an existing row whose duplicate_name_field equals the new value, ignoring
        /// case. When the record carries an ORG_ID column, only rows with the same ORG_ID are
        /// searched. Any returned row raises a CustomException naming the value.
        /// </summary>
        public void CheckDuplicateNameField(SaveDataModel record)
        {
            var has_org_id = false;
            foreach (var col in record.Columns)
            {
                if (col.ToLower() == "org_id")
                {
                    has_org_id = true;
                }
            }
            if (!string.IsNullOrEmpty(record.duplicate_name_field))
            {
                var orgEx = "";
                if (has_org_id) orgEx = " and ORG_ID='" + (GetColumnValue(record, "ORG_ID") ?? "").Replace("'", "''") + "'";
                // A missing value is compared as an empty string, and quotes in the values are
                // doubled before they are placed in the literal.
                string dupName = "select 'y' from " + record.TableName + " where upper(" + record.duplicate_name_field + ")=upper('" + (GetColumnValue(record, record.duplicate_name_field) ?? "").Replace("'", "''") + "')" + orgEx;
                DataTable dt = DB.ExecuteQuery(dupName);
                if (dt.Rows.Count > 0)
                {
                    throw new CustomException("Record Exists with Value: " + GetColumnValue(record, record.duplicate_name_field));
                }
            }
        }

        public DataTable PrepareAndGetDataSecure(string tn, string qei, string columns, string datefields)
        {
            SaveDataModel record = PrepareModel(tn, qei, columns, datefields);
            return GetDataSecure(record);
        }
        /// <summary>
        /// Returns an empty list when container_id is null or empty. Unlike CheckMandatoryValues, a
        /// null VISIBLE defaults to 'Y' here, and all three fields are upper-cased.
        /// </summary>
        public List<DBControlFieldDataModel> GetMandatoryFields(string container_id)
        {
            List<DBControlFieldDataModel> fieldData = new List<DBControlFieldDataModel>();
            if (!string.IsNullOrEmpty(container_id))
            {
                StringBuilder sb = new StringBuilder("select FIELD_ID,FIELD_LABEL,nvl(VISIBLE,'Y') VISIBLE from SM_MANDATORY_FIELDS_T where CONTAINER_ID='")
                    .Append(container_id.Replace("'", "''")).Append("' ");
                DataTable dt = DB.ExecuteQuery(sb.ToString());
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        DBControlFieldDataModel model = new DBControlFieldDataModel
                        {
                            FIELD_ID = dr["FIELD_ID"].ToString().ToUpper(),
                            FIELD_LABEL = dr["FIELD_LABEL"].ToString().ToUpper(),
                            VISIBLE = dr["VISIBLE"].ToString().ToUpper()
                        };
                        fieldData.Add(model);
                    }
                }
            }
            return fieldData;
        }
        /// <summary>
        /// Combines the decrypted-table read with the container's mandatory field list, so a caller
        /// gets both rows and required fields in one call.
        /// </summary>
        public DBControlsDataModel PrepareAndGetDataForDBControls(string tn, string qei, string columns, string datefields, string container_id = null)
        {
            DBControlsDataModel model = new DBControlsDataModel();
            SaveDataModel record = PrepareModel(tn, qei, columns, datefields);
            model.data = GetDataSecure(record);
            model.md_fields = GetMandatoryFields(container_id).ToArray();
            return model;
        }
        /// <summary>
        /// Columns is split on commas and left null when none are given, so GetData then selects
        /// "*". When tn is exactly "cq", ExtraClause becomes custom_grid_query and GetData runs it
        /// as the whole query. The comparison uses tn as passed, before any decryption in the
        /// Secure path.
        /// </summary>
        private SaveDataModel PrepareModel(string tn, string qei, string columns, string datefields)
        {
            SaveDataModel record = new SaveDataModel();
            record.TableName = tn;
            if (columns != null && columns.Length > 0)
            {
                record.Columns = columns.Split(',');
            }
            record.ExtraClause = qei;
            if (!string.IsNullOrEmpty(datefields)) record.datefields = datefields;
            if (record.TableName == "cq")
            {
                record.custom_grid_query = record.ExtraClause;
            }
            return record;
        }
        /// <summary>
        /// Reads with the table name as given, without decryption.
        /// </summary>
        public DataTable PrepareAndGetData(string tn, string qei, string columns, string datefields = null)
        {
            SaveDataModel record = PrepareModel(tn, qei, columns, datefields);
            return GetData(record);
        }
    }
}
