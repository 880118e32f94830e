/*
 * Copies an illustration's data into proposal document tables and keeps the two sides in step
 * afterward, all through one caller-supplied OracleCommand so that every statement joins the same
 * transaction. Conversion copies header, loading and occupation rows from the illustration tables
 * into the document tables, with new key values built from PKCols/PKVals. Updates run the other
 * way as well: document header values are pushed back into TK_ILLUSTRATIONHD_POS, and the
 * illustration is tagged as converted. UpdateCurrentRecord chains these steps in a fixed order,
 * then copies the original document header onto the current record and recalculates that record's
 * derived totals.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Models.ILAS;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.BelvaVia.Services;


namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Copies every loading row of the illustration into TK_ILL_DOC_LOADING, then sums the
        /// copied rows and hands the totals to LoadingAfterProcess. PKCols and PKVals must list the
        /// same key columns in the same order, because the insert matches them by position. The
        /// copied rows get the document's key and the current user and time, but keep the
        /// illustration's benefit code and loading values.
        /// </summary>
        private static void CreateLoadingFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string PKCols, string PKVals, OracleCommand command)
        {
            StringBuilder sbLoadingInsert = new StringBuilder("insert into TK_ILL_DOC_LOADING (");
            sbLoadingInsert.Append(PKCols);
            sbLoadingInsert.Append(",BENEFIT_CODE");
            sbLoadingInsert.Append(",LOADING_TYPE");
            sbLoadingInsert.Append(",LOADING_CODE");
            sbLoadingInsert.Append(",LOADING_VALUE");
            sbLoadingInsert.Append(",LOADING_CONTRIBUTION");
            sbLoadingInsert.Append(",LOADING_CONTRIBUTION_MODAL");
            sbLoadingInsert.Append(",LOADING_NET_RATE");
            sbLoadingInsert.Append(",LOADING_NET_CONTRIBUTION");
            sbLoadingInsert.Append(",NET_CONTRIBUTION_MODAL");
            sbLoadingInsert.Append(",CREATED_BY");
            sbLoadingInsert.Append(",CREATION_DATE");
            sbLoadingInsert.Append(") ");
            sbLoadingInsert.Append(" select ");
            sbLoadingInsert.Append(PKVals);
            sbLoadingInsert.Append(",BENEFIT_CODE");
            sbLoadingInsert.Append(",LOADING_TYPE");
            sbLoadingInsert.Append(",LOADING_CODE");
            sbLoadingInsert.Append(",LOADING_VALUE");
            sbLoadingInsert.Append(",LOADING_CONTRIBUTION");
            sbLoadingInsert.Append(",LOADING_CONTRIBUTION_MODAL");
            sbLoadingInsert.Append(",LOADING_NET_RATE");
            sbLoadingInsert.Append(",LOADING_NET_CONTRIBUTION");
            // The closing quote opens the CREATED_BY string literal, and the user name appended
            // next fills it.
            sbLoadingInsert.Append(",NET_CONTRIBUTION_MODAL,'");
            sbLoadingInsert.Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax());
            sbLoadingInsert.Append(" from TK_ILL_POS_LOADING ");
            // Illustration.GetWhereCond limits the copy to this illustration's rows, so only its
            // loadings are carried over.
            sbLoadingInsert.Append(Illustration.GetWhereCond);

            DB.ExecuteDML(sbLoadingInsert.ToString(), command);

            // The totals are read after the insert on the same command, so they include the rows
            // just copied, along with any rows the document already held under the same key.
            sbLoadingInsert = new StringBuilder("select ");
            sbLoadingInsert.Append(DBSyntax.NVL).Append("(sum(LOADING_CONTRIBUTION),0) ");
            sbLoadingInsert.Append(",").Append(DBSyntax.NVL).Append("(sum(LOADING_CONTRIBUTION_MODAL),0) ");
            sbLoadingInsert.Append(" from TK_ILL_DOC_LOADING ").Append(DB.GetWhereFromParam(NewDocObj.GetWhereParams));
            // Both totals come from the same query text; this read takes column 0, and the next
            // takes column 1 from a second run. For example, copied rows of 120 and 80 give
            // LoadingContribution = 200.
            double LoadingContribution = Convert.ToDouble(DB.ExecuteQuery(sbLoadingInsert.ToString(), NewDocObj.GetWhereParams, command).Rows[0][0].ToString());
            double LoadingContributionModal = Convert.ToDouble(DB.ExecuteQuery(sbLoadingInsert.ToString(), NewDocObj.GetWhereParams, command).Rows[0][1].ToString());

            new UnderwritingEntryService().LoadingAfterProcess(NewDocObj, LoadingContribution, LoadingContributionModal, command, false);
        }

        /// <summary>
        /// Returns the annual and modal loading totals for one benefit code on the document, read
        /// from TK_ILL_DOC_LOADING. A benefit with no loading rows returns (0, 0), through NVL in
        /// the query and through the zero defaults.
        /// </summary>
        public static (double LoadingContribution, double LoadingContributionModal) GetRiderTotalLoading(DocumentHeaderModelILAS doc, int RiderCode, OracleCommand command)
        {
            double LoadingContribution = 0;
            double LoadingContributionModal = 0;
            StringBuilder sbLoadingInsert = new StringBuilder("select ");
            sbLoadingInsert.Append(DBSyntax.NVL).Append("(sum(LOADING_CONTRIBUTION),0) ");
            sbLoadingInsert.Append(",").Append(DBSyntax.NVL).Append("(sum(LOADING_CONTRIBUTION_MODAL),0) ");
            sbLoadingInsert.Append(" from TK_ILL_DOC_LOADING ");
            sbLoadingInsert.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            // The rider code is appended without quotes, so BENEFIT_CODE is compared as a number.
            sbLoadingInsert.Append(" and BENEFIT_CODE=").Append(RiderCode);
            DataTable dt = DB.ExecuteQuery(sbLoadingInsert.ToString(), doc.GetWhereParams, command);

            // An aggregate query with no GROUP BY returns one row, so this check mainly guards the
            // defaults if no row comes back.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                LoadingContributionModal = dr[1].ToString().ToDouble();
                LoadingContribution = dr[0].ToString().ToDouble();
            }

            return (LoadingContribution, LoadingContributionModal);
        }

        /// <summary>
        /// Builds the proposal header row in IL_DOC_HEADER_T with one INSERT ... SELECT from the
        /// illustration header. The target column list and the select list are matched by position,
        /// so a column added to one list must be added to the other at the same place. The optional
        /// PROPOSAL_ENTRY_DATE column appears in both lists only when BackLogEntry is "Y".
        /// </summary>
        private static void CreateDocHeaderFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string BackLogEntry, string ClientCode, string ProposalEntryDate, string PKCols, string PKVals, OracleCommand command)
        {
            StringBuilder sbDocHeaderInsert = new StringBuilder("insert into IL_DOC_HEADER_T (");
            sbDocHeaderInsert.Append("").Append(PKCols).Append(",DOC_REFERENCE_KEY").Append("");
            sbDocHeaderInsert.Append(",PARTNER_BRANCH_ID,AGENT_BRANCH_ID");
            sbDocHeaderInsert.Append(", DOC_REFERENCE_NO,MASTER_REF_NO,CLIENT_CODE,FOLIO_CODE");
            sbDocHeaderInsert.Append(",CURRENCY_CODE,PAYMENT_MODE,PAYMENT_TERM,POLICY_TERM,NAME1,NAME2,DOB1,DOB2,AGE1,AGE2,GENDER1,GENDER2");
            sbDocHeaderInsert.Append(",CNIC_NO2,CNIC_ISSUE_DATE2,CNIC_EXPIRY_DATE2,RELATION_CODE2,SUM_COVERED,SUM_COVERED_INDEX,CONTRIBUTION_INDEX,BASIC_CONTRIBUTION");
            sbDocHeaderInsert.Append(",GROSS_CONTRIBUTION,NET_CONTRIBUTION,COVER_MULTIPLE,CONT_MARGIN,LAST_AGE_INDEX,EXPECTED_CLAIM,INVESTMENT_INCOME,SECOND_LIFE");
            sbDocHeaderInsert.Append(",BID_OFFER,ISSUE_DATE,COMM_DATE,EXPIRY_DATE,CONVERTED_DOC_NO,PROPOSAL_DATE,CNIC_NO,SUM_COVERED_MODAL,BASIC_CONTRIBUTION_MODAL");
            sbDocHeaderInsert.Append(",ILLUSTRATION_REF_NO");
            sbDocHeaderInsert.Append(",CHANNEL_ID,MODEL_ID,AGENT_ID,PARTNER_ID,TOTAL_CONTRIBUTION_MODAL,MIDDLE_NAME1,LAST_NAME1,OCCUPATION,OCCUPATIONAL_INDUSTRY");
            sbDocHeaderInsert.Append(",CREATED_BY,CREATION_DATE,INITIAL_TOPUP, SMOKER_TAG, SUM_COVERED_ORIG");
            if (BackLogEntry == "Y") sbDocHeaderInsert.Append(",PROPOSAL_ENTRY_DATE ");
            sbDocHeaderInsert.Append(") ");
            sbDocHeaderInsert.Append(" select ").Append(PKVals.ToString()).Append("");
            // The document's reference key, reference number and master reference come from
            // NewDocObj, not from the illustration row.
            sbDocHeaderInsert.Append(",'").Append(NewDocObj.ReferenceKey).Append("'").Append("");
            sbDocHeaderInsert.Append(",PARTNER_BRANCH_ID,AGENT_BRANCH_ID");
            sbDocHeaderInsert.Append(", '").Append(NewDocObj.RefNo).Append("'");
            sbDocHeaderInsert.Append(",'").Append(NewDocObj.MasterRefNo).Append("'");
            sbDocHeaderInsert.Append(",'").Append(ClientCode).Append("'");
            // ClientCode fills both CLIENT_CODE and FOLIO_CODE.
            sbDocHeaderInsert.Append(",'").Append(ClientCode).Append("'");
            sbDocHeaderInsert.Append(",CURRENCY_CODE,PAYMENT_MODE,PAYMENT_TERM,POLICY_TERM,NAME1,NAME2,DOB1,DOB2,AGE1,AGE2,GENDER1,GENDER2");
            // By position, the illustration's RELATION_CODE lands in the target's RELATION_CODE2
            // column.
            sbDocHeaderInsert.Append(",CNIC_NO2,CNIC_ISSUE_DATE2 ,CNIC_EXPIRY_DATE2,RELATION_CODE,SUM_COVERED,SUM_COVERED_INDEX,CONTRIBUTION_INDEX,BASIC_CONTRIBUTION");
            sbDocHeaderInsert.Append(",GROSS_CONTRIBUTION,NET_CONTRIBUTION,COVER_MULTIPLE,CONT_MARGIN,LAST_AGE_INDEX,EXPECTED_CLAIM,INVESTMENT_INCOME,SECOND_LIFE");
            // The system date fills PROPOSAL_DATE, so the proposal is dated at conversion time.
            sbDocHeaderInsert.Append(",BID_OFFER,ISSUE_DATE,COMM_DATE,EXPIRY_DATE,CONVERTED_DOC_NO,").Append(DBSyntax.GetSysdateSyntax()).Append(",CNIC_NO,SUM_COVERED_MODAL,BASIC_CONTRIBUTION_MODAL");
            sbDocHeaderInsert.Append(",'").Append(Illustration.RefNo).Append("'");
            sbDocHeaderInsert.Append(",CHANNEL_ID,MODEL_ID,AGENT_ID,PARTNER_ID,TOTAL_CONTRIBUTION_MODAL,MIDDLE_NAME1,LAST_NAME1,OCCUPATION,OCCUPATIONAL_INDUSTRY");
            sbDocHeaderInsert.Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax()).Append("");
            // This subquery fills INITIAL_TOPUP from the first-year FAP row (FAP_YEAR = '1') that
            // matches the illustration row on every key column of alias o. It gives null when no
            // such row exists.
            sbDocHeaderInsert.Append(",(SELECT ");
            sbDocHeaderInsert.Append("FAP_AMOUNT FROM TK_ILL_POS_FAP WHERE ORG_ID = o.ORG_ID AND BRANCH_ID = o.BRANCH_ID AND MAIN_PRODUCT_CODE = o.MAIN_PRODUCT_CODE ");
            sbDocHeaderInsert.Append("AND SUB_PRODUCT_CODE = o.SUB_PRODUCT_CODE AND DOCUMENT_NO = o.DOCUMENT_NO AND DOCUMENT_YEAR = o.DOCUMENT_YEAR AND ISSUE_COUNT = o.ISSUE_COUNT ");
            // NVL defaults SMOKER_TAG to 'N'. The plain SUM_COVERED at the end fills
            // SUM_COVERED_ORIG, which keeps the sum covered as it stood at conversion.
            sbDocHeaderInsert.Append("AND APPLICATION_ID = o.APPLICATION_ID AND FAP_YEAR = '1'), ").Append(DBSyntax.NVL).Append("(SMOKER_TAG,'N') SMOKER_TAG, SUM_COVERED");
            // Single quotes in the entry date are doubled before it is embedded. The date must
            // match DD_MM_YYYY, or to_date fails and the whole insert fails.
            if (BackLogEntry == "Y") sbDocHeaderInsert.Append(",to_date('").Append(ProposalEntryDate?.Replace("'", "''")).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')");
            sbDocHeaderInsert.Append(" from TK_ILLUSTRATIONHD_POS o ").Append(Illustration.GetWhereCond);



            DB.ExecuteDML(sbDocHeaderInsert.ToString(), command);
        }

        /// <summary>
        /// Copies occupation and occupational industry from the illustration into the client's
        /// profile info row. It acts only when the OCC_ON_ILLUSTRATION reserve word is "Y", and it
        /// updates an existing row for the document and client or inserts a new one.
        /// </summary>
        private static void UpdateOccupationFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string ClientCode, OracleCommand command)
        {
            string OccOnIllustration = CacheManager.GetReserveWord("OCC_ON_ILLUSTRATION");


            if (OccOnIllustration == "Y")
            {
                string PKCols = GetPKColsForInsert();
                string PKVals = GetPKValsForInsert(NewDocObj);

                StringBuilder sbSql = new StringBuilder("SELECT * FROM IL_DOC_CLIENT_PROF_INFO_T ");
                sbSql.Append(NewDocObj.GetWhereCond).Append(" AND CLIENT_CODE = " + ClientCode);
                DataTable dtProfInfo = DB.ExecuteQuery(sbSql.ToString(), command);

                // The next INFO_ID is the highest one in the organisation and branch plus 1,
                // starting at 1 when none exist. It is computed before the branch below, but only
                // the insert path uses it.
                StringBuilder sbSqlMaxInfoID = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(INFO_ID),0)+1) FROM IL_DOC_CLIENT_PROF_INFO_T "
                                              + " where ORG_ID= '" + Illustration.OrgId + "' and BRANCH_ID= '" + Illustration.BranchId + "' ");
                DataTable dtInfoID = DB.ExecuteQuery(sbSqlMaxInfoID.ToString(), command);
                int iInfoID = int.Parse(dtInfoID.Rows[0][0].ToString());

                if (dtProfInfo.Rows.Count > 0)
                {
                    // The update takes OCCUPATIONAL_INDUSTRY for CLIENT_CATEGORY and OCCUPATION
                    // for OCCUPATION from the illustration header, and stamps the current user and
                    // time in the same subquery.
                    StringBuilder sbOccUpd = new StringBuilder(" Update IL_DOC_CLIENT_PROF_INFO_T SET " +
                                                                    "(CLIENT_CATEGORY,OCCUPATION,LAST_UPDATED_BY,LAST_UPDATE_DATE) = " +
                                                                    "(select OCCUPATIONAL_INDUSTRY,OCCUPATION,'" + UserGlobals.GetUserName() + "',");
                    sbOccUpd.Append("" + DBSyntax.GetSysdateSyntax() + "");
                    sbOccUpd.Append(" from TK_ILLUSTRATIONHD_POS").Append(" ");
                    sbOccUpd.Append(Illustration.GetWhereCond).Append(") ");
                    sbOccUpd.Append(NewDocObj.GetWhereCond).Append(" AND CLIENT_CODE = " + ClientCode);

                    DB.ExecuteDML(sbOccUpd.ToString(), command);

                }
                else
                {
                    // The insert builds the new profile row from the document's key values, the
                    // client code and the computed INFO_ID, with occupation data selected from the
                    // illustration header.
                    StringBuilder sbOccInsert = new StringBuilder(" Insert into IL_DOC_CLIENT_PROF_INFO_T (")
                    .Append(PKCols).Append(",CLIENT_CODE,INFO_ID,CLIENT_CATEGORY,OCCUPATION,CREATED_BY,CREATION_DATE) ")
                    .Append(" select ").Append(PKVals).Append("," + ClientCode).Append("," + iInfoID);
                    sbOccInsert.Append(",OCCUPATIONAL_INDUSTRY,OCCUPATION,'" + UserGlobals.GetUserName() + "',");
                    sbOccInsert.Append("" + DBSyntax.GetSysdateSyntax() + "");
                    sbOccInsert.Append(" from TK_ILLUSTRATIONHD_POS").Append(" ");
                    sbOccInsert.Append(Illustration.GetWhereCond);

                    DB.ExecuteDML(sbOccInsert.ToString(), command);
                }



            }

        }

        /// <summary>
        /// Runs the command-taking ConvertToProposal overload inside a transaction opened by
        /// TransactionHandler. The delegate stores its result in the captured local, so this method
        /// returns that document. The result stays null if the body never reaches the assignment.
        /// </summary>
        public static DocumentHeaderModelILAS ConvertToProposal(PostingDataModel model)
        {
            DocumentHeaderModelILAS NewDocObj = null;
            TransactionHandler TransactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransactionBody = delegate (OracleCommand command)
            {
                NewDocObj = ConvertToProposal(model, command);

            };

            TransactionHandler.ExecuteTransaction(TransactionBody);
            return NewDocObj;
        }

        /// <summary>
        /// Writes the document's cost center code to its header row and stamps the updater and
        /// time. Single quotes in the code are doubled, and a null code is written as an empty
        /// literal.
        /// </summary>
        public static void UpdateCostCenterOnDoc(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            StringBuilder sbUpdateClient = new StringBuilder("update IL_DOC_HEADER_T set COST_CENTER_CODE='" + doc.CostCenterCode?.Replace("'", "''"))
                .Append("',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ")
                .Append(DB.GetWhereFromParam(doc.GetWhereParams));
            DB.ExecuteDML(sbUpdateClient.ToString(), doc.GetWhereParams, command);
        }

        /// <summary>
        /// Pushes the document header's current values back into the illustration header, then
        /// recalculates the illustration's total contribution.
        /// </summary>
        public static void UpdateIllustrationFromDocHeader(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, OracleCommand command, bool FromPosting = false)
        {
            // The document is reloaded with UpdatedValuesOnly, so the values written below are
            // what is now stored, not what the caller passed. Reassigning the parameter leaves the
            // caller's reference unchanged.
            NewDocObj = GetDocObj(NewDocObj.ReferenceKey, NewDocObj.RecordType, NewDocObj.DocType, command, FirstRecordOnly: false, UpdatedValuesOnly: true);

            // The basic benefit is updated before its values are copied, so the basic contribution
            // and sum covered fields written next reflect that update.
            IllustrationHeaderUtility.UpdateBasicBenefit(NewDocObj, command);

            StringBuilder sbToUpdateIllustrationHeader = new StringBuilder("update TK_ILLUSTRATIONHD_POS  ");
            // DOB1 must already be in DD_MM_YYYY form for to_date to accept it.
            sbToUpdateIllustrationHeader.Append(" set DOB1=to_date('" + NewDocObj.DOB1 + "','" + DateFormats.DD_MM_YYYY + "') ");
            sbToUpdateIllustrationHeader.Append(" , AGE1='" + NewDocObj.Age1 + "' ");
            sbToUpdateIllustrationHeader.Append(" , GENDER1='" + NewDocObj.Gender1 + "'");
            sbToUpdateIllustrationHeader.Append(" , PAYMENT_TERM='" + NewDocObj.PaymentTerm + "'");
            sbToUpdateIllustrationHeader.Append(" , POLICY_TERM='" + NewDocObj.PolicyTerm + "'");
            sbToUpdateIllustrationHeader.Append(" , COVER_MULTIPLE='" + NewDocObj.CoverMultiple + "'");
            sbToUpdateIllustrationHeader.Append(" , BASIC_CONTRIBUTION_MODAL ='" + NewDocObj.BasicContributionModal + "'");
            sbToUpdateIllustrationHeader.Append(" , BASIC_CONTRIBUTION ='" + NewDocObj.BasicContributionAnnual + "'");
            sbToUpdateIllustrationHeader.Append(" , SUM_COVERED='" + NewDocObj.SumCoveredAnnual + "'");
            sbToUpdateIllustrationHeader.Append(" , SUM_COVERED_MODAL='" + NewDocObj.SumCoveredModal + "'");
            sbToUpdateIllustrationHeader.Append(" , PAYMENT_MODE='" + NewDocObj.PaymentMode + "'");
            // The indexation values are written without quotes, so each must render as a bare
            // number.
            sbToUpdateIllustrationHeader.Append(" , SUM_COVERED_INDEX=" + NewDocObj.SumCoveredIndexation + "");
            sbToUpdateIllustrationHeader.Append(" , CONTRIBUTION_INDEX=" + NewDocObj.ContributionIndexation + "");
            sbToUpdateIllustrationHeader.Append(",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sbToUpdateIllustrationHeader.Append(Illustration.GetWhereCond);
            DB.ExecuteDML(sbToUpdateIllustrationHeader.ToString(), command);

            // The illustration is fetched again after the update, so the total contribution is
            // computed from the values just written and not from the stale model passed in.
            Illustration = NewDocObj.GetIllustration(command);
            IllustrationHeaderUtility.UpdateTotalContributionOnHeader(Illustration, command);
        }

        /// <summary>
        /// Reopens an illustration for projection. It clears the conversion tag and the converted
        /// document number and sets PROJECTION_TAG to 'A' on the row that matches the full key,
        /// issue count included.
        /// </summary>
        public static void UpdateIllustrationProjectionFieldsOnUpdate(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, OracleCommand command, bool FromPosting = false)
        {
            StringBuilder sbToUpdateIllustrationHeader = new StringBuilder("update TK_ILLUSTRATIONHD_POS  ");
            sbToUpdateIllustrationHeader.Append(" set CONVERT_TAG=null ");
            sbToUpdateIllustrationHeader.Append(" ,CONVERTED_DOC_NO=null ");
            sbToUpdateIllustrationHeader.Append(" ,PROJECTION_TAG='A' ");
            sbToUpdateIllustrationHeader.Append(",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sbToUpdateIllustrationHeader.Append(Illustration.GetWhereCond);

            DB.ExecuteDML(sbToUpdateIllustrationHeader.ToString(), command);
        }

        /// <summary>
        /// Syncs a current record with its original document. The steps run in this order: refresh
        /// personal info on the original, push the original's values into the illustration, and
        /// mark the illustration as converted. Then the original's header values are copied onto
        /// the current record, and the current record's riders, funds and totals are rebuilt. If
        /// the original header row is not found, only the first three steps run.
        /// </summary>
        public static void UpdateCurrentRecord(DocumentHeaderModelILAS OriginalDocObj, DocumentHeaderModelILAS CurrentRecordObj, OracleCommand command, bool FromPosting = false)
        {

            // The illustration is looked up once from the original document and shared by the two
            // illustration updates below.
            IllustrationHeaderDataModel Illustration = OriginalDocObj.GetIllustration(command);


            UpdatePersonalInfoInDoc(OriginalDocObj, command, FromPosting);
            UpdateIllustrationFromDocHeader(OriginalDocObj, Illustration, command, false);

            UpdateIllustrationProjectionFieldsOnPosting(OriginalDocObj, Illustration, command, false);


            // Dates are read as DD_MM_YYYY text, so they can be written back below through to_date
            // in the same format.
            StringBuilder sbSql = new StringBuilder("SELECT AGE1, to_char(DOB1,'" + DateFormats.DD_MM_YYYY + "') DOB1, to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE, GENDER1, POLICY_TERM, PAYMENT_TERM, PAYMENT_MODE, SUM_COVERED_MODAL, " +
                " COVER_MULTIPLE,BASIC_CONTRIBUTION_MODAL,BASIC_CONTRIBUTION,SUM_COVERED,ILLUSTRATION_REF_NO,ILLUSTRATION_REF_NO_KEY,TOTAL_CONTRIBUTION_MODAL,CNIC_NO,to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE,to_char(CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE,UNDWT_DECISION,");
            sbSql.Append(" SUM_COVERED_INDEX,CONTRIBUTION_INDEX,AUTO_RENEWAL_TOPUP_TAG FROM IL_DOC_HEADER_T");
            sbSql.Append(DB.GetWhereFromParam(OriginalDocObj.GetWhereParams));
            DataTable dtIllDocHd = DB.ExecuteQuery(sbSql.ToString(), OriginalDocObj.GetWhereParams, command);

            if (dtIllDocHd.Rows.Count > 0)
            {
                DataRow drIllHd = dtIllDocHd.Rows[0];
                // Values read from the original's row are written to the row selected by
                // CurrentRecordObj's key parameters, not back to the original.
                sbSql = new StringBuilder("update IL_DOC_HEADER_T ");
                sbSql.Append("set AGE1 = '" + drIllHd["AGE1"] + "' ");
                sbSql.Append(" ,DOB1 = to_date('" + drIllHd["DOB1"] + "','" + DateFormats.DD_MM_YYYY + "') ");
                sbSql.Append(" ,GENDER1 = '" + drIllHd["GENDER1"] + "' ");
                sbSql.Append(" ,POLICY_TERM = '" + drIllHd["POLICY_TERM"] + "' ");
                sbSql.Append(" ,PAYMENT_TERM = '" + drIllHd["PAYMENT_TERM"] + "' ");
                sbSql.Append(" ,PAYMENT_MODE = '" + drIllHd["PAYMENT_MODE"] + "' ");
                sbSql.Append(" ,SUM_COVERED = '" + drIllHd["SUM_COVERED"] + "' ");
                sbSql.Append(" ,SUM_COVERED_MODAL = '" + drIllHd["SUM_COVERED_MODAL"] + "' ");
                sbSql.Append(" ,COVER_MULTIPLE = '" + drIllHd["COVER_MULTIPLE"] + "' ");
                sbSql.Append(" ,BASIC_CONTRIBUTION_MODAL = '" + drIllHd["BASIC_CONTRIBUTION_MODAL"] + "' ");
                sbSql.Append(" ,BASIC_CONTRIBUTION = '" + drIllHd["BASIC_CONTRIBUTION"] + "' ");
                sbSql.Append(" ,TOTAL_CONTRIBUTION_MODAL = '" + drIllHd["TOTAL_CONTRIBUTION_MODAL"] + "' ");
                sbSql.Append(" ,ILLUSTRATION_REF_NO = '" + drIllHd["ILLUSTRATION_REF_NO"] + "' ");
                sbSql.Append(" ,ILLUSTRATION_REF_NO_KEY = '" + drIllHd["ILLUSTRATION_REF_NO_KEY"] + "' ");
                sbSql.Append(" ,UNDWT_DECISION = '" + drIllHd["UNDWT_DECISION"] + "' ");
                sbSql.Append(" ,AUTO_RENEWAL_TOPUP_TAG = '" + drIllHd["AUTO_RENEWAL_TOPUP_TAG"] + "' ");
                sbSql.Append(" ,ALTERATION_DATE = to_date('" + drIllHd["ALTERATION_DATE"] + "','" + DateFormats.DD_MM_YYYY + "') ");

                // Nullable fields are added only when the original holds a value, so a null on the
                // original leaves the current record's value in place rather than clearing it.
                if (drIllHd["CNIC_NO"] != DBNull.Value)
                    sbSql.Append(" ,CNIC_NO = '" + drIllHd["CNIC_NO"] + "' ");
                if (drIllHd["CNIC_ISSUE_DATE"] != DBNull.Value)
                    sbSql.Append(" ,CNIC_ISSUE_DATE = to_date('" + drIllHd["CNIC_ISSUE_DATE"] + "','" + DateFormats.DD_MM_YYYY + "') ");
                if (drIllHd["CNIC_EXPIRY_DATE"] != DBNull.Value)
                    sbSql.Append(" ,CNIC_EXPIRY_DATE = to_date('" + drIllHd["CNIC_EXPIRY_DATE"] + "','" + DateFormats.DD_MM_YYYY + "') ");
                if (drIllHd["SUM_COVERED_INDEX"] != DBNull.Value)
                    sbSql.Append(",SUM_COVERED_INDEX=" + drIllHd["SUM_COVERED_INDEX"]);
                if (drIllHd["CONTRIBUTION_INDEX"] != DBNull.Value)
                    sbSql.Append(",CONTRIBUTION_INDEX=" + drIllHd["CONTRIBUTION_INDEX"]);



                sbSql.Append(DB.GetWhereFromParam(CurrentRecordObj.GetWhereParams));
                DB.ExecuteDML(sbSql.ToString(), CurrentRecordObj.GetWhereParams, command);

                // Riders and funds are refreshed after the header copy, so they are rebuilt
                // against the updated header values.
                RefreshRidersAndFunds(OriginalDocObj, CurrentRecordObj, command);

                // The current record is reloaded so that the recalculations below work from the
                // values just written.
                CurrentRecordObj = GetDocObj(CurrentRecordObj.ReferenceKey, CurrentRecordObj.RecordType, CurrentRecordObj.DocType, command, UpdatedValuesOnly: true);


                UpdatePersonalInfoInDoc(CurrentRecordObj, command, false);
                UpdateBasicBenefit(CurrentRecordObj, command);
                UpdateTotalContributionOnHeader(CurrentRecordObj, command);
            }
        }

        /// <summary>
        /// Marks the illustration as converted to this document in two steps, and the order
        /// matters. The first update matches every issue count, sets CONVERT_TAG to 'Y' and clears
        /// CONVERTED_DOC_NO on all of them. The second sets the document's reference number on the
        /// exact issue count only. Running them in reverse would clear the number just written.
        /// </summary>
        public static void UpdateIllustrationProjectionFieldsOnPosting(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, OracleCommand command, bool FromPosting = false)
        {
            StringBuilder sbToUpdateTheIllustration = new StringBuilder("update TK_ILLUSTRATIONHD_POS " +
                                          "set CONVERT_TAG='Y', CONVERTED_DOC_NO=null,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " "
                                          + Illustration.GetWhereCondWihoutIssueCount);
            DB.ExecuteDML(sbToUpdateTheIllustration.ToString(), command);

            sbToUpdateTheIllustration = new StringBuilder("update TK_ILLUSTRATIONHD_POS ");
            sbToUpdateTheIllustration.Append(" set CONVERT_TAG='Y', CONVERTED_DOC_NO='" + NewDocObj.RefNo + "'");
            sbToUpdateTheIllustration.Append(",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
            sbToUpdateTheIllustration.Append(Illustration.GetWhereCond);
            DB.ExecuteDML(sbToUpdateTheIllustration.ToString(), command);
        }

        /// <summary>
        /// Writes a member's personal details to the document header with bound parameters whose
        /// names are the column names. Name, gender and age are always written. Each optional field
        /// is sent only when it is non-empty, so a blank input leaves the stored value unchanged.
        /// </summary>
        public static void UpdateMemberPersonalInfoInDocHeader(DocumentHeaderModelILAS OldDocObj, PersonalInfoDataModel PersonalInfo, OracleCommand command)
        {
            List<OracleParameter> oraParamsList = new List<OracleParameter>();
            oraParamsList.Add(new OracleParameter("NAME1", PersonalInfo.FirstName));
            oraParamsList.Add(new OracleParameter("GENDER1", PersonalInfo.Gender));
            oraParamsList.Add(new OracleParameter("AGE1", PersonalInfo.Age));
            // Dates arrive as dd/MM/yyyy text and are converted to DateTime before binding.
            if (!string.IsNullOrEmpty(PersonalInfo.DOB)) oraParamsList.Add(new OracleParameter("DOB1", PersonalInfo.DOB.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.MiddleName)) oraParamsList.Add(new OracleParameter("MIDDLE_NAME1", PersonalInfo.MiddleName));
            if (!string.IsNullOrEmpty(PersonalInfo.LastName)) oraParamsList.Add(new OracleParameter("LAST_NAME1", PersonalInfo.LastName));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICNo)) oraParamsList.Add(new OracleParameter("CNIC_NO", PersonalInfo.CNICNo));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICIssueDate)) oraParamsList.Add(new OracleParameter("CNIC_ISSUE_DATE", PersonalInfo.CNICIssueDate.ToDateTime("dd/MM/yyyy")));
            if (!string.IsNullOrEmpty(PersonalInfo.CNICExpiryDate)) oraParamsList.Add(new OracleParameter("CNIC_EXPIRY_DATE", PersonalInfo.CNICExpiryDate.ToDateTime("dd/MM/yyyy")));

            DB.UpdateRecord("IL_DOC_HEADER_T", oraParamsList.ToArray(), OldDocObj.GetWhereParams, command);
        }
    }
}
