/*
 * Data access for commission unit processes, which draw a commission against GL advices for one
 * policy document and record it in a header table and a detail table keyed by org, branch and
 * PROCESS_ID. The lookup methods read candidate documents, saved headers, matching advices and
 * saved details. SaveHeader creates the header and returns its new PROCESS_ID, which SaveDetail,
 * UpdateDetail, DeleteDetail, LockRecord, PostRecord and UnLockRecord then use to find their rows.
 * Each write builds its SQL text by concatenation, with Quote escaping string values, and runs it
 * through a delegate handed to TransactionHandler.ExecuteTransaction. PostRecord is the step that
 * changes advice balances and calls document allocation.
 */
using System;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no state; every method builds its own parameters or SQL and its own
    /// TransactionHandler, so calls can be made on one shared instance.
    /// </summary>
    public class CommissionUnitProcessService
    {
        /*START PART CommussionProccess*/
        public DataTable GetCommissionUnitProcess(CommonParamsDataModel model)
        {
            // Bind names match the :ORG_ID and :BRANCH_ID placeholders below, so the filter values
            // go in as bind parameters rather than as query text.
            OracleParameter[] oraParams = {
                                                  new OracleParameter("ORG_ID",model.OrgId)
                                                  , new OracleParameter("BRANCH_ID", model.BranchId)
                                               };

            StringBuilder qryStr = new StringBuilder();
            qryStr.Append("select * from IL_DOC_HEADER_T a ");
            // The flag columns must equal fixed codes, with ISSUE_COUNT 1, ENDORSEMENT_NO 0 and a
            // non-null DOC_REFERENCE_KEY; results are sorted oldest first by year, then by
            // document number.
            qryStr.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID and POSTING_TAG = 'Y' and DOCUMENT_TYPE = 'P' and RECORD_TYPE='O' and ISSUE_COUNT=1 and ENDORSEMENT_NO=0 and DOC_REFERENCE_KEY is not null order by DOCUMENT_YEAR,DOCUMENT_NO ");

            return DB.ExecuteQuery(qryStr.ToString(), oraParams);
        }

        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            OracleParameter[] oraParams = {
                                                  new OracleParameter("ORG_ID",model.OrgId)
                                                  , new OracleParameter("BRANCH_ID", model.BranchId)
                                               };

            StringBuilder qryStr = new StringBuilder("select ");
            // NVL turns a null LOCK_TAG or POSTING_TAG into 'N', so callers always see a tag value
            // and never a null.
            qryStr.Append(" ORG_ID, BRANCH_ID, PROCESS_ID, DOC_REFERENCE_NO, " + DBSyntax.NVL + "(LOCK_TAG,'N') LOCK_TAG, " + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG, DOC_REFERENCE_NO_KEY ");
            // Each date is given as DD_MM_YYYY text, and LOCK_DATE and POST_DATE also get a second
            // *_DISPLAY column in DD_MON_YYYY_DASH format.
            qryStr.Append(" ,to_char(PROCESS_DATE, '" + DateFormats.DD_MM_YYYY + "') PROCESS_DATE ");
            qryStr.Append(" ,to_char(LOCK_DATE, '" + DateFormats.DD_MM_YYYY + "') LOCK_DATE ");
            qryStr.Append(" ,to_char(POST_DATE, '" + DateFormats.DD_MM_YYYY + "') POST_DATE ");
            qryStr.Append(" ,to_char(LOCK_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') LOCK_DATE_DISPLAY ");
            qryStr.Append(" ,to_char(POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE_DISPLAY ");
            qryStr.Append(" from IL_COMM_UNIT_PROCESS_HD_T ");
            // DB.GetWhereFromParam builds the filter from the same parameter array passed to
            // ExecuteQuery, so the two must stay in step.
            qryStr.Append(DB.GetWhereFromParam(oraParams));
            // Sorting by PROCESS_ID descending puts the newest process first.
            qryStr.Append(" order by PROCESS_ID desc");

            return DB.ExecuteQuery(qryStr.ToString(), oraParams);
        }
        public DataTable GetAdviceDataDecription(CommonParamsDataModel model)
        {
            OracleParameter[] oraParams = {
                                                  new OracleParameter("ORG_ID",model.OrgId)
                                                  ,new OracleParameter("BRANCH_ID", model.BranchId)
                                                  ,new OracleParameter("ADVICE_DESCRIPTION", "%" + model.RefNo + "%")
                                               };

            StringBuilder qryStr = new StringBuilder();
            // SR_NO comes from rownum and there is no ORDER BY, so the numbering follows whatever
            // order the rows are fetched in.
            qryStr.Append("select rownum as SR_NO, a.ADVICE_NO,to_char(a.ADVICE_DATE,'" + DateFormats.DD_MM_YYYY + "') ADVICE_DATE,a.ADVICE_TYPE,a.ADVICE_AMOUNT from GL_ADVICE_HEADER_T a ");
            qryStr.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID and  a.advice_description like :ADVICE_DESCRIPTION");

            return DB.ExecuteQuery(qryStr.ToString(), oraParams);
        }

        public int SaveHeader(CommissionUnitProcess model)
        {
            int MaxSrNo = 0;
            try
            {
                // These checks compare only with the empty string; a null PROCESS_DATE or
                // DOC_REFERENCE_NO gets past them.
                if (model.PROCESS_DATE == "")
                {
                    throw new CustomException("Please Insert Process Date ");
                }
                if (model.DOC_REFERENCE_NO == "")
                {
                    throw new CustomException("Please Select the Policy");
                }
                TransactionHandler solletixTransaction = new TransactionHandler();
                TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
                {
                    // The next PROCESS_ID is one more than the highest for this org and branch;
                    // with a maximum of 7 the new id is 8, and with no rows NVL gives 0, so the
                    // first id is 1.
                    StringBuilder maxSrNoQry = new StringBuilder("select  " + DBSyntax.NVL + "(max(PROCESS_ID),0)+1 from il_comm_unit_process_hd_t where ORG_ID=" + model.ORG_ID + " and BRANCH_ID=" + model.BRANCH_ID);
                    // MaxSrNo is captured by the delegate and set here, so its value can only be
                    // read after ExecuteTransaction has run the body.
                    MaxSrNo = Convert.ToInt32(DB.ExecuteQuery(maxSrNoQry.ToString(), command).Rows[0][0].ToString());
                    //SaveHeader
                    string insertTrType = "insert into il_comm_unit_process_hd_t (ORG_ID,BRANCH_ID,PROCESS_ID,PROCESS_DATE,DOC_REFERENCE_NO,DOC_REFERENCE_NO_KEY)";
                    // PROCESS_DATE text must match 'dd-mm-yyyy hh:mi A.M.', a time and meridian
                    // included; the three text columns go through Quote so a single quote inside
                    // them is doubled.
                    insertTrType += " VALUES (" + model.ORG_ID + "," + model.BRANCH_ID + "," + MaxSrNo + ",to_date('" + Quote(model.PROCESS_DATE) + "','dd-mm-yyyy hh:mi A.M.'),'" + Quote(model.DOC_REFERENCE_NO) + "','" + Quote(model.DOC_REFERENCE_NO_KEY) + "')";

                    DB.ExecuteDML(insertTrType, command);
                };
                solletixTransaction.ExecuteTransaction(trxBody);

                // The returned id is the key callers need for SaveDetail and the later detail and
                // status methods.
                return MaxSrNo;
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so a CustomException from the checks above
                // reaches the caller with its message.
                throw;
            }
        }
        public DataTable GetSavedHeader(CommissionUnitProcess model)
        {
            OracleParameter[] oraParams = {
                new OracleParameter("ORG_ID",model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                new OracleParameter("PROCESS_ID", model.PROCESS_ID)
            };

            StringBuilder qryStr = new StringBuilder();
            // PROCESS_DATE is formatted as DD_MM_YYYY text, while LOCK_TAG and POSTING_TAG come
            // back raw, possibly null, unlike the NVL forms in GetLookUp.
            qryStr.Append("select to_char(a.PROCESS_DATE,'" + DateFormats.DD_MM_YYYY + "') PROCESS_DATE,a.ORG_ID,a.BRANCH_ID,a.PROCESS_ID,a.DOC_REFERENCE_NO,a.LOCK_TAG,a.POSTING_TAG,a.DOC_REFERENCE_NO_KEY FROM IL_COMM_UNIT_PROCESS_HD_T a ");
            qryStr.Append("where a.ORG_ID = :ORG_ID and a.BRANCH_ID = :BRANCH_ID and a.PROCESS_ID= :PROCESS_ID");

            return DB.ExecuteQuery(qryStr.ToString(), oraParams);
        }

        public bool UpdateRecord(CommissionUnitProcess model)
        {
            try
            {
                TransactionHandler solletixTransaction = new TransactionHandler();
                TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
                {
                    string updateMasterTr = "UPDATE IL_COMM_UNIT_PROCESS_HD_T SET DOC_REFERENCE_NO='" + Quote(model.DOC_REFERENCE_NO) + "', DOC_REFERENCE_NO_KEY='" + Quote(model.DOC_REFERENCE_NO_KEY) + "'";
                    // Here the process date is parsed with 'dd/mm/yyyy hh:mi:ss', a different
                    // pattern from the one used in SaveHeader.
                    updateMasterTr += " ,PROCESS_DATE=to_date('" + Quote(model.PROCESS_DATE) + "','dd/mm/yyyy hh:mi:ss') WHERE PROCESS_ID=" + model.PROCESS_ID + " AND ORG_ID=" + model.ORG_ID + " AND BRANCH_ID=" + model.BRANCH_ID;
                    //UpdateMasterTr
                    DB.ExecuteDML(updateMasterTr, command);

                };
                solletixTransaction.ExecuteTransaction(trxBody);
                // Returns true only after the transaction call has finished; any failure is
                // rethrown instead of giving false.
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool SaveDetail(CommissionUnitProcess model)
        {
            try
            {
                TransactionHandler solletixTransaction = new TransactionHandler();
                TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
                {
                    // The starting serial is read using the header model's org, branch and process
                    // id, while the inserted rows below take those keys from each detail entry.
                    string maxSrNo = "select to_number(" + DBSyntax.NVL + "(max(SERIAL_NO),0)) from IL_COMM_UNIT_PROCESS_DTL_T where ORG_ID=" + model.ORG_ID + " and BRANCH_ID=" + model.BRANCH_ID + "and PROCESS_ID=" + model.PROCESS_ID + "";
                    DataTable maxDT = DB.ExecuteQuery(maxSrNo, command);
                    int maxSerialNo = int.Parse(maxDT.Rows[0][0].ToString());
                    // Serials go on from the current maximum: with a maximum of 3 and two details,
                    // the rows get 4 and 5; with no rows NVL gives 0, so numbering starts at 1.
                    maxSerialNo = maxSerialNo + 1;
                    // An empty Details list inserts nothing, yet the method still returns true.
                    foreach (var details in model.Details)
                    {
                        StringBuilder adviceDetailssQry = new StringBuilder("insert into IL_COMM_UNIT_PROCESS_DTL_T ( ");
                        adviceDetailssQry.Append("ORG_ID ");
                        adviceDetailssQry.Append(",BRANCH_ID ");
                        adviceDetailssQry.Append(",PROCESS_ID ");
                        adviceDetailssQry.Append(",SERIAL_NO ");
                        adviceDetailssQry.Append(",ADVICE_NO ");
                        adviceDetailssQry.Append(",ADVICE_TYPE ");
                        adviceDetailssQry.Append(",FISCAL_YEAR ");
                        adviceDetailssQry.Append(",DETAIL_SR_NO ");
                        adviceDetailssQry.Append(",SL_SR_NO ");
                        adviceDetailssQry.Append(",COMMISSION_AMOUNT ");
                        adviceDetailssQry.Append(",CREATED_BY ");
                        adviceDetailssQry.Append(",CREATED_DATE ) ");
                        adviceDetailssQry.Append(" values (  ");
                        // Every value, numbers included, is written as a quoted literal, so Oracle
                        // converts the text to each column's type.
                        adviceDetailssQry.Append("'" + details.ORG_ID + "'  ");
                        adviceDetailssQry.Append(",'" + details.BRANCH_ID + "'  ");
                        adviceDetailssQry.Append(",'" + details.PROCESS_ID + "' ");
                        adviceDetailssQry.Append(",'" + maxSerialNo + "'  ");
                        adviceDetailssQry.Append(",'" + Quote(details.ADVICE_NO) + "'  ");
                        adviceDetailssQry.Append(",'" + Quote(details.ADVICE_TYPE) + "'  ");
                        adviceDetailssQry.Append(",'" + Quote(details.FISCAL_YEAR) + "'  ");
                        adviceDetailssQry.Append(",'" + details.DETAIL_SR_NO + "'  ");
                        adviceDetailssQry.Append(",'" + details.SL_SR_NO + "'  ");
                        adviceDetailssQry.Append(",'" + details.COMMISSION_AMOUNT + "'  ");
                        adviceDetailssQry.Append(",'" + Quote(details.CREATED_BY) + "'  ");
                        // CREATED_DATE is taken from the database's sysdate expression, not from
                        // the client clock.
                        adviceDetailssQry.Append("," + DBSyntax.GetSysdateSyntax() + "");
                        adviceDetailssQry.Append(")");
                        DB.ExecuteDML(adviceDetailssQry.ToString(), command);
                        // The counter goes up after each insert so every detail in this call gets
                        // its own serial.
                        maxSerialNo = maxSerialNo + 1;
                    }
                };
                solletixTransaction.ExecuteTransaction(trxBody);

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public DataTable GetSavedDetail(CommissionUnitProcessDetailModel model)
        {
            OracleParameter[] oraParams = {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                new OracleParameter("PROCESS_ID", model.PROCESS_ID)
            };

            // SR_NO is a display row number from rownum and is separate from the stored SERIAL_NO
            // used to address rows.
            string qryStr = "select rownum as SR_NO,a.ORG_ID, a.BRANCH_ID,a.PROCESS_ID,a.SERIAL_NO,a.ADVICE_NO,a.ADVICE_TYPE, a.FISCAL_YEAR, a.SL_SR_NO, a.DETAIL_SR_NO,a.COMMISSION_AMOUNT FROM IL_COMM_UNIT_PROCESS_DTL_T a ";
            qryStr += "where a.ORG_ID = :ORG_ID and a.BRANCH_ID = :BRANCH_ID and a.PROCESS_ID = :PROCESS_ID";

            return DB.ExecuteQuery(qryStr, oraParams);
        }
        public void UpdateDetail(CommissionUnitProcess record)
        {
            TransactionHandler solletixTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
            {
                foreach (var details in record.Details)
                {
                    // A commission may not exceed the advice amount minus what is already
                    // adjusted; with ADVICE_AMOUNT 1000 and ADJUSTED_AMOUNT 300, 700 is allowed
                    // and 800 throws.
                    if (details.COMMISSION_AMOUNT > (details.ADVICE_AMOUNT - details.ADJUSTED_AMOUNT))
                    {
                        double b = (details.ADVICE_AMOUNT - details.ADJUSTED_AMOUNT);
                        // The check runs per detail inside the loop, so updates for earlier
                        // details have already been sent on the same command when a later one
                        // throws.
                        throw new CustomException("Commission Amount (" + details.COMMISSION_AMOUNT + ") cannot be greater then (A-B) Remaining Amount (" + b + ") on Serial # " + details.SERIAL_NO);
                    }
                    StringBuilder updateQry = new StringBuilder("UPDATE IL_COMM_UNIT_PROCESS_DTL_T SET  ");
                    updateQry.Append("COMMISSION_AMOUNT=" + details.COMMISSION_AMOUNT + " , ");
                    updateQry.Append("MODIFIED_BY='" + Quote(details.MODIFIED_BY) + "' , ");
                    updateQry.Append("MODIFIED_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                    // The row filter joins the detail's own GetWhereCond text with this PROCESS_ID
                    // and SERIAL_NO, so GetWhereCond has to start the WHERE clause.
                    updateQry.Append(details.GetWhereCond);
                    updateQry.Append(" and PROCESS_ID=" + record.PROCESS_ID + "  ");
                    updateQry.Append(" AND SERIAL_NO='" + details.SERIAL_NO + "'  ");
                    DB.ExecuteDML(updateQry.ToString(), command);
                }
            };
            solletixTransaction.ExecuteTransaction(trxBody);
        }

        public void DeleteDetail(CommissionUnitProcess record)
        {
            TransactionHandler solletixTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
            {
                StringBuilder updateQry = new StringBuilder("delete from IL_COMM_UNIT_PROCESS_DTL_T  ");
                updateQry.Append("where ORG_ID=" + record.ORG_ID + "  ");
                updateQry.Append("and BRANCH_ID=" + record.BRANCH_ID + "  ");
                updateQry.Append("and PROCESS_ID=" + record.PROCESS_ID + "  ");
                // Only the first detail's SERIAL_NO is used, so one call deletes at most one
                // detail row and ignores any other entries.
                updateQry.Append("AND SERIAL_NO=" + record.Details[0].SERIAL_NO + "");
                DB.ExecuteDML(updateQry.ToString(), command);
            };
            solletixTransaction.ExecuteTransaction(trxBody);
        }

        public void LockRecord(CommissionUnitProcess record)
        {
            TransactionHandler solletixTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
            {
                // Commission amounts are checked and saved through UpdateDetail, which builds its
                // own TransactionHandler, before the lock tag is written; if its check throws out
                // of this delegate, the header update below does not run.
                UpdateDetail(record);
                StringBuilder updateQry = new StringBuilder("UPDATE IL_COMM_UNIT_PROCESS_HD_T SET  ");
                // The tag is whatever value the caller put in record.LOCK_TAG, so this method only
                // writes a given state and does not set one itself.
                updateQry.Append("LOCK_TAG='" + Quote(record.LOCK_TAG) + "' , ");
                updateQry.Append("LOCK_BY='" + Quote(record.LOCK_BY) + "' , ");
                updateQry.Append("LOCK_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                updateQry.Append("where ORG_ID=" + record.ORG_ID + "  ");
                updateQry.Append("and BRANCH_ID=" + record.BRANCH_ID + "  ");
                updateQry.Append("and PROCESS_ID=" + record.PROCESS_ID + "  ");
                DB.ExecuteDML(updateQry.ToString(), command);
            };
            solletixTransaction.ExecuteTransaction(trxBody);
        }

        public void PostRecord(CommissionUnitProcess record)
        {
            TransactionHandler solletixTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
            {
                double TotalCommissionAmount = 0;
                StringBuilder updateAdviceQry = new StringBuilder("");
                foreach (var details in record.Details)
                {
                    double commissionAmount = details.COMMISSION_AMOUNT;
                    // Each commission is added to the advice's ADJUSTED_AMOUNT, with a null taken
                    // as 0; this is the amount UpdateDetail later subtracts when it checks the
                    // remaining balance.
                    updateAdviceQry = new StringBuilder(" update GL_ADVICE_SUB_LEDGER_T set ADJUSTED_AMOUNT = " + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)+" + commissionAmount + " "+ details.GetWhereCond);
                       
                    DB.ExecuteDML(updateAdviceQry.ToString(), command);
                    // The running total is what goes to allocation; details of 200 and 150 pass
                    // 350.
                    TotalCommissionAmount = (TotalCommissionAmount + commissionAmount);
                }

                DocAllocationService docAllocationService = new DocAllocationService();
                DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.DOC_REFERENCE_NO_KEY);
                // The first call only gives the record and document type for the reference key;
                // the full document is then loaded on the same command so it joins this
                // transaction.
                DocumentHeaderModelILAS docObject = DocHeaderUtilityILAS.GetDocObj(record.DOC_REFERENCE_NO_KEY, docHeader.RecordType, docHeader.DocType, command, true, true, false, false, null);
                // Allocation runs after every advice adjustment is sent and before the posting tag
                // is set, all through the one command.
                docAllocationService.ProcessForCommissionUnitProcess(docObject, TotalCommissionAmount, command);
                // The same builder variable is reused for the header update that stores the
                // posting tag, user and date.
                updateAdviceQry = new StringBuilder("UPDATE IL_COMM_UNIT_PROCESS_HD_T SET  ");
                updateAdviceQry.Append("POSTING_TAG='" + Quote(record.POSTING_TAG) + "' , ");
                updateAdviceQry.Append("POSTED_USER_NAME='" + Quote(record.POSTED_USER_NAME) + "' , ");
                updateAdviceQry.Append("POST_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                updateAdviceQry.Append("where ORG_ID=" + record.ORG_ID + "  ");
                updateAdviceQry.Append("and BRANCH_ID=" + record.BRANCH_ID + "  ");
                updateAdviceQry.Append("and PROCESS_ID=" + record.PROCESS_ID + "  ");
                DB.ExecuteDML(updateAdviceQry.ToString(), command);
            };
            solletixTransaction.ExecuteTransaction(trxBody);
        }

        public void UnLockRecord(CommissionUnitProcess record)
        {
            TransactionHandler solletixTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody trxBody = delegate (OracleCommand command)
            {
                // Writes the lock fields the same way LockRecord does but without saving details;
                // LOCK_DATE is set to the current sysdate here as well.
                string updateQry = "UPDATE IL_COMM_UNIT_PROCESS_HD_T SET  ";
                updateQry += "LOCK_TAG='" + Quote(record.LOCK_TAG) + "' , ";
                updateQry += "LOCK_BY='" + Quote(record.LOCK_BY) + "' , ";
                updateQry += "LOCK_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                updateQry += "where ORG_ID=" + record.ORG_ID + "  ";
                updateQry += "and BRANCH_ID=" + record.BRANCH_ID + "  ";
                updateQry += "and PROCESS_ID=" + record.PROCESS_ID + "  ";
                DB.ExecuteDML(updateQry, command);
            };
            solletixTransaction.ExecuteTransaction(trxBody);
        }

        /*END OF CommussionProccess*/

        private static string Quote(object value)
        {
            // Convert.ToString turns null into an empty string, and each single quote is doubled
            // so the value fits inside a SQL string literal, for example a'b becomes a''b.
            return Convert.ToString(value).Replace("'", "''");
        }

    }



    /// <summary>
    /// Plain data holder with a name, an integer id and a nested Hierarchy object; it has no
    /// behaviour and nothing in this class reads it.
    /// </summary>
    public class CustomerApiAgentChannelModelInfoDataModel
    {
        public string ModelName { get; set; }
        public int ModelId { get; set; }
        public CustomerApiAgentChannelModelHierarchyInfoDataModel Hierarchy { get; set; }
    }
}
