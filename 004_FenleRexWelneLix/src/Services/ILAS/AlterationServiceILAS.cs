/*
 * Creates and posts policy alterations for ILAS documents kept in IL_DOC_HEADER_T and its related
 * tables. CreateAlteration builds a header key from posted parameters and reads the highest
 * endorsement number through GetLastAlterationDocNo. GetLastAlterationRefNo refuses to continue
 * while the latest alteration is unposted. Then, in one transaction, it creates "P" and "O" copies
 * at endorsement number plus one and copies current values into the *_OLD columns. The
 * PostingProcessForAlteration* methods each handle one alteration type at posting time: most load
 * the "O" and "P" records for one reference key, delete the "P" rows in the affected tables, copy
 * them again from "O", then update tags, allocation installments, status or history.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using System.Data.OleDb;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using FenleRex.WelneLix.Models;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Stateless except for the instance posting methods; the static members build and inspect
    /// alteration headers, and the instance members post an alteration using the caller's
    /// OracleCommand, so their writes join the caller's transaction.
    /// </summary>
    public class AlterationServiceILAS
    {


        /// <summary>
        /// Copies the posted key fields (o, p2 to p13, as named) into a header model and deletes
        /// that document through DocHeaderUtilityILAS. Convert.ToInt32 returns 0 for a null field
        /// and throws FormatException for non-numeric text, so a bad org, branch or product code
        /// fails before any delete.
        /// </summary>
        public static void DeleteDocument(PostingDataModel model)
        {
            CommonParamsDataModelForPost ParamsPost = model.ParamsPost;
            DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsPost.o),
                BranchId = Convert.ToInt32(ParamsPost.p2),
                MainProductCode = Convert.ToInt32(ParamsPost.p3),
                SubProductCode = Convert.ToInt32(ParamsPost.p12),
                InsuType = ParamsPost.p4,
                DocType = ParamsPost.p5,
                DocNo = ParamsPost.p6,
                RecordType = ParamsPost.p7,
                Year = ParamsPost.p8,
                IssueCount = ParamsPost.p9,
                EndorsementNo = ParamsPost.p10,
                ApplicationId = ParamsPost.p11,
                RefNo = ParamsPost.p13
            };
            DocHeaderUtilityILAS.DeleteDocument(docHeader);
        }
        /// <summary>
        /// Returns the highest ENDORSEMENT_NO among header rows that share the model's keys except
        /// endorsement, or 0 when none match. For example, rows at endorsements 0, 1 and 2 give 2,
        /// and CreateAlteration then creates endorsement 3. The optional filters narrow the set to
        /// one alteration type, to posted rows, or, for fund change, to rows whose day-end process
        /// has run.
        /// </summary>
        public static int GetLastAlterationDocNo(DocumentHeaderModelILAS model, OracleCommand command = null, string AlterationType = null, bool IsPosted = false)
        {
            StringBuilder strSql = new StringBuilder(@" select ");
            strSql.Append(DBSyntax.NVL);
            strSql.Append(@"(MAX(ENDORSEMENT_NO),0) from IL_DOC_HEADER_T ");
            // The WHERE text and the bind list below come from the same parameter array, so
            // placeholder names and values stay in step.
            strSql.Append(DB.GetWhereFromParam(model.GetWhereParamsWihoutEndorsement));
            // A new list is built so the extra alteration-type parameter is added here and not to
            // the model's array.
            List<OracleParameter> bindParams = new List<OracleParameter>(model.GetWhereParamsWihoutEndorsement);
            if (!string.IsNullOrEmpty(AlterationType))
            {
                strSql.Append(" and ALTERATION_TYPE=:P_ALTERATION_TYPE ");
                bindParams.Add(new OracleParameter("P_ALTERATION_TYPE", AlterationType));
            }
            if (IsPosted)
                strSql.Append(" and POSTING_TAG='Y' ");
            // The extra day-end filter is keyed only on the type value, so it is added whenever
            // AlterationType equals the fund change constant.
            if (AlterationType == ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE)
                strSql.Append(" and DAY_END_PROCESS_TAG='Y' ");

            DataTable dt = DB.ExecuteQuery(strSql.ToString(), bindParams.ToArray(), command);
            // MAX without GROUP BY yields one row, and NVL turns an empty match into 0, so the
            // value parsed here is numeric when the query succeeds.
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            else
                return 0;
        }

        /// <summary>
        /// Same maximum endorsement lookup, but it accepts several alteration types and counts only
        /// alterations dated on or before EffectiveDate. The result is 0 when nothing qualifies.
        /// </summary>
        public static int GetLastFinancialAlterationDocNo(DocumentHeaderModelILAS model, string[] AlterationType = null, bool IsPosted = false, string EffectiveDate = null, OracleCommand command = null)
        {
            // Defaults to today as dd/MM/yyyy text; a caller-supplied date must be in the same
            // day/month/year form, because it is parsed by to_date with DateFormats.DD_MM_YYYY
            // below.
            if (string.IsNullOrEmpty(EffectiveDate))
                EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");

            StringBuilder strSql = new StringBuilder(@" select ");
            strSql.Append(DBSyntax.NVL);
            strSql.Append(@"(MAX(ENDORSEMENT_NO),0) from IL_DOC_HEADER_T ");
            strSql.Append(DB.GetWhereFromParam(model.GetWhereParamsWihoutEndorsement));
            List<OracleParameter> bindParams = new List<OracleParameter>(model.GetWhereParamsWihoutEndorsement);
            
            if (AlterationType != null)
            {
                // Each type gets its own numbered bind name. For types {"X","Y"} the clause
                // becomes "in (:P_ALTERATION_TYPE0,:P_ALTERATION_TYPE1)" with matching parameters
                // P_ALTERATION_TYPE0="X" and P_ALTERATION_TYPE1="Y".
                string[] bindNames = AlterationType.Select((x, i) => ":P_ALTERATION_TYPE" + i).ToArray();
                // An empty array produces "in (null)", which matches no row, so the method returns
                // 0; a null array skips the type filter entirely.
                strSql.Append(" and ALTERATION_TYPE in (" + (bindNames.Length > 0 ? String.Join(",", bindNames) : "null") + ") ");
                bindParams.AddRange(AlterationType.Select((x, i) => new OracleParameter("P_ALTERATION_TYPE" + i, x)));
            }
            if (IsPosted)
                strSql.Append(" and POSTING_TAG='Y' ");
            // trunc drops the time of day, so an alteration made at any hour on the effective date
            // is still counted.
            strSql.Append(" and trunc(ALTERATION_DATE) <= to_date(:P_EFFECTIVE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            bindParams.Add(new OracleParameter("P_EFFECTIVE_DATE", EffectiveDate));

            DataTable dt = DB.ExecuteQuery(strSql.ToString(), bindParams.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            else
                return 0;
        }
        /// <summary>
        /// Reads the reference number and tags of the header row at MaxEndorsementNo and returns
        /// DOC_REFERENCE_NO, or null when no row exists. It throws if that row is unposted,
        /// unrejected and not the caller's own reference, which blocks starting a new alteration on
        /// top of a pending one.
        /// </summary>
        public static string GetLastAlterationRefNo(DocumentHeaderModelILAS model, int MaxEndorsementNo, string CurrentRefNo = null)
        {
            string MaxRefNo = null;
            // NVL turns missing tags into 'N', so a null POSTING_TAG is treated the same as an
            // explicit 'N' in the checks below.
            string sql = " select DOC_REFERENCE_NO, " + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG, " 
                + DBSyntax.NVL + "(REJECTED_TAG,'N') REJECTED_TAG, "
                + DBSyntax.NVL + "(RETURN_TAG,'N') RETURN_TAG "
                + " from IL_DOC_HEADER_T " + DB.GetWhereFromParam(model.GetWhereParamsWihoutEndorsement)
                + " and ENDORSEMENT_NO=:P_ENDORSEMENT_NO ";
            List<OracleParameter> bindParams = new List<OracleParameter>(model.GetWhereParamsWihoutEndorsement);
            // The endorsement number is bound as text; it comes from GetLastAlterationDocNo, so 0
            // selects the endorsement-zero row when there are no alterations yet.
            bindParams.Add(new OracleParameter("P_ENDORSEMENT_NO", MaxEndorsementNo.ToString()));
            DataTable dt = DB.ExecuteQuery(sql, bindParams.ToArray(), null);
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; column 0 is DOC_REFERENCE_NO from the select list.
                MaxRefNo = dt.Rows[0][0].ToString();
                bool PostedTag = dt.Rows[0]["POSTING_TAG"].ToString() == "Y" ? true : false;
                bool RejectTag = dt.Rows[0]["REJECTED_TAG"].ToString() == "Y" ? true : false;
                bool ReturnTag = dt.Rows[0]["RETURN_TAG"].ToString() == "Y" ? true : false;


                // With the default CurrentRefNo of null, any unposted, unrejected latest row
                // throws. For example, POSTING_TAG 'N', REJECTED_TAG 'N' and a different reference
                // throws, while the same case with REJECTED_TAG 'Y' returns the reference.
                if (!PostedTag && MaxRefNo != CurrentRefNo && !RejectTag)
                    throw new CustomException("Unable to Proceed, Last Alteration is not Posted");
            }
            return MaxRefNo;
        }
        /// <summary>
        /// Prepares the model for the next endorsement and returns the header to load from. It
        /// reads the "O" policy document for model.REF_NO, finds its highest endorsement and that
        /// endorsement's reference, and sets REF_NO, IsAlteration, NewEndorsementNo and NewDocNo on
        /// the model.
        /// </summary>
        public static DocumentHeaderModelILAS GetLastAlteration(PostingDataModel model)
        {
            DocumentHeaderModelILAS PolicyDocObj = DocHeaderUtilityILAS.GetDocObj(model.REF_NO
               , "O", ProjectGlobalValues.DOC_TYPE_POLICY);
            int MaxEndorsementNo = GetLastAlterationDocNo(PolicyDocObj);
            // Throws when the latest alteration is still pending, so the model is left unchanged
            // in that case.
            string MaxDocRefNo = GetLastAlterationRefNo(PolicyDocObj, MaxEndorsementNo);
            model.REF_NO = MaxDocRefNo;
            model.IsAlteration = true;
            model.NewEndorsementNo = MaxEndorsementNo + 1;
            model.NewDocNo = PolicyDocObj.DocNo;

            DocumentHeaderModelILAS docForGetting = DocHeaderUtilityILAS.GetDocObj(model.REF_NO
           , "O", ProjectGlobalValues.DOC_TYPE_POLICY);

            // IsAlteration was just set to true, so the choice rests on the endorsement. A maximum
            // of 0 gives NewEndorsementNo 1 and returns the "O" record; a maximum of 2 gives 3 and
            // returns the "P" record.
            if (model.IsAlteration && Convert.ToInt32(model.NewEndorsementNo) > 1)
                docForGetting = DocHeaderUtilityILAS.GetDocObj(model.REF_NO
                , "P", ProjectGlobalValues.DOC_TYPE_POLICY);

            return docForGetting;

        }

        /// <summary>
        /// Builds the key from posted parameters, finds the latest endorsement on the policy's "O"
        /// record, and then, in one transaction, creates the new alteration as "P" and "O"
        /// documents and snapshots old values. Returns the "O" alteration header, or null if the
        /// transaction body never assigns it.
        /// </summary>
        public static DocumentHeaderModelILAS CreateAlteration(PostingDataModel model)
        {
            CommonParamsDataModelForPost ParamsPost = model.ParamsPost;
            DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsPost.o),
                BranchId = Convert.ToInt32(ParamsPost.p2),
                MainProductCode = Convert.ToInt32(ParamsPost.p3),
                SubProductCode = Convert.ToInt32(ParamsPost.p12),
                InsuType = ParamsPost.p4,
                DocType = ParamsPost.p5,
                DocNo = ParamsPost.p6,
                RecordType = ParamsPost.p7,
                Year = ParamsPost.p8,
                IssueCount = ParamsPost.p9,
                EndorsementNo = ParamsPost.p10,
                ApplicationId = ParamsPost.p11,
                RefNo = ParamsPost.p13
            };
            model.PostingDocILAS = docHeader;
            // FillKeys runs after PostingDocILAS is set and before docHeader.ReferenceKey is read
            // for the policy lookup.
            DocHeaderUtilityILAS.FillKeys(model);
            DocumentHeaderModelILAS PolicyDocObj = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
                , "O", ProjectGlobalValues.DOC_TYPE_POLICY);
            DocumentHeaderModelILAS AlterationDoc = null;
            // Both lookups run before the transaction opens, so a pending-alteration exception
            // stops creation before any write.
            int MaxEndorsementNo = GetLastAlterationDocNo(PolicyDocObj);
            string MaxDocRefNo = GetLastAlterationRefNo(PolicyDocObj, MaxEndorsementNo);

            TransactionHandler tranMain = new TransactionHandler();
            TransactionHandler.TransactionBody tranBodyMain =
            delegate (OracleCommand command)
            {

                // The source reference and endorsement are set to the latest alteration, and the
                // new document gets the next endorsement number. For example, a latest endorsement
                // of 4 creates endorsement 5.
                model.REF_NO = MaxDocRefNo;
                model.IsAlteration = true;
                model.PostingDocILAS.EndorsementNo = MaxEndorsementNo.ToString();
                model.NewEndorsementNo = MaxEndorsementNo + 1;
                model.NewDocNo = PolicyDocObj.DocNo;
                model.DOC_TYPE = ProjectGlobalValues.DOC_TYPE_POLICY;
                model.NewRecordType = "P";
                model.COVER_TYPE = "WD";
                // The first copy is written with record type "P" and cover type "WD".
                DocHeaderUtilityILAS.CreateDocument(model, command);


                // The second copy is written with record type "O" and cover type "WHD", reusing
                // the same model, so these fields must be changed before the second
                // CreateDocument.
                model.NewRecordType = "O";
                model.COVER_TYPE = "WHD";

                // The two column lists pair up item by item: ITEM_STATUS and ENDORSEMENT_TAG get
                // the quoted literal 'E' in the "O" copy. Entries must be kept in the same order
                // and count in both arrays.
                model.SwappingCols = new string[] { "ITEM_STATUS", "ENDORSEMENT_TAG" };
                model.WithSwappingCols = new string[] { "'E'", "'E'"};
                // AlterationDoc is captured from this second call; the _OLD updates below are
                // keyed on it, and it is the method's return value.
                AlterationDoc = DocHeaderUtilityILAS.CreateDocument(model, command);

                DocHeaderUtilityILAS.UpdateOldContributionOnAlteration(AlterationDoc, command);

                // Copies each current header column into its _OLD twin on the new alteration. The
                // WHERE clause leaves out record type, so both the "P" and "O" rows of this
                // endorsement get the snapshot.
                StringBuilder strSql = new StringBuilder(@"update IL_DOC_HEADER_T ");
                strSql.Append(@" set AGE1_OLD= AGE1  ");
                strSql.Append(@" ,DOB1_OLD = DOB1  ");
                strSql.Append(@" ,GENDER1_OLD = GENDER1  ");
                strSql.Append(@" ,POLICY_TERM_OLD = POLICY_TERM ");
                strSql.Append(@" ,PAYMENT_TERM_OLD = PAYMENT_TERM ");
                strSql.Append(@" ,PAYMENT_MODE_OLD = PAYMENT_MODE ");
                strSql.Append(@" ,SUM_COVERED_INDEX_OLD = SUM_COVERED_INDEX ");
                strSql.Append(@" ,CONTRIBUTION_INDEX_OLD = CONTRIBUTION_INDEX ");
                strSql.Append(@" ,COVER_MULTIPLE_OLD = COVER_MULTIPLE ");
                strSql.Append(@" ,CNIC_NO_OLD = CNIC_NO ");
                strSql.Append(@" ,NAME1_OLD = NAME1 ");
                strSql.Append(@" ,MIDDLE_NAME1_OLD = MIDDLE_NAME1 ");
                strSql.Append(@" ,LAST_NAME1_OLD = LAST_NAME1 ");
                strSql.Append(@" ,AUTO_RENEWAL_TOPUP_TAG_OLD = AUTO_RENEWAL_TOPUP_TAG ");
                strSql.Append(DB.GetWhereFromParam(AlterationDoc.GetWhereParamsWihoutRecordType));

                DB.ExecuteDML(strSql.ToString(), AlterationDoc.GetWhereParamsWihoutRecordType, command);


                // Same snapshot for the client professional details, again across both record
                // types of the new endorsement.
                strSql = new StringBuilder(@"update IL_DOC_CLIENT_PROF_INFO_T ");
                strSql.Append(@" set OCCUPATION_OLD= OCCUPATION,  ");
                strSql.Append(@" LENGTH_OF_SERVICE_OLD=LENGTH_OF_SERVICE, ");
                strSql.Append(@" RETIREMENT_AGE_OLD=RETIREMENT_AGE, ");
                strSql.Append(@" COVERED_IN_PENSION_SCHEME_OLD=COVERED_IN_PENSION_SCHEME, ");
                strSql.Append(@" EMPLOYMENT_CLASS_OLD=EMPLOYMENT_CLASS, ");
                strSql.Append(@" TYPE_OF_EMPLOYMENT_OLD=TYPE_OF_EMPLOYMENT, ");
                strSql.Append(@" NATURE_OF_BUSINESS_OLD=NATURE_OF_BUSINESS, ");
                strSql.Append(@" ANNUAL_SALARY_OLD=ANNUAL_SALARY, ");
                strSql.Append(@" AVERAGE_MONTHLY_INCOME_OLD=AVERAGE_MONTHLY_INCOME, ");
                strSql.Append(@" WORKING_TAG_OLD=WORKING_TAG, ");
                strSql.Append(@" CLIENT_CATEGORY_OLD=CLIENT_CATEGORY, ");
                strSql.Append(@" EMPLOYER_DETAIL_OLD=EMPLOYER_DETAIL, ");
                strSql.Append(@" COMMENTS_OLD=COMMENTS, ");
                strSql.Append(@" DAILY_DUTIES_OLD=DAILY_DUTIES ");
                strSql.Append(DB.GetWhereFromParam(AlterationDoc.GetWhereParamsWihoutRecordType));

                DB.ExecuteDML(strSql.ToString(), AlterationDoc.GetWhereParamsWihoutRecordType, command);

                // Same snapshot for the client personal details, including name, body measures,
                // identity number and age.
                strSql = new StringBuilder(@"update IL_DOC_CLIENT_PERS_INFO_T ");
                strSql.Append(@" set FIRST_NAME_OLD = FIRST_NAME  ");
                strSql.Append(@" ,MIDDLE_NAME_OLD = MIDDLE_NAME  ");
                strSql.Append(@" ,LAST_NAME_OLD = LAST_NAME ");
                strSql.Append(@" ,HEIGHT_OLD = HEIGHT ");
                strSql.Append(@" ,HEIGHT_INCHES_OLD = HEIGHT_INCHES ");
                strSql.Append(@" ,HEIGHT_SCALE_OLD = HEIGHT_SCALE ");
                strSql.Append(@" ,WEIGHT_OLD = WEIGHT ");
                strSql.Append(@" ,WEIGHT_SCALE_OLD = WEIGHT_SCALE ");
                strSql.Append(@" ,BMI_OLD = BMI ");
                strSql.Append(@" ,CNIC_NO_OLD = CNIC_NO ");
                strSql.Append(@" ,DOB_OLD = DOB ");
                strSql.Append(@" ,AGE_OLD = AGE ");
                strSql.Append(@" ,GENDER_OLD = GENDER ");
                strSql.Append(@" ,TITLE_OLD = TITLE ");
                strSql.Append(DB.GetWhereFromParam(AlterationDoc.GetWhereParamsWihoutRecordType));

                DB.ExecuteDML(strSql.ToString(), AlterationDoc.GetWhereParamsWihoutRecordType, command);

                var docAllocationService = new DocAllocationService();
                // Installments are copied from the allocation data into the new document inside
                // the same command, so they roll back with the rest if a later step fails.
                docAllocationService.CopyAllocationInstallmentsToDocInstallments(AlterationDoc,command);

                // Removes attachment and alteration comment rows for both record types of the new
                // endorsement, so the alteration starts with none in these tables.
                DB.DeleteRecord("IL_DOC_ATTACH_T", AlterationDoc.GetWhereParamsWihoutRecordType, command);
                DB.DeleteRecord("IL_DOC_ALT_COMMENTS_T", AlterationDoc.GetWhereParamsWihoutRecordType, command);

            };

            // The whole delegate runs inside TransactionHandler; AlterationDoc is assigned inside
            // it and read only after it returns.
            tranMain.ExecuteTransaction(tranBodyMain);
            return AlterationDoc;
        }

        /// <summary>
        /// Returns the comma-separated list of tables that a non-financial posting refreshes. For a
        /// non-financial change type, it requires an activity and a sub-activity, reads their
        /// configured TABLE_NAME, and appends the four loading, rider and installment tables when
        /// they are absent. Any other type gets a fixed list that also includes IL_DOC_HEADER_T.
        /// </summary>
        public string GetNFActivityTableName(DocumentHeaderModelILAS docHeader, PostingDataModel model, OracleCommand command)
        {
            string TableName = null;
            if (docHeader.IsAlterationTypeNonFinancialChange)
            {
                if (string.IsNullOrEmpty(model.NON_FINANCIAL_ACTIVITY))
                    throw new CustomException("Non Financial Activity not Selected");
                if (string.IsNullOrEmpty(model.NON_FINANCIAL_SUB_ACTIVITY))
                    throw new CustomException("Non Financial Sub Activity not Selected");

                string sql = "select TABLE_NAME FROM NON_FINANCIAL_SUB_ACTIVITY_T " +
            "WHERE ORG_ID=:ORG_ID AND ACTIVITY_CODE=:ACTIVITY_CODE and SUB_ACTIVITY_CODE=:SUB_ACTIVITY_CODE";
                // The org, activity and sub-activity codes together select one configuration row;
                // only the first row returned is read.
                OracleParameter[] bindParams = {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("ACTIVITY_CODE", model.NON_FINANCIAL_ACTIVITY),
                new OracleParameter("SUB_ACTIVITY_CODE", model.NON_FINANCIAL_SUB_ACTIVITY)
            };
                DataTable dt = DB.ExecuteQuery(sql, bindParams, command);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // A DBNull TABLE_NAME leaves TableName null, which falls into the "not
                    // configured" exception below.
                    if (dr[0] != DBNull.Value)
                        TableName = dr[0].ToString();
                }

                if (string.IsNullOrEmpty(TableName))
                    throw new CustomException("Table Not configured in Non Financial Activity Setup");
            }
            else
            {
                // The fixed list returns here and skips the appends below; it already holds all
                // four appended tables.
                return "IL_DOC_HEADER_T,IL_DOC_INST_RIDERS_T,IL_DOC_INSTALLMENTS_T,TK_ILL_DOC_LOADING,TK_ILL_DOC_RIDERS";
            }

            // Contains is a substring test, so a configured name that includes one of these table
            // names inside a longer name also counts as present. For example, a configured
            // "IL_DOC_ASSIGNEE_T" becomes
            // "IL_DOC_ASSIGNEE_T,TK_ILL_DOC_LOADING,TK_ILL_DOC_RIDERS,IL_DOC_INST_RIDERS_T,IL_DOC_INSTALLMENTS_T".
            if (!TableName.Contains("TK_ILL_DOC_LOADING"))
                TableName += ",TK_ILL_DOC_LOADING";
            if (!TableName.Contains("TK_ILL_DOC_RIDERS"))
                TableName += ",TK_ILL_DOC_RIDERS";
            if (!TableName.Contains("IL_DOC_INST_RIDERS_T"))
                TableName += ",IL_DOC_INST_RIDERS_T";
            if (!TableName.Contains("IL_DOC_INSTALLMENTS_T"))
                TableName += ",IL_DOC_INSTALLMENTS_T";

            return TableName;
        }

        /// <summary>
        /// Posts a fund change by rebuilding the "P" record's fund rows from the "O" record's new
        /// shares. It first demands that the share differences on the alteration sum to zero, then
        /// deletes the old "P" fund rows and inserts one row per "O" fund with a non-zero new
        /// share.
        /// </summary>
        public void PostingProcessForAlterationFundChange(DocumentHeaderModelILAS docHeader,
                DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
               , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
            , "P", model.DOC_TYPE, command);

            // NVL makes the sum 0 when there are no fund rows, so an alteration without funds
            // passes this check.
            StringBuilder strSql = new StringBuilder("select " + DBSyntax.NVL + "(sum(FUND_SHARE_DIFF),0) " +
                 "from TK_ILL_DOC_FUNDS ").Append(DB.GetWhereFromParam(docHeader.GetWhereParams));
            DataTable dtFundShareDiff = DB.ExecuteQuery(strSql.ToString(), docHeader.GetWhereParams, command);
            if (dtFundShareDiff.Rows.Count > 0)
            {
                DataRow row = dtFundShareDiff.Rows[0];
                // Differences of +20 and -20 sum to 0 and pass, while a single +10 throws. The
                // comparison is exact on the double value.
                if (Convert.ToDouble(row[0].ToString()) != 0)
                    throw new CustomException("Share Difference is not Zero");
            }

            //delete old record from 'I'ssue recordtype
            DB.DeleteRecord("TK_ILL_DOC_FUNDS", doc1.GetWhereParams, command);

            string sysDateStr = DBSyntax.GetSysdateSyntax();

            // insert into issue doc after getting new share from original doc
            strSql = new StringBuilder(@"insert into TK_ILL_DOC_FUNDS (");
            // The primary key columns and values come from doc1, so every inserted row belongs to
            // the "P" record while the data is read from doc's rows.
            strSql.Append(DocHeaderUtilityILAS.GetPKColsForInsert());
            strSql.Append(@",FUND_CODE");

            strSql.Append(@",FUND_SHARE");

            strSql.Append(@",SERIAL_NO");

            strSql.Append(@",CREATION_DATE");
            strSql.Append(@",CREATED_BY");
            strSql.Append(@") select ");
            strSql.Append(DocHeaderUtilityILAS.GetPKValsForInsert(doc1));
            strSql.Append(@",FUND_CODE");

            // FUND_SHARE_NEW of the "O" row becomes FUND_SHARE of the "P" row. For example, "O"
            // rows with new shares 60, 40 and 0 produce two "P" rows, with 60 and 40.
            strSql.Append(@",FUND_SHARE_NEW");

            strSql.Append(@",SERIAL_NO");

            strSql.Append(@", ").Append(sysDateStr);
            strSql.Append(@", :P_CREATED_BY");
            strSql.Append(@" from TK_ILL_DOC_FUNDS ")
                .Append(DB.GetWhereFromParam(doc.GetWhereParams));

            strSql.Append(" and " + DBSyntax.NVL + "(FUND_SHARE_NEW,0) <> 0 ");
            // The created-by parameter is followed by the "O" record's key parameters, which drive
            // the SELECT part of the insert.
            List<OracleParameter> insertParams = new List<OracleParameter> { new OracleParameter("P_CREATED_BY", UserGlobals.GetUserName()) };
            insertParams.AddRange(doc.GetWhereParams);
            DB.ExecuteDML(strSql.ToString(), insertParams.ToArray(), command);
        }

        public void PostingProcessForAlterationUnitAdjustment(DocumentHeaderModelILAS docHeader,
                DocAllocationService AllocationService, PostingDataModel model, string PostingDate, OracleCommand command)
        {
        }

        /// <summary>
        /// Posts a reinstatement. It replaces the "P" loading rows with copies from "O", updates
        /// the current record including payment fields, and rebuilds allocation installments with
        /// the reinstatement flags set. When the reinstatement check passes, it marks the
        /// alteration posted and carries a changed decision code onto the original policy document.
        /// </summary>
        public void PostingProcessForAlterationReinstatement(DocumentHeaderModelILAS docHeader,
                DocAllocationService AllocationService, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
               , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
            , "P", model.DOC_TYPE, command);

            List<string> Exclcols = DocHeaderUtilityILAS.GetIgnoredColumns(model);
            // Delete then copy, so the "P" record ends with exactly the "O" loading rows and no
            // leftovers from earlier postings.
            DB.DeleteRecord("TK_ILL_DOC_LOADING", doc1.GetWhereParams, command);
            DocHeaderUtilityILAS.CopyRecordInternal("TK_ILL_DOC_LOADING", model, Exclcols, doc, doc1, command);

            bool copyPayRelatedInfo = true;
            DocHeaderUtilityILAS.UpdateCurrentRecord(doc, doc1, command, copyPayRelatedInfo);

            // doc2 is the policy's issue-count-one document, found from the base document key;
            // status checks and decision changes apply to it and not to the alteration.
            DocumentHeaderModelILAS doc2 = DocHeaderUtilityILAS.GetDocObj(docHeader.BaseDocNoKey,
                        "O", ProjectGlobalValues.DOC_TYPE_POLICY,
                        command).GetDocOnIssueCountOne(command);

            // These flags and the effective date are set on the caller's service instance before
            // the copy and the status check that receive that instance.
            AllocationService.IsAlterationTypeReInstatement = true;
            AllocationService.AlterationEffectiveDate = docHeader.AlterationDate;

            AllocationService.CopyDocInstallmentsToAllocationInstallments(doc, command);

            bool ChangeStatus = DocHeaderUtilityILAS.IsApplicableChangeStatusReinstatement(AllocationService, docHeader, doc2, command);

            if (ChangeStatus)
            {      //Update Posting tag of New record alteration Doc
                // PostingDate is parsed as dd/MM/yyyy and used for both POST_DATE and ISSUE_DATE;
                // the update is keyed on the alteration header's own keys.
                List<OracleParameter> updateParams = new List<OracleParameter>
                {
                    new OracleParameter("POSTING_TAG", "Y"),
                    new OracleParameter("POST_USER", UserGlobals.GetUserName()),
                    new OracleParameter("POST_DATE", PostingDate.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("ISSUE_DATE", PostingDate.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now)
                };
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray()
                    , docHeader.GetWhereParams, command);


                if (docHeader != null)
                {
                    // The decision is changed only when the codes differ, so a matching code
                    // writes no decision change. doc2 is updated in memory before
                    // ChangeDocDecision receives it.
                    if (docHeader.DecisionCode != doc2.DecisionCode)
                    {
                        doc2.DecisionCode = docHeader.DecisionCode;
                        DocHeaderUtilityILAS.ChangeDocDecision(doc2, "Decision Changed From Reinstatement Alteration", docHeader.DecisionCode, false, "", null, command);

                    }

                }

            }
        }
        /// <summary>
        /// Posts a PMD release the same way as a reinstatement, with the PMD release flag on the
        /// allocation service. When the shared reinstatement check passes, it also sets
        /// POLICY_HOLD_FLAG to 'R' on the original policy document.
        /// </summary>
        public void PostingProcessForAlterationPMDRelease(DocumentHeaderModelILAS docHeader,
                DocAllocationService AllocationService, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
               , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey
            , "P", model.DOC_TYPE, command);

            List<string> Exclcols = DocHeaderUtilityILAS.GetIgnoredColumns(model);
            DB.DeleteRecord("TK_ILL_DOC_LOADING", doc1.GetWhereParams, command);
            // Delete then copy, so the "P" loading rows match "O" exactly.
            DocHeaderUtilityILAS.CopyRecordInternal("TK_ILL_DOC_LOADING", model, Exclcols, doc, doc1, command);

            bool copyPayRelatedInfo = true;
            DocHeaderUtilityILAS.UpdateCurrentRecord(doc, doc1, command, copyPayRelatedInfo);


            DocumentHeaderModelILAS doc2 = DocHeaderUtilityILAS.GetDocObj(docHeader.BaseDocNoKey,
                        "O", ProjectGlobalValues.DOC_TYPE_POLICY,
                        command).GetDocOnIssueCountOne(command);

            AllocationService.IsAlterationTypePMDRelease = true;
            AllocationService.AlterationEffectiveDate = docHeader.AlterationDate;

            AllocationService.CopyDocInstallmentsToAllocationInstallments(doc, command);

            // This uses the reinstatement status check, with IsAlterationTypePMDRelease set on the
            // service instance it receives.
            bool ChangeStatus = DocHeaderUtilityILAS.IsApplicableChangeStatusReinstatement(AllocationService, docHeader, doc2, command);

            if (ChangeStatus)
            {      //Update Posting tag of New record alteration Doc
                List<OracleParameter> updateParams = new List<OracleParameter>
                {
                    new OracleParameter("POSTING_TAG", "Y"),
                    new OracleParameter("POST_USER", UserGlobals.GetUserName()),
                    new OracleParameter("POST_DATE", PostingDate.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("ISSUE_DATE", PostingDate.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now)
                };
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray()
                    , docHeader.GetWhereParams, command);


                // The hold flag update is keyed on doc2, the issue-count-one policy document, not
                // on the alteration header updated just before.
                updateParams = new List<OracleParameter>
                {
                    new OracleParameter("POLICY_HOLD_FLAG", "R"),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now)                   
                };
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray()
                    , doc2.GetWhereParams, command);

                if (docHeader != null)
                {
                    if (docHeader.DecisionCode != doc2.DecisionCode)
                    {
                        doc2.DecisionCode = docHeader.DecisionCode;
                        DocHeaderUtilityILAS.ChangeDocDecision(doc2, "Decision Changed From PMD Release Alteration", docHeader.DecisionCode, false, "", null, command);

                    }

                }

            }
        }

        /// <summary>
        /// Posts an add or remove of conditions and exclusions. After the alteration date check and
        /// model validation, it replaces the "P" record's condition and exclusion rows with copies
        /// from "O", then drops the "P" rows tagged 'D'.
        /// </summary>
        public void PostingProcessForAlterationAddRemoveExc(DocumentHeaderModelILAS docHeader,
                DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForAlterationDate(docHeader,command);
            DocHeaderUtilityILAS.ValidatePostingModel(model);
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                            , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                , "P", model.DOC_TYPE, command);


            List<string> Exclcols = DocHeaderUtilityILAS.GetIgnoredColumns(model);
            // Each table is cleared on "P" before copying, so repeated posting does not duplicate
            // rows.
            DB.DeleteRecord("IL_DOC_CONDITIONS_MAP_T", doc1.GetWhereParams, command);
            DocHeaderUtilityILAS.CopyRecordInternal("IL_DOC_CONDITIONS_MAP_T", model, Exclcols, doc, doc1, command);
            DB.DeleteRecord("IL_DOC_EXCULUSION_MAP_T", doc1.GetWhereParams, command);
            DocHeaderUtilityILAS.CopyRecordInternal("IL_DOC_EXCULUSION_MAP_T", model, Exclcols, doc, doc1, command);

         
            // The 'D' rows are deleted only after the copy, so rows tagged 'D' on "O" are copied
            // and then removed from "P". "O" keeps them.
            StringBuilder strSql = new StringBuilder("delete from IL_DOC_CONDITIONS_MAP_T ");
            strSql.Append(DB.GetWhereFromParam(doc1.GetWhereParams));
            strSql.Append(@" and ENDORSEMENT_TAG='D' ");
            DB.ExecuteDML(strSql.ToString(), doc1.GetWhereParams, command);

            strSql = new StringBuilder("delete from IL_DOC_EXCULUSION_MAP_T ");
            strSql.Append(DB.GetWhereFromParam(doc1.GetWhereParams));
            strSql.Append(@" and ENDORSEMENT_TAG='D' ");
            DB.ExecuteDML(strSql.ToString(), doc1.GetWhereParams, command);
        }

        /// <summary>
        /// Posts an assignee information change. It clears the "P" assignee rows, and only when the
        /// header's type is an assignee information change does it copy them from "O" and set
        /// ASSIGNEE_TAG 'Y' with posting user and date on the alteration header. It then writes the
        /// same tag value onto the "P" header.
        /// </summary>
        public void PostingProcessForAlterationAssigneeInformationChange(DocumentHeaderModelILAS docHeader,
                DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForAlterationDate(docHeader,command);
            DocHeaderUtilityILAS.ValidatePostingModel(model);
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                            , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                , "P", model.DOC_TYPE, command);


            List<string> Exclcols = DocHeaderUtilityILAS.GetIgnoredColumns(model);
            DB.DeleteRecord("IL_DOC_ASSIGNEE_T", doc1.GetWhereParams, command);

                 // Stays empty unless the type check passes; when it stays empty, the "P" record
                 // keeps no assignee rows and its ASSIGNEE_TAG is written as an empty string,
                 // which Oracle stores as NULL.
                 string Assignee_Tag = "";
            if (docHeader.IsAlterationTypeAssigneeInformationChange)
            {
                DocHeaderUtilityILAS.CopyRecordInternal("IL_DOC_ASSIGNEE_T", model, Exclcols, doc, doc1, command);
                Assignee_Tag = "Y";

                List<OracleParameter> updateParams = new List<OracleParameter>
                        {
                            new OracleParameter("ASSIGNEE_TAG",Assignee_Tag),
                            new OracleParameter("POST_USER", UserGlobals.GetUserName()),
                            new OracleParameter("POST_DATE", PostingDate.ToDateTime("dd/MM/yyyy")),
                            new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                            new OracleParameter("LAST_UPDATE_DATE",DateTime.Now)
                        };
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray(), docHeader.GetWhereParams, command);
            }

            List<OracleParameter> updateParams1 = new List<OracleParameter>
                        {
                            new OracleParameter("ASSIGNEE_TAG",Assignee_Tag),
                            new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                            new OracleParameter("LAST_UPDATE_DATE",DateTime.Now)
                        };
            DB.UpdateRecord("IL_DOC_HEADER_T", updateParams1.ToArray(), doc1.GetWhereParams, command);
        }
        /// <summary>
        /// Posts a non-financial alteration. For each table in the configured list except
        /// IL_DOC_HEADER_T, it deletes the "P" rows and copies them from "O", then updates the
        /// current record. For financial types or activities, it also rebuilds allocation
        /// installments and writes decision and face value history.
        /// </summary>
        public void PostingProcessForAlterationNonFinancial(DocumentHeaderModelILAS docHeader,
                DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForAlterationDate(docHeader,command);
            DocHeaderUtilityILAS.ValidatePostingModel(model);
            string IllTableNames = GetNFActivityTableName(docHeader, model, command);

            if (string.IsNullOrEmpty(IllTableNames))
                throw new CustomException("Table Not configured in Non Financial Activity Setup");

            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                            , "O", model.DOC_TYPE, command);

            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey
                , "P", model.DOC_TYPE, command);
            List<string> Exclcols = DocHeaderUtilityILAS.GetIgnoredColumns(model);

            // Each name comes from the comma list without trimming, so spaces around names stay
            // part of the table name.
            var TableNames = IllTableNames.Split(',');

            // All deletes finish before any copy starts; the header table is skipped here and is
            // handled by UpdateCurrentRecord below.
            foreach (string TableName in TableNames)
            {
                if (TableName == "IL_DOC_HEADER_T")
                {
                    continue;
                }
                DB.DeleteRecord(TableName, doc1.GetWhereParams, command);
            }

            // ToDictionary throws ArgumentException on a repeated table name, so the configured
            // list must not name a table twice.
            var foo = TableNames.ToDictionary(x => x, x => x);
            // Enumerable.Reverse walks the dictionary's entries in reverse of its enumeration
            // order. For "A,B,IL_DOC_HEADER_T", the deletes run A then B, and the copies run B
            // then A.
            var dict = foo.Reverse();
            foreach (var item in dict)
            {
                string TableName = item.Value;
                if (TableName == "IL_DOC_HEADER_T")
                {
                    continue;
                }
                DocHeaderUtilityILAS.CopyRecordInternal(TableName, model, Exclcols, doc, doc1, command);
            }

            IllustrationHeaderDataModel doc2 = doc.GetIllustration(command);

            bool copyPayRelatedInfo = true;
            DocHeaderUtilityILAS.UpdateCurrentRecord(doc, doc1, command, copyPayRelatedInfo);

            bool isFinAltType = DocHeaderUtilityILAS.IsFinancialAlteration(doc, command);
            bool isFinAct = DocHeaderUtilityILAS.IsFinancialActivity(doc, command);

            // Either test is enough; when both are false, the method ends after
            // UpdateCurrentRecord.
            if (isFinAltType || isFinAct)
            {
                new DocAllocationService().CopyDocInstallmentsToAllocationInstallments(doc, command);

                var IssueDoc = doc.GetDocOnIssueCountOne(command);
                // Reinstatement and fund change types skip this decision history row; the history
                // is attached to the issue-count-one document and uses its status.
                if (!doc.IsAlterationTypeReinstatement && !doc.IsAlterationTypeFundChange)
                {
                    DocHistoryDataModel historydto = new DocHistoryDataModel();
                    historydto.HistoryType = ProjectGlobalValues.HISTORY_TYPE_DECISION_CHANGED;
                    historydto.description = "Financial Alteration no " + doc.RefNo + "-" + doc.EndorsementNo;
                    historydto.DecisionCode = doc.DecisionCode;
                    historydto.StatusCode = IssueDoc.DocStatus;
                    historydto.StatusDate = DateTime.Now.ToString("dd/MM/yyyy");
                    historydto.doc = IssueDoc;
                    DocHeaderUtilityILAS.InsertDocHistory(historydto, command);
                }
                if (doc.IsAlterationTypeValidForFaceValueChange)
                {
                    FaceValueDataModel FaceValueData = DocHeaderUtilityILAS.GetFaceValueFromFinancialAlteration(doc, command);
                    AlterationTypeDataModel alterationTypeInfo = AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ProjectGlobalValues.ILASAppId, command);

                    // The remark combines reference, endorsement, alteration type description and
                    // the current time; GetAlterationTypeInfo must find the type, because its
                    // DESCRIPTION is read here.
                    FaceValueData.Remarks = "Changed from Financial Alteration no. " + doc.RefNo + "-" + doc.EndorsementNo
                        + "- (Alteration Type : " + alterationTypeInfo.DESCRIPTION + ") - (Altertaion Post Date : " + DateTime.Now.ToString() + ")";
                    DocHeaderUtilityILAS.InsertFaceValueHistory(IssueDoc, FaceValueData, command);

                    if (doc.IsAlterationTypeValidForFaceValueChange)
                        DocHeaderUtilityILAS.UpdateBasicBenefitSAOnly(doc, FaceValueData.SumCovered, command);
                }

            }
        }

        /// <summary>
        /// Posts a cancellation. It checks the request date, requires the policy's first day-end
        /// run, and runs the allocation reversal with cancellation flags. It then cancels the
        /// alteration's header rows, reducing ADVANCE_AMOUNT by the chargeable total, and records
        /// cancelled status on the alteration's "O" and "P" records and on the policy.
        /// </summary>
        public void PostingProcessForAlterationCancellation(DocumentHeaderModelILAS docHeader,
            DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {

            DocHeaderUtilityILAS.ValidateCancellationRequestDate(docHeader);

            // The issue-count-one document of the base policy is the one checked for day-end and
            // reversed.
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(docHeader.BaseDocNoKey
                        , "O", docHeader.DocType, command).GetDocOnIssueCountOne(command);

            if (!docAllocationservice.IsPolicyFirstDayEndRun(doc, command))
                throw new CustomException("First Day End Process Pending on PMD, Unable to Post");

            // Flags are set on the caller's service instance before the reversal that runs on it.
            docAllocationservice.IsAlterationTypeCancellation = true;
            docAllocationservice.AlterationEffectiveDate = docHeader.AlterationDate;

            docAllocationservice.CallReversalProcessForCancellation(doc, command);

            double AdvanceAmount = DocHeaderUtilityILAS.GetTotalChargableToCustomer(docHeader, command);

            StringBuilder strsql = new StringBuilder(@"update IL_DOC_HEADER_T ");
            strsql.Append(@" set UNDWT_STATUS='" + ProjectGlobalValues.DOC_STATUS_CANCELLED + @"' ");
            // The amount is subtracted from the stored value, with NULL treated as 0. For example,
            // 1000 minus 250 leaves 750, and a NULL advance becomes -250.
            strsql.Append(@" , ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0) - " + AdvanceAmount.ToString());
            strsql.Append(@" , CANCEL_TAG='Y' ");
            strsql.Append(@" , CANCEL_BY=:P_CANCEL_BY ");
            strsql.Append(@" , CANCEL_DATE=to_date(:P_CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + @"') ");
            strsql.Append(@" , LAST_UPDATED_BY=:P_LAST_UPDATED_BY ");
            strsql.Append(@" , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + @"  ");
            // The key leaves out endorsement number, so every header row that shares the other
            // keys is updated, not only this alteration's endorsement.
            strsql.Append(@"  " + DB.GetWhereFromParam(docHeader.GetWhereParamsWihoutEndorsement) + "");

            List<OracleParameter> cancelParams = new List<OracleParameter>
            {
                new OracleParameter("P_CANCEL_BY", UserGlobals.GetUserName()),
                new OracleParameter("P_CANCEL_DATE", PostingDate),
                new OracleParameter("P_LAST_UPDATED_BY", UserGlobals.GetUserName())
            };
            cancelParams.AddRange(docHeader.GetWhereParamsWihoutEndorsement);
            DB.ExecuteDML(strsql.ToString(), cancelParams.ToArray(), command);

            DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Status Changed From Cancellation Alteration",
                           ProjectGlobalValues.DOC_STATUS_CANCELLED, null, command, false, false);

            // docHeader is switched to "P" so the second status change targets the "P" record,
            // then set to "O" again before returning.
            docHeader.RecordType = "P";
            DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Status Changed From Cancellation Alteration",
                ProjectGlobalValues.DOC_STATUS_CANCELLED, null, command, false, false);

            // Doc History for Main Doc
            docHeader.RecordType = "O";
            DocHeaderUtilityILAS.ChangeDocStatus(doc, "Status Changed From Cancellation Alteration",
                ProjectGlobalValues.DOC_STATUS_CANCELLED, null, command, false, false);

        }
        /// <summary>
        /// Posts a paid-up request. It copies the header's keys into the model, sets the paid-up
        /// requested status on the "O" and "P" records, recomputes the posting date, and runs the
        /// monthly allocation process without accounting on a fresh service instance. It then
        /// records the status change against that process with the same date.
        /// </summary>
        public void PostingProcessForAlterationPaidUp(DocumentHeaderModelILAS docHeader,
            DocAllocationService docAllocationservice, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            // The model is filled from the header first, because GetPostingDate below receives
            // this model.
            model.ORG_ID = docHeader.OrgId;
            model.BRANCH_ID = docHeader.BranchId;
            model.DOC_TYPE = docHeader.DocType;
            model.ALTERATION_TYPE = docHeader.AlterationType;
            model.IsAlteration = docHeader.IsAlteration;
            model.APPLICATION_ID = Convert.ToInt32(docHeader.ApplicationId);
            model.PostingDocILAS = docHeader;

            DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Status Changed From Paid Up Requested Alteration",
        ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED, null, command, false, false);

            docHeader.RecordType = "P";
            DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Status Changed From Paid Up Requested Alteration",
                ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED, null, command, false, false);

            docHeader.RecordType = "O";

            // The PostingDate argument is replaced here, so the monthly process and the final
            // status call both use the recomputed date.
            PostingDate = new PostingServiceILAS().GetPostingDate(model, command);

            DocAllocationService ds = new DocAllocationService();

            ds.IsAlterationTypePaidUpRequested = true;
            // The flag is set on the new instance before RunMonthlyProcess, so this run skips
            // accounting.
            ds.RunProcessWithAcounting = false;
            ds.RunMonthlyProcess(docHeader, PostingDate, false, command);
            DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(docHeader,
               ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED,
               new AllocationProcessDataModel { TransactionDate = PostingDate }, command);
        }

    }
}
