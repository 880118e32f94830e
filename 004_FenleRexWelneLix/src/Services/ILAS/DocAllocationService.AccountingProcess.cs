/*
 * Posts a document's unit-linked allocation rows to the ledger through accounting matrices and
 * marks the rows as posted. CallAccountingProcess builds one PostingDataModel from the document
 * header. It hands that model first to CallAllocationDetailAccounting, which posts detail rows not
 * mapped fund-wise, and then to CallFundWiseAccounting, which posts breakup rows per fund. Both
 * steps overwrite the shared model row by row. For each row they fill model.keys, resolve and
 * check the posting period, and run every mapped matrix. When the SINGLE_ADVICE_FOR_UNIT_ALLOC
 * reserve word is "Y", all matrix runs in one call build a single advice, which is then stamped,
 * turned into a voucher and written to posting history.
 */
using DevExpress.Office.Utils;
using LinqToExcel;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using String = System.String;
using static FenleRex.WelneLix.Services.GLAS.AccountingMatrixService;
using FenleRex.WelneLix.Services.GLApp;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;




namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Posts the document's breakup rows fund by fund and sets their allocation and unit
        /// posting tags. The model must already be filled from the document. Its type, fund,
        /// allocation and key fields are overwritten for each row, so after the call they hold the
        /// last processed row's values. Every query and update runs on the given command, so all of
        /// it belongs to the caller's transaction.
        /// </summary>
        public void CallFundWiseAccounting(PostingDataModel model, DocumentHeaderModelILAS DocObj, List<AllocationTransactionTypeDataModel> TransTypes, OracleCommand command, bool FromFullSurrender = false)
        {

            PostingServiceILAS PostService = new PostingServiceILAS();
            AccountingMatrixService Service = AccountingMatrixService.GetInstance();

            List<String> list = new List<String>();


            // These five column names are copied from each row into model.keys for the matrix.
            // Each must be a column of the query below, because row[str] is read for every name.
            List<String> MatrixKeys = new List<string>();
            MatrixKeys.Add("ALLOCATION_ID");
            MatrixKeys.Add("SUB_SERIAL_NO");
            MatrixKeys.Add("TRANSACTION_TYPE");
            MatrixKeys.Add("ALLOCATION_TYPE");
            MatrixKeys.Add("FUND_CODE");


            // The query selects the document's rows (its where params, applied with alias a). A
            // row is taken when its allocation is unposted and its DEDUCTION_TYPE is 'A', or when
            // its units are unposted, and only if TOTAL_NET_AMOUNT is non-zero. FUND_SETUP_T
            // supplies the fund description, and ordering by fund code keeps one fund's rows
            // together.
            StringBuilder qry = new StringBuilder("select  ");
            qry.Append(" ALLOCATION_ID, SUB_SERIAL_NO, TRANSACTION_TYPE, ALLOCATION_TYPE, a.FUND_CODE, b.FUND_DESC ");
            qry.Append(" , to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE  ");
            qry.Append(" ,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC, trans_type.TYPE_DESC TRANSACTION_TYPE_DESC,MONTH_NO ");
            qry.Append(" from IL_DOC_ALLOC_DTL_BREAKUP_T a ");
            qry.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON (a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE) ");
            qry.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T trans_type ON (a.ORG_ID = trans_type.ORG_ID and a.TRANSACTION_TYPE = trans_type.TYPE_CODE) ");
            qry.Append(" , FUND_SETUP_T b ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append("  ");
            // NVL makes a null tag count as 'N', so rows never tagged are unposted. A row whose
            // allocation tag is already set still returns here while its unit tag is null.
            qry.Append(" and ((").Append(DBSyntax.NVL).Append("(a.ALLOCATION_POSTING_TAG,'N')='N' and a.DEDUCTION_TYPE='A')  or  (").Append(DBSyntax.NVL).Append("(a.UNIT_POSTING_TAG,'N')='N')) and ").Append(DBSyntax.NVL).Append("(TOTAL_NET_AMOUNT, 0) <> 0 ");
            qry.Append(" and a.ORG_ID = b.ORG_ID  ");
            qry.Append(" and a.FUND_CODE = b.FUND_CODE order by a.fund_code ");
            DataTable dbData = DB.ExecuteQuery(qry.ToString(), DocObj.GetWhereParams, command);
            AdviceHeaderModel newAdvice = null;
            // The reserve word is read once per call. When it is "Y", the advice returned by each
            // CallMatrix is passed into the next call, so every matrix of every row adds to one
            // advice.
            bool SingleAdvice = CacheManager.GetReserveWord("SINGLE_ADVICE_FOR_UNIT_ALLOC") == "Y";
            if (dbData.Rows.Count > 0)
            {
                foreach (DataRow row in dbData.Rows)
                {
                    // A DBNull column becomes "" through ToString, and Convert.ToInt32("") throws
                    // FormatException. A null in any of these numeric columns therefore stops the
                    // whole posting.
                    model.TransactionType = Convert.ToInt32(row["TRANSACTION_TYPE"].ToString());
                    model.FundCode = Convert.ToInt32(row["FUND_CODE"].ToString());
                    model.FundDesc = row["FUND_DESC"].ToString();
                    model.AllocationTypeDesc = row["ALLOCATION_TYPE_DESC"].ToString();
                    model.TransTypeDesc = row["TRANSACTION_TYPE_DESC"].ToString();
                    model.AllocationId = Convert.ToInt32(row["ALLOCATION_ID"].ToString());
                    model.SubSerialNo = Convert.ToInt32(row["SUB_SERIAL_NO"].ToString());
                    model.FundWiseTag = "Y";
                    model.MonthNo = Convert.ToInt32(row["MONTH_NO"].ToString());
                    // The rider code is used here only as part of the de-duplication key below.
                    int RiderCode = GetRiderCodeFromAllocationDetail(DocObj, model.AllocationId, model.SubSerialNo,command);

                    int AllocationCode = Convert.ToInt32(row["ALLOCATION_TYPE"].ToString());
                    // First() throws InvalidOperationException when TransTypes has no entry for
                    // the row's transaction type, so TransTypes must cover every type the query
                    // can return.
                    AllocationTransactionTypeDataModel transModel = TransTypes.FindAll(f => f.Code == model.TransactionType).First();

                    // The key decides which rows are posted: a later row with the same transaction
                    // type, fund, allocation, month and rider is skipped, so its matrix is not run
                    // and its posting tags stay unset. The parts are joined with separators, so
                    // different combinations of values give different keys.
                    string key = model.TransactionType.ToString() + "-" + model.FundCode.ToString() 
                        + "-" + model.AllocationId.ToString() + "-" + model.MonthNo.ToString() + "-" + RiderCode.ToString() ;
                    if (!list.Contains(key))
                    {
                        // For example, type 5, fund 12, allocation 3, month 2 and rider 0 give
                        // "5-12-3-2-0". SUB_SERIAL_NO is not part of the key, so a second sub
                        // serial with those same values is skipped.
                        list.Add(key);

                        #region Keys Of Database Row

                        // model.keys persists across rows and across both posting steps, so the
                        // previous row's five entries are removed before the new ones are added.
                        // The check looks only at ALLOCATION_ID, which relies on the five keys
                        // always being added and removed together, as these two loops do.
                        if (model.keys.ContainsKey("ALLOCATION_ID"))
                        {
                            foreach (string str in MatrixKeys)
                            {
                                model.keys.Remove(str);
                            }
                        }

                        foreach (string str in MatrixKeys)
                        {
                            // Values are stored as strings, and a DBNull column is stored as "".
                            model.keys.Add(str, row[str].ToString() ?? "");
                        }

                        #endregion

                        #region Sourcing fiscal Year and Fiscal period rows

                        // PostDate is text in the DateFormats.DD_MM_YYYY layout produced by the
                        // query's to_char. For a cancellation alteration it is replaced by
                        // AlterationEffectiveDate, so the period is derived from that date
                        // instead.
                        String PostDate = row["TRANSACTION_DATE"].ToString();
                        
                        if (IsAlterationTypeCancellation)
                        {
                             PostDate = AlterationEffectiveDate;
                        }

                        // This is assigned on every row, so an empty AlterationType clears any
                        // value left on the shared model.
                        if (!string.IsNullOrEmpty(AlterationType))
                            model.ALTERATION_TYPE_DESC = AlterationType;
                        else
                            model.ALTERATION_TYPE_DESC = null;


                        // A non-empty PostingDateDayEnd is used as the period date for every row.
                        // Only when it is empty is the period date derived from PostDate through
                        // GetFreezedPeriodDate.
                        String PeriodDate = PostingDateDayEnd;
                        if (string.IsNullOrEmpty(PostingDateDayEnd))
                            PeriodDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.ORG_ID, model.BRANCH_ID,
                                Convert.ToInt32(DocObj.ApplicationId), PostDate, command);
                        PeriodSetupDataModel periodModel = DocHeaderUtilityILAS.GetPeriodInfo(DocObj.OrgId, DocObj.BranchId,
                            Convert.ToInt32(DocObj.ApplicationId), PeriodDate, command);

                        // The period check runs before any matrix for this row, so whatever it
                        // does for a closed period happens before the row posts anything.
                        DocHeaderUtilityILAS.CheckForPeriodOpen(periodModel);
                        #endregion
                        // The matrices come back in a SortedList keyed by int, so the loop below
                        // runs them in ascending key order. They are chosen from the model's
                        // current field values.
                        SortedList<int, AccountingMatrixDataModel> accouintMapList = Service.GetMappedMatrix(model, command);

                        foreach (KeyValuePair<int, AccountingMatrixDataModel> item in accouintMapList)
                        {
                            // Without single advice, each CallMatrix call stands alone and its
                            // result is ignored. With it, true and the current newAdvice are
                            // passed, the result replaces newAdvice, and the first call receives
                            // null.
                            if (!SingleAdvice)
                                DocHeaderUtilityILAS.CallMatrix(model, DocObj, item.Value.MATRIX_ID, 
                                    PeriodDate, model.keys, command);
                            else
                                newAdvice = DocHeaderUtilityILAS.CallMatrix(model, DocObj, item.Value.MATRIX_ID, 
                                    PeriodDate, model.keys, command, true, newAdvice);
                        }

                        // The allocation tag is set only for types marked IsTypeAllocation. The
                        // NVL condition limits the update to rows not yet tagged. The match uses
                        // allocation, sub serial, fund and type, so rows skipped by the key check
                        // that share these values are tagged as well.
                        if (transModel.IsTypeAllocation)
                        {
                            qry = new StringBuilder("update IL_DOC_ALLOC_DTL_BREAKUP_T set ");
                            qry.Append(" ALLOCATION_POSTING_TAG='Y' ");
                            qry.Append(" ,ALLOCATION_POST_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                            qry.Append(" ,ALLOCATION_POST_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                            qry.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                            qry.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                            // The where params are applied without an alias because the update has
                            // none, and the same parameter array is bound in ExecuteDML.
                            qry.Append(" ").Append(DB.GetWhereFromParam(DocObj.GetWhereParams)).Append("  ");
                            qry.Append(" and ALLOCATION_ID='").Append(model.AllocationId).Append("'");
                            qry.Append(" and SUB_SERIAL_NO='").Append(model.SubSerialNo).Append("'");
                            qry.Append(" and FUND_CODE='").Append(model.FundCode).Append("'");
                            qry.Append(" and TRANSACTION_TYPE='").Append(model.TransactionType).Append("'");
                            qry.Append(" and ").Append(DBSyntax.NVL).Append("(ALLOCATION_POSTING_TAG,'N') = 'N' ");
                            DB.ExecuteDML(qry.ToString(), DocObj.GetWhereParams, command);
                        }


                        // The unit tag is set for every processed key, whatever its type. It is
                        // written only on rows with non-zero NO_OF_UNITS, so rows with zero or
                        // null units keep a null unit tag and still pass the unit branch of the
                        // selection query.
                        qry = new StringBuilder("update IL_DOC_ALLOC_DTL_BREAKUP_T set  ");
                        qry.Append(" UNIT_POSTING_TAG='Y' ");
                        qry.Append(" ,UNIT_POST_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        qry.Append(" ,UNIT_POST_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        qry.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        qry.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        qry.Append(" ").Append(DB.GetWhereFromParam(DocObj.GetWhereParams)).Append("  ");
                        qry.Append(" and ALLOCATION_ID='").Append(model.AllocationId).Append("'");
                        qry.Append(" and SUB_SERIAL_NO='").Append(model.SubSerialNo).Append("'");
                        qry.Append(" and FUND_CODE='").Append(model.FundCode).Append("'");
                        qry.Append(" and TRANSACTION_TYPE='").Append(model.TransactionType).Append("'");
                        qry.Append(" and ").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0) <> 0 ");
                        qry.Append(" and ").Append(DBSyntax.NVL).Append("(UNIT_POSTING_TAG,'N') = 'N' ");
                        DB.ExecuteDML(qry.ToString(), DocObj.GetWhereParams, command);


                    }
                }
            }



            // This runs once after the loop, and only when single-advice mode built an advice that
            // has detail lines. The header gets the document reference and the total debit as its
            // amount, a voucher is created from the advice, and the pair is written to posting
            // history.
            if (SingleAdvice && newAdvice != null && newAdvice.AdviceDetailFound)
            {
                string updquery = "Update GL_ADVICE_HEADER_T ";
                updquery += " set DOC_REF_NO = :DOC_REF_NO ";
                updquery += " , ADVICE_AMOUNT='" + newAdvice.TotalDebitAmount.ToString() + "' ";
                updquery += newAdvice.GetWhereCond;
                // RefNo is bound as a parameter, and a null reference is bound as DBNull, which
                // leaves DOC_REF_NO null.
                DB.ExecuteDML(updquery, new OracleParameter[] { new OracleParameter("DOC_REF_NO", (object)DocObj.RefNo ?? DBNull.Value) }, command);
                LogHelper.WriteToLog("New Advice Created "
                    + newAdvice.ADVICE_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + newAdvice.ADVICE_NO
                );
                VoucherHeaderModel vouUtilityModel = GLApp.AdviceHeaderUtility.CreateVoucherOnAdvice(
                    newAdvice, command, true);
                LogHelper.WriteToLog("New Voucher Created "
                    + vouUtilityModel.VOUCHER_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + vouUtilityModel.VOUCHER_NO
                );
                // The history row ties this document to the advice and voucher created in this
                // call.
                new PostingServiceILAS().InsertPostingHistory(DocObj, vouUtilityModel, newAdvice, command);
            }
        }




        /// <summary>
        /// Posts the document's allocation detail rows whose transaction type has a non-fund-wise
        /// matrix mapping, and sets their allocation tag. It follows the same per-row flow as
        /// CallFundWiseAccounting, but at allocation level. In single-advice mode it also links the
        /// resulting advice to the settlement header when any processed row was a surrender type.
        /// </summary>
        public void CallAllocationDetailAccounting(PostingDataModel model, DocumentHeaderModelILAS DocObj, List<AllocationTransactionTypeDataModel> TransTypes, 
            OracleCommand command, bool FirstReversal = false, bool FromFullSurrender = false)
        {

            StringBuilder qry = new StringBuilder("select  ");
            qry.Append(" ALLOCATION_ID, SUB_SERIAL_NO, TRANSACTION_TYPE, ALLOCATION_TYPE ");
            // Oracle treats '' as NULL, so row["FUND_CODE"] is DBNull and the FUND_CODE matrix key
            // is stored as "".
            qry.Append(" , to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE, '' FUND_CODE  ");
            qry.Append(" ,alloc_type.TYPE_DESC ALLOCATION_TYPE_DESC, trans_type.TYPE_DESC TRANSACTION_TYPE_DESC, a.SOURCE_REF_NO, a.BENEFIT_CODE ");
            qry.Append(" from IL_DOC_ALLOCATIONDTL_T a ");
            qry.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON (a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE) ");
            qry.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T trans_type ON (a.ORG_ID = trans_type.ORG_ID and a.TRANSACTION_TYPE = trans_type.TYPE_CODE) ");
            qry.Append("  ").Append(DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a")).Append("  ");
            // A row is taken only if its allocation tag is unset and either its PIA amount is
            // non-zero or its type is other-charges lapse. Lapse rows are taken even when their
            // amount is zero.
            qry.Append(" and (").Append(DBSyntax.NVL).Append("(ALLOCATION_POSTING_TAG,'N')='N')  ");
            qry.Append(" and (").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0  ");
            qry.Append(" or TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_OTHER_CHARGES_LAPSE).Append("') ");
            // For cancellation alterations, rows that already carry a reversal tag are left out.
            if (IsAlterationTypeCancellation)
                qry.Append(" and a.REVERSAL_TAG is null ");
            // This excludes any detail row whose allocation and sub serial number already has a
            // breakup row with a non-null unit tag, matched on the full document key.
            qry.Append(" and not exists ");
            qry.Append(" (select 'x' from il_doc_alloc_dtl_breakup_t dtl where " +
                                    "   dtl.org_id = a.org_id and dtl.branch_id = a.branch_id " +
                                    " and dtl.main_product_code = a.main_product_code and dtl.sub_product_code = a.sub_product_code " +
                                    "and dtl.takaful_type = a.takaful_type and dtl.document_type = a.document_type and dtl.document_no = a.document_no and dtl.record_type = a.record_type " +
                                    "and dtl.document_year = a.document_year and dtl.issue_count = a.issue_count " +
                                    "and dtl.endorsement_no = a.endorsement_no and dtl.application_id = a.application_id " +
                                    "and dtl.allocation_id = a.allocation_id and dtl.sub_serial_no = a.sub_serial_no " +
                                    "and dtl.unit_posting_tag is not null) ");



            // Only transaction types with at least one matrix mapping whose fund-wise tag is null
            // or 'N' pass. A type mapped both ways passes too, because EXISTS needs just one such
            // mapping.
            qry.Append(" AND EXISTS ");
            qry.Append(" (SELECT 'X' FROM IL_TRANS_TYPE_MATRIX_MAP_T trans WHERE  trans.ORG_ID = A.ORG_ID AND trans.TRANSACTION_TYPE  = A.TRANSACTION_TYPE ");
            qry.Append(" AND ").Append(DBSyntax.NVL).Append("(trans.FUND_WISE_TAG,'N') ='N' ");
            qry.Append(" ) ");

            PostingServiceILAS PostService = new PostingServiceILAS();
            AccountingMatrixService Service = AccountingMatrixService.GetInstance();
            List<String> list = new List<String>();
              


            List<String> MatrixKeys = new List<string>();
            MatrixKeys.Add("ALLOCATION_ID");
            MatrixKeys.Add("SUB_SERIAL_NO");
            MatrixKeys.Add("TRANSACTION_TYPE");
            MatrixKeys.Add("ALLOCATION_TYPE");
            MatrixKeys.Add("FUND_CODE");


            DataTable dbData = DB.ExecuteQuery(qry.ToString(), DocObj.GetWhereParams, command);
            AdviceHeaderModel newAdvice=null;
            // This flag becomes true as soon as one processed row has any of the four surrender
            // types. It is read only after the loop, in single-advice mode.
            bool SurrenderFound = false;
            bool SingleAdvice = CacheManager.GetReserveWord("SINGLE_ADVICE_FOR_UNIT_ALLOC") == "Y";
            if (dbData.Rows.Count > 0)
            {
                foreach (DataRow row in dbData.Rows)
                {
                    // Here the rider code comes from BENEFIT_CODE. It is part of the key and
                    // narrows the tag update when it is non-zero.
                    int RiderCode = row["BENEFIT_CODE"].ToString().ToInt32();
                    model.TransactionType = Convert.ToInt32(row["TRANSACTION_TYPE"].ToString());
                    model.AllocationTypeDesc = row["ALLOCATION_TYPE_DESC"].ToString();
                    model.TransTypeDesc = row["TRANSACTION_TYPE_DESC"].ToString();
                    model.AllocationId = Convert.ToInt32(row["ALLOCATION_ID"].ToString());
                    model.SubSerialNo = Convert.ToInt32(row["SUB_SERIAL_NO"].ToString());
                    model.FundWiseTag = "N";
                    // This per-row value is replaced by the class-level SourceRefNo before the
                    // settlement update at the end.
                    model.SOURCE_REF_NO = row["SOURCE_REF_NO"].ToString();

                    int AllocationCode = Convert.ToInt32(row["ALLOCATION_TYPE"].ToString());
                    // Under full surrender, adhoc contribution rows are skipped before the key is
                    // recorded, so this step neither posts nor tags them.
                    if (FromFullSurrender && AllocationCode == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                    {
                        continue;
                    }
                    // As in the fund-wise step, First() throws when TransTypes lacks the row's
                    // type.
                    AllocationTransactionTypeDataModel transModel = TransTypes.FindAll(f => f.Code == model.TransactionType).First();

                    // For example, type 7, allocation 3 and rider 0 give "7-3-0". Fund and month
                    // are not part of this key, so only the first row for each type, allocation
                    // and rider posts.
                    string key = model.TransactionType.ToString() + "-" + model.AllocationId.ToString() + "-" + RiderCode.ToString() ;
                    if (list.Contains(key))
                    {
                        continue;
                    }
                    list.Add(key);
                    // The surrender check comes after the key check, so a row skipped as a
                    // duplicate cannot set the flag.
                    if (model.TransactionType == TRANSACTION_TYPE_SURRENDER || model.TransactionType == TRANSACTION_TYPE_ADHOC_FULL_SURRENDER
                        || model.TransactionType == TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER || model.TransactionType == TRANSACTION_TYPE_TOPUP_PARTIAL_SURRENDER)
                        SurrenderFound = true;


                    #region Keys Of Database Row

                    if (model.keys.ContainsKey("ALLOCATION_ID"))
                    {
                        foreach (string str in MatrixKeys)
                        {
                            model.keys.Remove(str);
                        }
                    }

                    foreach (string str in MatrixKeys)
                    {
                        model.keys.Add(str, row[str].ToString() ?? "");
                    }

                    #endregion

                    #region Sourcing fiscal Year and Fiscal period rows

                    String PostDate = row["TRANSACTION_DATE"].ToString();


                    if (IsAlterationTypeCancellation)
                    {
                        PostDate =  AlterationEffectiveDate;
                    }

                    if(!string.IsNullOrEmpty(AlterationType))
                        model.ALTERATION_TYPE_DESC = AlterationType;
                    else
                        model.ALTERATION_TYPE_DESC = null;



                    String PeriodDate = PostingDateDayEnd;
                    if (string.IsNullOrEmpty(PostingDateDayEnd))
                        PeriodDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.ORG_ID, model.BRANCH_ID,
                        Convert.ToInt32(DocObj.ApplicationId), PostDate, command);
                    PeriodSetupDataModel periodModel = DocHeaderUtilityILAS.GetPeriodInfo(DocObj.OrgId, DocObj.BranchId, 
                        Convert.ToInt32(DocObj.ApplicationId), PeriodDate, command);

                    DocHeaderUtilityILAS.CheckForPeriodOpen(periodModel);
                    #endregion
                    SortedList<int, AccountingMatrixDataModel> accouintMapList = Service.GetMappedMatrix(model, command);

                    foreach (KeyValuePair<int, AccountingMatrixDataModel> item in accouintMapList)
                    {
                        if (!SingleAdvice)
                            DocHeaderUtilityILAS.CallMatrix(model, DocObj, item.Value.MATRIX_ID, 
                                PeriodDate, model.keys, command);
                        else
                            newAdvice = DocHeaderUtilityILAS.CallMatrix(model, DocObj, item.Value.MATRIX_ID,
                                PeriodDate, model.keys, command, true, newAdvice);
                    }

                    // Other-charges-lapse rows are tagged even though their type may not be an
                    // allocation type, which matches the selection that accepts them with a zero
                    // amount. Rows of any other non-allocation type keep a null tag and are
                    // selected again on a later run.
                    if (transModel.IsTypeAllocation  || model.TransactionType  == TRANSACTION_TYPE_OTHER_CHARGES_LAPSE)
                    {
                        qry = new StringBuilder("update IL_DOC_ALLOCATIONDTL_T set ");
                        qry.Append(" ALLOCATION_POSTING_TAG='Y' ");
                        qry.Append(" ,ALLOCATION_POST_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        qry.Append(" ,ALLOCATION_POST_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        qry.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                        qry.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                        qry.Append(" ").Append(DB.GetWhereFromParam(DocObj.GetWhereParams)).Append("  ");
                        qry.Append(" and ALLOCATION_ID='").Append(model.AllocationId).Append("'");
                        qry.Append(" and SUB_SERIAL_NO='").Append(model.SubSerialNo).Append("'");
                        qry.Append(" and TRANSACTION_TYPE='").Append(model.TransactionType).Append("'");
                        qry.Append(" and ").Append(DBSyntax.NVL).Append("(ALLOCATION_POSTING_TAG,'N') = 'N' ");
                        // A rider code of 0 adds no BENEFIT_CODE filter, so the update covers
                        // every benefit code for that allocation, sub serial and type.
                        if(RiderCode != 0)
                            qry.Append(" and BENEFIT_CODE='"+ RiderCode +"' ");
                        DB.ExecuteDML(qry.ToString(), DocObj.GetWhereParams, command);
                    }
                }
            }

            // This wrap-up mirrors the fund-wise one, with an extra settlement link built from the
            // advice key.
            if (SingleAdvice && newAdvice != null && newAdvice.AdviceDetailFound)
            {
                string updquery = "Update GL_ADVICE_HEADER_T ";
                updquery += " set DOC_REF_NO = :DOC_REF_NO ";
                updquery += " , ADVICE_AMOUNT='" + newAdvice.TotalDebitAmount.ToString() + "' ";
                updquery += newAdvice.GetWhereCond;
                DB.ExecuteDML(updquery, new OracleParameter[] { new OracleParameter("DOC_REF_NO", (object)DocObj.RefNo ?? DBNull.Value) }, command);

                // The key joins branch, advice type, trimmed fiscal year and advice number with
                // hyphens. Trimming keeps any padding of the fiscal year out of the key.
                string AdviceKey = newAdvice.BRANCH_ID.ToString() + "-" + newAdvice.ADVICE_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + newAdvice.ADVICE_NO;

                LogHelper.WriteToLog("New Advice Created " 
                    + newAdvice.ADVICE_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + newAdvice.ADVICE_NO
                );
                VoucherHeaderModel vouUtilityModel = GLApp.AdviceHeaderUtility.CreateVoucherOnAdvice(
                    newAdvice, command, true);
                LogHelper.WriteToLog("New Voucher Created "
                    + vouUtilityModel.VOUCHER_TYPE + "-" + newAdvice.FISCAL_YEAR.Trim() + "-" + vouUtilityModel.VOUCHER_NO
                );

                // The settlement link is made when any processed detail row was of a surrender
                // type, whatever the type of the final row.
                if (SurrenderFound)
                {
                    // SETT_NO is the class-level SourceRefNo, not the last row's value. A null
                    // value binds as DBNull, and SETT_NO = NULL matches no row, so then nothing is
                    // updated.
                    model.SOURCE_REF_NO = SourceRefNo;
                    string updSettHdQry = "Update IL_DOC_SETTLEMENT_HD_T ";
                    updSettHdQry += " set ADVICE_KEY = :ADVICE_KEY ";
                    updSettHdQry += " where ORG_ID=:ORG_ID AND SETT_NO=:SETT_NO";
                    DB.ExecuteDML(updSettHdQry, new OracleParameter[] {
                        new OracleParameter("ADVICE_KEY", AdviceKey),
                        new OracleParameter("ORG_ID", newAdvice.ORG_ID.ToString()),
                        new OracleParameter("SETT_NO", (object)model.SOURCE_REF_NO ?? DBNull.Value) }, command);
                }
                // Posting history is written last, after the settlement link.
                new PostingServiceILAS().InsertPostingHistory(DocObj, vouUtilityModel, newAdvice, command);
            }
        }

        /// <summary>
        /// Builds a posting model from the document header and the process model, then runs
        /// detail-level posting followed by fund-wise posting on the same model and command. The
        /// order matters: CallFundWiseAccounting sets UNIT_POSTING_TAG on breakup rows, and the
        /// detail query skips allocations whose breakup rows carry that tag. Reversing the two
        /// calls would drop those detail rows from this run.
        /// </summary>
        public void CallAccountingProcess(DocumentHeaderModelILAS DocObj, AllocationProcessDataModel ProcessModel, List<AllocationTransactionTypeDataModel> TransTypes,
            OracleCommand command, bool FirstReversal = false, bool FromFullSurrender = false)
        {


            PostingDataModel model = new PostingDataModel();
            model.IsUnitAllocation = true;
            model.APPLICATION_ID = Convert.ToInt32(DocObj.ApplicationId);
            model.ORG_ID = DocObj.OrgId;
            model.TAKAFUL_TYPE = DocObj.InsuType;
            model.REF_NO = DocObj.RefNo;
            model.BRANCH_ID = DocObj.BranchId;
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            model.PostingDocILAS = DocObj;
            model.PolicyYear = ProcessModel.PolicyYear;
            // This is the starting value. The detail step overwrites SOURCE_REF_NO with each row's
            // own value.
            model.SOURCE_REF_NO = SourceRefNo;


            // FillPostingModel runs after the fields above are set, so any field it also assigns
            // keeps the value it gives.
            DocHeaderUtilityILAS.FillPostingModel(model, DocObj);



            CallAllocationDetailAccounting(model, DocObj, TransTypes, command, FirstReversal, FromFullSurrender);
            CallFundWiseAccounting(model, DocObj, TransTypes, command, FromFullSurrender);
        }


        /// <summary>
        /// Runs the command-taking overload inside a transaction from TransactionHandler. The
        /// delegate receives the transaction's command and passes false for both boolean flags.
        /// </summary>
        public void RunMonthlyProcess(DocumentHeaderModelILAS model, string CurrentDueDate)
        {

            TransactionHandler t = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                RunMonthlyProcess(model, CurrentDueDate, false, command, false);
            };
            t.ExecuteTransaction(body);
        }

        /// <summary>
        /// Maps each of the organization's status codes to whether its monthly process tag is 'Y';
        /// a null tag counts as 'N' through NVL. An empty setup gives an empty dictionary, and a
        /// repeated status code makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<int, bool> GetDocStatusValidForMonthlyProcess(int OrgId, OracleCommand command)
        {
            Dictionary<int, bool> StatusList = new Dictionary<int, bool>();
            StringBuilder qry = new StringBuilder("select STATUS_CODE, ").Append(DBSyntax.NVL).Append("(MONTHLY_PROCESS_TAG,'N') MONTHLY_PROCESS_TAG from IL_DOC_STATUS_SETUP_T where ORG_ID = :ORG_ID ");
            DataTable dbData = DB.ExecuteQuery(qry.ToString(), new[] { new OracleParameter("ORG_ID", OrgId) }, command);
            foreach (DataRow row in dbData.Rows)
            {
                int StatusCode = Convert.ToInt32(row["STATUS_CODE"].ToString());
                bool MonthlyProcessTag = row["MONTHLY_PROCESS_TAG"].ToString() == "Y";
                StatusList.Add(StatusCode, MonthlyProcessTag);
            }
            return StatusList;
        }

        /// <summary>
        /// Groups transaction types by status code. For example, rows (10,5), (10,7) and (12,5)
        /// give {10: [5,7], 12: [5]}, and a repeated pair appears twice in its list.
        /// </summary>
        public Dictionary<int, List<int>> GetTransTypeStatusMappings(int OrgId, OracleCommand command)
        {
            Dictionary<int, List<int>> StatusList = new Dictionary<int, List<int>>();
            StringBuilder qry = new StringBuilder("select STATUS_CODE, TRANSACTION_TYPE from IL_DOC_STATUS_TRANS_TYPE_MAP_T where ORG_ID = :ORG_ID ");
            DataTable dbData = DB.ExecuteQuery(qry.ToString(), new[] { new OracleParameter("ORG_ID", OrgId) }, command);
            foreach (DataRow row in dbData.Rows)
            {
                int StatusCode = Convert.ToInt32(row["STATUS_CODE"].ToString());
                int TransType = Convert.ToInt32(row["TRANSACTION_TYPE"].ToString());
                List<int> TemList= new List<int>();
                // An existing list is taken out and added back with the new type appended, so each
                // status code keeps one list, in row order.
                if (StatusList.ContainsKey(StatusCode))
                {
                    TemList = StatusList[StatusCode];
                    StatusList.Remove(StatusCode);
                }
                TemList.Add(TransType);
                StatusList.Add(StatusCode, TemList);
            }
            return StatusList;
        }

        private List<AllocationTransactionTypeDataModel> _TransactionTypes { get; set; }
    }

}
