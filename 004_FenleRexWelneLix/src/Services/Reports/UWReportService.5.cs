using System;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Constants;
using FenleRex.WelneLix.Services.AccountReceivable;
using FenleRex.WelneLix.Services.App;
using FenleRex.WelneLix.Services.Campaigns;
using FenleRex.WelneLix.Services.Channel;
using FenleRex.WelneLix.Services.Country;
using FenleRex.WelneLix.Services.Product;
using FenleRex.WelneLix.Services.Underwriting;
using FenleRex.WelneLix.Services.WhatsApp;
using FenleRex.WelneLix.ViewModels.Agent;
using FenleRex.WelneLix.ViewModels.AppBase;
using FenleRex.WelneLix.ViewModels.Campaign;
using FenleRex.WelneLix.ViewModels.Channel;
using FenleRex.WelneLix.ViewModels.CustomerNotification;
using FenleRex.WelneLix.ViewModels.Partner;
using FenleRex.WelneLix.ViewModels.Product;
using FenleRex.WelneLix.ViewModels.Underwriting;
using FenleRex.WelneLix.ViewModels.Underwriting.Customers;
using static DordaTia.Services.App.FormatProvider;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        public string GetMMDQuery(string query_UAL, string Agent, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom, string ORG_ID)
        {
            StringBuilder sb = new StringBuilder(" ");

            sb.Append(" WITH Endorsement_TABLE AS (SELECT  b.ORG_ID,b.BRANCH_ID,b.MAIN_PRODUCT_CODE,b.SUB_PRODUCT_CODE, b.TAKAFUL_TYPE, b.DOCUMENT_TYPE,b.DOCUMENT_NO, b.RECORD_TYPE, b.DOCUMENT_YEAR,b.ISSUE_COUNT, b.APPLICATION_ID, max(B.ENDORSEMENT_NO) AS End_No FROM IL_DOC_HEADER_T b");
            sb.Append(" where b.ORG_ID='" + (ORG_ID ?? "").Replace("'", "''") + "' AND B.DOCUMENT_TYPE ='P'  AND B.RECORD_TYPE = CASE WHEN B.ENDORSEMENT_NO =0 THEN 'O' ELSE 'P' END ");
            sb.Append(" GROUP BY  b.ORG_ID,b.BRANCH_ID,b.MAIN_PRODUCT_CODE,b.SUB_PRODUCT_CODE, b.TAKAFUL_TYPE, b.DOCUMENT_TYPE,b.DOCUMENT_NO, b.RECORD_TYPE, b.DOCUMENT_YEAR,b.ISSUE_COUNT, b.APPLICATION_ID)");

            sb.Append(" ,DOC_BENEFICIARY AS ( SELECT ben.ORG_ID, ben.BRANCH_ID , ben.MAIN_PRODUCT_CODE , ben.SUB_PRODUCT_CODE ,ben.TAKAFUL_TYPE , ben.DOCUMENT_TYPE ,ben.RECORD_TYPE , ben.DOCUMENT_YEAR , ben.ISSUE_COUNT , ben.ENDORSEMENT_NO , ben.APPLICATION_ID , ben.DOCUMENT_NO,");
            sb.Append(" LISTAGG(   nob3.description, ', ') WITHIN GROUP(ORDER BY ben.BENEFICIARY_CODE) BENEFICIARY_Relation,");
            sb.Append(" LISTAGG( ben.BENEFICIARY_NAME, ', ') WITHIN GROUP(ORDER BY ben.BENEFICIARY_CODE) BENEFICIARY_NAME FROM IL_DOC_BENEFICIARY_T  ben ");
            sb.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f ");
            sb.Append(" where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = ben.org_id AND nob3.APPLICATION_ID = 12 AND nob3.ABBREVIATION = ben.RELATION_CODE)");
            sb.Append(" GROUP BY ben.ORG_ID, ben.BRANCH_ID , ben.MAIN_PRODUCT_CODE , ben.SUB_PRODUCT_CODE , ben.TAKAFUL_TYPE , ben.DOCUMENT_TYPE , ");
            sb.Append(" ben.RECORD_TYPE , ben.DOCUMENT_YEAR , ben.ISSUE_COUNT , ben.ENDORSEMENT_NO , ben.APPLICATION_ID , ben.DOCUMENT_NO) ");

            sb.Append(" , DOC_FUNDS AS ( SELECT FFF.ORG_ID, FFF.BRANCH_ID , FFF.MAIN_PRODUCT_CODE , FFF.SUB_PRODUCT_CODE , FFF.TAKAFUL_TYPE , FFF.DOCUMENT_TYPE,FFF.RECORD_TYPE , FFF.DOCUMENT_YEAR , FFF.ISSUE_COUNT , FFF.ENDORSEMENT_NO , FFF.APPLICATION_ID , FFF.DOCUMENT_NO,");
            sb.Append(" LISTAGG( FF.FUND_DESC, ', ') WITHIN GROUP (ORDER BY FF.FUND_CODE ASC) AS Fund_Name,");
            sb.Append(" LISTAGG( FFF.FUND_SHARE || '%', ', ') WITHIN GROUP (ORDER BY FFF.FUND_CODE ASC) AS Fund_Perc FROM TK_ILL_DOC_FUNDS FFF ");
            sb.Append(" LEFT OUTER JOIN fund_setup_t FF ON (fff.ORG_ID = FF.ORG_ID AND fff.fund_code = ff.fund_code )");
            sb.Append(" GROUP BY FFF.ORG_ID, FFF.BRANCH_ID , FFF.MAIN_PRODUCT_CODE , FFF.SUB_PRODUCT_CODE , FFF.TAKAFUL_TYPE , FFF.DOCUMENT_TYPE,FFF.RECORD_TYPE , FFF.DOCUMENT_YEAR , FFF.ISSUE_COUNT , FFF.ENDORSEMENT_NO , FFF.APPLICATION_ID , FFF.DOCUMENT_NO)");

            sb.Append(" , riders AS ");
            sb.Append(" (select riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE,riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO,");
            sb.Append(" sum(CONTRIBUTION_MODAL) TotalContributionModal from IL_DOC_HEADER_T a");
            sb.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS riders ON (a.ORG_ID = riders.ORG_ID AND a.BRANCH_ID = riders.BRANCH_ID  AND a.MAIN_PRODUCT_CODE = riders.MAIN_PRODUCT_CODE  AND a.SUB_PRODUCT_CODE = riders.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = riders.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = riders.DOCUMENT_TYPE AND a.RECORD_TYPE = riders.RECORD_TYPE AND a.DOCUMENT_YEAR = riders.DOCUMENT_YEAR AND a.ISSUE_COUNT = riders.ISSUE_COUNT AND a.ENDORSEMENT_NO = riders.ENDORSEMENT_NO AND a.APPLICATION_ID = riders.APPLICATION_ID AND a.DOCUMENT_NO = riders.DOCUMENT_NO )");
            sb.Append(" inner JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON riders.ORG_ID = SPBM.ORG_ID AND riders.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND riders.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND riders.BENEFIT_CODE = SPBM.BENEFIT_CODE");
            sb.Append(" WHERE SPBM.MAPPING_TYPE='R' ");
            sb.Append(" GROUP BY riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE ,riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO)");

            sb.Append(" SELECT ET.END_NO, a.document_no,");
            sb.Append(" CASE WHEN clntd.gender = 'M' THEN 'Male' WHEN clntd.gender = 'F' THEN 'Female' ELSE '-' END AS gender,");
            sb.Append(" ben.BENEFICIARY_Relation, ben.BENEFICIARY_NAME, Fund_Name, Fund_Perc, R.TotalContributionModal,");
            sb.Append(" (SELECT Max(TRUNC(ts.topup_amount)) FROM IL_TOPUP_SUSPENSE_T WHERE ts.ORG_ID=a.ORG_ID and ts.BRANCH_ID=a.BRANCH_ID and ts.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ts.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ts.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ts.DOCUMENT_TYPE=a.DOCUMENT_TYPE and ts.RECORD_TYPE=a.RECORD_TYPE and ts.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ts.ISSUE_COUNT=a.ISSUE_COUNT and ts.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ts.APPLICATION_ID=a.APPLICATION_ID and ts.DOCUMENT_NO=a.DOCUMENT_NO) Topup_Contribution, ");
            sb.Append(" nvl(own.CNIC_NO ,clntd.CNIC_NO) Owner_CNIC, a.ISSUE_DATE, nvl(ow.client_desc,clnt.client_desc) as Owner_Name,");
            sb.Append(" nvl(to_char(own.dob,'" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "'),TO_CHAR(clntd.dob,'" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "')) Insured_Date_Of_Birth, clntd.CNIC_NO Insured_CNIC, nvl(clnt.client_desc, '') AS Insured_Name, TO_CHAR(clntd.dob, '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') Owner_Date_Of_Birth,");
            sb.Append(" ( SELECT TO_CHAR(min(i.DUE_DATE), '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID=a.ORG_ID and i.BRANCH_ID=a.BRANCH_ID and i.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and i.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and i.TAKAFUL_TYPE=a.TAKAFUL_TYPE and i.DOCUMENT_TYPE=a.DOCUMENT_TYPE and i.RECORD_TYPE=a.RECORD_TYPE and i.DOCUMENT_YEAR=a.DOCUMENT_YEAR and i.ISSUE_COUNT=a.ISSUE_COUNT and i.ENDORSEMENT_NO=a.ENDORSEMENT_NO and i.APPLICATION_ID=a.APPLICATION_ID and i.DOCUMENT_NO=a.DOCUMENT_NO  AND NVL(i.POSTING_TAG, 'N') <> 'Y' ) Membership_Due_Date,");
            sb.Append(" CASE WHEN ch.agent_status = 'A' THEN 'Active' ELSE '-' END AS agent_status,");
            sb.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS Modee,");
            sb.Append(" TO_CHAR(ts.TOPUP_DATE,'" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') topup_Issue_Date, TO_CHAR(ts.TOPUP_DATE,'" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "'),((ts.topup_amount)),");
            sb.Append(" CASE WHEN ts.TOPUP_DATE IS NOT NULL THEN 'TOPUP' ELSE 'BASIC' END AS Basic_Topup,");
            sb.Append(" (SELECT SUM(inst.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst ");
            sb.Append(" WHERE inst.ORG_ID=a.ORG_ID and inst.BRANCH_ID=a.BRANCH_ID and inst.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and inst.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and inst.TAKAFUL_TYPE=a.TAKAFUL_TYPE and inst.DOCUMENT_TYPE=a.DOCUMENT_TYPE and inst.RECORD_TYPE=a.RECORD_TYPE and inst.DOCUMENT_YEAR=a.DOCUMENT_YEAR and inst.ISSUE_COUNT=a.ISSUE_COUNT and inst.ENDORSEMENT_NO=a.ENDORSEMENT_NO and inst.APPLICATION_ID=a.APPLICATION_ID and inst.DOCUMENT_NO=a.DOCUMENT_NO AND nvl(inst.POSTING_TAG, 'N') = 'Y') abc,");
            sb.Append(" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS Total_Annual_Contribution,");
            sb.Append(" ((SELECT TO_CHAR(STATUS_DATE, '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') LAST_status_date FROM IL_DOC_HISTORY_T idht WHERE idht.ORG_ID = a.ORG_ID AND idht.BRANCH_ID = a.BRANCH_ID AND idht.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE");
            sb.Append(" AND idht.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND idht.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND idht.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND idht.RECORD_TYPE = a.RECORD_TYPE AND idht.DOCUMENT_YEAR = a.DOCUMENT_YEAR ");
            sb.Append(" AND idht.ISSUE_COUNT = a.ISSUE_COUNT AND idht.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND idht.APPLICATION_ID = a.APPLICATION_ID AND idht.DOCUMENT_NO = a.DOCUMENT_NO AND idht.STATUS_CODE = a.UNDWT_STATUS");
            sb.Append(" ORDER BY STATUS_DATE DESC ");
            sb.Append(" FETCH NEXT 1 ROWS ONLY )) DUEe_DATE, ch.AGENT_NAME, a.SUM_COVERED Coverage_Amount, c.SHORT_DESC Plan_Code, z.CHANNEL_NAME agency_name, CTY.CITY_NAME City, b.ADDRESS_DESCRIPTION Address_1, e.MOBILE_PHONE Contact_3, e.PHONE1 Contact_2, e.WHATSAPP_NO Contact_1, e.email Email_Address, CONT.COUNTRY_DESC Country, TO_CHAR(A.COMM_DATE, '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') Membership_Commencement_date, rn.PARTNER_REGION_NAME Region,");
            sb.Append(" a.undwt_status, a.document_type, ch.agent_id Agent_Code, apbt.PARTNER_BRANCH_NAME branchname, apbt.PARTNER_BRANCH_ID AdditionalLoading_FE, dss.STATUS_DESC MembershipStatus, TO_CHAR(A.POST_DATE, '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "') DataColumn8, C.description Plan_Name, A.POLICY_TERM Membership_Term, A.PAYMENT_TERM Contribution_Paying_Term,a.basic_contribution_modal Membership_Basic_Contribution, TO_CHAR(A.ISSUE_DATE, '" + FenleRex.DordaTia.Utils.EvteTec.DD_MON_YYYY_DASH + "')Membership_Issue_date, A.PAYMENT_TERM DataColumn9,dss.STATUS_DESC Membership_Status, a.master_ref_no Membership_Number, ow.entry_type, clntd.age ,");
            sb.Append(" CASE WHEN e.COMMUNICATION_CHANNEL = 'E' THEN 'EMAIL' ELSE 'POSTAL' END AS COMMUNICATION_CHANNEL,");
            sb.Append(" get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no, ");
            sb.Append(" 1,TRUNC (sysdate)) cash_value_regular, get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,");
            sb.Append(" 2,TRUNC (sysdate)) cash_value_topup FROM il_doc_header_t a");

            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T OW ON (ow.ORG_ID = a.ORG_ID AND ow.BRANCH_ID = a.BRANCH_ID AND ow.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ow.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ow.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ow.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ow.RECORD_TYPE = a.RECORD_TYPE AND ow.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ow.ISSUE_COUNT = a.ISSUE_COUNT AND ow.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ow.APPLICATION_ID = a.APPLICATION_ID AND ow.DOCUMENT_NO = a.DOCUMENT_NO AND OW.ENTRY_TYPE = CASE NVL (A.PAYER_SAME_TAG,'N') WHEN 'Y' THEN 'CL' ELSE 'PY' END)");
            sb.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID = a.ORG_ID AND clnt.BRANCH_ID = a.BRANCH_ID AND clnt.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND clnt.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND clnt.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND clnt.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND clnt.RECORD_TYPE = a.RECORD_TYPE AND clnt.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND clnt.ISSUE_COUNT = a.ISSUE_COUNT AND clnt.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND clnt.APPLICATION_ID = a.APPLICATION_ID AND clnt.DOCUMENT_NO = a.DOCUMENT_NO AND clnt.ENTRY_TYPE = 'CL' )");
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T OWN ON (OWN.ORG_ID = OW.ORG_ID AND OWN.BRANCH_ID = OW.BRANCH_ID AND OWN.MAIN_PRODUCT_CODE = OW.MAIN_PRODUCT_CODE AND OWN.SUB_PRODUCT_CODE = OW.SUB_PRODUCT_CODE AND OWN.TAKAFUL_TYPE = OW.TAKAFUL_TYPE AND OWN.DOCUMENT_TYPE = OW.DOCUMENT_TYPE AND OWN.RECORD_TYPE = OW.RECORD_TYPE AND OWN.DOCUMENT_YEAR = OW.DOCUMENT_YEAR AND OWN.ISSUE_COUNT = OW.ISSUE_COUNT AND OWN.ENDORSEMENT_NO = OW.ENDORSEMENT_NO AND OWN.APPLICATION_ID = OW.APPLICATION_ID AND OWN.DOCUMENT_NO = OW.DOCUMENT_NO AND OWN.CLIENT_CODE =OW.CLIENT_CODE )");
            sb.Append(" LEFT OUTER JOIN DOC_BENEFICIARY ben ON (ben.ORG_ID = a.ORG_ID AND ben.BRANCH_ID = a.BRANCH_ID AND ben.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ben.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ben.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ben.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ben.RECORD_TYPE = a.RECORD_TYPE  AND ben.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ben.ISSUE_COUNT = a.ISSUE_COUNT AND ben.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ben.APPLICATION_ID = a.APPLICATION_ID AND ben.DOCUMENT_NO = a.DOCUMENT_NO )");
            sb.Append(" LEFT OUTER JOIN DOC_FUNDS FFF ON (fff.ORG_ID = a.ORG_ID AND fff.BRANCH_ID = a.BRANCH_ID AND fff.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND fff.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND fff.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND fff.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND fff.RECORD_TYPE = a.RECORD_TYPE   AND fff.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND fff.ISSUE_COUNT = a.ISSUE_COUNT AND fff.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND fff.APPLICATION_ID = a.APPLICATION_ID AND fff.DOCUMENT_NO = a.DOCUMENT_NO )");
            sb.Append(" LEFT OUTER JOIN riders R ON (R.ORG_ID = a.ORG_ID AND R.BRANCH_ID = a.BRANCH_ID AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND R.RECORD_TYPE = a.RECORD_TYPE AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND R.ISSUE_COUNT = a.ISSUE_COUNT AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND R.APPLICATION_ID = a.APPLICATION_ID AND R.DOCUMENT_NO = a.DOCUMENT_NO )");
            sb.Append(" INNER JOIN Endorsement_TABLE ET ON (ET.ORG_ID = a.ORG_ID AND ET.BRANCH_ID = a.BRANCH_ID AND ET.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ET.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ET.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ET.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ET.RECORD_TYPE = a.RECORD_TYPE AND ET.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ET.ISSUE_COUNT = a.ISSUE_COUNT  AND ET.APPLICATION_ID = a.APPLICATION_ID AND ET.DOCUMENT_NO = a.DOCUMENT_NO AND a.ENDORSEMENT_NO = ET.End_No  )");
            sb.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T clntD ON (CLNTD.ORG_ID = CLNT.ORG_ID AND CLNTD.BRANCH_ID = CLNT.BRANCH_ID AND CLNTD.MAIN_PRODUCT_CODE = CLNT.MAIN_PRODUCT_CODE AND CLNTD.SUB_PRODUCT_CODE = CLNT.SUB_PRODUCT_CODE AND CLNTD.TAKAFUL_TYPE = CLNT.TAKAFUL_TYPE AND CLNTD.DOCUMENT_TYPE = CLNT.DOCUMENT_TYPE AND CLNTD.RECORD_TYPE = CLNT.RECORD_TYPE  AND CLNTD.DOCUMENT_YEAR = CLNT.DOCUMENT_YEAR AND CLNTD.ISSUE_COUNT = CLNT.ISSUE_COUNT AND CLNTD.ENDORSEMENT_NO = CLNT.ENDORSEMENT_NO AND CLNTD.APPLICATION_ID = CLNT.APPLICATION_ID  AND CLNTD.DOCUMENT_NO = CLNT.DOCUMENT_NO AND CLNTD.CLIENT_CODE = CLNT.CLIENT_CODE )");
            sb.Append(" LEFT OUTER JOIN il_doc_address_t b ON (a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.MAIN_PRODUCT_CODE=b.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.RECORD_TYPE=b.RECORD_TYPE and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR and a.ISSUE_COUNT=b.ISSUE_COUNT and a.ENDORSEMENT_NO=b.ENDORSEMENT_NO and a.APPLICATION_ID=b.APPLICATION_ID and a.DOCUMENT_NO=b.DOCUMENT_NO AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL'  )");

            sb.Append(" LEFT OUTER JOIN il_doc_contact_t e ON (e.ORG_ID=a.ORG_ID and e.BRANCH_ID=a.BRANCH_ID and e.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and e.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and e.TAKAFUL_TYPE=a.TAKAFUL_TYPE and e.DOCUMENT_TYPE=a.DOCUMENT_TYPE and e.RECORD_TYPE=a.RECORD_TYPE and e.DOCUMENT_YEAR=a.DOCUMENT_YEAR and e.ISSUE_COUNT=a.ISSUE_COUNT and e.ENDORSEMENT_NO=a.ENDORSEMENT_NO and e.APPLICATION_ID=a.APPLICATION_ID and e.DOCUMENT_NO=a.DOCUMENT_NO and e.client_code=clntD.client_code)");
            sb.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            sb.Append(" LEFT OUTER JOIN COUNTRY CONT ON (CONT.COUNTRY_CODE = B.COUNTRY_CODE)");
            sb.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            sb.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            sb.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            sb.Append(" LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE )");
            sb.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID  AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            sb.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (ts.ORG_ID=a.ORG_ID and ts.BRANCH_ID=a.BRANCH_ID and ts.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and ts.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and ts.TAKAFUL_TYPE=a.TAKAFUL_TYPE and ts.DOCUMENT_TYPE=a.DOCUMENT_TYPE and ts.RECORD_TYPE=a.RECORD_TYPE and ts.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ts.ISSUE_COUNT=a.ISSUE_COUNT and ts.ENDORSEMENT_NO=a.ENDORSEMENT_NO and ts.APPLICATION_ID=a.APPLICATION_ID and ts.DOCUMENT_NO=a.DOCUMENT_NO)");
            sb.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID )");


            sb.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND nvl(a.POSTING_TAG,'N') ='Y' AND NVL (A.CANCEL_TAG,'N') <> 'Y' AND NVL (A.CONVERT_TAG,'N') <> 'Y' and nvl(a.TOTAL_CONTRIBUTION_MODAL,0) <> 0 AND a.document_type= 'P'  AND A.RECORD_TYPE = CASE WHEN A.ENDORSEMENT_NO =0 THEN 'O' ELSE 'P' END AND a.ENDORSEMENT_NO = ET.End_No and ( ts.serial_no IS NULL OR  ts.serial_no =  ( select max(ts1.serial_no) from IL_TOPUP_SUSPENSE_T ts1");
            sb.Append(" where ts1.ORG_ID = a.ORG_ID AND ts1.BRANCH_ID = a.BRANCH_ID AND ts1.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ts1.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE  AND ts1.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ts1.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ts1.RECORD_TYPE = a.RECORD_TYPE AND ts1.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ts1.ISSUE_COUNT = a.ISSUE_COUNT AND ts1.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ts1.APPLICATION_ID = a.APPLICATION_ID AND ts1.DOCUMENT_NO=a.DOCUMENT_NO))");

            sb.Append(WHEREChannal);
            sb.Append(WHEREAgent);
            sb.Append(WHERECity);
            sb.Append(WHEREState);
            sb.Append(WHERECountryCode);
            sb.Append(WHEREDateFrom);

            if (Status != "All")
            {
                sb.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
            }
            return sb.ToString();
        }
    }
}
