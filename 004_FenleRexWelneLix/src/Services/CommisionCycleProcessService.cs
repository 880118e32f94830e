/*
 * Writes commission cycle data to an Oracle database. It inserts, updates and deletes
 * COMM_CYCLE_DETAIL_T rows, adds settled amounts to GLAS_DOC_COMMISSION_CYCLE_T, and marks header
 * and document rows as posted. Each public method opens its own connection from the "constr" app
 * setting and runs all its statements through one OracleCommand inside one transaction, which it
 * commits at the end. AddParam, ExecuteQuery and ExecuteDML share that command. Each execute
 * clears the parameters, so a statement's parameters must be added right before its own execute
 * call. On failure a method logs to the console and LogHelper, rolls back, and throws a new
 * Exception that carries only the message.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services.SystemParameters;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class CommisionCycleProcessService
    {
        /// <summary>
        /// Appends every entry of record.Details to COMM_CYCLE_DETAIL_T under the header's org,
        /// branch and batch. Each row gets the next serial number after the batch's current highest
        /// S_NO.
        /// </summary>
        public void SaveCommisionCycleDetail(CommisionCycleProcessHeader record)
        {

            #region Insert Data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                // Every statement of this call runs in this one transaction, so a failing insert
                // for a later detail also undoes the inserts made for earlier details in the same
                // call.
                OracleTransaction transaction = conn.BeginTransaction();
                try
                {
                    // NVL turns the MAX of an empty batch into 0. Numbering therefore starts at 1
                    // for a new batch and continues past existing rows otherwise.
                    string sql = "select to_number(nvl(max(S_NO),0)) ";
                    sql += "from COMM_CYCLE_DETAIL_T ";
                    sql += " where org_id= :p_org_id and branch_id= :p_branch_id AND BATCH_NO= :p_batch_no";
                    AddParam(oCmd, "p_org_id", record.ORG_ID.ToString());
                    AddParam(oCmd, "p_branch_id", record.BRANCH_ID.ToString());
                    AddParam(oCmd, "p_batch_no", record.BATCH_NO);
                    DataTable dtSNO = ExecuteQuery(sql, oCmd);

                    // Example: rows with S_NO 1, 2 and 3 already exist for this org, branch and
                    // batch; MAX gives 3, so NO becomes 4 and three new details get 4, 5 and 6.
                    int NO = int.Parse(dtSNO.Rows[0][0].ToString());
                    NO = NO + 1;
                    // An empty Details list inserts nothing; the transaction is still committed
                    // and the method returns normally.
                    foreach (CommmisionCycleProcessDetailModel ent in record.Details)
                    {
                        string insert_sql = "insert into COMM_CYCLE_DETAIL_T ( ";
                        insert_sql += "S_NO ";
                        insert_sql += ",ORG_ID ";
                        insert_sql += ",BRANCH_ID ";
                        insert_sql += ",DOCUMENT_NO ";
                        insert_sql += ",DOCUMENT_TYPE ";
                        insert_sql += ",COMMISION_CYCLE_ID ";
                        insert_sql += ",GDH_DOC_REFERENCE_NO ";
                        insert_sql += ",TAKAFUL_TYPE ";
                        insert_sql += ",COMMISSION_RATE ";
                        insert_sql += ",COMMISSION_FLAT_AMT ";
                        insert_sql += ",COMMISSION_AMOUNT ";
                        insert_sql += ",ISSUE_COUNT ";
                        insert_sql += ",SERIAL_NO ";
                        insert_sql += ",AGENT_CODE ";
                        insert_sql += ",ENDORSEMENT_NO ";
                        insert_sql += ",APPLICATION_ID ";
                        insert_sql += ",COMM_PAYBLE ";
                        insert_sql += ",COMM_SETTLED ";
                        insert_sql += ",RECEIVED_AMOUNT ";
                        insert_sql += ",COMM_PENDING ";
                        insert_sql += ",GROSS_CONTRIBUTION ";
                        insert_sql += ",CREATED_BY ";
                        insert_sql += ",CREATION_DATE ";
                        insert_sql += ",BATCH_NO ";
                        insert_sql += ")";
                        insert_sql += " values (  ";
                        insert_sql += ":p_s_no  ";
                        insert_sql += ",:p_org_id  ";
                        insert_sql += ",:p_branch_id  ";
                        insert_sql += ",:p_document_no  ";
                        insert_sql += ",:p_document_type  ";
                        insert_sql += ",:p_commision_cycle_id  ";
                        insert_sql += ",:p_gdh_doc_reference_no  ";
                        insert_sql += ",:p_takaful_type  ";
                        insert_sql += ",:p_commission_rate  ";
                        insert_sql += ",:p_commission_flat_amt  ";
                        insert_sql += ",:p_commission_amount  ";
                        insert_sql += ",:p_issue_count  ";
                        insert_sql += ",:p_serial_no  ";
                        insert_sql += ",:p_agent_code  ";
                        insert_sql += ",:p_endorsement_no  ";
                        insert_sql += ",:p_application_id  ";
                        insert_sql += ",:p_comm_payble  ";
                        insert_sql += ",:p_comm_settled  ";
                        insert_sql += ",:p_received_amount  ";
                        insert_sql += ",:p_comm_pending  ";
                        insert_sql += ",:p_gross_contribution  ";
                        insert_sql += ",:p_created_by  ";
                        // The insert takes its creation date from the database clock through
                        // DBSyntax rather than from a bound parameter.
                        insert_sql += "," + DBSyntax.GetSysdateSyntax();
                        insert_sql += ",:p_batch_no  ";
                        insert_sql += ")";
                        // All parameters are bound again on every pass because ExecuteDML cleared
                        // them after the previous insert. BindByName lets them be added in any
                        // order, as long as each name matches a placeholder without its colon.
                        AddParam(oCmd, "p_s_no", NO.ToString());
                        AddParam(oCmd, "p_org_id", record.ORG_ID.ToString());
                        AddParam(oCmd, "p_branch_id", record.BRANCH_ID.ToString());
                        AddParam(oCmd, "p_document_no", ent.DOCUMENT_NO);
                        AddParam(oCmd, "p_document_type", ent.DOCUMENT_TYPE);
                        AddParam(oCmd, "p_commision_cycle_id", ent.COMMISSION_CYCLE_ID);
                        AddParam(oCmd, "p_gdh_doc_reference_no", ent.GDH_DOC_REFERENCE_NO);
                        AddParam(oCmd, "p_takaful_type", ent.TAKAFUL_TYPE);
                        AddParam(oCmd, "p_commission_rate", ent.COMMISSION_RATE);
                        AddParam(oCmd, "p_commission_flat_amt", ent.COMMISSION_FLAT_AMT);
                        AddParam(oCmd, "p_commission_amount", ent.COMMISSION_AMOUNT);
                        AddParam(oCmd, "p_issue_count", ent.ISSUE_COUNT);
                        AddParam(oCmd, "p_serial_no", ent.SERIAL_NO);
                        AddParam(oCmd, "p_agent_code", ent.AGENT_CODE);
                        AddParam(oCmd, "p_endorsement_no", ent.ENDORSEMENT_NO);
                        AddParam(oCmd, "p_application_id", ent.APPLICATION_ID);
                        AddParam(oCmd, "p_comm_payble", ent.COMM_PAYBLE);
                        AddParam(oCmd, "p_comm_settled", ent.COMM_SETTLED);
                        AddParam(oCmd, "p_received_amount", ent.RECEIVED_AMOUNT);
                        AddParam(oCmd, "p_comm_pending", ent.COMM_PENDING);
                        AddParam(oCmd, "p_gross_contribution", ent.GROSS_CONTRIBUTION);
                        AddParam(oCmd, "p_created_by", ent.CREATED_BY);
                        AddParam(oCmd, "p_batch_no", record.BATCH_NO.ToString());
                        ExecuteDML(insert_sql, oCmd);
                        // Incremented after each insert so the next detail takes the following
                        // serial number within this call.
                        NO = NO + 1;
                    }
                    // The commit is reached only after every insert succeeded, so a batch is
                    // stored completely or not at all.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // The failure is printed to the console first. Then a rollback is attempted,
                    // and an error from that rollback is only printed, so it does not hide the
                    // original exception.
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    // The original exception goes to LogHelper. Callers receive a plain Exception
                    // whose message is "Error.. " followed by the original message, without the
                    // original exception attached as inner exception.
                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    // This rollback runs on every exit, including after a successful Commit or an
                    // earlier rollback. Any exception it raises is discarded by the empty catch,
                    // so the committed or failed outcome stands.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion

        }


        /// <summary>
        /// Deletes the detail rows that match the header's org and branch plus the agent, document
        /// type, reference number and document number of the first detail only.
        /// </summary>
        public void DeleteFromCommisionCycleDetail(CommisionCycleProcessHeader record)
        {

            #region Insert Data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                OracleTransaction transaction = conn.BeginTransaction();
                try
                {
                    string sql = "delete from COMM_CYCLE_DETAIL_T  ";
                    sql = sql + "where ORG_ID=:p_org_id  ";
                    sql = sql + "and AGENT_CODE=:p_agent_code  ";
                    sql = sql + "and BRANCH_ID=:p_branch_id  ";
                    sql = sql + "and DOCUMENT_TYPE=:p_document_type  ";
                    sql = sql + "and GDH_DOC_REFERENCE_NO=:p_gdh_doc_reference_no  ";
                    sql = sql + "AND DOCUMENT_NO=:p_document_no";
                    // Only record.Details[0] supplies the detail keys; further entries are
                    // ignored. An empty list makes this indexing throw inside the try, so it ends
                    // in the rollback-and-rethrow path.
                    AddParam(oCmd, "p_org_id", record.ORG_ID);
                    AddParam(oCmd, "p_agent_code", record.Details[0].AGENT_CODE);
                    AddParam(oCmd, "p_branch_id", record.BRANCH_ID);
                    AddParam(oCmd, "p_document_type", record.Details[0].DOCUMENT_TYPE);
                    AddParam(oCmd, "p_gdh_doc_reference_no", record.Details[0].GDH_DOC_REFERENCE_NO);
                    AddParam(oCmd, "p_document_no", record.Details[0].DOCUMENT_NO);

                    // The affected row count is not checked, so a key that matches no rows
                    // finishes and commits without error.
                    ExecuteDML(sql, oCmd);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion

        }

        /// <summary>
        /// Sets the payment amount and last-updated user on the detail rows matching each entry.
        /// The keys are org and branch from the header and document number, agent, document type
        /// and reference number from the entry.
        /// </summary>
        public void UpdateCommisionCycleDetail(CommisionCycleProcessHeader record)
        {

            #region Insert Data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                OracleTransaction transaction = conn.BeginTransaction();
                try
                {
                    // One UPDATE runs per detail inside the shared transaction, so the payments of
                    // this call are applied together or rolled back together.
                    foreach (CommmisionCycleProcessDetailModel ent in record.Details)
                    {
                        string sql = "UPDATE COMM_CYCLE_DETAIL_T SET  ";
                        sql = sql + "PAYMENT_AMOUNT=:p_payment_amount , ";
                        sql = sql + "LAST_UPDATED_BY=:p_last_updated_by , ";
                        // Unlike the other values, the update date is part of the statement text,
                        // so the command carries no parameter for it.
                        sql = sql + "LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                        sql = sql + "where ORG_ID=:p_org_id  ";
                        sql = sql + "and BRANCH_ID=:p_branch_id  ";
                        sql = sql + "AND DOCUMENT_NO=:p_document_no  ";
                        sql = sql + "AND AGENT_CODE=:p_agent_code  ";
                        sql = sql + "AND DOCUMENT_TYPE=:p_document_type  ";
                        sql = sql + "AND GDH_DOC_REFERENCE_NO=:p_gdh_doc_reference_no  ";
                        AddParam(oCmd, "p_payment_amount", ent.PAYMENT_AMOUNT);
                        AddParam(oCmd, "p_last_updated_by", ent.LAST_UPDATED_BY);
                        AddParam(oCmd, "p_org_id", record.ORG_ID);
                        AddParam(oCmd, "p_branch_id", record.BRANCH_ID);
                        AddParam(oCmd, "p_document_no", ent.DOCUMENT_NO);
                        AddParam(oCmd, "p_agent_code", ent.AGENT_CODE);
                        AddParam(oCmd, "p_document_type", ent.DOCUMENT_TYPE);
                        AddParam(oCmd, "p_gdh_doc_reference_no", ent.GDH_DOC_REFERENCE_NO);
                        // An entry whose keys match no row updates nothing and raises no error,
                        // because ExecuteDML ignores the row count.
                        ExecuteDML(sql, oCmd);

                    }


                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion

        }


        /// <summary>
        /// Adds each detail's settled commission to its document row in
        /// GLAS_DOC_COMMISSION_CYCLE_T, then marks the batch header in COMM_CYCLE_HEADER_T as
        /// posted. All of this happens in one transaction.
        /// </summary>
        public void UpdateCommisionHeader(CommisionCycleProcessHeader record)
        {

            #region Insert Data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                OracleTransaction transaction = conn.BeginTransaction();
                try
                {
                    foreach (CommmisionCycleProcessDetailModel ent in record.Details)
                    {


                        string sql = "update GLAS_DOC_COMMISSION_CYCLE_T SET ";
                        // The amount is added to the stored value, not assigned: a NULL
                        // COMM_SETTLED counts as 0, so null plus 150 gives 150 and 100 plus 50
                        // gives 150. Running the method twice for the same details adds the
                        // amounts twice.
                        sql = sql + "COMM_SETTLED=NVL(COMM_SETTLED,0)+:p_comm_settled  ";
                        sql = sql + "where ORG_ID=:p_org_id  ";
                        sql = sql + "and BRANCH_ID=:p_branch_id  ";
                        sql = sql + "AND GDH_DOC_REFERENCE_NO=:p_gdh_doc_reference_no  ";
                        sql = sql + "AND DOCUMENT_TYPE=:p_document_type  ";
                        AddParam(oCmd, "p_comm_settled", ent.COMM_SETTLED);
                        AddParam(oCmd, "p_org_id", record.ORG_ID);
                        AddParam(oCmd, "p_branch_id", record.BRANCH_ID);
                        AddParam(oCmd, "p_gdh_doc_reference_no", ent.GDH_DOC_REFERENCE_NO);
                        AddParam(oCmd, "p_document_type", ent.DOCUMENT_TYPE);
                        ExecuteDML(sql, oCmd);
                    }

                    // This update runs only after every document row was updated, and it shares
                    // their transaction. The header therefore shows as posted only if all settled
                    // amounts were applied.
                    string sqlUpdate = "UPDATE COMM_CYCLE_HEADER_T  SET  ";
                    sqlUpdate = sqlUpdate + "POSTED_USER_NAME=:p_posted_user_name, ";
                    // POST_DATE is passed to DBSyntax.GetStringAsDate with DateFormats.DD_MM_YYYY,
                    // and the returned text is spliced into the statement instead of being bound
                    // as a parameter.
                    sqlUpdate = sqlUpdate + "POST_DATE=" + DBSyntax.GetStringAsDate(record.POST_DATE, DateFormats.DD_MM_YYYY) + ",  ";
                    sqlUpdate = sqlUpdate + "LOCK_FLAG=:p_lock_flag,  ";
                    sqlUpdate = sqlUpdate + "POST_FLAG=:p_post_flag  ";
                    sqlUpdate = sqlUpdate + "where ORG_ID=:p_org_id  ";
                    sqlUpdate = sqlUpdate + "and BRANCH_ID=:p_branch_id  ";
                    sqlUpdate = sqlUpdate + "AND BATCH_NO=:p_batch_no  ";
                    AddParam(oCmd, "p_posted_user_name", record.POSTED_USER_NAME);
                    AddParam(oCmd, "p_lock_flag", record.LOCK_FLAG);
                    AddParam(oCmd, "p_post_flag", record.POST_FLAG);
                    AddParam(oCmd, "p_org_id", record.ORG_ID);
                    AddParam(oCmd, "p_branch_id", record.BRANCH_ID);
                    AddParam(oCmd, "p_batch_no", record.BATCH_NO);

                    ExecuteDML(sqlUpdate, oCmd);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion

        }


        /// <summary>
        /// Returns the identity name of the current web request; PostingTag and
        /// PostingTagBusinessShare store it as POSTED_BY.
        /// </summary>
        private string GetUserName()
        {
            return HttpContext.Current.User.Identity.Name;
        }

        /// <summary>
        /// Tags the unposted GLAS_DOC_COMMISSION_CYCLE_T rows matching the posting key as posted.
        /// It does so only when their COMM_PERCENT_SHARE values add up to zero.
        /// </summary>
        public void PostingTag(PostingTagModel posting)
        {
            #region Modified/Updated data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                OracleTransaction transaction = conn.BeginTransaction();

                try
                {


                    // The check and the update use the same WHERE clause from
                    // GetPostingTagCondition, so the sum is taken over exactly the rows that would
                    // be tagged.
                    double COMM_PERCENT_SHARE = 0;
                    string sqlbattle = "Select sum(COMM_PERCENT_SHARE) AS COMM_PERCENT_SHARE FROM GLAS_DOC_COMMISSION_CYCLE_T  ";
                    sqlbattle = sqlbattle + GetPostingTagCondition();
                    // Parameters are added for the query and added again before the update,
                    // because ExecuteQuery clears them once it has run.
                    AddPostingTagParams(oCmd, posting);
                    DataTable dtBattle = ExecuteQuery(sqlbattle, oCmd);
                    if (dtBattle.Rows.Count > 0)
                    {
                        DataRow dr = dtBattle.Rows[0];
                        COMM_PERCENT_SHARE = Convert.ToDouble(dr["COMM_PERCENT_SHARE"].ToString());
                    }

                    // The test is on the sum, not on each row: shares of 60 and -60 total 0 and
                    // are posted, while 60 and 40 total 100 and throw. Callers then see "Error..
                    // COMM_PERCENT_SHARE Must be Zero Then Posting ".
                    if (COMM_PERCENT_SHARE != 0)
                    {
                        throw new Exception("COMM_PERCENT_SHARE Must be Zero Then Posting ");

                    }



                    string sql = "UPDATE GLAS_DOC_COMMISSION_CYCLE_T  SET  ";
                    // Together with the POSTING_TAG IS NULL condition, this makes a second call
                    // for the same key match no rows, so rows already tagged keep their first date
                    // and user.
                    sql = sql + "POSTING_TAG='Y', ";
                    sql = sql + "POSTED_DATE=" + DBSyntax.GetStringAsDate(posting.POSTED_DATE, DateFormats.DD_MM_YYYY) + ",  ";
                    sql = sql + "POSTED_BY=:p_posted_by  ";
                    sql = sql + GetPostingTagCondition();
                    // POSTED_BY comes from the request's identity, not from the posting model, so
                    // the method needs a live HttpContext.
                    AddParam(oCmd, "p_posted_by", GetUserName());
                    AddPostingTagParams(oCmd, posting);
                    ExecuteDML(sql, oCmd);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Does the same as PostingTag, except that the zero-sum check runs on the SHARES column.
        /// </summary>
        public void PostingTagBusinessShare(PostingTagModel posting)
        {
            #region Modified/Updated data

            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];

            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand oCmd = conn.CreateCommand();
                oCmd.BindByName = true;
                OracleTransaction transaction = conn.BeginTransaction();

                try
                {


                    // The local keeps the name COMM_PERCENT_SHARE but here holds the summed SHARES
                    // value.
                    double COMM_PERCENT_SHARE = 0;
                    string sqlbattle = "Select sum(SHARES) AS SHARES FROM GLAS_DOC_COMMISSION_CYCLE_T  ";
                    sqlbattle = sqlbattle + GetPostingTagCondition();
                    AddPostingTagParams(oCmd, posting);
                    DataTable dtBattle = ExecuteQuery(sqlbattle, oCmd);
                    if (dtBattle.Rows.Count > 0)
                    {
                        DataRow dr = dtBattle.Rows[0];
                        COMM_PERCENT_SHARE = Convert.ToDouble(dr["SHARES"].ToString());
                    }
                    // As in PostingTag, offsetting values such as 25 and -25 pass, and any
                    // non-zero total aborts the call before anything is tagged.
                    if (COMM_PERCENT_SHARE != 0)
                    {
                        throw new Exception("SHARES Must be Zero Then Posting ");

                    }

                    string sql = "UPDATE GLAS_DOC_COMMISSION_CYCLE_T  SET  ";
                    sql = sql + "POSTING_TAG='Y', ";
                    sql = sql + "POSTED_DATE=" + DBSyntax.GetStringAsDate(posting.POSTED_DATE, DateFormats.DD_MM_YYYY) + ",  ";
                    sql = sql + "POSTED_BY=:p_posted_by ";
                    sql = sql + GetPostingTagCondition();
                    AddParam(oCmd, "p_posted_by", GetUserName());
                    AddPostingTagParams(oCmd, posting);
                    ExecuteDML(sql, oCmd);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Commit Exception Type: {0}", ex.GetType());
                    Console.WriteLine("  Message: {0}", ex.Message);
                    // Attempt to roll back the transaction. 
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as 
                        // a closed connection.
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }

                    LogHelper.WriteError(ex);
                    throw new Exception("Error.. " + ex.Message);

                }
                finally
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds the WHERE clause shared by both posting methods' sum query and update. It has
        /// thirteen equality placeholders, and their names match those bound by
        /// AddPostingTagParams.
        /// </summary>
        private static string GetPostingTagCondition()
        {
            string sql = "where  ORG_ID=:p_org_id  ";
            sql = sql + "and BRANCH_ID=:p_branch_id  ";
            sql = sql + "AND COMMISION_CYCLE_ID=:p_commision_cycle_id  ";
            sql = sql + "AND PRODUCT_CODE=:p_product_code  ";
            sql = sql + "AND SUB_PRODUCT_CODE=:p_sub_product_code  ";
            sql = sql + "AND TAKAFUL_TYPE=:p_takaful_type  ";
            sql = sql + "AND DOCUMENT_TYPE=:p_document_type  ";
            // Each test is a plain equality, so a key field that is null in the model is bound as
            // SQL NULL and matches no row, since a comparison with NULL is never true.
            sql = sql + "AND DOCUMENT_NO=:p_document_no  ";
            sql = sql + "AND RECORD_TYPE=:p_record_type  ";
            sql = sql + "AND DOCUMENT_YEAR=:p_document_year  ";
            sql = sql + "AND ISSUE_COUNT=:p_issue_count  ";
            sql = sql + "AND APPLICATION_ID=:p_application_id  ";
            sql = sql + "AND ENDORSEMENT_NO=:p_endorsement_no  ";
            // Restricts both the sum and the update to rows not yet tagged.
            sql = sql + "AND POSTING_TAG IS NULL ";
            return sql;
        }

        /// <summary>
        /// Binds the thirteen key values named in GetPostingTagCondition. It must be called after
        /// each execute, because ExecuteQuery and ExecuteDML clear the command's parameters.
        /// </summary>
        private static void AddPostingTagParams(OracleCommand cmd, PostingTagModel posting)
        {
            AddParam(cmd, "p_org_id", posting.ORG_ID);
            AddParam(cmd, "p_branch_id", posting.BRANCH_ID);
            AddParam(cmd, "p_commision_cycle_id", posting.COMMISION_CYCLE_ID);
            AddParam(cmd, "p_product_code", posting.PRODUCT_CODE);
            AddParam(cmd, "p_sub_product_code", posting.SUB_PRODUCT_CODE);
            AddParam(cmd, "p_takaful_type", posting.TAKAFUL_TYPE);
            AddParam(cmd, "p_document_type", posting.DOCUMENT_TYPE);
            AddParam(cmd, "p_document_no", posting.DOCUMENT_NO);
            AddParam(cmd, "p_record_type", posting.RECORD_TYPE);
            AddParam(cmd, "p_document_year", posting.DOCUMENT_YEAR);
            AddParam(cmd, "p_issue_count", posting.ISSUE_COUNT);
            AddParam(cmd, "p_application_id", posting.APPLICATION_ID);
            AddParam(cmd, "p_endorsement_no", posting.ENDORSEMENT_NO);
        }

        /// <summary>
        /// Maps a C# null to DBNull.Value so the statement receives SQL NULL. The parameter type
        /// follows the runtime type of the value, so the same column may be bound as a string in
        /// one method and as the model's own type in another.
        /// </summary>
        private static void AddParam(OracleCommand cmd, string name, object value)
        {
            cmd.Parameters.Add(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Runs a SELECT on the shared command, which already sits on the method's open connection,
        /// and returns its rows in a new DataTable.
        /// </summary>
        private static DataTable ExecuteQuery(string sql, OracleCommand cmd)
        {
            cmd.CommandText = sql;
            DataTable dt = new DataTable();
            try
            {
                new OracleDataAdapter(cmd).Fill(dt);
            }
            finally
            {
                // Clearing in finally, even when Fill throws, keeps the bound names of one
                // statement from staying on the shared command when the next one is built.
                cmd.Parameters.Clear();
            }
            return dt;
        }

        /// <summary>
        /// Runs an INSERT, UPDATE or DELETE on the shared command and then clears its parameters,
        /// also in finally, so the next statement starts with none.
        /// </summary>
        private static void ExecuteDML(string sql, OracleCommand cmd)
        {
            cmd.CommandText = sql;
            try
            {
                // The returned row count is discarded, so a statement that changes no rows counts
                // as a success.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
    }
}
