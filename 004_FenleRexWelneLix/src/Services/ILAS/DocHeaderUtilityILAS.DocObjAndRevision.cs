/*
 * Loads ILAS document headers, copies records, makes sure a client row exists, and rebuilds a
 * document's illustration details after a revision. Each loader turns a reference key or reference
 * number into a model and sets its record and document type. It then builds the select from that
 * model's where parameters and runs it with the same parameters. Only the first row is used, and
 * an empty result raises "Document Not Found". The revision methods delete a document's
 * IL_DOC_ILLUSTRATION_DTL_T rows and copy them again from TK_ILLUSTRATIONDTL_POS for a new
 * illustration, then set the revision tags. Every database call receives the caller's
 * OracleCommand.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        #region STATIC FUNCTIONS

        /// <summary>
        /// Builds the header select on IL_DOC_HEADER_T (alias a), left-joined to
        /// GLAS_CLIENT_SETUP_T (alias f) on org and client code so client_desc comes along. A
        /// header with no matching client still returns a row, with client_desc null. The WHERE
        /// clause comes from model.GetWhereParams with alias "a", so whoever runs the query must
        /// bind those same parameters.
        /// </summary>
        public static StringBuilder GetDocQuery(DocumentHeaderModelILAS model)
        {
            StringBuilder query = new StringBuilder("select  ");
            // Unqualified names such as DOCUMENT_TYPE resolve to table a only while
            // GLAS_CLIENT_SETUP_T has no column of the same name. Any shared column must carry the
            // a. prefix, as ORG_ID and CLIENT_CODE do, or Oracle rejects it as ambiguous.
            query.Append(" a.ORG_ID,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,a.NON_FINANCIAL_SUB_ACTIVITY,a.NON_FINANCIAL_ACTIVITY ");
            query.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,a.CLIENT_CODE,DOC_REFERENCE_NO,ADVANCE_AMOUNT,a.COVER_MULTIPLE  ");
            //new columns information regarding alteration
            query.Append(" ,a.AGE1_OLD,to_char(a.DOB1_OLD,'" + DateFormats.DD_MM_YYYY + "') DOB1_OLD,a.GENDER1_OLD,a.POLICY_TERM_OLD,a.PAYMENT_TERM_OLD,a.PAYMENT_MODE_OLD");
            query.Append(" ,a.SUM_COVERED_MODAL_OLD,a.COVER_MULTIPLE_OLD,a.BASIC_CONTRIBUTION_MODAL_OLD,a.FUND_SWITCH_CHARGES,a.FUND_CHANGE_TAG,a.UNDERWRITING_IL_CREATE  ");
            query.Append(" ,a.CNIC_NO_OLD,a.NAME1_OLD, a.MIDDLE_NAME1_OLD, a.LAST_NAME1_OLD, a.IL_REVISE_TAG  ");
            // end new column
            query.Append(" ,to_char(ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE ");
            query.Append(" ,to_char(COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') COMM_DATE ");
            query.Append(" ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE ");
            query.Append(" ,to_char(DOC_DISPATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_DISPATCH_DATE ");
            query.Append(" ,to_char(DOC_RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_RECEIVE_DATE ");
            query.Append(" ,to_char(RECEIVE_ACK_DATE,'" + DateFormats.DD_MM_YYYY + "') RECEIVE_ACK_DATE ");
            query.Append(" ,to_char(CANCELLATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCELLATION_DATE ");
            query.Append(" ,to_char(FIRST_SUBMISSION_DATE,'" + DateFormats.DD_MM_YYYY + "') FIRST_SUBMISSION_DATE ");
            query.Append(" ,to_char(DOB1,'" + DateFormats.DD_MM_YYYY + "') DOB1 ");
            query.Append(" ,to_char(EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') EXPIRY_DATE");
            query.Append(" ,COST_CENTER_CODE,CONVERT_TAG,REVISED_TAG,PAYMENT_MODE, ILLUSTRATION_REF_NO");
            query.Append(" ,OCCUPATIONAL_CLASS,MASTER_REF_NO,BASE_DOC_NO,ALTERATION_TYPE,SUM_COVERED_MODAL,POSTING_TAG,AGE1, GENDER1");
            query.Append(" ,UNDWT_STATUS,UNDWT_DECISION,BASIC_CONTRIBUTION_MODAL,SUBMIT_TAG,POLICY_TERM,PAYMENT_TERM ");
            query.Append(" ,RISK_PROFILE, CONTRIBUTION_TYPE, RISK_PROFILE_COMMENTS, CUSTOMER_PROFILE_COMMENTS,BASIC_CONTRIBUTION,CONVERT_PROPOSAL  ");
            query.Append(" ,AGENT_ID,CHANNEL_ID,MODEL_ID,PARTNER_ID,CONTRIBUTION_INDEX,SUM_COVERED_INDEX,SUM_COVERED,TOTAL_CONTRIBUTION_MODAL,TOPUP_AMOUNT  ");
            query.Append(" ,CANCELLATION_TYPE,CHARGEABLE_FROM,CHARGEABLE_AMOUNT, NAME1, MIDDLE_NAME1, LAST_NAME1, a.CNIC_NO, a.BASE_DOC_NO_KEY, a.ILLUSTRATION_REF_NO_KEY, a.CONVERTED_DOC_NO_KEY, a.AGENT_BRANCH_ID");
            // CURRENCY_CODE is the fixed literal 'PKR' for every row and is not read from any
            // table. client_desc is the only column taken from the joined client table.
            query.Append(" ,CONVERTED_POLICY_NO, UNDWT_DECISION_REASON ,'PKR' CURRENCY_CODE, f.client_desc, CANCEL_TAG, REJECTED_TAG, CONSIGNMENT_NO, CANCELLATION_REMARKS");
            query.Append(" ,POLICY_POSTED,UNDWT_DECISION_SYSTEM, PAYER_SAME_TAG, PROPOSAL_APPROVED_BY,a.AUTO_RENEWAL_TOPUP_TAG,a.AUTO_RENEWAL_TOPUP_TAG_OLD,CONTRIBUTION_INDEX_OLD");
            query.Append(" ,SUM_COVERED_INDEX_OLD, TOTAL_SCORE, NIV_ADJUSTMENT_AMOUNT, NIV_ADJUSTMENT_AMOUNT_ADHOC, POLICY_HOLD_FLAG, ASSIGNEE_TAG");
            query.Append(" ,BANK_REF_NO,FACE_VALUE_INCREASE_TAG");
            // NVL turns a null SMOKER_TAG into 'N', so the filled model never sees an empty smoker
            // tag.
            query.Append(" , " + DBSyntax.NVL + "(a.SMOKER_TAG,'N') SMOKER_TAG");
            query.Append(" , SUM_COVERED_ORIG");

            query.Append(" from IL_DOC_HEADER_T a left join GLAS_CLIENT_SETUP_T f on a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE ");

            // Appends the model's where parameters prefixed with alias a; GetDocQuery has no ORDER
            // BY, so the row order is whatever the database returns.
            query.Append(" " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return query;
        }

        /// <summary>
        /// Same lookup as GetDocObj, but the first row goes through FillHeader instead of
        /// FillObjectFromRow, and no effective date is defaulted or passed on.
        /// GetDocObjFromReferenceKey supplies the key fields of the new model before record and
        /// document type are set from the arguments.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjHeaderOnly(string ReferenceKey, string RecordType, string DocType, OracleCommand transaction = null, bool FirstRecordOnly = false,
            bool UpdatedValuesOnly = true, bool isFromPMDUnderwiting = false)
        {
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
            // DocNo is trimmed before it becomes part of the where parameters.
            model.DocNo = model.DocNo.Trim();
            model.RecordType = RecordType;
            model.DocType = DocType;
            // FirstRecordOnly pins issue count 1 and endorsement 0, so the where parameters select
            // the original record instead of the latest one.
            if (FirstRecordOnly)
            {
                model.IssueCount = 1.ToString() ?? "";
                model.EndorsementNo = 0.ToString() ?? "";
            }
            // The flag is stored on the model before the query is built and the row is filled, so
            // both see it.
            model.FromPMDUnderwriting = isFromPMDUnderwiting;
            var query = GetDocQuery(model);
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, transaction);
            // If several rows match, only the first in database order is used.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                model = FillHeader(dr, model, transaction);

            }
            else
            {
                // An empty result is reported as a CustomException instead of an empty model.
                throw new CustomException("Document Not Found");
            }
            return model;
        }

        /// <summary>
        /// Return DocumentHeader Model from Reference Key, 
        /// if FirstRecordOnly = True, Only first record returned, 
        /// if False, 
        /// For inputs: DOC_TYPE = Quotation, RecordType = O, IssueCount = 1, EndorsementNo = 0
        /// For inputs: DOC_TYPE = Proposal, RecordType = O, IssueCount = Latest, EndorsementNo = Latest,
        /// For inputs: DOC_TYPE = Policy, RecordType = P, IssueCount = Latest, EndorsementNo = Latest
        /// UpdatedValuesOnly: Only relevant in case of Cancelation, 
        /// if true, in case of cancel, normal values filled in Object.
        /// If False, Latest Cancelation values are filled, rather than Pos Values.
        /// </summary>
        /// <param name="ReferenceKey"></param>
        /// <param name="RecordType"></param>
        /// <param name="DocType"></param>
        /// <param name="transaction"></param>
        /// <param name="FirstRecordOnly"></param>
        /// <param name="UpdatedValuesOnly"></param>
        /// <returns></returns>
        public static DocumentHeaderModelILAS GetDocObj(string ReferenceKey, string RecordType, string DocType,
            OracleCommand transaction = null, bool FirstRecordOnly = false, bool UpdatedValuesOnly = true, bool isFromPMDUnderwiting = false,
            bool FromCurrentRecord = false, string EffectiveDate = null)
        {
            // A missing effective date defaults to today on the server clock in dd/MM/yyyy form,
            // e.g. the 5th of March as "05/03/…". It is then handed to FillObjectFromRow.
            if (string.IsNullOrEmpty(EffectiveDate)) EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");

            // The model is rebuilt from the reference key, so any other state the caller held on
            // an earlier model is not carried in.
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
            model.DocNo = model.DocNo.Trim();
            model.RecordType = RecordType;
            model.DocType = DocType;
            if (FirstRecordOnly)
            {
                model.IssueCount = 1.ToString() ?? "";
                model.EndorsementNo = 0.ToString() ?? "";
            }
            model.FromPMDUnderwriting = isFromPMDUnderwiting;
            var query = GetDocQuery(model);
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, transaction);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // UpdatedValuesOnly, FromCurrentRecord and EffectiveDate are passed unchanged to
                // FillObjectFromRow, which decides how cancellation and current values are filled.
                model = FillObjectFromRow(dr, model, transaction, UpdatedValuesOnly, FromCurrentRecord, EffectiveDate);

            }
            else
            {
                throw new CustomException("Document Not Found");
            }
            return model;
        }

        /// <summary>
        /// Reads from tk_doc_header_t, not IL_DOC_HEADER_T, and only the original record
        /// (issue_count 1, endorsement_no 0) whose master reference or document number equals
        /// RefNo. The model starts empty, not from a reference key, and is filled with
        /// UpdatedValuesOnly and FromCurrentRecord both true.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjGL(int Org, int BranchId, string RefNo, string RecordType,
            OracleCommand transaction)
        {
            // RefNo arrives with the words "slash" and "plus" in place of the characters, e.g.
            // "P1slash5plus2" becomes "P1/5+2" before matching.
            RefNo = RefNo.Replace("slash", "/").Replace("plus", "+");
            // Org and branch are integers written into the text, while the reference and record
            // type are bound. The commented-out columns are not selected, so FillObjectFromRow
            // gets only the listed ones.
            var query = @" SELECT org_id,
                                   branch_id,
                                   /*main_product_code,*/
                                   sub_product_code,
                                   takaful_type,
                                   document_type,
                                   document_no,
                                   record_type,
                                   document_year,
                                   issue_count,
                                   application_id,
                                   endorsement_no,
                                   /*client_code,
                                   doc_reference_no,*/
                                   advance_amount,
                                   To_char(issue_date, '" + DateFormats.DD_MM_YYYY + @"')      ISSUE_DATE,
                                   To_char(comm_date, '" + DateFormats.DD_MM_YYYY + @"')       COMM_DATE,
                                   To_char(alteration_date, '" + DateFormats.DD_MM_YYYY + @"') ALTERATION_DATE,
                                   To_char(dob1, '" + DateFormats.DD_MM_YYYY + @"')            DOB1,
                                   To_char(expiry_date, '" + DateFormats.DD_MM_YYYY + @"')     EXPIRY_DATE,
                                   cost_center_code,
                                   convert_tag,
                                   payment_mode,
                                   /*illustration_ref_no,*/
                                   occupational_class,
                                   master_ref_no,
                                   base_doc_no,
                                   alteration_type,
                                   /*sum_covered_modal,*/
                                   posting_tag,
                                   age1,
                                   gender1,
                                   /*undwt_status,
                                   undwt_decision,
                                   basic_contribution_modal,
                                   submit_tag,*/
                                   policy_term,
                                   /*payment_term,
                                   risk_profile,
                                   contribution_type,
                                   risk_profile_comments,
                                   customer_profile_comments,*/
                                   basic_contribution,
                                   /*convert_proposal,
                                   agent_id,
                                   channel_id,
                                   model_id,
                                   partner_id,*/
                                   contribution_index,
                                   sum_covered_index,
                                   sum_covered,
                                   /*total_contribution_modal,
                                   topup_amount,
                                   cancellation_type,
                                   chargeable_from,
                                   chargeable_amount,*/
                                   name1,
                                   /*middle_name1,
                                   last_name1,
                                   cnic_no,*/
                                   converted_policy_no
                            FROM   tk_doc_header_t
                            WHERE  org_id = '" + Org.ToString() + @"'
                                   AND branch_id = '" + BranchId.ToString() + @"'
                                   AND ( master_ref_no = :MASTER_REF_NO
                                          OR DOCUMENT_NO = :DOCUMENT_NO )
                                   AND issue_count = 1
                                   AND endorsement_no = 0
                                   AND record_type = :RECORD_TYPE ";
            // RefNo is bound twice under two names because the query compares it with both
            // MASTER_REF_NO and DOCUMENT_NO.
            OracleParameter[] queryParams = new OracleParameter[]{
                new OracleParameter("MASTER_REF_NO", RefNo),
                new OracleParameter("DOCUMENT_NO", RefNo),
                new OracleParameter("RECORD_TYPE", RecordType)
             };
            var dt = DB.ExecuteQuery(query, queryParams, transaction);
            // Several matching rows, e.g. one by master reference and another by document number,
            // still yield only the first.
            DocumentHeaderModelILAS model = new DocumentHeaderModelILAS();
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                model = FillObjectFromRow(dr, model, transaction, true, true);

            }
            else
            {
                throw new CustomException("Document Not Found");
            }
            return model;
        }

        /// <summary>
        /// Builds a posting model tagged with the underwriting module and fills it from the
        /// document with no other inputs. NumberGenerationService then produces the new reference
        /// for the given key.
        /// </summary>
        public static string GetRefNo(DocumentHeaderModelILAS model, string key, OracleCommand command)
        {
            PostingDataModel posting = new PostingDataModel();
            posting.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            FillPostingModel(posting, model, null, null);
            return NumberGenerationService.GetNewRefNo(model, posting, key);
        }

        /// <summary>
        /// Builds one INSERT … SELECT. The target list is PKCols, MainCols, CREATED_BY and
        /// CREATION_DATE; the select list is PKVals, MainCols, the current user name and sysdate.
        /// With PKCols "A,B", PKVals "1,2" and MainCols "X,Y", the text becomes "Insert into T
        /// (A,B,X,Y,CREATED_BY,CREATION_DATE) select 1,2,X,Y,'user',&lt;sysdate&gt; from F
        /// &lt;WhereCond&gt;". PKVals must give one value per PKCols column, and WhereCond must
        /// carry its own WHERE keyword.
        /// </summary>
        public static void CopyRecord(string FromTableName, string ToTableName, string MainCols, string PKCols, string PKVals, string WhereCond, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(" Insert into ").Append(ToTableName).Append(" (" + PKCols + "," + MainCols + ",CREATED_BY,CREATION_DATE) select " + PKVals + ",").
                Append(MainCols).Append(",'").Append(UserGlobals.GetUserName()).
              Append("'," + DBSyntax.GetSysdateSyntax() + " from ").Append(FromTableName).Append(" ").Append(WhereCond);
            // All parts are placed into the SQL text as they are, and no parameters are bound.
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Checked if Client Code exist, then it returns ClientCode of existing client, 
        /// else insert a new clients and return client code
        /// </summary>
        /// <param name="ClientName"></param>
        /// <param name="CnicNo"></param>
        /// <param name="Gender"></param>
        /// <param name="age"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static string CheckAndInsertClient(int OrgId, string ClientName, string MiddleName, string LastName, string CnicNo, string Gender, string CNIC_EXPIRY_DATE, string CNIC_ISSUE_DATE, string age, string DOB, string Title, OracleCommand command)
        {
            // Looks up a client by org and CNIC number in GLAS_CLIENT_PERS_INFO_T; a found
            // client's code is returned without changing any of its data.
            string ClientCode = "";
            List<OracleParameter> ClientParams = new List<OracleParameter>()
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("CNIC_NO", CnicNo)
                };
            PersonalInfoDataModel c1 = ClientSetupService.GetClientPersonalInfoDT("GLAS_CLIENT_PERS_INFO_T", ClientParams.ToArray(), command);
            // The full description joins three parts with single spaces, so an empty middle name
            // gives a double space, e.g. "A" + "" + "B" becomes "A  B".
            string ClientName1 = ClientName + " " + MiddleName + " " + LastName;
            if (c1 == null)
            {
                DBService DBService = new DBService();
                SaveDataModel cmodel1 = new SaveDataModel();
                cmodel1.Columns = new string[] { "ORG_ID", "CLIENT_CODE", "CLIENT_DESC", "FIRST_NAME", "MIDDLE_NAME", "LAST_NAME", "CLIENT_TYPE", "CLIENT_SHORT_DESC", "CLIENT_NATURE", "ENTRY_TYPE", "ACTIVE", "ACTION_TYPE", "ACTION_DETAIL" };
                // The values line up with the columns one for one. CLIENT_CODE is left empty while
                // snofield names that column, and CLIENT_SHORT_DESC gets only the first name.
                cmodel1.Values = new string[] { OrgId.ToString() ?? "", "", ClientName1, ClientName, MiddleName, LastName, "ID", ClientName, "CL", "CL", "Y", "", "" };
                cmodel1.TableName = "GLAS_CLIENT_SETUP_T";
                cmodel1.snofield = "CLIENT_CODE";
                // The new code is the value from GetMaxValue, read before the insert runs; that
                // same value is returned and used to key the personal info.
                cmodel1.MaxValue = DBService.GetMaxValue(cmodel1, command);
                ClientCode = cmodel1.MaxValue.ToString() ?? "";
                string query1 = DBService.PrepareInsertQuery(cmodel1);
                DB.ExecuteDML(query1, command);

                // Personal details go through UpdatePersonalInfo under the new code after the
                // setup row is inserted, so the setup row must exist first.
                PersonalInfoDataModel p = new PersonalInfoDataModel()
                {
                    FirstName = ClientName,
                    MiddleName = MiddleName,
                    LastName = LastName,
                    Gender = Gender,
                    Age = age.ToInt32(),
                    DOB = DOB,
                    TitleCode = Title,
                    CNICNo = CnicNo,
                    CNICIssueDate = CNIC_ISSUE_DATE,
                    CNICExpiryDate = CNIC_EXPIRY_DATE
                };
                ClientSetupService.UpdatePersonalInfo(OrgId, ClientCode.ToInt32(), p, command);
            }
            else
            {
                // An existing client wins on CNIC alone, even if the name, gender or dates passed
                // in differ.
                ClientCode = c1.ClientCode.ToString();
            }
            return ClientCode;
        }
        #endregion

        #region Proposal Beging Revised ILLUSTRATION, Using revised illustration menu

        /// <summary>
        /// Revise Illustration with New Information, and updated covermultiple
        /// use this function only if you are disabling illustration revision menu
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static IllustrationHeaderDataModel ReviseIllustrationFromProposal(DocumentHeaderModelILAS model,
            OracleCommand command, int NewSubProductCode = 0)
        {
            // A plain Exception, not a CustomException, is raised when DocType is empty, before
            // any database work.
            if (string.IsNullOrEmpty(model.DocType)) throw new Exception("DOC_TYPE not set");

            // Both flags are copied because model is reassigned by the reload below.
            // FromPMDUnderwriting is passed back into GetDocObj; the other flag reaches UpdateTags
            // only through this saved copy.
            bool tmpFromPMDUnderwriting = model.FromPMDUnderwriting;
            bool tmpFromUnderwritingEntryIllustrationRevision = model.FromUnderwritingEntryIllustrationRevision;

            // Reloads the latest record of type "O" with normal values.
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command,
                false, true, model.FromPMDUnderwriting);

            IllustrationHeaderDataModel Illustration = model.GetIllustration(command);
            // The posting model marks a quotation revision based on BaseDocNo, carrying the
            // document and its current illustration. NewSubProductCode stays 0 unless the caller
            // gives one.
            PostingDataModel post = new PostingDataModel();
            post.ORG_ID = model.OrgId;
            post.BRANCH_ID = model.BranchId;
            post.REF_NO = model.BaseDocNo;
            post.DOC_TYPE = model.DocType;
            post.ReviseQuotation = true;
            post.PostingDocILAS = model;
            post.PostingDocIllustration = Illustration;
            post.NewSubProductCode = NewSubProductCode;
            IllustrationHeaderDataModel NewIllustration = new IllustrationHeaderUtility().CreateDocument(post, command);

            // Existing detail rows are deleted first so the copy below does not add a second set
            // for the same document.
            DB.DeleteRecord("IL_DOC_ILLUSTRATION_DTL_T", model.GetWhereParams, command);
            string TableCols = GetPKColsForInsert();
            string TableVals = GetPKValsForInsert(model);
            // The insert column list and the select list must match one for one. The document's
            // key values come from GetPKValsForInsert, and the rest is copied from
            // TK_ILLUSTRATIONDTL_POS rows of the new illustration, stamped with the user name and
            // sysdate.
            StringBuilder query = new StringBuilder("insert into IL_DOC_ILLUSTRATION_DTL_T (" + TableCols + " " +
                ", ILLUSTRATION_ID,EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,CREATED_BY,CREATION_DATE) ");
            query.Append(" select " + TableVals + " " +
                ", ILLUSTRATION_ID,EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,'" + UserGlobals.GetUserName() + "', " + DBSyntax.GetSysdateSyntax() + " ");
            query.Append(" from TK_ILLUSTRATIONDTL_POS ");
            query.Append((NewIllustration.GetWhereCond));
            DB.ExecuteDML(query.ToString(), command);

            // The saved underwriting-entry flag is passed as the revision argument, with false and
            // the saved PMD flag after it.
            UpdateTags(NewIllustration, model, command, tmpFromUnderwritingEntryIllustrationRevision, false, tmpFromPMDUnderwriting);

            // Marks the new illustration header as revised from a proposal.
            query = new StringBuilder("update TK_ILLUSTRATIONHD_POS set REVISED_FROM_PROPOSAL='Y' ");
            query.Append(DB.GetWhereFromParam(NewIllustration.GetWhereParams));
            DB.ExecuteDML(query.ToString(), NewIllustration.GetWhereParams, command);

            // After the reload, model.FromPMDUnderwriting equals the saved flag. It picks whether
            // the underwriting copy or the main header gets IL_REVISE_TAG='Y'.
            string HeaderTableName = model.FromPMDUnderwriting ? "IL_DOC_HEADER_UNDWT_T" : "IL_DOC_HEADER_T";
            query = new StringBuilder("update " + HeaderTableName + " set IL_REVISE_TAG='Y' ");

            query.Append(DB.GetWhereFromParam(model.GetWhereParams));
            DB.ExecuteDML(query.ToString(), model.GetWhereParams, command);

            return NewIllustration;
        }

        /// <summary>
        /// Returns the smallest COVER_CODE for the sub product whose age band contains
        /// CurrentMemberAge. For age 35 with rows coded 5, 10 and 20 covering it, the result is 5.
        /// MIN without GROUP BY always returns one row, so with no match the value comes from
        /// ToInt32 on a NULL's empty text, not from the 0 initializer.
        /// </summary>
        public static int GetMinimumCoverMultiple(DocumentHeaderModelILAS doc, double CoverMultipleNew, int CurrentMemberAge, OracleCommand command)
        {
            OracleParameter[] SubProdParams = new OracleParameter[]{
                new OracleParameter("ORG_ID" , doc.OrgId),
                new OracleParameter("SUB_PRODUCT_CODE" , doc.SubProductCode)
             };
            int MinCoverMultiple = 0;
            StringBuilder query = new StringBuilder("SELECT MIN(COVER_CODE) FROM TK_SUB_PRODUCT_COVER_T ");
            query.Append(DB.GetWhereFromParam(SubProdParams));
            // The age is an int written straight into the SQL; org and sub product are bound.
            query.Append(" and " + CurrentMemberAge + " between AGE_FROM and AGE_TO ");
            var dt1 = DB.ExecuteQuery(query.ToString(), SubProdParams, command);
            if (dt1.Rows.Count > 0) MinCoverMultiple = dt1.Rows[0][0].ToString().ToInt32();
            return MinCoverMultiple;
        }

        /// <summary>
        /// Mirror of the minimum lookup using MAX; in the same example the result is 20, and the
        /// same single-NULL-row case applies with no match.
        /// </summary>
        public static int GetMaximumCoverMultiple(DocumentHeaderModelILAS doc, double CoverMultipleNew, int CurrentMemberAge, OracleCommand command)
        {
            OracleParameter[] SubProdParams = new OracleParameter[]{
                new OracleParameter("ORG_ID" , doc.OrgId),
                new OracleParameter("SUB_PRODUCT_CODE" , doc.SubProductCode)
             };
            int MaxCoverMultiple = 0;
            StringBuilder query = new StringBuilder("SELECT MAX(COVER_CODE) FROM TK_SUB_PRODUCT_COVER_T ");
            query.Append(DB.GetWhereFromParam(SubProdParams));
            query.Append(" and " + CurrentMemberAge + " between AGE_FROM and AGE_TO ");
            var dt1 = DB.ExecuteQuery(query.ToString(), SubProdParams, command);
            if (dt1.Rows.Count > 0) MaxCoverMultiple = dt1.Rows[0][0].ToString().ToInt32();
            return MaxCoverMultiple;
        }
        
        /// <summary>
        /// Only alterations that count as a financial activity change anything. An alteration
        /// without an effective date is rejected first, even if it is not financial.
        /// </summary>
        public static void CheckAndReviseInstallments(DocumentHeaderModelILAS doc, string AlterationEffectiveDate, OracleCommand command)
        {
            if (doc.IsAlteration && string.IsNullOrEmpty(AlterationEffectiveDate))
                throw new CustomException("Please Enter Alteration Effective Date");

            // The alteration type setup is loaded for every call, before it is known whether it
            // will be used.
            AlterationTypeDataModel alterationTypedMdl = AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ProjectGlobalValues.ILASAppId, command);
            bool FinancialActivity = IsFinancialActivity(doc, command);
            // The non-short-circuit & does not change the result here, because IsFinancialActivity
            // has already been called above.
            if (doc.IsAlteration & FinancialActivity)
            {
                // Rider modal contributions are revised first on a payment mode change, then the
                // basic benefit, then the header total, and only then the installments.
                if (doc.IsAlterationTypeChangeInPaymentMode)
                    ReviseContributionModalOnRiders(doc, command);

                UpdateBasicBenefit(doc, command);
                UpdateTotalContributionOnHeader(doc, command);

                // If both installment tags are set, revise wins over update. If neither is set,
                // the CustomException comes after the three updates above have already run on
                // command.
                if (alterationTypedMdl.IsInstallmentRevise)
                    new DocAllocationService().ReviseInstallmentsOnNewPaymentMode(doc, command, AlterationEffectiveDate);
                else if (alterationTypedMdl.IsInstallmentUpdate)
                    new DocAllocationService().UpdateInstallmentsOnFinancialChange(doc, command, AlterationEffectiveDate);
                else throw new CustomException("Installment Tag is not Set on Alteration Type Setup");
            }
        }

        /// <summary>
        /// Function use to copy illustration details from the new illustration to the document
        /// </summary>
        /// <param name="model"></param>
        /// <param name="NewIllustration"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static IllustrationHeaderDataModel ReviseIllustrationFromAlterationAfter(DocumentHeaderModelILAS model,
            IllustrationHeaderDataModel NewIllustration, OracleCommand command)
        {
            // Runs only for rider addition, deletion or rider term changes.
            if (model.IsAlterationTypeDeletionOfRider || model.IsAlterationTypeAdditionOfRider
            || model.IsAlterationTypeIncreaseInRiderTerm || model.IsAlterationTypeDecreaseInRiderTerm)
            {
                // Removes from the new illustration's riders every benefit that the document's
                // riders mark with ENDORSEMENT_TAG 'D'. Only NewIllustration's parameters are
                // bound; model.GetWhereCond is placed in as text.
                StringBuilder deleteQuery = new StringBuilder("delete from TK_ILL_POS_RIDERS ");
                deleteQuery.Append(DB.GetWhereFromParam(NewIllustration.GetWhereParams));
                deleteQuery.Append(" and BENEFIT_CODE in (select BENEFIT_CODE from TK_ILL_DOC_RIDERS ");
                deleteQuery.Append(model.GetWhereCond); deleteQuery.Append(" and ENDORSEMENT_TAG='D') ");
                DB.ExecuteDML(deleteQuery.ToString(), NewIllustration.GetWhereParams, command);
                UpdateProposalFromAlteration(NewIllustration, model, command);

                // Uses the document's AlterationDate as the effective date, so an alteration with
                // no date fails here with the effective date message.
                CheckAndReviseInstallments(model, model.AlterationDate, command);
            }

            // Same delete-then-copy of illustration details as in the proposal revision, here from
            // the new illustration passed in.
            DB.DeleteRecord("IL_DOC_ILLUSTRATION_DTL_T", model.GetWhereParams, command);
            string TableCols = GetPKColsForInsert();
            string TableVals = GetPKValsForInsert(model);
            StringBuilder query = new StringBuilder("insert into IL_DOC_ILLUSTRATION_DTL_T (" + TableCols + " " +
                ", ILLUSTRATION_ID,EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,CREATED_BY,CREATION_DATE) ");
            query.Append(" select " + TableVals + " " +
                ", ILLUSTRATION_ID,EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,'" + UserGlobals.GetUserName() + "', " + DBSyntax.GetSysdateSyntax() + " ");
            query.Append(" from TK_ILLUSTRATIONDTL_POS ");
            query.Append((NewIllustration.GetWhereCond));
            DB.ExecuteDML(query.ToString(), command);

            // MakePolicy is true only for an alteration that is none of the four rider types. For
            // example, an alteration adding a rider gives false, and a non-alteration document
            // always gives false.
            bool MakePolicy = (model.IsAlteration && !model.IsAlterationTypeAdditionOfRider && !model.IsAlterationTypeDeletionOfRider
                && !model.IsAlterationTypeIncreaseInRiderTerm && !model.IsAlterationTypeDecreaseInRiderTerm) ? true : false;

            bool ReviseQuotation = true;

            // ReviseQuotation is always true here, and the last argument is fixed to true instead
            // of coming from the model.
            UpdateTags(NewIllustration, model, command, ReviseQuotation, MakePolicy, true);

            return NewIllustration;
        }

        #endregion

    }
}
