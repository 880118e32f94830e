/*
 * Provides static checks and lookups for insurance document headers stored in IL_DOC_HEADER_T and
 * its related tables. Each method builds SQL text with Oracle bind parameters and runs it through
 * DB.ExecuteQuery, usually on the OracleCommand the caller supplies. The two validation methods
 * report a failed rule by throwing CustomException and otherwise return nothing.
 * GetCustomerDocuments runs one joined query that finds a customer's documents by client code or
 * CNIC. It then enriches each distinct document with riders, funds, personal info and descriptions
 * from other helpers of this class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Rejects an alteration date that is earlier than the latest alteration date on the other
        /// endorsements of the same issue. An empty EndorsementNo counts as 0. A non-numeric
        /// EndorsementNo makes Convert.ToInt32 throw.
        /// </summary>
        public static void CheckForPreviousAlterationDate(DocumentHeaderModelILAS doc, string AlterationEffectiveDate, OracleCommand command)
        {
            int EndorsementNo = 0;

            if (!string.IsNullOrEmpty(doc.EndorsementNo))
                EndorsementNo = Convert.ToInt32(doc.EndorsementNo);

            // Only endorsement numbers of 2 and above are checked, so endorsement 0 or 1 passes
            // without a query. The "!= 0" test adds nothing beyond "> 1".
            if (EndorsementNo != 0 && EndorsementNo > 1)
            {
                // MAX is taken over the date column before to_char, and the
                // result is parsed back with the same dd/MM/yyyy pattern.
                StringBuilder sbWhere = new StringBuilder("SELECT to_char(MAX(ALTERATION_DATE),'" + DateFormats.DD_MM_YYYY + "') MAX_ALTERATION_DATE FROM IL_DOC_HEADER_T ");
                // The document's own key condition leaves out issue count and endorsement. The
                // next line then keeps rows with the same issue count and excludes the current
                // endorsement. This makes MAX cover every other endorsement of this issue.
                sbWhere.Append(doc.GetWhereCondWihoutIssueCountAndEndorsement);
                sbWhere.Append(" and ENDORSEMENT_NO  <> :ENDORSEMENT_NO  AND ISSUE_COUNT = :ISSUE_COUNT");
                OracleParameter[] queryPara = {
                    new OracleParameter("ENDORSEMENT_NO", EndorsementNo),
                    new OracleParameter("ISSUE_COUNT", doc.IssueCount)
                };

                DataTable Dt = DB.ExecuteQuery(sbWhere.ToString(), queryPara, command);
                // MAX without GROUP BY returns one row even when nothing matches. In that case the
                // value is DBNull, its ToString is empty, and the empty-string test below skips
                // the comparison.
                if (Dt.Rows.Count > 0)
                {
                    string PreviousAlterationEffectiveDate = Dt.Rows[0][0].ToString();
                    if (!String.IsNullOrEmpty(PreviousAlterationEffectiveDate))
                    {
                        // Both strings must be in dd/MM/yyyy form for the parse. The .Value access
                        // assumes the parse succeeded.
                        DateTime dtCurrentAlteration = AlterationEffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                        DateTime dtPreviousAlteration = PreviousAlterationEffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                        // The comparison is strict. An alteration on the same day as the previous
                        // one passes, and one a day earlier throws.
                        if (dtCurrentAlteration < dtPreviousAlteration)
                        {
                            throw new CustomException("Alteration Date must be Greater OR Equal to Previous Alteration Date.");
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Only quotations with a non-empty bank reference are checked. The check fails if any row
        /// in the same organisation with a different DOCUMENT_NO already carries that reference.
        /// </summary>
        public static void CheckForDuplicateBankRefNo(DocumentHeaderModelILAS doc, string BankRefNo, OracleCommand command)
        {
            if (doc.IsQuotation == true && !String.IsNullOrEmpty(BankRefNo))
            {
                OracleParameter[] para = {
                    new OracleParameter("ORG_ID", doc.OrgId)
                };
                StringBuilder sbSQL = new StringBuilder("select BANK_REF_NO from IL_DOC_HEADER_T ");
                // The WHERE clause built from para binds ORG_ID, so para[0] is reused as the first
                // entry of queryPara. Each placeholder in the final text then has a value.
                sbSQL.Append(DB.GetWhereFromParam(para));
                // Excluding the document's own number lets the same document be saved again with
                // its existing reference. It also ignores that document's other rows, such as
                // endorsements.
                sbSQL.Append(" and DOCUMENT_NO <> :DOCUMENT_NO");
                sbSQL.Append(" and BANK_REF_NO=:BANK_REF_NO ");
                OracleParameter[] queryPara = {
                    para[0],
                    new OracleParameter("DOCUMENT_NO", doc.DocumentNo),
                    new OracleParameter("BANK_REF_NO", BankRefNo)
                };
                DataTable dt = DB.ExecuteQuery(sbSQL.ToString(), queryPara, command);

                if (dt.Rows.Count > 0)
                    throw new CustomException("Bank Reference No " + BankRefNo + " is duplicated. Please Enter Unique Bank Ref No");
            }
        }

        /// <summary>
        /// Returns the document's installments that are not waived, one model per row.
        /// FromUnitSimulator switches the source to the allocation table, which has the same
        /// columns. There is no ORDER BY, so the list follows the order the database returns.
        /// </summary>
        public static List<DocInstallmentDataModel> GetInstallments(DocumentHeaderModelILAS model, OracleCommand command, bool FromUnitSimulator = false)
        {

            string tableName = "IL_DOC_INSTALLMENTS_T";
            if (FromUnitSimulator)
                tableName = "IL_DOC_INSTALLMENTS_ALLOC_T";

            List<DocInstallmentDataModel> messageList = new List<DocInstallmentDataModel>();

            StringBuilder sbSQL = new StringBuilder("select ");
            sbSQL.Append(" nvl(TOTAL_CONTRIBUTION_MODAL,0) TOTAL_CONTRIBUTION_MODAL");
            sbSQL.Append(" ,INSTALLMENT_NO,WAIVED_TAG ");
            // The due date comes back as dd/MM/yyyy text, and DUE_DATE keeps it as a string.
            sbSQL.Append(" ,to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE_FORMATTED");
            sbSQL.Append(" , " + DBSyntax.NVL + "(BASIC_CONTRIBUTION_MODAL,0) BASIC_CONTRIBUTION_MODAL");
            sbSQL.Append(" , " + DBSyntax.NVL + "(RIDER_CONTRIBUTION_MODAL,0) RIDER_CONTRIBUTION_MODAL");
            sbSQL.Append(" ," + DBSyntax.NVL + "(SUM_COVERED,0) SUM_COVERED");
            sbSQL.Append(" ," + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG ");
            sbSQL.Append(" from " + tableName + " ");
            sbSQL.Append(DB.GetWhereFromParam(model.GetWhereParams));
            // A null WAIVED_TAG counts as 'N', so such rows are kept. Their WAIVED_TAG field then
            // reads as an empty string.
            sbSQL.Append(" and " + DBSyntax.NVL + "(WAIVED_TAG,'N')='N' ");

            // The same parameter set that built the WHERE clause is bound here, so the
            // placeholders and values match.
            DataTable dt = DB.ExecuteQuery(sbSQL.ToString(), model.GetWhereParams, command);
            foreach (DataRow dr in dt.Rows)
            {

                DocInstallmentDataModel temp = new DocInstallmentDataModel();
                temp.DUE_DATE = dr["DUE_DATE_FORMATTED"].ToString();
                // INSTALLMENT_NO is not wrapped in NVL. A null would become an empty string, and
                // Convert.ToInt32 would throw on it.
                temp.SERIAL_NO = Convert.ToInt32(dr["INSTALLMENT_NO"].ToString());
                // GROSS_CONTRIBUTION is filled from the basic contribution, not from the total or
                // rider amounts.
                temp.GROSS_CONTRIBUTION = Convert.ToDouble(dr["BASIC_CONTRIBUTION_MODAL"].ToString());
                temp.TOTAL_CONTRIBUTION_MODAL = Convert.ToDouble(dr["TOTAL_CONTRIBUTION_MODAL"].ToString());
                temp.RIDER_CONTRIBUTION_MODAL = Convert.ToDouble(dr["RIDER_CONTRIBUTION_MODAL"].ToString());
                temp.SUM_COVERED = Convert.ToDouble(dr["SUM_COVERED"].ToString());
                temp.POSTING_TAG = dr["POSTING_TAG"].ToString();
                temp.WAIVED_TAG = dr["WAIVED_TAG"].ToString();
                messageList.Add(temp);
            }



            return messageList;
        }

        /// <summary>
        /// Computes a rider's TSAR amount from its GLAS_BENEFIT_SETUP_T row, which is read without
        /// a command argument. The result is 0 in any of these cases: no setup row exists,
        /// INCLUDE_IN_TSAR is not 'Y', or CALCULATION_TYPE_TSAR is neither V nor F.
        /// </summary>
        public static double GetRiderTSAR(DocumentHeaderModelILAS DocObj, IllustrationRiderDataModel rider)
        {
            OracleParameter[] para = {
                    new OracleParameter("ORG_ID", DocObj.OrgId),
                    new OracleParameter("APPLICATION_ID", DocObj.ApplicationId),
                    new OracleParameter("BENEFIT_CODE", rider.RiderCode)
                };

            AccountingMatrixService accService = AccountingMatrixService.GetInstance();
            double r_TSARAmount = 0;
            StringBuilder sbSQL = new StringBuilder(" select * from GLAS_BENEFIT_SETUP_T where ORG_ID=:ORG_ID and APPLICATION_ID=:APPLICATION_ID and BENEFIT_CODE=:BENEFIT_CODE  ");
            DataTable res = DB.ExecuteQuery(sbSQL.ToString(), para);
            if (res.Rows.Count > 0)
            {
                DataRow drow = res.Rows[0];
                bool r_IncludeInTSAR = false;
                if (drow["INCLUDE_IN_TSAR"] != DBNull.Value)
                    r_IncludeInTSAR = drow["INCLUDE_IN_TSAR"].ToString() == "Y" ? true : false;

                if (r_IncludeInTSAR)
                {
                    string r_CalcType = drow["CALCULATION_TYPE_TSAR"].ToString();
                    // Type V treats CALCULATION_VALUE as a percentage of the rider sum assured,
                    // rounded to 0 decimals. For example, RiderSA 500000 and value 20 give 500000
                    // * 20 / 100 = 100000.
                    if (r_CalcType == "V")
                    {
                        r_TSARAmount = RoundingExtensions.Round(((rider.RiderSA * Convert.ToDouble(drow["CALCULATION_VALUE"].ToString())) / 100), 0);

                    }
                    if (r_CalcType == "F")
                    {
                        /*calculation type = Formula*/
                        string variableCode = drow["CALCULATION_VARIABLE"].ToString();

                        // Type F evaluates the configured variable against posting keys built from
                        // this document. The posting model is flagged as unit allocation under the
                        // underwriting module.
                        VariableSetupDataModel var__data = accService.GetVariableInfo(DocObj.OrgId, variableCode);
                        PostingDataModel postingModel = new PostingDataModel();
                        postingModel.IsUnitAllocation = true;
                        postingModel.APPLICATION_ID = Convert.ToInt32(DocObj.ApplicationId);
                        postingModel.ORG_ID = DocObj.OrgId;
                        postingModel.TAKAFUL_TYPE = DocObj.InsuType;
                        postingModel.REF_NO = DocObj.RefNo;
                        postingModel.BRANCH_ID = DocObj.BranchId;
                        postingModel.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                        // FillPostingModel gets null settlement and provisional receipt models, so
                        // only document data feeds the keys read on the next line.
                        DocHeaderUtilityILAS.FillPostingModel(postingModel, DocObj, (SettlementEntryILDataModel)null, (ProvisionalReceiptILHeaderModel)null);
                        r_TSARAmount = Convert.ToDouble(accService.GetVariableValue(var__data, postingModel.keys));
                    }
                }
            }
            return r_TSARAmount;
        }

        /// <summary>
        /// Builds a new header holding only the document's identifying fields. Every other property
        /// keeps its default, so the copy is only useful where key fields are enough.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocCopy(DocumentHeaderModelILAS docObj)
        {
            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS();
            doc.OrgId = docObj.OrgId;
            doc.BranchId = docObj.BranchId;
            doc.Year = docObj.Year;
            doc.DocType = docObj.DocType;
            doc.SubProductCode = docObj.SubProductCode;
            doc.MainProductCode = docObj.MainProductCode;
            doc.InsuType = docObj.InsuType;
            doc.RecordType = docObj.RecordType;
            doc.ApplicationId = docObj.ApplicationId;
            doc.IssueCount = docObj.IssueCount;
            doc.EndorsementNo = docObj.EndorsementNo;
            doc.DocNo = docObj.DocNo;
            return doc;
        }

        /// <summary>
        /// Counts distinct document numbers that match the client code or the CNIC. Revised rows
        /// are excluded. Policies and unconverted quotations are included.
        /// </summary>
        public static int GetCustomerDocumentsCount(int OrgId, int ClientCode, string CNICNo, OracleCommand command)
        {
            OracleParameter[] para = {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("CLIENT_CODE", ClientCode),
                new OracleParameter("CNIC_NO", (object)CNICNo ?? DBNull.Value)
            };
            StringBuilder sbSQL = new StringBuilder("select count(distinct(DOCUMENT_NO)) ");
            sbSQL.Append(" from IL_DOC_HEADER_T a ");
            sbSQL.Append(" where a.ORG_ID = :ORG_ID  ");
            sbSQL.Append(" and ((a.CLIENT_CODE = :CLIENT_CODE) or (CNIC_NO=:CNIC_NO )) and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N') ='N' ");
            // Unlike GetCustomerDocuments, this count does not require SUBMIT_TAG = 'Y' or
            // ENDORSEMENT_NO = 0. It can therefore be larger than the number of documents that
            // method lists.
            sbSQL.Append(" and ((a.DOCUMENT_TYPE='P') or (a.DOCUMENT_TYPE='Q' and ").Append(DBSyntax.NVL).Append("(a.CONVERT_TAG,'N')='N')) ");
            DataTable dt = DB.ExecuteQuery(sbSQL.ToString(), para, command);
            // COUNT without GROUP BY returns one row, so the result normally comes from the first
            // branch.
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            else
                return 0;
        }

        /// <summary>
        /// Lists a customer's base documents, matched by client code or CNIC.
        /// FromUndCustomerProfile skips the heavier per-document lookups, and the fields they would
        /// fill keep their defaults.
        /// </summary>
        public static List<DocumentHeaderModelILAS> GetCustomerDocuments(DocumentHeaderModelILAS docHeader, OracleCommand command, bool FromUndCustomerProfile = false)
        {
            List<OracleParameter> para = new List<OracleParameter>();
            List<DocumentHeaderModelILAS> messageList = new List<DocumentHeaderModelILAS>();
            CommonParamsService cpService = new CommonParamsService();
            int GeneralParameterAppId = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));
            // One boxed value is reused for every CNIC placeholder. A null CNIC becomes DBNull,
            // which matches nothing.
            object cnicValue = (object)docHeader.CNICNo ?? DBNull.Value;

            StringBuilder sbSQL = new StringBuilder("select  ");
            sbSQL.Append(" a.ORG_ID,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,b.DESCRIPTION ");
            sbSQL.Append(" ,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.APPLICATION_ID,a.ENDORSEMENT_NO,a.CLIENT_CODE,DOC_REFERENCE_NO,ADVANCE_AMOUNT,a.COVER_MULTIPLE  ");
            sbSQL.Append(" ,a.AGE1_OLD,to_char(a.DOB1_OLD,'" + DateFormats.DD_MM_YYYY + "') DOB1_OLD,a.GENDER1_OLD,a.POLICY_TERM_OLD,a.PAYMENT_TERM_OLD,a.PAYMENT_MODE_OLD");
            sbSQL.Append(" ,a.SUM_COVERED_MODAL_OLD,a.COVER_MULTIPLE_OLD,a.BASIC_CONTRIBUTION_MODAL_OLD,a.FUND_SWITCH_CHARGES,a.FUND_CHANGE_TAG,a.UNDERWRITING_IL_CREATE  ");
            sbSQL.Append(" ,a.CNIC_NO_OLD,a.NAME1_OLD, a.MIDDLE_NAME1_OLD, a.LAST_NAME1_OLD, a.IL_REVISE_TAG  ");
            sbSQL.Append(" ,to_char(ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE ");
            sbSQL.Append(" ,to_char(COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') COMM_DATE ");
            sbSQL.Append(" ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE ");
            sbSQL.Append(" ,to_char(DOC_DISPATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_DISPATCH_DATE ");
            sbSQL.Append(" ,to_char(DOC_RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_RECEIVE_DATE ");
            sbSQL.Append(" ,to_char(RECEIVE_ACK_DATE,'" + DateFormats.DD_MM_YYYY + "') RECEIVE_ACK_DATE ");
            sbSQL.Append(" ,to_char(CANCELLATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCELLATION_DATE ");
            sbSQL.Append(" ,to_char(FIRST_SUBMISSION_DATE,'" + DateFormats.DD_MM_YYYY + "') FIRST_SUBMISSION_DATE ");
            sbSQL.Append(" ,to_char(DOB1,'" + DateFormats.DD_MM_YYYY + "') DOB1 ");
            sbSQL.Append(" ,to_char(EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') EXPIRY_DATE,a.COST_CENTER_CODE,CONVERT_TAG,REVISED_TAG,PAYMENT_MODE, ILLUSTRATION_REF_NO");
            sbSQL.Append(" ,OCCUPATIONAL_CLASS,MASTER_REF_NO,BASE_DOC_NO,ALTERATION_TYPE,SUM_COVERED_MODAL,POSTING_TAG,AGE1 ");
            sbSQL.Append(" , GENDER1,UNDWT_STATUS,UNDWT_DECISION,BASIC_CONTRIBUTION_MODAL,SUBMIT_TAG,POLICY_TERM,PAYMENT_TERM ");
            sbSQL.Append(" ,RISK_PROFILE, CONTRIBUTION_TYPE, RISK_PROFILE_COMMENTS, CUSTOMER_PROFILE_COMMENTS,BASIC_CONTRIBUTION,c.STATUS_DESC,a.CONVERT_PROPOSAL  ");
            sbSQL.Append(" ,AGENT_ID,CHANNEL_ID,MODEL_ID,PARTNER_ID,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a.SUM_COVERED,a.TOTAL_CONTRIBUTION_MODAL, a.TOPUP_AMOUNT  ");
            sbSQL.Append(" ,a.CANCELLATION_TYPE,a.CHARGEABLE_FROM,a.CHARGEABLE_AMOUNT, a.NAME1, a.MIDDLE_NAME1, a.LAST_NAME1, a.CNIC_NO, a.CONVERTED_POLICY_NO");
            sbSQL.Append(" , a.UNDWT_DECISION_REASON ,CURRENCY_CODE,f.client_desc, a.CANCEL_TAG, a.REJECTED_TAG, a.POLICY_POSTED, a.UNDWT_DECISION_SYSTEM, a.PAYER_SAME_TAG");
            sbSQL.Append(" , a.PROPOSAL_APPROVED_BY, a.BASE_DOC_NO_KEY, a.ILLUSTRATION_REF_NO_KEY, a.CONVERTED_DOC_NO_KEY, a.AGENT_BRANCH_ID,a.CONSIGNMENT_NO,a.CANCELLATION_REMARKS,a.NON_FINANCIAL_SUB_ACTIVITY,a.NON_FINANCIAL_ACTIVITY ");
            sbSQL.Append(" ,a.AUTO_RENEWAL_TOPUP_TAG,a.AUTO_RENEWAL_TOPUP_TAG_OLD,a.CONTRIBUTION_INDEX_OLD,a.SUM_COVERED_INDEX_OLD, a.TOTAL_SCORE, a.NIV_ADJUSTMENT_AMOUNT, NIV_ADJUSTMENT_AMOUNT_ADHOC, POLICY_HOLD_FLAG, ASSIGNEE_TAG, BANK_REF_NO,FACE_VALUE_INCREASE_TAG, " + DBSyntax.NVL + "(SMOKER_TAG,'N') SMOKER_TAG, SUM_COVERED_ORIG");
            sbSQL.Append(" , case ");
            // Beneficiary takes priority, followed by client entry type CL as Member and PY as
            // Owner. Anything else gives '-'.
            sbSQL.Append(" when " + DBSyntax.NVL + "(ben.ORG_ID,0) <> 0 then 'Beneficiary' ");
            sbSQL.Append(" when clnt.ENTRY_TYPE='CL' then 'Member' ");
            sbSQL.Append(" when clnt.ENTRY_TYPE='PY' then 'Owner' ");
            sbSQL.Append(" else '-' end as MEMBERSHIP_TYPE , GSPS.PRODUCT_CATEGORY  ");
            sbSQL.Append(" from IL_DOC_HEADER_T a ");
            sbSQL.Append(" left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            sbSQL.Append(" left outer join GLAS_SUB_PRODUCT_SETUP_T GSPS on (a.ORG_ID = GSPS.ORG_ID and a.MAIN_PRODUCT_CODE = GSPS.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=GSPS.SUB_PRODUCT_CODE ) ");
            // Parameters are added in the same order as their placeholders appear in the text.
            // This keeps binding correct whether it works by position or by name, so keep the two
            // in step when editing. The CNIC alternative is added only when a CNIC is given.
            sbSQL.Append(" left outer join IL_DOC_CLIENT_T clnt on (").Append(GetRelationWhere("a", "clnt")).Append(" and ((clnt.CLIENT_CODE=:CLNT_CLIENT_CODE)");
            // The client code is bound as a string here but as its own type in the WHERE clause
            // below.
            para.Add(new OracleParameter("CLNT_CLIENT_CODE", Convert.ToString(docHeader.ClientCode)));
            if (!String.IsNullOrEmpty(docHeader.CNICNo))
            {
                sbSQL.Append(" or (clnt.CNIC_NO=:CLNT_CNIC_NO) ");
                para.Add(new OracleParameter("CLNT_CNIC_NO", cnicValue));
            }
            sbSQL.Append("))");
            // The beneficiary join matches only by CNIC. Without a CNIC it matches nothing, so
            // MEMBERSHIP_TYPE is never Beneficiary in that case.
            sbSQL.Append(" left outer join IL_DOC_BENEFICIARY_T ben on (").Append(GetRelationWhere("a", "ben")).Append(" and ben.CNIC_NO=:BEN_CNIC_NO)");
            para.Add(new OracleParameter("BEN_CNIC_NO", cnicValue));
            // The document type table b is comma-joined. Its join conditions sit in the WHERE
            // clause below, so a header whose type has no setup row is dropped.
            sbSQL.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE), DOCUMENT_TYPE_SETUP_T b ");
            sbSQL.Append(" where a.ORG_ID = :ORG_ID  ");
            sbSQL.Append(" and ((a.CLIENT_CODE = :CLIENT_CODE) ");
            para.Add(new OracleParameter("ORG_ID", docHeader.OrgId));
            para.Add(new OracleParameter("CLIENT_CODE", docHeader.ClientCode));
            if (!String.IsNullOrEmpty(docHeader.CNICNo))
            {
                sbSQL.Append(" or (a.CNIC_NO=:A_CNIC_NO) or (clnt.CNIC_NO=:WHERE_CLNT_CNIC_NO) ");
                para.Add(new OracleParameter("A_CNIC_NO", cnicValue));
                para.Add(new OracleParameter("WHERE_CLNT_CNIC_NO", cnicValue));
            }
            sbSQL.Append(" ) and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N') ='N' and a.ORG_ID=b.ORG_ID and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            // Keeps policies, plus quotations that are submitted and not converted. Only base rows
            // with ENDORSEMENT_NO = 0 are kept.
            sbSQL.Append(" and ((a.DOCUMENT_TYPE='P') or (a.DOCUMENT_TYPE='Q' and ").Append(DBSyntax.NVL).Append("(a.CONVERT_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(a.SUBMIT_TAG,'N')='Y')) and a.ENDORSEMENT_NO=0 ");

            // The outer joins can return several rows for one document when it has more than one
            // matching client or beneficiary row. Only the first row seen for each ReferenceKey is
            // used, including its MEMBERSHIP_TYPE.
            List<String> docNoList = new List<String>();

            DataTable dt = DB.ExecuteQuery(sbSQL.ToString(), para.ToArray(), command);
            foreach (DataRow dr in dt.Rows)
            {

                DocumentHeaderModelILAS temp = new DocumentHeaderModelILAS();
                temp = FillHeader(dr, temp, null);
                if (!docNoList.Contains(temp.ReferenceKey))
                {
                    // The key is recorded before the skip checks below. Later rows for a skipped
                    // document are therefore ignored as well, not re-examined.
                    docNoList.Add(temp.ReferenceKey);
                    // A policy without an illustration reference key is left out of the list.
                    if (temp.IsPolicy && string.IsNullOrEmpty(temp.IllustrationRefNoKey))
                    {
                        continue;
                    }
                    // A quotation without a base document key is left out of the list.
                    if (temp.IsQuotation && string.IsNullOrEmpty(temp.BaseDocNoKey))
                    {
                        continue;
                    }
                    temp.BasicBenefitCode = GetBasicBenefitCode(temp, null).BENEFIT_CODE;
                    temp.ProductDesc = GetProductDesc(temp.OrgId, temp.AppId, temp.MainProductCode, temp.SubProductCode);
                    temp.DocTypeDesc = dr["DESCRIPTION"].ToString();
                    temp.DocStatusDesc = dr["STATUS_DESC"].ToString();
                    temp.MembershipType = dr["MEMBERSHIP_TYPE"].ToString();
                    temp.ProductCategory = dr["PRODUCT_CATEGORY"].ToString();
                    // Riders are always loaded. The rest of the enrichment runs only when the call
                    // does not come from the underwriting customer profile.
                    temp.Riders = GetRiders(temp, null, false, 0, null);
                    if (!FromUndCustomerProfile)
                    {
                        temp.Funds = GetFunds(temp, null, false, true);
                        temp.PersonalInfoMember = GetPersonalInfo(temp, null, false);
                        temp.PersonalInfoOwner = GetPersonalInfo(temp, null, true);
                        // The payment mode description is looked up under the "PAYMENT MODE"
                        // parameter group. It uses the application id read once from the
                        // GENERAL_PARAMETER_APP_ID reserve word.
                        temp.PaymentModeDesc = cpService.GetGeneralParameterDesc(temp.OrgId, GeneralParameterAppId, "PAYMENT MODE", temp.PaymentMode);
                        temp.DecisionDesc = GetDecisionDesc(temp.OrgId, temp.DecisionCode, null);
                        temp.DecisionDescSystem = GetDecisionDesc(temp.OrgId, temp.DecisionCodeSystem, null);
                        temp.PayerCode = GetPayerCode(temp, null);
                        temp.StatusDesc = GetStatusDescription(temp.OrgId, temp.DocStatus, null);
                    }

                    messageList.Add(temp);
                }
            }
            return messageList;
        }
    }
}
