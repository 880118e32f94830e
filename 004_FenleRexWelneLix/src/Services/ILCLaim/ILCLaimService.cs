/*
 * Builds and runs Oracle SQL for life-policy claims: finding claim-eligible policies by CNIC,
 * policy number or event date, listing a policy's riders with a computed claimable amount, and
 * turning a claim registration row into a claim intimation with its benefits and required
 * documents. The read methods return DataTables from DB.ExecuteQuery, mostly with the latest
 * endorsement of each policy and status rows tagged for claims. SaveILClaimIntimation runs one
 * TransactionHandler transaction and hands its OracleCommand to UpdateClaimRegistrationStatus,
 * SaveClaimBenefit and SaveRequiredAttachments, so the insert, the update and the child inserts
 * share that command. The ClaimModel passed in is overwritten from the registration row before
 * those calls read it. ToDbValue and ExecuteParameterizedDML are shared helpers for null binding
 * and named-parameter DML on a caller's command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using static FenleRex.DordaTia.Utils.TransactionHandler;

namespace FenleRex.WelneLix.Services.ILCLaim
{
    /// <summary>
    /// Has no fields, so any instance behaves the same. Every query is rebuilt from the model on
    /// each call.
    /// </summary>
    public class ILCLaimService
    {
        /// Retrieves Policy Data  
        public DataTable GetPolicyAgainstCNIC(CommonParamsDataModel model)
        {
            //select policies only for lastendorsement
            List<OracleParameter> whereParams = new List<OracleParameter>
            {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
            };
            // Expiry is the commencement date plus POLICY_TERM years through ADD_MONTHS(term *
            // 12). For example, a commencement date of 15-Mar-2020 with a term of 10 gives
            // 15-Mar-2030. The dates are also returned as display strings in the DD_MON_YYYY_DASH
            // format.
            StringBuilder query = new StringBuilder("SELECT TO_CHAR(ADD_MONTHS(doc.COMM_DATE, doc.POLICY_TERM * 12),'" + DateFormats.DD_MON_YYYY_DASH + "')EXPIRY_DATE,PROD.AGE_BASIS,PROD.CALCULATION_AGE_TYPE,DOC.*,to_char(DOC.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY,to_char(DOC.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY FROM IL_DOC_HEADER_T DOC ");
            // The sub-product setup supplies AGE_BASIS and CALCULATION_AGE_TYPE. Because the join
            // is outer, a policy with no setup row is still returned, with those two columns null.
            query.Append(" left outer join GLAS_SUB_PRODUCT_SETUP_T prod on (prod.ORG_ID=doc.ORG_ID AND prod.SUB_PRODUcT_CODE=doc.SUB_PRODUCT_CODE) ");
            // The status join is written as LEFT, but the WHERE clause below tests ST columns. A
            // policy whose UNDWT_STATUS has no status row therefore drops out, as it would with an
            // inner join.
            query.Append("LEFT JOIN IL_DOC_STATUS_SETUP_T ST ON DOC.ORG_ID=ST.ORG_ID AND DOC.UNDWT_STATUS=ST.STATUS_CODE ");
            // NVL makes a null CLAIM_TAG count as 'N', so only active statuses explicitly tagged
            // 'Y' let a policy be claimed against.
            query.Append("WHERE DOC.DOCUMENT_TYPE='P' AND DOC.ORG_ID=:ORG_ID AND ST.ACTIVE='Y' AND NVL(ST.CLAIM_TAG,'N')='Y' ");
            // The correlated subquery keeps only the row whose ENDORSEMENT_NO is the highest for
            // the same document key (org, branch, product codes, takaful type, document type,
            // number and year). Each policy then appears once, at its latest endorsement.
            query.Append(" and DOC.APPLICATION_ID=:APPLICATION_ID and DOC.MASTER_REF_NO is not null and doc.RECORD_TYPE='O' AND DOC.ENDORSEMENT_NO = (SELECT MAX(B.ENDORSEMENT_NO) FROM IL_DOC_HEADER_T B WHERE DOC.ORG_ID = B.ORG_ID AND DOC.BRANCH_ID = B.BRANCH_ID");
            query.Append(" AND DOC.MAIN_PRODUCT_CODE = B.MAIN_PRODUCT_CODE AND DOC.SUB_PRODUCT_CODE = B.SUB_PRODUCT_CODE AND DOC.TAKAFUL_TYPE = B.TAKAFUL_TYPE AND DOC.DOCUMENT_TYPE = B.DOCUMENT_TYPE AND DOC.DOCUMENT_NO = B.DOCUMENT_NO and B.DOCUMENT_YEAR=DOC.DOCUMENT_YEAR) ");
            // Only an upper bound is applied: the event date must fall on or before expiry. Unlike
            // the other lookups, commencement is not compared. A null EventDate binds DBNull, the
            // comparison becomes null, and no rows come back.
            query.Append(" and  to_date(:EVENT_DATE, '" + DateFormats.DD_MM_YYYY + "') <= add_months(doc.comm_date, doc.POLICY_TERM * 12) ");
            whereParams.Add(new OracleParameter("EVENT_DATE", ToDbValue(model.EventDate)));
            // The CNIC filter is optional. A null or empty CNIC returns every claim-eligible
            // policy for the org and application.
            if (!string.IsNullOrEmpty(model.CNIC))
            {
                query.Append(" and DOC.CNIC_NO=:CNIC");
                // Parameters are added in the same order as their placeholders appear in the text.
                // Keep them aligned when adding conditions.
                whereParams.Add(new OracleParameter("CNIC", model.CNIC));
            }
            return DB.ExecuteQuery(Convert.ToString(query), whereParams.ToArray());
        }
        /// Retrieves Benefits of policy
        public DataTable GetILBenefits(CommonParamsDataModel model, string LossNature, string BenefitCode = null)
        {
            // The lambda assigns the table and the method returns it after the transaction runs.
            // An empty DataTable comes back only if the body never reaches the query.
            DataTable table = new DataTable();
            TransactionHandler trans = new TransactionHandler();
            // The body receives the transaction's OracleCommand. The main query runs through
            // DB.ExecuteQuery without it, while the installment and monthly-income helpers below
            // are given the command.
            TransactionBody transBody = (OracleCommand command) =>
            {
                List<OracleParameter> whereParams = new List<OracleParameter>();
                // ROW_NUMBER numbers the riders by MAPPING_TYPE. TOPUP, DEDUCTION and CLAIM_AMOUNT
                // are selected as empty string columns so every row carries those fields for the
                // caller to fill.
                StringBuilder query = new StringBuilder("SELECT ROW_NUMBER() over (order by PB.MAPPING_TYPE asc) AS SR_NO,BEN_TYPE.DEATH_BENEFIT,a.MONTHLY_AMOUNT,a.PAYMENT_TERM,pb.MAPPING_TYPE,b.CALCULATION_TYPE_IL as CALCULATION_TYPE,b.benefit_desc,b.ttda_flag,B.PAYMENT_BASIS,B.SCHEME_CODE,A.*,''AS TOPUP,''AS DEDUCTION,'' AS CLAIM_AMOUNT FROM IL_DOC_HEADER_T dh ");
                // Riders are matched to the header on the full document key, including ISSUE_COUNT
                // and ENDORSEMENT_NO, so only riders of that exact header version are listed.
                query.Append(" INNER join TK_ILL_DOC_RIDERS a on (a.ORG_ID=dh.ORG_ID and a.document_year=dh.document_YEAR and a.BRANCH_ID=DH.BRANCH_ID AND A.MAIN_PRODUCT_CODE=DH.MAIN_PRODUCT_CODE  AND dh.sub_product_code=A.sub_product_code");
                query.Append(" AND A.TAKAFUL_TYPE=DH.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=DH.DOCUMENT_TYPE AND A.DOCUMENT_NO=DH.DOCUMENT_NO AND A.RECORD_TYPE=DH.RECORD_TYPE  AND ");
                query.Append(" DH.document_type=A.DOCUMENT_TYPE AND A.ISSUE_COUNT=DH.ISSUE_COUNT AND A.APPLICATION_ID=DH.APPLICATION_ID and a.endorsement_no=dh.endorsement_no)");
                // The loss type → benefit type mapping limits riders to benefits linked to the
                // requested loss type. Benefit setup must match both the rider's BENEFIT_CODE and
                // the mapped benefit type.
                query.Append(" inner join GP_LOSS_TYPE_SETUP_T lt on lt.ORG_ID = A.ORG_ID AND LT.APPLICATION_ID=A.APPLICATION_ID");
                query.Append(" INNER JOIN LOSS_TYPE_BENEFIT_TYPE_MAP_T benM on(LT.ORG_ID = benM.org_id and LT.LOSS_TYPE_CODE = benM.Loss_type_code AND BENM.APPLICATION_ID=LT.APPLICATION_ID)");
                query.Append(" inner join BENEFIT_TYPE_T BEN_TYPE ON (benm.ORG_ID=BEN_TYPE.org_id and benm.benefit_name=ben_type.BENEFIT_TYPE_CODE AND BENM.APPLICATION_ID=BEN_TYPE.APPLICATIon_id)");
                query.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T b ON ( A.ORG_ID = b.ORG_ID  and benM.BENEFIT_NAME=b.BENEFIT_TYPE_CODE AND A.APPLICATION_ID = b.APPLICATION_ID AND A.BENEFIT_CODE=B.BENEFIT_CODE) ");
                // The sub-product benefit map provides MAPPING_TYPE, which selects the amount
                // calculation applied to each row below.
                query.Append(" INNER join GLAS_SUB_PROD_BENEFIT_MAP_T pb on pb.org_id=a.org_id and dh.main_product_code=pb.main_product_code and dh.sub_product_code=pb.sub_product_code and a.benefit_code=pb.benefit_code ");
                // Org, branch, sub-product and application ids are written into the text as
                // numbers. The policy number and loss type are bound.
                query.Append(" WHERE dh.ORG_ID=" + model.OrgId.ToString() + " AND dh.BRANCH_ID=" + model.BranchId.ToString() + " AND dh.SUB_PRODUCT_CODE=" + model.SubProductCode.ToString() + " AND dh.DOCUMENT_TYPE='P' AND dh.APPLICATION_ID=" + model.AppId.ToString());
                // ENDORSEMENT_NO = 0 reads the original issue of the policy, not the latest
                // endorsement used by GetPolicyAgainstCNIC.
                query.Append(" AND dh.MASTER_REF_NO=:MASTER_REF_NO AND dh.ENDORSEMENT_NO=0 and LT.LOSS_TYPE_CODE=:LOSS_TYPE_CODE");
                whereParams.Add(new OracleParameter("MASTER_REF_NO", ToDbValue(model.MasterRefNo)));
                // The loss type code is taken from model.ActivityCode. SaveClaimBenefit fills
                // ActivityCode with the registration's LOSS_TYPE.
                whereParams.Add(new OracleParameter("LOSS_TYPE_CODE", ToDbValue(model.ActivityCode)));
                // LossNature "A" keeps accident-or-both benefits and "N" keeps life-or-both. Any
                // other value, including null, applies no nature filter at all.
                if (LossNature == "A")
                {
                    query.Append(" and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_ACCIDENT + "' OR b.NATURE_CODE='"+ProjectGlobalValues.BENEFIT_NATURE_BOTH+"') ");
                }
                else if (LossNature == "N")
                {
                    query.Append(" and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_LIFE + "' OR b.NATURE_CODE='"+ProjectGlobalValues.BENEFIT_NATURE_BOTH+"') ");
                }
                // A benefit code narrows the result to one rider. SaveClaimBenefit relies on this
                // to read a single claimable amount per selected benefit.
                if (!string.IsNullOrEmpty(BenefitCode))
                {
                    query.Append(" and A.BENEFIT_CODE=:BENEFIT_CODE");
                    whereParams.Add(new OracleParameter("BENEFIT_CODE", BenefitCode));
                }
                query.Append(" order by pb.mapping_type asc");

                table = DordaTia.Utils.DB.ExecuteQuery(Convert.ToString(query), whereParams.ToArray());

                // The header key is copied from the first row only. Every per-row lookup below
                // then uses that one key.
                if (table.Rows.Count > 0)
                {
                    DocumentHeaderModelILAS m = new DocumentHeaderModelILAS();
                    m.OrgId = model.OrgId;
                    m.BranchId = model.BranchId;
                    m.SubProductCode = model.SubProductCode;
                    m.ApplicationId = table.Rows[0]["APPLICATION_ID"].ToString();
                    m.MainProductCode = Convert.ToInt32(table.Rows[0]["MAIN_PRODUCT_CODE"].ToString());
                    m.InsuType = table.Rows[0]["TAKAFUL_TYPE"].ToString();
                    m.DocNo = table.Rows[0]["DOCUMENT_NO"].ToString();
                    m.DocType = table.Rows[0]["DOCUMENT_TYPE"].ToString();
                    m.EndorsementNo = table.Rows[0]["ENDORSEMENT_NO"].ToString();
                    m.IssueCount = table.Rows[0]["ISSUE_COUNT"].ToString();
                    m.DocumentYear = table.Rows[0]["DOCUMENT_YEAR"].ToString();
                    m.RecordType = table.Rows[0]["RECORD_TYPE"].ToString();

                    // Each row's SUM_ASSURED is overwritten in place according to MAPPING_TYPE, or
                    // else CALCULATION_TYPE. Rows matching no branch keep the rider's stored sum.
                    foreach (DataRow row in table.Rows)
                    {
                        double sumAssured = Convert.ToDouble(row["SUM_ASSURED"].ToString());
                        DataTable dt = new DataTable();
                        // For MAPPING_TYPE "B" the amount is the greater of sum assured and
                        // CASH_VALUE, plus CASH_VALUE_TOP_UP. Example: sum 500,000, cash 620,000,
                        // top-up 40,000 gives 660,000. With cash 300,000 instead, it gives
                        // 540,000.
                        if (row["MAPPING_TYPE"].ToString() == "B")
                        {
                            // get_policy_cashvalue_f is called twice, with second argument 1 for
                            // CASH_VALUE and 2 for the top-up column. Org and policy number are
                            // written into the text.
                            query = new StringBuilder("select DISTINCT get_policy_cashvalue_f('")
                                .Append(model.OrgId).Append("','")
                                .Append(model.MasterRefNo)
                                .Append("',1) as CASH_VALUE,get_policy_cashvalue_f('")
                                .Append(model.OrgId).Append("','").Append(model.MasterRefNo)
                                .Append("',2) as CASH_VALUE_top_up,A.* from il_doc_header_t a ");
                            // The WHERE clause comes from m's key fields under alias a. DISTINCT
                            // collapses duplicate header rows, and dt.Rows[0] below throws if
                            // nothing matches.
                            query.Append(m.GetWhereCondWithAlias("a"));
                            dt = DordaTia.Utils.DB.ExecuteQuery(Convert.ToString(query));

                            // The unquoted alias CASH_VALUE_top_up comes back from Oracle in upper
                            // case, so the CASH_VALUE_TOP_UP lookup finds it.
                            double cashValue = Convert.ToDouble(dt.Rows[0]["CASH_VALUE"].ToString());
                            double finalCashVal = sumAssured > cashValue ? sumAssured : cashValue;

                            double topup = Convert.ToDouble(dt.Rows[0]["CASH_VALUE_TOP_UP"].ToString());
                            finalCashVal += topup;
                            row["SUM_ASSURED"] = finalCashVal;
                        }
                        else if (row["CALCULATION_TYPE"].ToString() == ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_CONTRIBUTION)
                        {
                            // For contribution-based benefits, a death benefit ("Y") passes
                            // BASIC_CONTRIBUTION_MODAL to GetSumUnPostedInstallments and any other
                            // benefit passes TOTAL_CONTRIBUTION_MODAL. The event date and the
                            // transaction command go with it, and the result replaces the sum.
                            if (row["DEATH_BENEFIT"].ToString() == "Y")
                                row["SUM_ASSURED"] = DocHeaderUtilityILAS.GetSumUnPostedInstallments(m, "BASIC_CONTRIBUTION_MODAL", model.EventDate, command);
                            else
                                row["SUM_ASSURED"] = DocHeaderUtilityILAS.GetSumUnPostedInstallments(m, "TOTAL_CONTRIBUTION_MODAL", model.EventDate, command);
                        }
                        else if (row["CALCULATION_TYPE"].ToString() == ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_MONTHLY_INCOME)
                        {
                            // For monthly-income benefits the amount is MONTHLY_AMOUNT ×
                            // REMAINING_POLICY_MONTHS, for example 25,000 × 48 = 1,200,000. If
                            // either value is null the amount is 0. If no row comes back the sum
                            // is left unchanged.
                            dt = DocHeaderUtilityILAS.GetFIBMonthlyAmountAndRemainingTerm(m, row["BENEFIT_CODE"].ToString(), model.EventDate, command);
                            if (dt.Rows.Count > 0)
                            {
                                if (dt.Rows[0]["MONTHLY_AMOUNT"] != DBNull.Value && dt.Rows[0]["REMAINING_POLICY_MONTHS"] != DBNull.Value)
                                {
                                    // Both values are parsed as Int32 and multiplied in int
                                    // arithmetic. A decimal string such as "25000.5" makes
                                    // Convert.ToInt32 throw.
                                    int monthlyAmount = Convert.ToInt32(dt.Rows[0]["MONTHLY_AMOUNT"].ToString());
                                    int remainingMonths = Convert.ToInt32(dt.Rows[0]["REMAINING_POLICY_MONTHS"].ToString());

                                    row["SUM_ASSURED"] = monthlyAmount * remainingMonths;
                                }
                                else
                                    row["SUM_ASSURED"] = 0;
                            }
                        }
                    }
                }
            };
            // The query and all row adjustments run inside this transaction. The adjusted table is
            // returned afterwards.
            trans.ExecuteTransaction(transBody);
            return table;
        }

        ///Retrieves CNIC to populate in Insured CNIC dropdown 
        public DataTable GetCNICAgainstPolicy(CommonParamsDataModel model)
        {
            List<OracleParameter> whereParams = new List<OracleParameter>();
            // Same header and status rules as GetPolicyAgainstCNIC, without the sub-product setup
            // join or the computed expiry column.
            StringBuilder query = new StringBuilder("SELECT DOC.*,to_char(DOC.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY,to_char(DOC.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY FROM IL_DOC_HEADER_T DOC ");
            query.Append("LEFT JOIN IL_DOC_STATUS_SETUP_T ST ON DOC.ORG_ID=ST.ORG_ID AND DOC.UNDWT_STATUS=ST.STATUS_CODE ");
            // Org and application ids are written into the text. Only the policy number and event
            // dates are bound.
            query.Append("WHERE DOC.DOCUMENT_TYPE='P' AND DOC.ORG_ID=" + model.OrgId.ToString() + " AND ST.ACTIVE='Y' AND NVL(ST.CLAIM_TAG,'N')='Y' ");
            // The policy number is matched as a substring, so "0123" matches any master reference
            // containing it. Oracle treats a null in || as empty, so a null POLICY_NO matches
            // every non-null reference. The policy must also have commenced on or before the event
            // date.
            query.Append(" and DOC.APPLICATION_ID=" + model.AppId.ToString() + " and   DOC.MASTER_REF_NO is not null and doc.master_ref_no like '%' || :POLICY_NO || '%' and doc.comm_date<=to_date(:EVENT_DATE,'" + DateFormats.DD_MM_YYYY + "')");
            // Together with the commencement test, the event date must lie between commencement
            // and expiry, both ends inclusive.
            query.Append("  and  to_date(:EVENT_DATE_END, '" + DateFormats.DD_MM_YYYY + "') <= add_months(doc.comm_date, doc.POLICY_TERM * 12)  and doc.RECORD_TYPE='O'");
            // Again, only the latest endorsement of each document is kept.
            query.Append(" AND DOC.ENDORSEMENT_NO = (SELECT MAX(B.ENDORSEMENT_NO) FROM IL_DOC_HEADER_T B WHERE DOC.ORG_ID = B.ORG_ID AND DOC.BRANCH_ID = B.BRANCH_ID AND");
            query.Append(" DOC.MAIN_PRODUCT_CODE = B.MAIN_PRODUCT_CODE AND DOC.SUB_PRODUCT_CODE = B.SUB_PRODUCT_CODE AND DOC.TAKAFUL_TYPE = B.TAKAFUL_TYPE AND DOC.DOCUMENT_TYPE = B.DOCUMENT_TYPE");
            query.Append(" AND DOC.DOCUMENT_NO = B.DOCUMENT_NO and B.DOCUMENT_YEAR=DOC.DOCUMENT_YEAR)");
            // The event date is supplied twice, once per placeholder name, in the order the
            // placeholders appear. This binds correctly whether parameters are matched by position
            // or by name.
            whereParams.Add(new OracleParameter("POLICY_NO", ToDbValue(model.PolicyNo)));
            whereParams.Add(new OracleParameter("EVENT_DATE", ToDbValue(model.EventDate)));
            whereParams.Add(new OracleParameter("EVENT_DATE_END", ToDbValue(model.EventDate)));

            return DordaTia.Utils.DB.ExecuteQuery(Convert.ToString(query), whereParams.ToArray());
        }
        /// Retrieves policies in force on the event date
        public DataTable GetPolicyAgainstEventDate(CommonParamsDataModel model)
        {
            List<OracleParameter> whereParams = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("SELECT DOC.*,to_char(DOC.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY,to_char(DOC.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY FROM IL_DOC_HEADER_T DOC ");
            query.Append("LEFT JOIN IL_DOC_STATUS_SETUP_T ST ON DOC.ORG_ID=ST.ORG_ID AND DOC.UNDWT_STATUS=ST.STATUS_CODE ");
            // ENDORSEMENT_NO = 0 lists the original issue of each policy. With no CNIC or policy
            // filter, every claim-eligible policy of the org and application is returned.
            query.Append("WHERE DOC.DOCUMENT_TYPE='P' AND DOC.ORG_ID=" + model.OrgId.ToString() + " AND ST.ACTIVE='Y' AND NVL(ST.CLAIM_TAG,'N')='Y' AND DOC.ENDORSEMENT_NO=0");
            // The window is commencement ≤ event date ≤ expiry. For example, commencement
            // 01-01-2020 with a term of 5 covers event dates through 01-01-2025.
            query.Append(" and DOC.APPLICATION_ID=" + model.AppId.ToString() + " and DOC.MASTER_REF_NO is not null  and doc.comm_date<=to_date(:EVENT_DATE,'" + DateFormats.DD_MM_YYYY + "')");
            query.Append("  and  to_date(:EVENT_DATE_END, '" + DateFormats.DD_MM_YYYY + "') <= add_months(doc.comm_date, doc.POLICY_TERM * 12) ");
            whereParams.Add(new OracleParameter("EVENT_DATE", ToDbValue(model.EventDate)));
            whereParams.Add(new OracleParameter("EVENT_DATE_END", ToDbValue(model.EventDate)));

            return DordaTia.Utils.DB.ExecuteQuery(Convert.ToString(query), whereParams.ToArray());
        }
        /// Retrieves personal info of insured member from documents saved against policy
        public PersonalInfoDataModel GetInsuredMemberAgainstDocReferenceKey(CommonParamsDataModel model)
        {
            // The reference key is resolved into a document header object. The caller's client
            // code is then set on it so GetPersonalInfo reads that member.
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ReferenceKey);

            docObj.ClientCode = model.ClientCode.ToString();

            PersonalInfoDataModel personalInfoObj = DocHeaderUtilityILAS.GetPersonalInfo(docObj);

            // With PayerSameTag "N" the policy holder is read from the document. If nothing is
            // found, PolicyHolder and the relation stay as GetPersonalInfo left them. Any other
            // value, including null, makes the insured the holder with relation "Self".
            if (model.PayerSameTag == "N")
            {

                DataTable dt = DocHeaderUtilityILAS.GetPolicyHolderForDocument(docObj);
                if (dt.Rows.Count > 0)
                {
                    personalInfoObj.PolicyHolder = dt.Rows[0]["CLIENT_CODE"].ToString();
                    personalInfoObj.RELATION_WITH_OWNER = dt.Rows[0]["RELATION_DESC"].ToString();
                }
            }
            else
            {
                personalInfoObj.PolicyHolder = model.ClientCode.ToString();
                personalInfoObj.RELATION_WITH_OWNER = "Self";
            }

            return personalInfoObj;
        }
        /// Retrieves Beneficiaries of the member
        public DataTable GetPoliciesBeneficiaries(CommonParamsDataModel model)
        {
            // The reference key gives the document whose key fields filter the beneficiary table.
            DocumentHeaderModelILAS m = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ReferenceKey);

            // DOB is returned as DD_MM_YYYY text, while GUARDIAN_DOB is returned as the raw
            // column.
            StringBuilder query = new StringBuilder("select BENEFICIARY_NAME,beneficiary_code,relation_code,percentage,amount,cnic_no,to_char(dob,'")
                .Append(DateFormats.DD_MM_YYYY)
                .Append("')DOB,IS_GUARDIAN,GUARDIAN_NAME,GUARDIAN_RELATION_CODE,GUARDIAN_DOB from IL_DOC_BENEFICIARY_T");
            // The WHERE clause and the bound values both come from m.GetWhereParams, so the
            // conditions and the parameters stay in step.
            query.Append(DordaTia.Utils.DB.GetWhereFromParam(m.GetWhereParams));
            DataTable dt = DordaTia.Utils.DB.ExecuteQuery(Convert.ToString(query), m.GetWhereParams);

            return dt;
        }

        ///Retrieves ILclaim search list
         public DataTable GetILClaimLookUp(ClaimModel model)
        {
            List<OracleParameter> whereParams = new List<OracleParameter>();
            // Each registration is joined to its sub-product description, to the latest
            // endorsement of the policy header (matched by policy_no = master_ref_no), and to that
            // header's client personal info. The client info builds INSURED_PERSON from the first,
            // middle and last names. All joins are outer, so claims without a matching policy are
            // still listed, with null policy fields. Org, branch and application come from the
            // model as text.
            string query = "SELECT DISTINCT s. description as SUB_PRODUCT,A.CLAIM_YEAR ,a.CANCEL_TAG,A.CANCEL_BY,TO_CHAR(A.CANCEL_DATE,'" +DateFormats.DD_MM_YYYY + "')CANCEL_DATE,A.fax_no,a.org_id,a.branch_id,a.sub_product_code,a.claim_no,a.application_id,a.initial_claim_amount,a.claim_intimation_nm,a.total_days,a.reported_mob_nm,a.reported_cnic,a.reported_email,A.district,a.reported_relation,a.claim_registration_no,a.reported_by,a.policy_holder,To_char (reporting_date, '"+DateFormats.DD_MM_YYYY+"') REPORTING_DATE,To_char (reporting_date, '"+DateFormats.DD_MON_YYYY_DASH+"') REPORTING_DATE_DISPLAY,To_char (A.event_date, '"+DateFormats.DD_MM_YYYY+"') EVENT_DATE,To_char (A.event_date, '"+DateFormats.DD_MM_YYYY+"') EVENT_DATE_DISPLAY,a.insured_name_reported,a.policy_no,a.endorsement_no,a.insured_id,\r\n                a.loss_nature,a.loss_type,A.proximate_cause,a.cause_of_loss,a.remarks,a.created_by,a.is_transferred,a.claim_intimation_nm,\r\n                To_char (a.creation_date, '"+DateFormats.DD_MM_YYYY+"') CREATION_DATE,To_char (a.creation_date, '"+DateFormats.DD_MON_YYYY_DASH+"') CREATION_DATE_DISPLAY,To_char (a.admission_date, '"+DateFormats.DD_MM_YYYY+"') ADMISSION_DATE,To_char (a.discharge_date, '"+DateFormats.DD_MM_YYYY+"') DISCHARGE_DATE,To_char (a.issue_date, '"+DateFormats.DD_MM_YYYY+"') ISSUE_DATE,To_char(a.last_active_at_work_date, '"+DateFormats.DD_MM_YYYY+"') LAST_ACTIVE_AT_WORK_DATE,To_char(a.last_salary_paid_date, '"+DateFormats.DD_MM_YYYY+"') LAST_SALARY_PAID_DATE,a.event_place,a.reported_mob_nm,a.event_country,a.event_state,a.item_cnic_no,per.first_name||' '||per.middle_name||' '||per.last_name as INSURED_PERSON\r\n        FROM CLAIM_REGISTRATION_T a \r\n         LEFT JOIN glas_sub_product_setup_t s ON s.org_id = a.org_id AND s.sub_product_code = a.sub_product_code and a.application_id=s.application_id \r\n        LEFT JOIN il_doc_header_t dh ON dh.org_id = a.org_id AND dh.branch_id = a.branch_id AND dh.master_ref_no = a.policy_no  AND DH.DOCUMENT_TYPE='P'  AND DH.RECORD_type='O'  and dh.application_id=a.application_id AND DH.ENDORSEMENT_NO=(SELECT MAX(ENDORSEMENT_NO) FROM IL_DOC_HEADER_T WHERE ORG_ID=DH.ORG_ID\r\n            AND BRANCH_ID=DH.BRANCH_ID AND MAIN_PRODUCT_CODE=DH.MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=DH.SUB_PRODUCT_CODE AND \r\n            TAKAFUL_TYPE=DH.TAKAFUL_TYPE AND DOCUMENT_TYPE=DH.DOCUMENT_TYPE AND DOCUMENT_NO=DH.DOCUMENT_NO AND RECORD_TYPE=DH.RECORD_TYPE AND \r\n            DH.DOCUMENT_YEAR=DOCUMENT_YEAR AND DH.ISSUE_COUNT=ISSUE_COUNT AND DH.APPLICATION_ID=APPLICATION_ID)\r\n         left join IL_DOC_CLIENT_PERS_INFO_T per on per.org_id=a.org_id and per.branch_id=a.branch_id and per.application_id=a.application_id and per.main_product_code=dh.main_product_code and per.sub_product_code=a.sub_product_code and per.takaful_type=dh.takaful_type and per.document_type=dh.document_type and per.document_no=dh.document_no and per.record_type=dh.record_type and per.document_year=dh.document_year and per.issue_count=dh.issue_count and per.endorsement_no=dh.endorsement_no and per.client_code=dh.client_code \r\n        where a.ORG_ID='" + model.OrgId.ToString()+"'  and a.BRANCH_ID="+model.BranchId.ToString()+"  and a.APPLICATION_ID='"+model.AppId.ToString()+"' ";
            // The literal text "null" is treated the same as an empty product code.
            if (!string.IsNullOrEmpty(model.MainProductCode) && model.MainProductCode != "null")
            {
                // The filter tests the outer-joined header, so setting it also drops claims that
                // have no matching policy header.
                query = query + " and dh.Main_product_code=:MAIN_PRODUCT_CODE";
                whereParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode));
            }
            if (!string.IsNullOrEmpty(model.SubProductCode)&&model.SubProductCode!="null")
            {
                query = query + " and a.sub_product_code=:SUB_PRODUCT_CODE";
                whereParams.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            }
            // Claim number and year filters are optional and bound. With none of the four filters
            // set, every claim of the branch is listed.
            if (!string.IsNullOrEmpty(model.ClaimNo))
            {
                query = query + " and a.CLAIM_NO=:CLAIM_NO";
                whereParams.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            }
            if (!string.IsNullOrEmpty(model.CLAIM_YEAR))
            {
                query = query + " and a.CLAIM_YEAR=:CLAIM_YEAR";
                whereParams.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            }
            // The newest claim numbers are listed first.
            query +=" order by a.claim_no desc";
            return DB.ExecuteQuery(query, whereParams.ToArray());
        }
        /// Retrieves claim registration detail from CLAIM_REGISTRATION_T against claim number to process   
        public DataRowCollection GetClaimRegistrationDetail(ClaimModel model)
         {
            // The three bound values appear in the same order as their placeholders. Org, branch
            // and application are written into the text.
            OracleParameter[] whereParams =
            {
                new OracleParameter("CLAIM_NO", ToDbValue(model.ClaimNo)),
                new OracleParameter("SUB_PRODUCT_CODE", ToDbValue(model.SubProductCode)),
                new OracleParameter("CLAIM_YEAR", ToDbValue(model.CLAIM_YEAR))
            };
            // Most dates come back as DD_MON_YYYY_DASH text, and the last-active and last-salary
            // dates as DD_MM_YYYY. SaveILClaimIntimation passes these strings on unchanged. NVL
            // turns a null INITIAL_CLAIM_AMOUNT into 0 before it is converted to an int.
            string query = "select ORG_ID,BRANCH_ID,SUB_PRODUCT_CODE,PROXIMATE_CAUSE,TOTAL_DAYS,CLAIM_NO,CLAIM_REGISTRATION_NO,CAUSE_DETAIL,REPORTED_BY,POLICY_HOLDER,TO_CHAR(REPORTING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS REPORTING_DATE,TO_CHAR(EVENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS EVENT_DATE, INSURED_NAME_REPORTED, POLICY_NO, LOSS_TYPE, INSURED_ID, LOSS_NATURE, CAUSE_OF_LOSS, REMARKS,"+ DBSyntax.NVL+"(INITIAL_CLAIM_AMOUNT,0) INITIAL_CLAIM_AMOUNT, IS_TRANSFERRED, TO_CHAR (ADMISSION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ADMISSION_DATE,TO_CHAR (DISCHARGE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') DISCHARGE_DATE,TO_CHAR (ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE, TO_CHAR(LAST_ACTIVE_AT_WORK_DATE, '" + DateFormats.DD_MM_YYYY + "') LAST_ACTIVE_AT_WORK_DATE, TO_CHAR(LAST_SALARY_PAID_DATE, '" + DateFormats.DD_MM_YYYY + "') LAST_SALARY_PAID_DATE, EVENT_PLACE,ITEM_CNIC_NO, CLAIM_INTIMATION_NM, REPORTED_MOB_NM, EVENT_COUNTRY,EVENT_STATE,REPORTED_CNIC,DISTRICT, REPORTED_EMAIL, REPORTED_RELATION,FAX_NO, APPLICATION_ID, ENDORSEMENT_NO from CLAIM_REGISTRATION_T where CLAIM_NO=:CLAIM_NO and ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and Application_id=" + model.AppId.ToString() + " AND CLAIM_YEAR=:CLAIM_YEAR";
            // An unmatched key yields an empty collection, and the caller's loop then does
            // nothing.
            DataRowCollection table = DB.ExecuteQuery(query, whereParams).Rows;
            return table;
        }
        /// Saves IL claim intimation into TK_CLAIM_INTIMATION_T from the claim registration data
        public void SaveILClaimIntimation(ClaimModel claimModel)
        {
            // The intimation insert, the registration update, the benefit inserts and the document
            // inserts all run in this one transaction body.
            TransactionHandler trans = new TransactionHandler();
            TransactionBody transBody = (OracleCommand command) =>
            {                
                // Without a claim number the body does nothing and no rows are written.
                if (!string.IsNullOrEmpty(claimModel.ClaimNo))
                {
                    // The registration is read through DB.ExecuteQuery, not the transaction
                    // command. Each returned row produces its own intimation with a newly
                    // allocated number.
                    DataRowCollection table = GetClaimRegistrationDetail(claimModel);
                    foreach (DataRow row in table)
                    {
                        // model describes the new intimation. claimModel is updated from the row
                        // and is read later by UpdateClaimRegistrationStatus and SaveClaimBenefit,
                        // so those assignments must come before the calls.
                        ClaimIntimationDataModel model = new ClaimIntimationDataModel();
                        model.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        model.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        model.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        model.AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString());
                        model.CLAIM_YEAR = claimModel.CLAIM_YEAR;
                        // A null TOTAL_DAYS leaves whatever TotalDays the caller supplied.
                        if(row["TOTAL_DAYS"]!=DBNull.Value)
                            claimModel.TotalDays= Convert.ToInt32(row["TOTAL_DAYS"].ToString());

                        // The registration number becomes CLAIM_REQUEST_NO in the insert and the
                        // key of the status update.
                        claimModel.ClaimRegistrationNo = row["CLAIM_REGISTRATION_NO"].ToString();

                        string causeOfLoss =row["PROXIMATE_CAUSE"].ToString();

                        // The database date is taken as the text before the first space of the
                        // sysdate string. It selects the period, which is checked before any
                        // number is allocated or any row is inserted.
                        string freezedPeriodDate = PeriodSetupService.GetFreezedPeriodDateClaim(model.OrgId, model.BranchId, model.AppId, DBSyntax.GetSysdate(command).Split(' ')[0], command);
                        PeriodSetupDataModel periodInfo = DocHeaderUtility.GetPeriodInfo(model.OrgId, model.BranchId, model.AppId, freezedPeriodDate, command);
                        ClaimRegistrationUtility.CheckForPeriodOpen(periodInfo);

                        // The new claim number is allocated through the transaction command.
                        // Benefits and required documents are later stored under this number.
                        model.ClaimNo = ClaimRegistrationUtility.GetNewDocNo(model, command);

                        // The loss type is kept in two places. model.LOSS_TYPE drives
                        // SaveRequiredAttachments, and claimModel.LOSS_TYPE_CODE becomes the loss
                        // type for SaveClaimBenefit's rider lookup.
                        model.LOSS_TYPE = Convert.ToInt32(row["LOSS_TYPE"].ToString());
                        claimModel.LOSS_TYPE_CODE = Convert.ToInt32(row["LOSS_TYPE"].ToString());

                        // The reference number is stored as CLAIM_REFERENCE_NO and written back to
                        // the registration as CLAIM_INTIMATION_NM.
                        model.ClaimRegNo = ClaimRegistrationUtility.GetRefNo(model, ClaimRegistrationUtility.ILRefNoKey);

                        string query = string.Empty;
                         
                        // CLAIM_STATUS is always inserted as 'IP', and CREATION_DATE comes from
                        // the database clock.
                        query = "insert into TK_CLAIM_INTIMATION_T(ORG_ID, BRANCH_ID,CLAIM_YEAR,APPLICATION_ID, SUB_PRODUCT_CODE,FAX_NO, CLAIM_NO,ENDORSEMENT_NO, CLAIM_REFERENCE_NO, REPORTED_BY, POLICY_HOLDER, REPORTING_DATE, EVENT_DATE, POLICY_NO, INSURED_ID, LOSS_TYPE, LOSS_NATURE,CAUSE_OF_LOSS,REPORTED_MOB_NM,REPORTED_EMAIL,REPORTED_CNIC,REPORTED_RELATION,CREATED_BY,CREATION_DATE, CLAIM_REQUEST_NO,REMARKS,CLAIM_STATUS,EVENT_PLACE,ADMISSION_DATE,DISCHARGE_DATE,ISSUE_DATE,LAST_ACTIVE_AT_WORK_DATE,LAST_SALARY_PAID_DATE,EVENT_COUNTRY,EVENT_STATE,PROXIMATE_CAUSE,district,CAUSE_DETAIL,ITEM_CNIC_NO) ";
                        query = query + "values(:ORG_ID,:BRANCH_ID,:CLAIM_YEAR,:APPLICATION_ID,:SUB_PRODUCT_CODE,:FAX_NO,:CLAIM_NO,:ENDORSEMENT_NO,:CLAIM_REFERENCE_NO,:REPORTED_BY,:POLICY_HOLDER";
                        // All date strings are parsed with the 12-hour 'dd/mm/yyyy hh:mi:ss am'
                        // pattern.
                        query = query + ",to_date(:REPORTING_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",to_date(:EVENT_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",:POLICY_NO,:INSURED_ID,:LOSS_TYPE,:LOSS_NATURE";
                        query = query + "," + DBSyntax.NVL + "(:CAUSE_OF_LOSS,'')";
                        query = query + ",:REPORTED_MOB_NM,:REPORTED_EMAIL,:REPORTED_CNIC,:REPORTED_RELATION,:CREATED_BY";
                        query = query + "," + DBSyntax.GetSysdateSyntax();
                        query = query + ",:CLAIM_REQUEST_NO";
                        query = query + "," + DBSyntax.NVL + "(:REMARKS,''),'IP'";
                        query = query + ",:EVENT_PLACE";
                        query = query + ",to_date(:ADMISSION_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",to_date(:DISCHARGE_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",to_date(:ISSUE_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",to_date(:LAST_ACTIVE_AT_WORK_DATE, 'dd/mm/yyyy hh:mi:ss am')";
                        query = query + ",to_date(:LAST_SALARY_PAID_DATE, 'dd/mm/yyyy hh:mi:ss am'),:EVENT_COUNTRY,:EVENT_STATE,:PROXIMATE_CAUSE,:DISTRICT,:CAUSE_DETAIL,:ITEM_CNIC_NO)";
                        // Row values are bound as strings through Convert.ToString, and model
                        // values through ToDbValue. ENDORSEMENT_NO is taken from the caller's
                        // claimModel, not from the registration row.
                        OracleParameter[] insertParams =
                        {
                            new OracleParameter("ORG_ID", model.OrgId.ToString()),
                            new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                            new OracleParameter("CLAIM_YEAR", ToDbValue(model.CLAIM_YEAR)),
                            new OracleParameter("APPLICATION_ID", Convert.ToString(row["APPLICATION_ID"])),
                            new OracleParameter("SUB_PRODUCT_CODE", ToDbValue(model.SubProductCode)),
                            new OracleParameter("FAX_NO", Convert.ToString(row["FAX_NO"])),
                            new OracleParameter("CLAIM_NO", ToDbValue(model.ClaimNo)),
                            new OracleParameter("ENDORSEMENT_NO", claimModel.EndorsmentNo.ToString()),
                            new OracleParameter("CLAIM_REFERENCE_NO", ToDbValue(model.ClaimRegNo)),
                            new OracleParameter("REPORTED_BY", Convert.ToString(row["REPORTED_BY"])),
                            new OracleParameter("POLICY_HOLDER", Convert.ToString(row["POLICY_HOLDER"])),
                            new OracleParameter("REPORTING_DATE", Convert.ToString(row["REPORTING_DATE"])),
                            new OracleParameter("EVENT_DATE", Convert.ToString(row["EVENT_DATE"])),
                            new OracleParameter("POLICY_NO", Convert.ToString(row["POLICY_NO"])),
                            new OracleParameter("INSURED_ID", Convert.ToString(row["INSURED_ID"])),
                            new OracleParameter("LOSS_TYPE", Convert.ToString(row["LOSS_TYPE"])),
                            new OracleParameter("LOSS_NATURE", Convert.ToString(row["LOSS_NATURE"])),
                            new OracleParameter("CAUSE_OF_LOSS", Convert.ToString(row["CAUSE_OF_LOSS"])),
                            new OracleParameter("REPORTED_MOB_NM", Convert.ToString(row["REPORTED_MOB_NM"])),
                            new OracleParameter("REPORTED_EMAIL", Convert.ToString(row["REPORTED_EMAIL"])),
                            new OracleParameter("REPORTED_CNIC", Convert.ToString(row["REPORTED_CNIC"])),
                            new OracleParameter("REPORTED_RELATION", Convert.ToString(row["REPORTED_RELATION"])),
                            new OracleParameter("CREATED_BY", ToDbValue(UserGlobals.GetUserName())),
                            new OracleParameter("CLAIM_REQUEST_NO", ToDbValue(claimModel.ClaimRegistrationNo)),
                            new OracleParameter("REMARKS", Convert.ToString(row["REMARKS"])),
                            new OracleParameter("EVENT_PLACE", Convert.ToString(row["EVENT_PLACE"])),
                            new OracleParameter("ADMISSION_DATE", Convert.ToString(row["ADMISSION_DATE"])),
                            new OracleParameter("DISCHARGE_DATE", Convert.ToString(row["DISCHARGE_DATE"])),
                            new OracleParameter("ISSUE_DATE", Convert.ToString(row["ISSUE_DATE"])),
                            new OracleParameter("LAST_ACTIVE_AT_WORK_DATE", Convert.ToString(row["LAST_ACTIVE_AT_WORK_DATE"])),
                            new OracleParameter("LAST_SALARY_PAID_DATE", Convert.ToString(row["LAST_SALARY_PAID_DATE"])),
                            new OracleParameter("EVENT_COUNTRY", Convert.ToString(row["EVENT_COUNTRY"])),
                            new OracleParameter("EVENT_STATE", Convert.ToString(row["EVENT_STATE"])),
                            new OracleParameter("PROXIMATE_CAUSE", causeOfLoss),
                            new OracleParameter("DISTRICT", Convert.ToString(row["DISTRICT"])),
                            new OracleParameter("CAUSE_DETAIL", Convert.ToString(row["CAUSE_DETAIL"])),
                            new OracleParameter("ITEM_CNIC_NO", Convert.ToString(row["ITEM_CNIC_NO"]))
                        };
                        
                        // These copies feed the calls after the insert. EventDate becomes the
                        // formatted registration string, and InitialClaimAmount and InsuredId are
                        // parsed as Int32, which throws on non-integer text.
                        claimModel.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        claimModel.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        claimModel.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        claimModel.InitialClaimAmount =Convert.ToInt32(row["INITIAL_CLAIM_AMOUNT"].ToString());
                        claimModel.AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString());
                        claimModel.InsuredId = Convert.ToInt32(row["INSURED_ID"].ToString());
                        claimModel.PolicyNo = row["POLICY_NO"].ToString();
                        claimModel.EventDate = row["EVENT_DATE"].ToString();
                        claimModel.LossNature = row["LOSS_NATURE"].ToString();
                        // The insert runs first, then the registration is marked, then benefits
                        // and default documents are stored under the new claim number.
                        int i = ExecuteParameterizedDML(query, insertParams, command);
                        UpdateClaimRegistrationStatus(claimModel.ClaimRegistrationNo, model.ClaimRegNo, claimModel, command);
                        SaveClaimBenefit(claimModel, model.ClaimNo,command);
                        SaveRequiredAttachments(model, command);
                    }
                }
            };
            // All work in the body is carried out by this single transaction call.
            trans.ExecuteTransaction(transBody);            
        }

        //Marks the claim registration as transferred and stores the intimation reference number
        public void UpdateClaimRegistrationStatus(string claimRegistrationNumber, string claimReferenceNm, ClaimModel model, OracleCommand command)
        {
            // The registration is matched by registration number, sub-product, org, branch and
            // claim year. Application id is not part of the match. It is flagged transferred and
            // given the intimation reference.
            string query2 = "Update CLAIM_REGISTRATION_T SET IS_TRANSFERRED='Y', CLAIM_INTIMATION_NM=:CLAIM_INTIMATION_NM where CLAIM_REGISTRATION_NO=:CLAIM_REGISTRATION_NO and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and ORG_ID=:ORG_ID AND branch_id=:BRANCH_ID and claim_year=:CLAIM_YEAR";
            OracleParameter[] updateParams =
            {
                new OracleParameter("CLAIM_INTIMATION_NM", ToDbValue(claimReferenceNm)),
                new OracleParameter("CLAIM_REGISTRATION_NO", ToDbValue(claimRegistrationNumber)),
                new OracleParameter("SUB_PRODUCT_CODE", ToDbValue(model.SubProductCode)),
                new OracleParameter("ORG_ID", model.OrgId.ToString()),
                new OracleParameter("BRANCH_ID", model.BranchId.ToString()),
                new OracleParameter("CLAIM_YEAR", ToDbValue(model.CLAIM_YEAR))
            };
            // The update runs through the shared transaction command. The number of affected rows
            // is not checked.
            ExecuteParameterizedDML(query2, updateParams, command);
        }

        //Save benefits with claim amount,Benafit Code, final benefits
        public void SaveClaimBenefit(ClaimModel model, string claimIntimationNumber, OracleCommand command)
        {
            // GetILBenefits gets the policy, loss type, sub-product and event date it needs.
            // Converting SubProductCode to int throws on non-numeric text.
            CommonParamsDataModel dataModel = new CommonParamsDataModel();
            dataModel.OrgId = model.OrgId;
            dataModel.BranchId = model.BranchId;
            dataModel.AppId = model.AppId;
            dataModel.MasterRefNo = model.PolicyNo;
            dataModel.ActivityCode = Convert.ToString(model.LOSS_TYPE_CODE);
            dataModel.SubProductCode = Convert.ToInt32(model.SubProductCode);
            dataModel.EventDate = model.EventDate;

            string query=string.Empty;
            // One row is inserted per selected benefit. An empty list inserts nothing, and a null
            // list throws when the loop starts.
            foreach (BenefitModel benefitmodel in model.SelectedBenefitList)
            {
                // The rider is looked up again through GetILBenefits, so its SUM_ASSURED is
                // recomputed. That lookup runs under its own TransactionHandler, not this command.
                // If the benefit no longer matches, for example because LossNature excludes it,
                // Rows[0] throws.
                DataTable dt = GetILBenefits(dataModel,model.LossNature,benefitmodel.BENEFIT_CODE.ToString());
                query = "insert into TK_CLAIM_BENEFITS_T(ORG_ID";
                query += ",BRANCH_ID,CLAIM_YEAR";
                query += ",SUB_PRODUCT_CODE";
                query += ",CLAIM_NO";
                query += ",BENEFIT_CODE";
                query += ",CLAIM_AMOUNT";
                query += ",APPLICATION_ID";
                query += ",SUM_INSURED,CLAIM_BENEFIT_STATUS";
                query += ",CREATION_DATE";
                query += ",CREATED_BY) ";
                // Values are written into the text as literals. The computed SUM_ASSURED is stored
                // as both CLAIM_AMOUNT and SUM_INSURED, with benefit status 'P'.
                query = query + "values(" + model.OrgId.ToString();
                query = query + ",'" + model.BranchId.ToString() + "','" + model.CLAIM_YEAR + "'";
                query = query + ",'" + model.SubProductCode + "'";
                query = query + ",'" + claimIntimationNumber + "'";
                query = query + "," + benefitmodel.BENEFIT_CODE.ToString();
                query = query + "," + dt.Rows[0]["SUM_ASSURED"].ToString();
                query = query + "," + model.AppId.ToString();
                query = query + "," + dt.Rows[0]["SUM_ASSURED"].ToString();
                query = query + ",'P'," + DBSyntax.GetSysdateSyntax();
                query = query + ",'" + UserGlobals.GetUserName() + "')";
                // The caller's ClaimModel ends up carrying the intimation number as its ClaimNo.
                model.ClaimNo = claimIntimationNumber;
                // Runs on the transaction command, so each benefit row shares the intimation's
                // transaction.
                DB.ExecuteDML(query, command);
            }
        }
        

        /// Gets TTD Calculation amount. Throws if total days is not available.
        public double GetTTDCalculatedAmount(BenefitModel model)
        {           
            // The daily rate is monthly amount × 12 / 365, multiplied by TotalDays. Example: a
            // floating-point 30,000 gives 986.3013… a day, and 10 days give 9863.0137…, which
            // rounds to 9863.014. If the amount's type is integral, the division truncates first,
            // giving 986 a day.
            double calculatedAmount;
            if (model.TotalDays == null)
            {
                // A missing TotalDays stops the calculation with a CustomException before any
                // amount is computed.
                throw new CustomException("Total days not found. Please check Admission date and Discharge date.");
            }
            double dailyIncomeCalc =  model.MonthlyMaxAmount * 12 / 365;
            calculatedAmount = Convert.ToDouble( dailyIncomeCalc * model.TotalDays);

            // The result is rounded to three decimal places.
            return RoundingExtensions.Round(calculatedAmount, 3);
        }
       
        /// <summary>
        /// Copies the default document requirements of the claim's loss type into the claim's
        /// required-documents table, each with status 'P'.
        /// </summary>
        public void SaveRequiredAttachments(ClaimIntimationDataModel model, OracleCommand command)
        {
            // Only mappings flagged is_default = 'Y' are copied. Org, loss type and application
            // are compared as quoted text.
            string query = "select  DOC_REQUIREMENT_CODE from LT_DOCUMENT_REQUIREMENT_MAP_T where ORG_ID='" + model.OrgId.ToString() + "' AND LOSS_TYPE_CODE='" + model.LOSS_TYPE.ToString() + "' AND APPLICATION_ID='" + model.AppId.ToString() + "' and is_default='Y'";
            // Runs on the transaction command, so it reads within the same transaction as the
            // intimation insert.
            DataTable dt = DB.ExecuteQuery(query, command);
            foreach (DataRow row in dt.Rows)
            {
                query = "insert into TK_CLAIM_REQ_DOCUMENTS_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,CLAIM_NO,APPLICATION_ID,ATTACHMENT_CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
                // model.ClaimNo must already hold the new claim number, which
                // SaveILClaimIntimation sets before calling here. The requirement code is written
                // unquoted.
                query = query + model.OrgId.ToString()+","+model.BranchId.ToString()+",'"+model.CLAIM_YEAR+"'," + model.SubProductCode+ ",'" + model.ClaimNo + "'," + model.AppId.ToString() + "," + row["DOC_REQUIREMENT_CODE"]?.ToString() ;
                query = query + ",'P' ,'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";                 
                DB.ExecuteDML(query, command);
            }
        }

        /// <summary>
        /// Converts a C# null into DBNull.Value so the parameter reaches Oracle as SQL NULL. Any
        /// other string, including an empty one, is passed through unchanged.
        /// </summary>
        private static object ToDbValue(string value)
        {
            return value ?? (object)DBNull.Value;
        }

        /// <summary>
        /// Runs one DML statement with named binding on a command shared by a transaction. The
        /// parameter array's order therefore need not match the placeholders. Returns the number of
        /// affected rows.
        /// </summary>
        private static int ExecuteParameterizedDML(string query, OracleParameter[] parameters, OracleCommand command)
        {
            // The command's own binding mode is saved so it can be restored for other users of the
            // command.
            bool bindByName = command.BindByName;
            // Clearing first removes parameters left by earlier statements on the shared command.
            command.Parameters.Clear();
            command.BindByName = true;
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            command.Parameters.AddRange(parameters);
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                // The finally block clears the parameters and restores the binding mode even when
                // ExecuteNonQuery throws. The next statement on this command then starts from the
                // original state.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
    }
}
