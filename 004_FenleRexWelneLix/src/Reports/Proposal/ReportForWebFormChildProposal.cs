/*
 * Builds the data for an RDLC proposal report of one life or takaful document and hands it to the
 * report model. PrepareModel finds the document header from the posted form, reloads it from the
 * database, and decides whether the client or a separate payer is the requesting party. It then
 * runs a fixed series of Oracle queries for participant, owner, address, question, plan, fund,
 * nominee, benefit, payment, family, client and organization data. Each result table is added to
 * one shared list of report data sources under its own name. Last, it sets the report path, the
 * image parameter and the PDF-only flag on the inherited ReportModel.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.Proposal
{
    /// <summary>
    /// Report model for the child proposal form; its only work is done in PrepareModel, which fills
    /// the inherited ReportModel.
    /// </summary>
    public class ReportForWebFormChildProposal : ReportDataModelForWebForm
    {
        /// <summary>
        /// Reads Form (ReferenceKey and TYPE) to locate the document, then queries each report
        /// section in turn. Every section depends on the header values loaded near the start, so
        /// the header lookup must run first. It throws if the header query returns no rows, and
        /// then no data source or report model is set.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // Collects every section table in the order the queries run; the whole list is handed
            // to ReportModel at the end.
            List<ReportDataSource> DataSources = new List<ReportDataSource>();
            // Starts from the document identified by the posted form fields.
            DocumentHeaderModelILAS DocObj = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            // A ReferenceKey in the form takes precedence and replaces the document found from the
            // other form fields.
            if (Form["ReferenceKey"] != null)
                DocObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["ReferenceKey"]);
            // A missing TYPE field becomes an empty string; it is read again only at the end to
            // choose PDF-only rendering.
            string DocType = Form["TYPE"] ?? string.Empty;
            // Stays null until the header row is found; the fund queries later read its where
            // parameters.
            IllustrationHeaderDataModel IllustrationObj = null;
            // The header query is filtered through DocObj.GetWhereParams, which are passed as bind
            // parameters to ExecuteQuery.
            StringBuilder CmdPremiumSched = DocHeaderUtilityILAS.GetDocQuery(DocObj);
            DataTable Dt = DB.ExecuteQuery(CmdPremiumSched.ToString(), DocObj.GetWhereParams);
            // Only the first row is used even if the query returns several.
            if (Dt.Rows.Count > 0)
            {
                DataRow Row = Dt.Rows[0];
                // Overwrites DocObj with database values; MasterRefNo, IssueCount, OrgId and the
                // product codes used by every later query come from this row.
                DocObj = DocHeaderUtilityILAS.FillHeader(Row, DocObj, null);
                // PayerCode must be filled here because reqCode switches to it just below when the
                // payer differs from the client.
                DocObj.PayerCode = DocHeaderUtilityILAS.GetPayerCode(DocObj, null);
                // The illustration object supplies the where parameters for the Funds and
                // SelectedFunds queries.
                IllustrationObj = DocObj.GetIllustration();
            }
            else
            {
                // Stops the report at once; none of the section queries run for a missing
                // document.
                throw new Exception("Document Not Found");
            }

            // PropsalDocType is the address ENTRY_TYPE ('CL' client or 'PY' payer) and reqCode the
            // client code that the owner, address, contact and client-detail queries filter on.
            string PropsalDocType = "CL";
            string reqCode = DocObj.ClientCode;
            // When the payer differs, for example a parent paying for a child, those queries read
            // the payer's rows, with PY addresses and the payer's client code.
            if (DocObj.IsPayerSame == false)
            {
                reqCode = DocObj.PayerCode;
                PropsalDocType = "PY";
            }

            // ParticipantDetails: one document's client with personal, professional, contact and
            // correspondence-address data, with code values turned into descriptions through the
            // parameter setup tables. Dates are formatted with DateFormats.DD_MON_YYYY_DASH and
            // height and weight are joined into display strings.
            StringBuilder s = new StringBuilder(" SELECT nob6.description title,a.ILLUSTRATION_REF_NO, a.Master_ref_No as Application_No, a.Issue_Count, c.spouse_name spousename, c.height || ' ft, ' || c.height_INCHES || ' Inches' AS Height, c.bmi, c.WEIGHT || ' ' || c.WEIGHT_SCALE AS Weight, CASE WHEN ad.ADDRESS_TYPE = 5 THEN ad.address_description ELSE '' END AS BusinessAddress, ");
            // Each joined address row fills at most one of BusinessAddress (type 5) or
            // ResidentialAddress (type 2); the other column is an empty string.
            s.Append(" CASE WHEN ad.ADDRESS_TYPE = 2 THEN ad.address_description ELSE '' END AS ResidentialAddress,");
            s.Append(" pro.ANNUAL_SALARY, nob5.description TitleofBusiness, cont.email, cont.mobile_phone MobileNo, cont.Home_phone ResidentialNo,	pro.DESIGNATION Designation,pro.EMPLOYER_DETAIL EmpName,pro.DAILY_DUTIES ExactDailyDuties,");
            // NAME joins the three illustration name parts with single spaces; a missing middle
            // name still leaves two spaces between first and last name.
            s.Append(" con.country_desc addCountry, ci.city_name addCity, CO.COUNTRY_DESC AS NATIONALITY, c.PLACE_OF_BIRTH,A.BASE_DOC_NO, B.DOC_REFERENCE_NO, (B.NAME1 ||' '|| B.MIDDLE_NAME1 ||' '|| B.LAST_NAME1) AS NAME, A.CLIENT_CODE, A.PAYER_SAME_TAG, C.FATHER_NAME, C.MOTHER_NAME,TO_CHAR(B.DOB1,'" + DateFormats.DD_MON_YYYY_DASH + "') AS DOB, ");
            // Any GENDER1 value other than 'M', including null, is shown as Female.
            s.Append(" CASE WHEN B.GENDER1 = 'M' THEN 'Male' ELSE 'Female' END AS GENDER, cont.COMMUNICATION_CHANNEL COMMCHANNEL,");
            s.Append(" nob3.DESCRIPTION AS RELIGION, nob4.DESCRIPTION AS MARITAL_STATUS_DESC, TO_CHAR(c.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE, TO_CHAR(c.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE,c.CNIC_NO");
            s.Append(" FROM IL_DOC_HEADER_T A");
            // The illustration is matched by building its comma-joined key from eight columns in
            // this exact order and comparing it with the header's BASE_DOC_NO_KEY, so a change in
            // column order or separator breaks the match.
            s.Append(" LEFT JOIN TK_ILLUSTRATIONHD_POS B ON (a.BASE_DOC_NO_KEY = b.org_id || ',' || b.branch_id || ',' || b.main_product_code || ',' || b.sub_product_code || ',' || b.document_year || ',' || b.issue_count || ',' || b.application_id || ',' || b.document_no)");
            // GetRelationWhere supplies the document-key join between the two aliases; the client
            // code narrows it to the header's client.
            s.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND A.CLIENT_CODE=C.CLIENT_CODE)");
            s.Append(" LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T pro ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "pro") + " AND A.CLIENT_CODE = pro.CLIENT_CODE)");
            // The parameter lookups pair a setup header with its detail rows by SETUP_NAME and
            // match the stored code through ABBREVIATION for the global parameter application.
            s.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELIGION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = C.RELIGION_CODE)");
            s.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='MARITAL STATUS' ) nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob4.ABBREVIATION = C.MARITAL_STATUS)");
            s.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='NATURE OF BUSINESS' ) nob5 ON (nob5.ORG_ID = a.org_id AND nob5.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob5.ABBREVIATION = pro.NATURE_OF_BUSINESS)");
            s.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob6.ABBREVIATION = c.title)");
            // Only addresses flagged as the correspondence address are joined; several such rows
            // for the client would give several output rows.
            s.Append(" LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON(" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND Ad.CLIENT_CODE = a.CLIENT_CODE AND ad.CORRESPONDENCE_TAG = 'Y' ) ");
            // Contact details come from reqCode, so email and phones belong to the payer when the
            // payer differs, while the personal data stays the client's.
            s.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "cont") + " AND cont.CLIENT_CODE = '" + reqCode + "')");
            s.Append(" LEFT JOIN COUNTRY CO ON C.NATIONALITY_CODE=CO.COUNTRY_CODE ");
            s.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)");
            s.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code)");
            // The document is selected by master reference and issue count, not by the bind
            // parameters used elsewhere.
            s.Append(" WHERE A.MASTER_REF_NO='" + DocObj.MasterRefNo + "' AND A.ISSUE_COUNT = '" + DocObj.IssueCount + "'");

            DataTable dtParticipantDetails = DB.ExecuteQuery(s.ToString());
            // Each table is registered under a name such as ParticipantDetails, which the RDLC
            // layout at RDLCPath refers to.
            DataSources.Add(ReportHelper.GetDataSet(dtParticipantDetails, "ParticipantDetails"));

            // Address type codes used by the ResidentialInfo (2) and Address2 (5) queries below;
            // OwnerInfo writes the same two values directly.
            int ConstChkPropData_ADTYPE = 5;
            int ConstChkPropData_ADTYPE1 = 2;

            // OwnerInfo: the reqCode party's name, CNIC data, relation and title, with one address
            // chosen from two address types.
            StringBuilder CmdOwnerInfo = new StringBuilder("  SELECT DISTINCT ad.ENTRY_TYPE ");
            // A null PAYER_SAME_TAG is reported as 'Y'.
            CmdOwnerInfo.Append("  ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG ");
            // The type 2 address (ad1) is preferred, and the type 5 address (ad) is used only when
            // there is no type 2 row; city and country follow the same preference below.
            CmdOwnerInfo.Append("  , " + DBSyntax.NVL + "(ad1.address_description, ad.address_description) Address ");
            CmdOwnerInfo.Append("  , " + DBSyntax.NVL + "(con.country_desc,'') Country ");
            CmdOwnerInfo.Append("  , " + DBSyntax.NVL + "(ci.city_name,'') City ");
            CmdOwnerInfo.Append("  , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME ");
            CmdOwnerInfo.Append("  , nob.DESCRIPTION as Title ");
            CmdOwnerInfo.Append("  , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE ");
            CmdOwnerInfo.Append("  , TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE ");
            CmdOwnerInfo.Append("  , C.CNIC_NO, nob3.description Relation ");
            CmdOwnerInfo.Append("  FROM IL_DOC_HEADER_T A  ");
            CmdOwnerInfo.Append("  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.address_type = 5 AND ad.CLIENT_CODE = '" + reqCode + "')  ");
            CmdOwnerInfo.Append("  LEFT OUTER JOIN IL_DOC_ADDRESS_T ad1 ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad1") + " AND ad1.address_type = 2 AND ad1.CLIENT_CODE = '" + reqCode + "')  ");
            // Inner join: with no personal-info row for reqCode the dataset is empty.
            CmdOwnerInfo.Append("  INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = '" + reqCode + "') ");
            CmdOwnerInfo.Append("  LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
            CmdOwnerInfo.Append("  LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code ) AND ci.STATE_CODE = nvl(ad1.state_code , ad.state_code ) AND ci.CITY_CODE = nvl(ad1.city_code , ad.city_code ))  ");
            CmdOwnerInfo.Append("  LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = nvl(ad1.country_code , ad.country_code )) ");
            CmdOwnerInfo.Append("  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
            CmdOwnerInfo.Append("  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob ON (nob.ORG_ID = a.org_id AND nob.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob.ABBREVIATION = c.title) ");
            // At least one of the two addresses must be a PY entry, so this dataset is empty when
            // the client is also the payer and no payer addresses exist.
            CmdOwnerInfo.Append("  WHERE A.MASTER_REF_NO='" + DocObj.MasterRefNo + "' AND A.ISSUE_COUNT = '" + DocObj.IssueCount + "' AND (ad.ENTRY_TYPE = 'PY' OR ad1.ENTRY_TYPE = 'PY') ");
            DataTable dtPayerClient = DB.ExecuteQuery(CmdOwnerInfo.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtPayerClient, "OwnerInfo"));

            // ResidentialInfo: the client's own CL address of type 2 with personal data and
            // relation, with duplicates removed by DISTINCT.
            StringBuilder Cmd110 = new StringBuilder(" SELECT DISTINCT ad.ENTRY_TYPE, ad.CORRESPONDENCE_TAG ");
            Cmd110.Append(" ," + DBSyntax.NVL + "(A.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG ");
            // A CURRENT_ADDRESS of 'Y' shows the stored address; any other value, null included,
            // shows CURRENT_ADDRESS_DESC.
            Cmd110.Append(" ,CASE WHEN ad.CURRENT_ADDRESS = 'Y' THEN ad.address_description ELSE ad.CURRENT_ADDRESS_DESC END Address ");
            Cmd110.Append(" , " + DBSyntax.NVL + "(con.country_desc,'') Country ");
            Cmd110.Append(" , " + DBSyntax.NVL + "(ci.city_name,'') City ");
            Cmd110.Append(" , (c.FIRST_NAME ||' '|| c.MIDDLE_NAME ||' '|| c.LAST_NAME) AS NAME ");
            Cmd110.Append(" , TO_CHAR(C.CNIC_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_ISSUE_DATE ");
            Cmd110.Append(" ,TO_CHAR(C.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CNIC_EXPIRY_DATE ");
            Cmd110.Append(" ,C.CNIC_NO, nob3.description Relation ");
            Cmd110.Append(" FROM IL_DOC_HEADER_T A  ");
            // Both inner joins mean a client with no matching type 2 CL address returns no rows.
            Cmd110.Append(" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " and ad.CLIENT_CODE = a.CLIENT_CODE)  ");
            Cmd110.Append(" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND c.CLIENT_CODE = ad.CLIENT_CODE) ");
            Cmd110.Append(" LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
            Cmd110.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
            Cmd110.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code) ");
            Cmd110.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
            Cmd110.Append(" WHERE A.MASTER_REF_NO='" + DocObj.MasterRefNo + "' AND A.ISSUE_COUNT = '" + DocObj.IssueCount + "' AND ad.ENTRY_TYPE = 'CL' AND ad.ADDRESS_TYPE =" + ConstChkPropData_ADTYPE1.ToString() + " ");

            DataTable dtResidentialInfo = DB.ExecuteQuery(Cmd110.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtResidentialInfo, "ResidentialInfo"));

            // Address1: the correspondence address of the reqCode party with its contact phone and
            // email. Here only 'N' selects current_address_desc, so a null tag falls back to
            // address_description, unlike the ResidentialInfo query.
            StringBuilder CmdProsalAddressDesc20 = new StringBuilder(" SELECT DISTINCT CASE WHEN ad.current_address = 'N' THEN ad.current_address_desc ELSE ad.address_description END AS Address_Desc, ad.current_address Current_Address_Tag, ad.ADDRESS_TYPE addresstype ");
            CmdProsalAddressDesc20.Append(" , " + DBSyntax.NVL + "(con.country_desc, '') Country, ");
            CmdProsalAddressDesc20.Append(" " + DBSyntax.NVL + "(ci.city_name, '') City ");
            CmdProsalAddressDesc20.Append(" , cont.mobile_phone MobileNo,cont.email ");
            CmdProsalAddressDesc20.Append(" FROM IL_DOC_HEADER_T A  ");
            CmdProsalAddressDesc20.Append(" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " and c.CLIENT_CODE='" + reqCode + "') ");
            CmdProsalAddressDesc20.Append(" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.CLIENT_CODE = c.CLIENT_CODE)  ");
            CmdProsalAddressDesc20.Append(" LEFT JOIN COUNTRY CO ON (C.NATIONALITY_CODE=CO.COUNTRY_CODE)  ");
            CmdProsalAddressDesc20.Append(" LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
            CmdProsalAddressDesc20.Append(" LEFT JOIN COUNTRY Con ON (Con.COUNTRY_CODE = ad.country_code) ");
            CmdProsalAddressDesc20.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code)  ");
            // The contact join lists the document key columns one by one and ties the contact to
            // the same client code as the address.
            CmdProsalAddressDesc20.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T cont ON (cont.ORG_ID=a.ORG_ID AND cont.BRANCH_ID=a.BRANCH_ID AND cont.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND cont.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE AND cont.TAKAFUL_TYPE=a.TAKAFUL_TYPE AND cont.DOCUMENT_TYPE=a.DOCUMENT_TYPE AND cont.DOCUMENT_NO=a.DOCUMENT_NO AND cont.RECORD_TYPE=a.RECORD_TYPE AND cont.DOCUMENT_YEAR=a.DOCUMENT_YEAR AND cont.ISSUE_COUNT=a.ISSUE_COUNT AND cont.ENDORSEMENT_NO=a.ENDORSEMENT_NO AND cont.APPLICATION_ID=a.APPLICATION_ID AND cont.CLIENT_CODE = ad.CLIENT_CODE)");
            // ENTRY_TYPE follows PropsalDocType, so this is the payer's PY correspondence address
            // when the payer differs.
            CmdProsalAddressDesc20.Append(" WHERE A.MASTER_REF_NO='" + DocObj.MasterRefNo + "' AND A.ISSUE_COUNT = '" + DocObj.IssueCount + "' AND ad.ENTRY_TYPE = '" + PropsalDocType + "' AND ad.CORRESPONDENCE_TAG ='Y' ");


            DataTable dtProsalAddressDesc20 = DB.ExecuteQuery(CmdProsalAddressDesc20.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtProsalAddressDesc20, "Address1"));

            // Address2: the client's CL addresses of type 5 with country and city names.
            StringBuilder CmdProsalAddressDesc14 = new StringBuilder(" SELECT DISTINCT ad.address_description Address, ad.ADDRESS_TYPE addresstype ");
            CmdProsalAddressDesc14.Append(" , " + DBSyntax.NVL + "(co.country_desc,'') Country ");
            CmdProsalAddressDesc14.Append(" , " + DBSyntax.NVL + "(ci.city_name,'') City ");
            CmdProsalAddressDesc14.Append(" FROM IL_DOC_HEADER_T A  ");
            // Joins on the header's own client code, so this section never switches to the payer.
            CmdProsalAddressDesc14.Append(" INNER JOIN IL_DOC_CLIENT_PERS_INFO_T C  ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " and c.CLIENT_CODE = a.CLIENT_CODE) ");
            CmdProsalAddressDesc14.Append(" INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ad") + " AND ad.CLIENT_CODE = c.CLIENT_CODE )  ");
            CmdProsalAddressDesc14.Append(" LEFT JOIN COUNTRY CO ON (ad.country_code = CO.COUNTRY_CODE) LEFT OUTER JOIN COUNTRY_CITY_T ci ON (ci.COUNTRY_CODE = ad.country_code AND ci.STATE_CODE = ad.state_code AND ci.CITY_CODE = ad.city_code)  ");
            CmdProsalAddressDesc14.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='RELATION' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' AND nob3.ABBREVIATION = c.relation_code) ");
            CmdProsalAddressDesc14.Append(" WHERE A.MASTER_REF_NO='" + DocObj.MasterRefNo + "' AND A.ISSUE_COUNT = '" + DocObj.IssueCount + "' AND ad.ENTRY_TYPE = 'CL' AND ad.address_type = '" + ConstChkPropData_ADTYPE.ToString() + "' ");

            DataTable dtProsalAddressDesc14 = DB.ExecuteQuery(CmdProsalAddressDesc14.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtProsalAddressDesc14, "Address2"));

            // ProductQuestions: the need-analysis questions set up for this product with the
            // answers recorded for the document. The inner query sorts by factor order and then
            // question order, and the outer ROWNUM then numbers rows 1, 2, 3 in that sorted order.
            StringBuilder CmdquestionansmedcheckM6 = new StringBuilder("SELECT RowNum AS SerialNo,question_id,questiondesc,otherlangdesc,ans,REMARKS FROM ");
            CmdquestionansmedcheckM6.Append("(SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc,");
            // An answer of 300 shows Yes and 301 shows No; any other value, or no answer row,
            // shows '-'.
            CmdquestionansmedcheckM6.Append("CASE WHEN ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,ans.REMARKS,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
            // Headers are joined on product only; the document filter added below narrows h to
            // this document.
            CmdquestionansmedcheckM6.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
            CmdquestionansmedcheckM6.Append(" INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
            CmdquestionansmedcheckM6.Append(" LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");            
            CmdquestionansmedcheckM6.Append(" LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON (ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
            // Answers are found by a checklist key of the header's columns joined with commas and
            // ending in '-MEMBER'; the column order must stay exactly as written to match stored
            // keys.
            CmdquestionansmedcheckM6.Append(" ans.CHECKLIST_KEY = h.ORG_ID || ',' || h.BRANCH_ID || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
            CmdquestionansmedcheckM6.Append(" h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
            // The generated filter is followed by AND, so it has to open the WHERE clause; its
            // values are bound from DocObj.GetWhereParams at execution.
            CmdquestionansmedcheckM6.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "h") + " ");
            CmdquestionansmedcheckM6.Append(" AND a.main_product_code = '" + DocObj.MainProductCode.ToString() + "' AND a.sub_product_code = '" + DocObj.SubProductCode.ToString() + "'");
            // Questions whose factor is AML/CFT go to the next dataset; a question with no factor
            // row is dropped as well, because comparing a null description is never true.
            CmdquestionansmedcheckM6.Append(" and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC != 'AML/CFT' ORDER BY RPF.display_order, a.display_order)	 ");

            DataTable dtquestionansmedcheckM6 = DB.ExecuteQuery(CmdquestionansmedcheckM6.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtquestionansmedcheckM6, "ProductQuestions"));

            // AMLQuestions: the same question query limited to the AML/CFT factor, so its serial
            // numbers start again at 1.
            StringBuilder CmdAMLQuestions = new StringBuilder(" SELECT RowNum AS SerialNo,question_id,questiondesc,otherlangdesc,ans,REMARKS FROM");
            CmdAMLQuestions.Append(" (SELECT q.question_id,q.question_desc questiondesc,q.other_language_desc otherlangdesc,");
            CmdAMLQuestions.Append("  CASE WHEN ans.ANSWER = 300 THEN 'Yes' WHEN ans.ANSWER = 301 THEN 'No' ELSE '-' END AS ans,");
            CmdAMLQuestions.Append("  ans.REMARKS,a.display_order,q.RISK_PROFILE_FACTOR_ID FROM GLAS_SUB_PROD_QUESTIONS_T a");
            CmdAMLQuestions.Append("  LEFT OUTER JOIN IL_DOC_HEADER_T h ON(h.org_id = a.org_id AND h.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND h.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
            CmdAMLQuestions.Append("  INNER JOIN PF_RISK_PROF_QUESTION_SETUP_T q ON(q.org_id = a.org_id AND q.question_id = a.question_id)");
            CmdAMLQuestions.Append("  LEFT JOIN PF_RISK_PROFILE_FACTOR_T RPF ON(q.org_id = RPF.ORG_ID AND q.RISK_PROFILE_FACTOR_ID = RPF.FACTOR_ID)");
            CmdAMLQuestions.Append("  LEFT OUTER JOIN CHECKLIST_ANSWERS_T ans ON(ans.ORG_ID = a.ORG_ID AND ans.QUESTION_ID = a.QUESTION_ID AND ");
            CmdAMLQuestions.Append("  ans.CHECKLIST_KEY = h.ORG_ID || ',' || h.BRANCH_ID || ',' || h.MAIN_PRODUCT_CODE || ',' || h.TAKAFUL_TYPE || ',' || h.DOCUMENT_TYPE || ',' || h.DOCUMENT_NO || ',' || h.RECORD_TYPE || ',' ||");
            CmdAMLQuestions.Append("  h.DOCUMENT_YEAR || ',' || h.ISSUE_COUNT || ',' || h.ENDORSEMENT_NO || ',' || h.APPLICATION_ID || ',' || h.SUB_PRODUCT_CODE || '-MEMBER')");
            CmdAMLQuestions.Append("  " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "h") + " ");
            CmdAMLQuestions.Append("  AND a.main_product_code = '" + DocObj.MainProductCode.ToString() + "' AND a.sub_product_code = '" + DocObj.SubProductCode.ToString() + "'");
            CmdAMLQuestions.Append("  and Q.QUESTION_TYPE = 'NEED_ANALYSIS' and RPF.FACTOR_DESC = 'AML/CFT' ORDER BY RPF.display_order, a.display_order)\t");

            DataTable dtAMLQuestions = DB.ExecuteQuery(CmdAMLQuestions.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtAMLQuestions, "AMLQuestions"));

            // Returns one row with a single test column from DUAL, so the MedicalHistory dataset
            // always has exactly one row.
            StringBuilder CmdMedicalHist = new StringBuilder("SELECT 'abc' test from dual	");
            DataTable dtMedicalHist = DB.ExecuteQuery(CmdMedicalHist.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtMedicalHist, "MedicalHistory"));

            // TakafulPlans: one row per rider on the document with plan name, face value, terms,
            // contributions, indexation and payment mode. PLAN shows the sub-product description
            // (or '-') for mapping type 'B' and the benefit description otherwise.
            StringBuilder CmdTakPlans = new StringBuilder("SELECT CASE WHEN GSP.MAPPING_TYPE = 'B' THEN " + DBSyntax.NVL + "(sp.description, '-') ELSE C.BENEFIT_DESC END AS PLAN,");
            // FACE_VALUE depends on the calculation type: 2 gives the monthly amount, 3 gives 0,
            // and anything else, null included because NVL turns it into 0, gives the sum assured.
            CmdTakPlans.Append(" CASE WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 2 THEN " + DBSyntax.NVL + "(r.MONTHLY_AMOUNT, 0)");
            CmdTakPlans.Append(" WHEN " + DBSyntax.NVL + "(C.CALCULATION_TYPE_IL, 0) = 3 THEN 0 ELSE " + DBSyntax.NVL + "(R.SUM_ASSURED,0) END FACE_VALUE,");
            CmdTakPlans.Append(" GSP.MAPPING_TYPE,ILP.SUM_COVERED,c.BENEFIT_DESC Riders,ILP.BASIC_CONTRIBUTION_MODAL as CONTRIBUTION,");
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(r.RIDER_TERM, 0) PlanTerm," + DBSyntax.NVL + "(r.PAYMENT_TERM, 0) ContributionTerm,");
            // Null parts count as zero, so a contribution of 1000 with no loading gives 1000.
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0) + " + DBSyntax.NVL + "(r.LOADING_CONTRIBUTION_MODAL, 0) AnnualContribution,");
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(r.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,r.contribution_modal MonthlyCont,");
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(ilp.COVER_MULTIPLE, 0) CoverMultiple,");
            // Index rates are shown as percentages, for example 0.05 becomes 5; a missing rate
            // shows 0.
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(ilp.SUM_COVERED_INDEX * 100,0) AS IndexationSumCovered, ");
            CmdTakPlans.Append(" " + DBSyntax.NVL + "(ilp.CONTRIBUTION_INDEX * 100,0) AS IndexationAnnualCont,");
            // Payment mode codes A, H, Q and M become words; any other code shows '-'.
            CmdTakPlans.Append(" CASE WHEN ilp.PAYMENT_MODE = 'A' THEN 'Annually' WHEN ilp.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
            CmdTakPlans.Append(" WHEN ilp.PAYMENT_MODE = 'Q' THEN 'Quarterly' WHEN ilp.PAYMENT_MODE = 'M' THEN 'Monthly' ELSE '-' END AS ModeOfPayment FROM IL_DOC_HEADER_T a");
            // Uses the same comma-joined illustration key match as the ParticipantDetails query.
            CmdTakPlans.Append(" LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS ILP ON(a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no) ");
            CmdTakPlans.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON(sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
            // The alias order is reversed here; the relation join links the riders to the header
            // through the document key.
            CmdTakPlans.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
            CmdTakPlans.Append(" LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON(r.ORG_ID = GSP.ORG_ID AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = GSP.BENEFIT_CODE)");
            CmdTakPlans.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c ON(c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
            CmdTakPlans.Append(" left outer JOIN IL_DOC_STATUS_SETUP_T  b ON (b.ORG_ID = a.ORG_ID AND b.STATUS_CODE  = a.undwt_status)");
            CmdTakPlans.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            CmdTakPlans.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='MAIN PRODUCT'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
            CmdTakPlans.Append(" and e.Org_id='" + DocObj.OrgId + "') ");
            CmdTakPlans.Append(" nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = to_char(a.MAIN_PRODUCT_CODE))");
            CmdTakPlans.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            CmdTakPlans.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE'  and e.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
            CmdTakPlans.Append(" and e.Org_id='" + DocObj.OrgId + "') ");
            CmdTakPlans.Append(" nob4 ON (nob4.ORG_ID = a.org_id AND nob4.APPLICATION_ID ='" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob4.ABBREVIATION = a.payment_mode)");
            // The document filter is applied to the header alias and its values are bound from
            // DocObj.GetWhereParams.
            CmdTakPlans.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a") + " ");
            CmdTakPlans.Append(" ORDER BY GSP.DISPLAY_ORDER ");
            DataTable DtTakafulPlans = DB.ExecuteQuery(CmdTakPlans.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(DtTakafulPlans, "TakafulPlans"));

            // Funds: funds set up for the sub-product that carry a non-zero share in the
            // illustration, with descriptions from the fund setup.
            StringBuilder cmd3 = new StringBuilder("SELECT f.FUND_DESC FundDesc,a.FUND_SHARE FundDistribution,f.OTHER_LANG_DESC FROM GLAS_SUB_PRODUCT_FUND_T b ");
            cmd3.Append(" LEFT OUTER JOIN TK_ILL_POS_FUNDS a ON (    b.org_id = a.ORG_ID AND b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
            // The illustration filter is placed inside the ON clause by turning its where keyword
            // into and, so it restricts which allocations join rather than which setup funds are
            // listed.
            cmd3.Append(" and a.fund_code=b.fund_code  " + DB.GetWhereFromParamWithAlias(IllustrationObj.GetWhereParams, "a").Replace("where", "and") + ") ");
            cmd3.Append(" LEFT OUTER JOIN FUND_SETUP_T f ON(f.ORG_ID = b.ORG_ID AND f.FUND_CODE = b.FUND_CODE) ");
            // Funds with no allocation, or a zero share, have NVL(FUND_SHARE,0) equal to 0 and are
            // left out.
            cmd3.Append(" where " + DBSyntax.NVL + "(a.FUND_SHARE,0) <> 0 and b.ORG_ID = '" + DocObj.OrgId + "' AND b.SUB_PRODUCT_CODE = '" + DocObj.SubProductCode + "' AND b.MAIN_PRODUCT_CODE = '" + DocObj.MainProductCode + "' ");
            
            // Bind values come from the illustration, not the document, to match the filter built
            // above.
            DataTable dtcmd3 = DB.ExecuteQuery(cmd3.ToString(), IllustrationObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtcmd3, "Funds"));


            // SelectedFunds: every allocation row of the illustration in fund-code order, zero
            // shares included.
            StringBuilder cmd4 = new StringBuilder("SELECT a.fund_share FundShare ,f.fund_code FundCode");
            cmd4.Append(" FROM TK_ILL_POS_FUNDS a LEFT OUTER JOIN FUND_SETUP_T f ON (f.ORG_ID = a.ORG_ID AND f.FUND_CODE = a.FUND_CODE) ");
            cmd4.Append(" " + DB.GetWhereFromParamWithAlias(IllustrationObj.GetWhereParams, "a") + " ORDER BY f.fund_code");
            DataTable dtcmd4 = DB.ExecuteQuery(cmd4.ToString(), IllustrationObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtcmd4, "SelectedFunds"));

            // Nominee: beneficiaries with CNIC, share, contact and guardian details; beneficiary
            // and guardian relations both come from the RELATION setup.
            StringBuilder CmdbenInfo = new StringBuilder("SELECT b.age Age,b.BENEFICIARY_NAME,b.CNIC_NO AS CNICNo,TO_CHAR(b.cnic_issue_date,'" + DateFormats.DD_MON_YYYY_DASH + "') CNICID,nob3.DESCRIPTION Relation,");
            CmdbenInfo.Append(" b.PERCENTAGE || CASE WHEN b.PERCENTAGE  <> '' THEN '' ELSE '%' END AS SharePerc,b.mobile_no MobileNo,b.BENEFICIARY_EMAIL,b.GUARDIAN_NAME,");
            CmdbenInfo.Append(" b.GUARDIAN_CNIC_NO,b.GUARDIAN_MOBILE_NO,nob4.description  GuardianRel FROM IL_DOC_HEADER_T a");
            // A left join from the header means a document with no beneficiaries still gives one
            // row with empty beneficiary columns.
            CmdbenInfo.Append(" LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ") ");
            CmdbenInfo.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            CmdbenInfo.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
            CmdbenInfo.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + DocObj.OrgId + "') ");
            CmdbenInfo.Append(" nob3 ON (nob3.ORG_ID = b.org_id  AND nob3.ABBREVIATION = b.RELATION_CODE)");
            CmdbenInfo.Append(" LEFT OUTER JOIN  (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f ");
            CmdbenInfo.Append(" where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID");
            CmdbenInfo.Append(" and e.SETUP_NAME='RELATION'  and e.APPLICATION_ID ='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and e.Org_id='" + DocObj.OrgId + "') ");
            CmdbenInfo.Append(" nob4 ON (nob4.ORG_ID = b.org_id  AND nob4.ABBREVIATION = b.GUARDIAN_RELATION_CODE)");
            CmdbenInfo.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a"));
            DataTable dtCmdbenInfo = DB.ExecuteQuery(CmdbenInfo.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtCmdbenInfo, "Nominee"));

            // TakafulBenefits: distinct benefit description, contribution and term for riders;
            // inner joins drop riders with no benefit setup.
            StringBuilder cmd1 = new StringBuilder(" SELECT distinct c.BENEFIT_DESC BEN_TYPE,r.CONTRIBUTION BASIC_CONTRIBUTION,r.RIDER_TERM FROM IL_DOC_HEADER_T a ");
            cmd1.Append(" INNER JOIN TK_ILL_DOC_RIDERS r  ON (" + DocHeaderUtilityILAS.GetRelationWhere("r", "a") + ")");
            cmd1.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID)");
            cmd1.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a") + "");
            DataTable dt1 = DB.ExecuteQuery(cmd1.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dt1, "TakafulBenefits"));

            // PaymentMethod: receipts whose detail lines carry this master reference, with
            // instrument type description, cheque number, bank and knock-off date.
            StringBuilder CmdPaymentMethod = new StringBuilder(" SELECT nob3.description PaymentMethod, ");
            CmdPaymentMethod.Append(" a.INSTRUMENT_NUMBER ChequeNo,b.BANK_NAME BANKNAME,DRAWN_ON BranchNoName,to_char(a.KNOCKOFF_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PR_DATE ,INSTRUMENT_AMOUNT INST_AMOUNT");
            CmdPaymentMethod.Append(" FROM IL_PR_HEADER_T a ");
            // Each matching detail line gives its own row, so a receipt with several lines for the
            // document repeats.
            CmdPaymentMethod.Append(" inner join IL_PR_DETAIL_T pd on (a.org_id=pd.org_id and a.BRANCH_ID= pd.BRANCH_ID and  a.RECEIPT_NO = pd.RECEIPT_NO and a.PR_YEAR=pd.PR_YEAR and a.PR_MONTH=pd.PR_MONTH) ");
            CmdPaymentMethod.Append(" LEFT JOIN GL_BANK_SETUP_T b ON (b.ORG_ID = a.ORG_ID AND b.BANK_CODE = a.DRAWN_ON_BANK)");
            CmdPaymentMethod.Append(" LEFT JOIN GL_BANK_BRANCH_SETUP_T br ON (br.ORG_ID = a.ORG_ID AND br.BANK_CODE = a.BANK_CODE and br.BRANCH_CODE=  a.BRANCH_CODE)");
            CmdPaymentMethod.Append(" LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'INSTRUMENT TYPE' AND e.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' ");
            CmdPaymentMethod.Append(" AND e.Org_id = '" + DocObj.OrgId + "') nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.ILASAppId.ToString() + "' AND nob3.ABBREVIATION = a.INSTRUMENT_TYPE)");
            // Receipts are matched on master reference alone, across all issue counts of the
            // document.
            CmdPaymentMethod.Append(" WHERE pd.master_ref_no ='" + DocObj.MasterRefNo + "'");
            DataTable dtPaymentMethod = DB.ExecuteQuery(CmdPaymentMethod.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtPaymentMethod, "PaymentMethod"));

            // Returns one row with a single test column from DUAL for the InsuranceTakaful
            // dataset.
            StringBuilder CmdInsuranceTakaful = new StringBuilder(" select 'abc' test from dual\t");
            DataTable dtInsuranceTakaful = DB.ExecuteQuery(CmdInsuranceTakaful.ToString());
            DataSources.Add(ReportHelper.GetDataSet(dtInsuranceTakaful, "InsuranceTakaful"));

            // FamilyHistory: the client's family members with age, health state, the client's
            // occupation, income and number of dependents.
            StringBuilder CmdFamilyHistory = new StringBuilder(" SELECT  C.NO_OF_DEPENDENTS,B.PERSON_NAME Name,B.AGE,gen_dtl2.DESCRIPTION STATE_OF_HEALTH,e.occupation_desc Occupation,d.AVERAGE_MONTHLY_INCOME MONTHLY_INCOME,");
            CmdFamilyHistory.Append(" INDIVIDUAL_INCOME FROM IL_DOC_HEADER_T A ");
            CmdFamilyHistory.Append(" INNER JOIN IL_DOC_CLIENT_FAM_HIST_T B ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND a.CLIENT_CODE = B.CLIENT_CODE) ");
            CmdFamilyHistory.Append(" INNER JOIN  IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND a.CLIENT_CODE = c.CLIENT_CODE )");
            CmdFamilyHistory.Append(" INNER JOIN  IL_DOC_CLIENT_PROF_INFO_T D ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "d") + " AND a.CLIENT_CODE = D.CLIENT_CODE )");
            // Every join is inner, so a family member appears only when its health code is found
            // in the HEALTH STATUS setup for the fixed application id and the client's occupation
            // and profile rows exist.
            CmdFamilyHistory.Append(" INNER JOIN GEN_PARAM_SETUPHD_T gen_hd2 ON (b.org_id = gen_hd2.org_id AND gen_hd2.SETUP_NAME='HEALTH STATUS' AND gen_hd2.APPLICATION_ID =13)");
            CmdFamilyHistory.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T gen_dtl2 ON (gen_hd2.org_id = gen_dtl2.org_id AND gen_hd2.SETUP_ID = gen_dtl2.SETUP_ID  AND GEN_DTL2.ABBREVIATION = b.STATE_OF_HEALTH)");
            CmdFamilyHistory.Append(" INNER JOIN GLAS_OCCUPATION_SETUP_T E ON (e.org_id = a.org_id AND e.occupation_code = d.occupation)");
            CmdFamilyHistory.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "a"));
            DataTable dtFamilyHistory = DB.ExecuteQuery(CmdFamilyHistory.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtFamilyHistory, "FamilyHistory"));

            // ClientDetails: risky-border data of the document's clients together with the client
            // code of their address.
            StringBuilder CmdClientDetails = new StringBuilder(" SELECT IDC.RISKY_BORDERS, IDC.RISKY_BORDERS_ADDRESS, A.CLIENT_CODE FROM IL_DOC_CLIENT_T IDC ");
            // Addresses are limited to the PropsalDocType entry type, so payer addresses are used
            // when the payer differs.
            CmdClientDetails.Append(" LEFT JOIN IL_DOC_ADDRESS_T A ON (" + DocHeaderUtilityILAS.GetRelationWhere("A", "IDC") + " AND A.CLIENT_CODE = IDC.CLIENT_CODE AND A.ENTRY_TYPE = '" + PropsalDocType + "') ");
            // The document filter is built on the address alias A, not on IDC.
            CmdClientDetails.Append(" " + DB.GetWhereFromParamWithAlias(DocObj.GetWhereParams, "A"));
            DataTable dtClientDetails = DB.ExecuteQuery(CmdClientDetails.ToString(), DocObj.GetWhereParams);
            DataSources.Add(ReportHelper.GetDataSet(dtClientDetails, "ClientDetails"));


            //------------------Start Org-------------

            StringBuilder cmd = new StringBuilder("SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // Organization header data for the report: logo, names, address, email, website and
            // phone numbers.
            cmd.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + DocObj.OrgId);
            DataTable dt = DB.ExecuteQuery(cmd.ToString());
            // The same table is read again below for the image path, so it is not copied before
            // SetImagePath runs.
            DataSources.Add(ReportHelper.GetDataSet(dt, "ORG_DATASET"));

            // Must run before the ImagePath parameter is read, because ImageData is not one of the
            // selected columns.
            ReportsService.SetImagePath(dt);
            //------------------End Org-------------

            ReportModel = new FenleRex.WelneLix.Models.Reports.RdlcReportModel();
            // The layout file comes from the caller; the data source names added above must exist
            // in it.
            ReportModel.ReportPath = RDLCPath;

            List<ReportParameter> rp = new List<ReportParameter>();

            // Reads the first organization row, so a missing organization row makes this indexer
            // throw.
            rp.Add(new ReportParameter("ImagePath", dt.Rows[0]["ImageData"].ToString()));


            // Every section table collected above is handed over together, in the order it was
            // added.
            ReportModel.DataSources = DataSources;
            ReportModel.ReportParameters = rp.ToArray();

            // Any non-empty TYPE value from the form makes the report render as PDF only; a
            // missing or empty TYPE leaves it false.
            ReportModel.RenderPDFOnly = string.IsNullOrEmpty(DocType) == false;
        }
    }
}
