/*
 * Builds two report queries as raw SQL text and runs them through DB.ExecuteQuery. GetTBReportData
 * checks the fiscal year and date range, then builds a trial balance: each dimension flag appends
 * matching fragments to parallel strings for the inner column list, the outer select, the outer
 * group-by and the joins, and the outer query sums opening and period amounts per account.
 * GetAddressAndNameNew reads a cached document header to choose client or payer as the addressee,
 * joins one document's header, product, address, client, contact, installment and parameter rows,
 * and hands the first row to SetUpdatedValuesInReport. Text taken from callers is placed in the
 * SQL after single quotes are doubled.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {



        #region Trial Balance



        /// <summary>
        /// Returns a ReportQueryModel carrying both the result table and the exact SQL text that
        /// produced it. Nothing reaches the database until all three required inputs pass their
        /// checks.
        /// </summary>
        public ReportQueryModel GetTBReportData(CommonParamsDataModel model)
        {
            ReportQueryModel R = new ReportQueryModel();
            // Each fragment holder starts as a single space so later appends can be concatenated
            // without extra separators. status becomes the WHERE clause that both voucher branches
            // of the inner union place right after their join.
            String status = " ";
            // CC is the list of VD dimension columns carried through every union branch and its
            // GROUP BY, so the outer query can join and group on them.
            String CC = " ";
            String SELECT = " ";
            // SELECTSEARCH feeds the outer select list and selectgroup feeds the outer GROUP BY.
            // Every non-aggregated column added to one must also be added to the other, or the
            // database rejects the grouping.
            String SELECTSEARCH = " ";
            string selectgroup = " ";
            // GroupingQuery collects the joins from VD to the description tables for the chosen
            // dimensions.
            String GroupingQuery = " ";

            // default(int) is 0, so a fiscal year of 0 counts as not selected.
            if (model.FiscalYear == default(int))
            {
                throw new CustomException("Please Select Fiscal Year");
            }

            if (String.IsNullOrEmpty(model.DateFrom))
            {
                throw new CustomException("Please Enter Date From");
            }

            if (String.IsNullOrEmpty(model.DateTo))
            {
                throw new CustomException("Please Enter Date To");
            }

            // A given status filters to exactly that status, with quotes doubled so a value such
            // as O'K becomes O''K inside the literal. With no status, every voucher except status
            // 'C' is included.
            if (!String.IsNullOrEmpty(model.VoucherStatus))
            {
                status = status + " where  wht.VOUCHER_STATUS='" + model.VoucherStatus.Replace("'", "''") + "'";
            }
            else
            {
                status += " where  wht.VOUCHER_STATUS!='C'";
            }
            // Cost center is the only dimension joined with an inner join, so rows whose cost
            // center has no setup row for the organisation drop out of the report. The other
            // dimensions use left joins and keep such rows.
            if (model.IsCostCenter)
            {
                CC += ",VD.COST_CENTER_CODE ";
                GroupingQuery += " Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = VD.ORG_ID and STH.COST_CENTER_CODE = VD.COST_CENTER_CODE ";
                SELECTSEARCH += ",STH.COST_CENTER_DESCRIPTION, vd.COST_CENTER_CODE";
                selectgroup += ",STH.COST_CENTER_DESCRIPTION, vd.COST_CENTER_CODE";

            }
            // Business unit, line of business, location and employee follow the same pattern: one
            // column added to CC, one left join, and the same columns added to both the select and
            // the group-by.
            if (model.IsBusinessUnit)
            {
                CC += ", VD.BU ";
                GroupingQuery += " LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=VD.ORG_ID AND BU.BU_REF=VD.BU";
                SELECTSEARCH += ",VD.BU,BU.BU_NAME";
                selectgroup += ",VD.BU,BU.BU_NAME";
            }
            if (model.IsLineOfBusiness)
            {
                GroupingQuery += " LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=VD.ORG_ID AND LOB.LOB_REF=VD.LOB";
                SELECTSEARCH += ",VD.LOB,LOB.LOB_NAME ";
                selectgroup += ",VD.LOB,LOB.LOB_NAME ";
                CC += ", VD.LOB ";
            }
            if (model.IsLocation)
            {
                // Location and employee both read GL_SUBLEDGER_ACCOUNTS under separate aliases and
                // are told apart by SL_TYPE 'LOC' or 'EMP'.
                GroupingQuery += " LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=VD.ORG_ID AND BS.SL_CODE=VD.LOCATION and BS.SL_TYPE='LOC' ";
                SELECTSEARCH += ",VD.LOCATION,BS.SL_DESC LOCATION_NAME,BS.SL_CODE LOCATION_CODE";
                selectgroup += ",VD.LOCATION,BS.SL_DESC,BS.SL_CODE";
                CC += ", VD.LOCATION";
            }
            if (model.IsEmployee)
            {
                GroupingQuery += " LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=VD.ORG_ID AND SA.SL_CODE=VD.EMPLOYEE and sa.sl_type='EMP' ";
                // DBSyntax.NVL supplies the null-replacement function name, so a missing employee
                // name is shown as two spaces.
                SELECTSEARCH += "," + DBSyntax.NVL + "(SA.SL_DESC,'  ') EMPLOYEE_NAME,VD.EMPLOYEE ";
                selectgroup += ",SA.SL_DESC,VD.EMPLOYEE";
                CC += ", VD.EMPLOYEE";
            }

            // Policy number and policy year need no join; they are read straight from the detail
            // columns carried in CC.
            if (model.IsPolNo)
            {
                CC += ", VD.POLICY_NO ";
                SELECTSEARCH += "," + DBSyntax.NVL + "(VD.POLICY_NO, ' ') POLICY_NO";
                selectgroup += ",VD.POLICY_NO";

            }

            if (model.IsPolyear)
            {
                CC += ", VD.POLICY_YEAR ";
                SELECTSEARCH += "," + DBSyntax.NVL + "(VD.POLICY_YEAR, ' ') POLICY_YEAR";
                selectgroup += ",VD.POLICY_YEAR";
            }

            SELECT = CC;

            if (model.IsChannel)
            {
                // The channel join compares the channel id as text with VD.CHANNEL. The short code
                // is shown under the alias CHANNEL, and a single space is shown when no channel
                // matches.
                GroupingQuery += " LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=VD.ORG_ID AND to_char(DC.CHANNEL_ID)=VD.CHANNEL ";
                SELECTSEARCH += ", " + DBSyntax.NVL + "(to_char(DC.CHANNEL_SHORT_CODE),' ') CHANNEL," + DBSyntax.NVL + "(DC.CHANNEL_NAME,' ')  CHANNEL_NAME";
                selectgroup += ", VD.CHANNEL,DC.CHANNEL_NAME, DC.CHANNEL_SHORT_CODE  ";
                CC += ", VD.CHANNEL ";

                SELECT += ", DC.CHANNEL_SHORT_CODE CHANNEL ";

            }
            if (model.IsAgent)
            {
                GroupingQuery += " LEFT JOIN AM_AGENT_T A ON A.ORG_ID=VD.ORG_ID AND to_char(A.AGENT_ID)=VD.AGENT ";
                // The agent is shown as 'AGT-' plus the id left-padded with zeros to seven
                // characters, so agent 42 becomes AGT-0000042, and a null agent stays null. The
                // whole CASE is repeated in selectgroup because the outer GROUP BY must list the
                // same expression.
                SELECTSEARCH += ", CASE WHEN VD.AGENT IS NOT NULL THEN 'AGT-'||LPAD(VD.AGENT,7,'0') ELSE NULL END AGENT,A.AGENT_NAME ";
                selectgroup += ", CASE WHEN VD.AGENT IS NOT NULL THEN 'AGT-'||LPAD(VD.AGENT,7,'0') ELSE NULL END,A.AGENT_NAME ";
                CC += ", VD.AGENT  ";

                SELECT += ", CASE WHEN VD.AGENT IS NOT NULL THEN 'AGT-'||LPAD(VD.AGENT,7,'0') ELSE NULL END AGENT  ";

            }


            // Claim number, like policy number, adds no join and is shown as a single space when
            // null.
            if (model.IsClaimNo)
            {
                SELECTSEARCH += "," + DBSyntax.NVL + "(VD.CLAIM_NO, ' ') CLAIM_NO";
                selectgroup += ",VD.CLAIM_NO";
                CC += ", VD.CLAIM_NO";
                SELECT += ", VD.CLAIM_NO";


            }


            // The closing balance is the net of opening debit plus period debit minus opening
            // credit minus period credit. A positive net goes to CLOSING_DEBIT; otherwise its
            // absolute value goes to CLOSING_CREDIT. For example, opening debit 100, debit 50,
            // opening credit 30 and credit 200 give a net of -80, which yields closing debit 0 and
            // closing credit 80. A net of zero gives 0 in both columns.
            System.Text.StringBuilder SELECT_QUERY_MAIN = new System.Text.StringBuilder("org.ORG_DESC")
                .Append(SELECTSEARCH)
                .Append(" , COA.COA_CODE, COA.COA_DESC, SUM(OPENING_DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR, SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR")
                .Append(", SUM(DEBIT_BASE_CURR) DEBIT_BASE_CURR, SUM(CREDIT_BASE_CURR) CREDIT_BASE_CURR")
                .Append(" ,case when SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) > 0 then SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) else 0 end CLOSING_DEBIT")
                .Append(",case when SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) > 0 then 0 ELSE ABS( SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) ) end CLOSING_CREDIT")
                ;

            // The inline view VD is a union of three branches. The first holds movements dated
            // DateFrom to DateTo. The second holds opening amounts from the start of period 1 of
            // the fiscal year up to the day before DateFrom. The third holds the opening balances stored as
            // period '0'. All three must return the same columns in the same order, so CC is
            // appended to each select list and each GROUP BY.
            System.Text.StringBuilder FROM_QUERY_MAIN = new System.Text.StringBuilder("")
                .Append("  (")

                .Append("SELECT    VD.COA_CODE, 0 opening_DEBIT_BASE_CURR, 0 opening_CREDIT_BASE_CURR, SUM(VD.DEBIT_BASE_CURR) DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) CREDIT_BASE_CURR, ")
                                        .Append("  wht.org_id ").Append(CC).Append(" FROM GL_VOUCHER_HEADER_T wht INNER JOIN GL_VOUCHER_DETAIL_T VD ON     VD.ORG_ID = wht.org_id AND Vd.BRANCH_ID = WHT.BRANCH_ID ")
                                        .Append("  AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE     AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR  AND VD.VOUCHER_NO = wht.VOUCHER_NO ").Append(status)
                                        .Append(" AND trunc(wht.voucher_date) BETWEEN  TO_DATE('").Append(model.DateFrom.Replace("'", "''")).Append("','" + DateFormats.DD_MM_YYYY + "')  AND TO_DATE('").Append(model.DateTo.Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "')")
                                            .Append(" AND wht.ORG_ID = ").Append(model.OrgId)
                                            .Append(" AND WHT.FISCAL_YEAR = ").Append(model.FiscalYear)
                                        .Append(" GROUP BY  VD.COA_CODE, wht.org_id").Append(CC).Append(" UNION ")

                    .Append(" SELECT   VD.COA_CODE,  SUM(VD.DEBIT_BASE_CURR)  opening_DEBIT_BASE_CURR,  SUM(VD.CREDIT_BASE_CURR)  opening_CREDIT_BASE_CURR,   0 DEBIT_BASE_CURR,  0 CREDIT_BASE_CURR, ")
                                        .Append("wht.org_id ").Append(CC).Append(" FROM GL_VOUCHER_HEADER_T wht  INNER JOIN GL_VOUCHER_DETAIL_T VD        ON     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID")
                                        .Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE  AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR  AND VD.VOUCHER_NO = wht.VOUCHER_NO ").Append(status)
                                        .Append(" AND trunc(wht.voucher_date) BETWEEN   (SELECT from_dATE FROM GL_PERIOD_SETUP_T PS WHERE FISCAL_YEAR = ").Append(model.FiscalYear).Append(" AND PERIOND_NUMBER = 1 ")
                                            .Append(" AND PS.Org_Id= ").Append(model.OrgId)
                                            .Append(" and PS.branch_id = ").Append(model.BranchId)
                                            .Append(" ) AND TO_DATE('").Append(model.DateFrom.Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "') - 1")
                                        .Append(" AND wht.ORG_ID = ").Append(model.OrgId)
                                            .Append(" AND WHT.FISCAL_YEAR = ").Append(model.FiscalYear)
                                        .Append(" GROUP BY VD.COA_CODE, wht.org_id").Append(CC).Append(" UNION ALL ")

                    .Append(" SELECT  COA_CODE,   SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR, SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR,  0 DEBIT_BASE_CURR,0 CREDIT_BASE_CURR,  ")
                                        .Append(" VD.org_id").Append(CC)
                                    .Append(" FROM (select a.*, NULL POLICY_YEAR from GL_BALANCES_DIMENSIONS_T a) VD ")
                                        .Append(" WHERE VD.ORG_ID =  ").Append(model.OrgId)
                                            .Append(" AND VD.FISCAL_YEAR = ").Append(model.FiscalYear)
                                        .Append(" AND VD.period_no = '0' GROUP BY COA_CODE, VD.org_id").Append(CC)
                              .Append(" ) VD")

                    .Append(" INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = VD.org_id) ")
                    .Append(GroupingQuery);



            // This inner join drops inner rows whose account code has no chart-of-accounts row for
            // the same organisation, so their amounts never appear in any total.
            FROM_QUERY_MAIN.Append(" Inner Join CHART_OF_ACCOUNT_GL_T COA on COA.ORG_ID = vd.ORG_ID and  coa.COA_CODE = VD.COA_CODE");


            // Groups by organisation, account and the selected dimensions, so each output row is
            // one account for one combination of dimension values, listed in ascending account
            // code order.
            System.Text.StringBuilder modelStrBuilder = new System.Text.StringBuilder(" GROUP BY  COA.COA_CODE, COA.COA_DESC, org.ORG_DESC ")
                .Append(selectgroup).Append(" order BY COA.COA_CODE asc ");


            // The second union branch takes vouchers from the period-1 start date up to the day
            // before DateFrom. That start date comes from GL_PERIOD_SETUP_T filtered by
            // organisation, fiscal year and BranchId, while the voucher rows themselves are not
            // filtered by branch. The third branch wraps GL_BALANCES_DIMENSIONS_T and adds a NULL
            // POLICY_YEAR column so that VD.POLICY_YEAR in CC resolves in that branch too. That
            // branch applies neither the status filter nor a date filter.
            string query = new System.Text.StringBuilder("select ").Append(SELECT_QUERY_MAIN).Append(" from ")
                .Append(FROM_QUERY_MAIN)
                .Append(" ").Append(modelStrBuilder)
                .ToString();

            // The query text is stored with the data so callers can show or reuse the SQL that was
            // run.
            R.data = DB.ExecuteQuery(query);
            R.query = query;

            return R;
        }


        #endregion



        #region IL Bonus Runner Letter

        /// <summary>
        /// Returns the letter data for one insurance document as a DataTable. The cached copy of
        /// the header decides who the letter is addressed to, while the WHERE condition is taken
        /// from the doc argument itself. DateFrom and ToDate must be in the DD_MM_YYYY format used
        /// in the TO_DATE calls.
        /// </summary>
        public static System.Data.DataTable GetAddressAndNameNew(DocumentHeaderModelILAS doc, string DateFrom, string ToDate, int DivisibleBy)
        {
            DocumentHeaderModelILAS docFromCache = ReportDataModelForWebForm.GetDocFromCache(doc);
            // The client is the addressee by default, using entry type 'CL'. When the payer
            // differs, the payer code and entry type 'PY' are used instead. These two values
            // filter the address, client, personal-info and contact joins and are also passed on
            // for the post-processing of the first row.
            string entryType = "CL";
            string CL_PY = docFromCache.ClientCode;
            if (!docFromCache.IsPayerSame)
            {
                CL_PY = docFromCache.PayerCode;
                entryType = "PY";
            }
            System.Text.StringBuilder query = new System.Text.StringBuilder("");

            // regular_cont adds up the modal contributions of every posted installment allocation
            // for the document, treating a null POSTING_TAG as 'N', and gives 0 when there are
            // none. ToTalCont turns the modal contribution into a yearly figure by mode: 'M' times
            // 12, 'Q' times 4, 'H' times 2, and any other mode unchanged, so a monthly 500 gives
            // 6000. AnnualCon always multiplies by 12. MMD is the commencement date plus the
            // policy term in years, minus one day. The index columns are scaled by 100, so 0.05
            // shows as 5.
            query.Append(" SELECT")
               .Append(" a.document_no,")
               .Append(" a.ILLUSTRATION_REF_NO,")

               .Append(" To_Char(a.COMM_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') COMM_DATE,")



               .Append(" a.UNDWT_DECISION Decision,")
               .Append(" a.master_ref_no membership_number,")
               .Append(" a.client_code,")
               .Append(" a.AGE1_OLD,")
               .Append(" a.GENDER1_OLD,")
               .Append(" a.PAYMENT_MODE_OLD,")
               .Append(" a.PAYMENT_TERM_OLD,")
               .Append(" a.POLICY_TERM_OLD,")
               .Append(" a.SUM_COVERED_OLD,")

               .Append(" a.TOPUP_AMOUNT,")
               .Append(" ").Append(DBSyntax.NVL).Append("(x.amount,0) AS topup_cont,")

               .Append(" (SELECT ")
               .Append("\tNVL(sum(INSTA1.TOTAL_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_ALLOC_T INSTA1")
               .Append("\twhere ").Append(DocHeaderUtilityILAS.GetRelationWhere("INSTA1", "a"))
               .Append("\tAND NVL(INSTA1.POSTING_TAG,'N')='Y' ) regular_cont,")

               .Append(" x.Amount as amount,")

               .Append(" c.description AS plan_name,")
               .Append(" b.CURRENT_ADDRESS Current_Address_Tag,")
               .Append(" b.address_description AS address_1,")
               .Append(" b.CURRENT_ADDRESS_DESC,")
               .Append(" b.CURRENT_CITY,")



               .Append(" ").Append(DBSyntax.NVL).Append("(clnt.client_desc,'') AS member_name,")
               .Append(" ").Append(DBSyntax.NVL).Append("(clnt.first_name, '') || ' ' || ").Append(DBSyntax.NVL).Append("(clnt.middle_name, '') || ' ' || ").Append(DBSyntax.NVL).Append("(clnt.last_name,'') as Owner_name,")
               .Append(" ").Append(DBSyntax.NVL).Append("(clnt1.client_desc,'') AS ParticipantName,\t")
               .Append(" ").Append(DBSyntax.NVL).Append("(clnt1.first_name, '') || ' ' || ").Append(DBSyntax.NVL).Append("(clnt1.middle_name, '') || ' ' || ").Append(DBSyntax.NVL).Append("(clnt1.last_name,'') AS Participant_Name,\t")

               .Append(" e.HOME_PHONE phone,")
               .Append(" e.mobile_phone mobile,")

               .Append(" e.mobile_phone contactno,")
               .Append(" nob3.DESCRIPTION datacolumn2,")
               .Append(" CTY.CITY_NAME,")
               .Append(" Case when b.CURRENT_ADDRESS = 'N' then city.CITY_NAME else CTY.CITY_NAME end City,")

               .Append(" CNTRY.COUNTRY_DESC Country_Name,")
               .Append(" ")

               .Append("  ").Append(DBSyntax.NVL).Append("(R.CONTRIBUTION_MODAL,0) as RiderCont,")

               .Append("  INSTA.BASIC_CONTRIBUTION_MODAL AS basicCont,")
               .Append(" ")

               .Append(" CASE a.PAYMENT_MODE  ")
               .Append(" WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12  ")
               .Append(" WHEN 'Q' THEN \ta.TOTAL_CONTRIBUTION_MODAL * 4  ")
               .Append(" WHEN 'H' THEN \ta.TOTAL_CONTRIBUTION_MODAL * 2  ")
               .Append(" ELSE a.TOTAL_CONTRIBUTION_MODAL END AS ToTalCont,")
               .Append(" ")
               .Append(" a.DOC_REFERENCE_NO RefNo,")
               .Append(" initcap(").Append(DBSyntax.NVL).Append("(nob.description, '')) PAYMENTMODE,")

               .Append("")
               .Append(" a.AGE1 CurrentAge, ")

               .Append(" a.POLICY_TERM PolicyTerm, ")
               .Append(" a.PAYMENT_TERM PaymentTerm, ")

               .Append(" a.SUM_COVERED_MODAL SumCovered,")
               .Append(" rset.REASON_DESC ReasonDesc,")
               .Append(" a.SUM_COVERED_INDEX * 100  SUMCOVEREDINDEX,")
               .Append(" a.CONTRIBUTION_INDEX * 100 CONTRIBUTIONINDEX,")
               .Append(" to_char(a.DOB1,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DOB,")


               .Append(" c.DESCRIPTION  SUBPRODUCTNAME,")
               .Append(" to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ISSUEDATE,")
               .Append(" NAME1 NAME,")
               .Append(" TO_CHAR(ADD_MONTHS(COMM_DATE,POLICY_TERM *12) -1, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("' ) AS MMD,")
               .Append(" a.TOTAL_CONTRIBUTION_MODAL *12 AnnualCon,")
               .Append("")
               .Append(" to_char(a.ALTERATION_DATE,'dd-mm-yyyy') AS ALTER_DATE,")
               .Append("")
               .Append(" to_char(pers_info.DOB,'dd-mm-yyyy') AS DATE_OF_BRITH")

               .Append(" FROM");
               // The document header a drives the query, and every other table is joined to it.
               query.Append(" il_doc_header_t a");

               // This is an inner join, so a document whose main and sub product have no setup row
               // returns nothing. c.description is shown as both plan_name and SUBPRODUCTNAME.
               query.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");


               // Every lowercase "where" is removed from the relation condition so it can sit
               // inside ON. INST and INSTA are joined on the document relation alone; INSTA is
               // narrowed to one installment in the WHERE clause.
               query.Append(" LEFT OUTER JOIN IL_DOC_INSTALLMENTS_T INST ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("INST", "a").Replace("where", "")).Append(" )");
               query.Append(" LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T INSTA ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("INSTA", "a").Replace("where", "")).Append(" )");


               // x is the ad hoc contribution allocation and supplies topup_cont and amount.
               // topup_cont falls back to 0 when no such allocation exists.
               query.Append(" LEFT OUTER JOIN IL_DOC_ALLOCATIONHD_T x ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("x", "a").Replace("where", "")).Append(" AND x.ALLOCATION_TYPE = '").Append(DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION).Append("')");


               query.Append(" LEFT OUTER JOIN IL_DOC_ALLOCATIONHD_T  y ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("y", "a").Replace("where", "")).Append(" AND y.ALLOCATION_TYPE = '").Append(DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION).Append("')");



               // gbstm holds the product's benefit mapping of type 'B'. The rider join uses it to
               // leave that benefit out of RiderCont.
               query.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T gbstm ON   c.ORG_ID = gbstm.ORG_ID AND c.MAIN_PRODUCT_CODE = gbstm.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = gbstm.SUB_PRODUCT_CODE and gbstm.MAPPING_TYPE='B'                        ");
               
               // Only the correspondence address of the chosen entry type and addressee code is
               // joined. A null addressee code appends nothing between the quotes.
               query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b")).Append(" AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = '").Append(entryType).Append("' AND b.CLIENT_CODE = '").Append(CL_PY?.Replace("'", "''")).Append("')");
               // r.benefit_code <> gbstm.BENEFIT_CODE is never true when gbstm found no row, so in
               // that case no rider joins and RiderCont becomes 0.
               query.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("r", "a")).Append(" AND r.benefit_code <> gbstm.BENEFIT_CODE )");

               // clnt is the addressee and feeds member_name and Owner_name. clnt1 is always the
               // 'CL' entry and feeds the participant names, so both name sets show the same
               // client when the payer is the client.
               query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("clnt", "a")).Append(" AND clnt.ENTRY_TYPE = '").Append(entryType).Append("' AND clnt.CLIENT_CODE = '").Append(CL_PY?.Replace("'", "''")).Append("')");
               query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt1 ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("clnt1", "a")).Append(" AND clnt1.ENTRY_TYPE = 'CL')");
               query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a")).Append(" AND pers_info.CLIENT_CODE = '").Append(CL_PY?.Replace("'", "''")).Append("')");
               query.Append(" LEFT OUTER JOIN il_doc_contact_t e ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("e", "a")).Append(" AND e.CLIENT_CODE = '").Append(CL_PY?.Replace("'", "''")).Append("')");
               // CTY is looked up from the base address codes and city from the CURRENT_* codes.
               // The select takes city.CITY_NAME when CURRENT_ADDRESS is 'N' and CTY otherwise.
               query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
               query.Append(" LEFT OUTER JOIN COUNTRY_city_t city ON (city.COUNTRY_CODE = B.CURRENT_COUNTRY AND city.STATE_CODE = B.CURRENT_STATE AND city.CITY_CODE = B.CURRENT_CITY)");
               // The country comes from CTY, so it follows the base address codes even when City
               // comes from the current-address codes.
               query.Append(" LEFT OUTER JOIN COUNTRY CNTRY ON (CNTRY.COUNTRY_CODE = CTY.COUNTRY_CODE)");
               query.Append(" ");

            // nob3 reads the 'CLIENT TITLE' parameter list, limited to the global parameter
            // application id, and maps pers_info.title to its description, which is returned as
            // datacolumn2.
            query.Append(" LEFT OUTER JOIN (");
            query.Append("\tSELECT");
            query.Append("\t\tp.APPLICATION_ID,");
            query.Append("\t\tp.ORG_ID,");
            query.Append("\t\tABBREVIATION,");
            query.Append("\t\tDESCRIPTION");
            query.Append("\tFROM");
            query.Append("\t\tGEN_PARAM_SETUPHD_T p,");
            query.Append("\t\tGEN_PARAM_SETUP_DTL_T f");
            query.Append("\tWHERE");
            query.Append("\t\tp.ORG_ID = f.ORG_ID");
            query.Append("\t\tAND p.APPLICATION_ID = f.APPLICATION_ID");
            query.Append("\t\tAND p.SETUP_ID = f.SETUP_ID");
            query.Append("\t\tAND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON");
            query.Append("\t(nob3.ORG_ID = a.org_id");
            query.Append("\t\tAND nob3.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("'");
            query.Append("\t\tAND nob3.ABBREVIATION = pers_info.title)");
            // nob maps the document's payment mode code to its description from the 'PAYMENT MODE'
            // parameter list. initcap in the select list then formats it as PAYMENTMODE.
            query.Append("\t LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            query.Append("\t where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
            query.Append("\t and e.SETUP_NAME='PAYMENT MODE' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '").Append(ProjectGlobalValues.GlobalParameterAppId).Append("' AND nob.ABBREVIATION = a.payment_mode)");
               
               // A document with several underwriting reasons produces one row per reason
               // description.
               query.Append(" LEFT OUTER JOIN TK_ILL_DOC_UNDWT_REASONS res ON");
               query.Append(" (").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "res")).Append(")");
               query.Append(" LEFT OUTER JOIN IL_DECISION_REASON_SETUP_T rset ON ( ");
               query.Append(" res.ORG_ID=rset.ORG_ID");
               query.Append(" AND res.REASON_CODE =rset.REASON_CODE");
               query.Append(" )");
               
               // INSTA is kept only for the highest posted installment number whose due date falls
               // between DateFrom and ToDate. If no installment qualifies, the subquery yields
               // NULL, the equality is never true, and the result is empty. The outer select has
               // no aggregate, so the GROUP BY acts like DISTINCT: rows repeated by one-to-many
               // joins collapse unless a listed value differs.
               query.Append(" ").Append(doc.GetWhereCondWithAlias("A"))
              .Append(" AND INSTA.INSTALLMENT_NO = ( ")
              .Append(" SELECT MAX(inst.INSTALLMENT_NO)")
              .Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T inst where ").Append(DocHeaderUtilityILAS.GetRelationWhere("a", "inst"))
              .Append(" AND NVL(inst.POSTING_TAG,'N') = 'Y'")
              .Append(" AND trunc(INST.DUE_DATE) between TO_DATE('").Append(DateFrom?.Replace("'", "''")).Append("' ,'").Append(DateFormats.DD_MM_YYYY).Append("') and TO_DATE('").Append(ToDate?.Replace("'", "''")).Append("' ,'").Append(DateFormats.DD_MM_YYYY).Append("'))")
              .Append(" GROUP BY a.document_no, a.ILLUSTRATION_REF_NO, a.COMM_DATE, a.UNDWT_DECISION, a.master_ref_no, a.client_code, a.AGE1_OLD, a.GENDER1_OLD, a.PAYMENT_MODE_OLD, a.PAYMENT_TERM_OLD, a.POLICY_TERM_OLD, a.SUM_COVERED_OLD, a.TOPUP_AMOUNT, x.amount, c.description, b.CURRENT_ADDRESS, b.address_description, b.CURRENT_ADDRESS_DESC,clnt.client_desc, clnt.FIRST_NAME, clnt.MIDDLE_NAME, clnt.LAST_NAME, clnt1.FIRST_NAME, clnt1.MIDDLE_NAME, clnt1.LAST_NAME, clnt1.client_desc, e.HOME_PHONE, e.mobile_phone, nob3.DESCRIPTION, b.CURRENT_CITY, city.CITY_NAME, CTY.CITY_NAME, CNTRY.COUNTRY_DESC, R.CONTRIBUTION_MODAL, INSTA.BASIC_CONTRIBUTION_MODAL, CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4  WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END, a.DOC_REFERENCE_NO, nob.description, a.AGE1, a.POLICY_TERM, a.PAYMENT_TERM, a.SUM_COVERED_MODAL, rset.REASON_DESC, a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, a.DOB1, c.DESCRIPTION, a.ISSUE_DATE, NAME1, a.TOTAL_CONTRIBUTION_MODAL, a.ALTERATION_DATE, a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, pers_info.DOB ");

            DataTable dt = DB.ExecuteQuery(query.ToString());

            // Only the first row goes to SetUpdatedValuesInReport, together with the doc, entry
            // type and addressee code. An empty table skips that call and is returned as it is.
            if (dt.Rows.Count > 0) SetUpdatedValuesInReport(dt.Rows[0], doc, entryType, CL_PY);

            return dt;
        }


        #endregion






    }
}
