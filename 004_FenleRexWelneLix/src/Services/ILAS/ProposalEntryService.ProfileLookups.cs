/*
 * Builds Oracle SQL lookups for an ILAS proposal-entry screen and returns the results as tables.
 * They cover policy receipts, medical test charges, attachments, funds, and a client's social
 * accounts, addresses, immunizations and bank accounts, plus dropdown lookup tables. Most
 * document-scoped queries start from the model's GetWhereParams, turn them into WHERE text aliased
 * to the main table, and add any extra CLIENT_CODE bind to a copied list, so the SQL text and the
 * bound values stay in step. The lookup methods reuse one CommonParamsDataModel, setting SetupName
 * and AppId just before each GetFromGeneralParameter call, so each call depends on the values set
 * immediately before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        #region Policy Receipt Common Service and Task

        /// <summary>
        /// Lists receipts for the document's policy, joined to bank, branch, bank account, client
        /// and receipt-detail rows, with the newest knock-off date first.
        /// </summary>
        public DataTable GetPolicyPR(DocumentHeaderModelILAS model)
        {

            // EndorsementNo and RecordType are written onto the caller's instance before the
            // header reload; RecordType takes only the first character of the ORIGINAL enum name.
            model.EndorsementNo = "0";
            model.RecordType = DocumentRecordTypeILAS.ORIGINAL.ToString().Substring(0, 1);
            // model is replaced by the header that GetDocObjHeaderOnly returns for the reference
            // key, record type and doc type, so OrgId, BranchId, MasterRefNo and IsPolicy below
            // come from that object, not from the instance the caller passed in.
            model = DocHeaderUtilityILAS.GetDocObjHeaderOnly(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false);

            List<OracleParameter> _parameters = new List<OracleParameter>();
            StringBuilder sbSql = new StringBuilder("select ");
            // DISTINCT drops identical rows. The LOCK_CHECK and both original-tag columns default
            // to 'N' when null, and STATUS defaults to 'Pending'. KNOCKOFF_DATE is returned three
            // ways: as a raw date in KODATE_AS_DATE, as 'DD-MM-yyyy' text, and as 'yyyy/mm/dd'
            // text for display.
            sbSql.Append(" DISTINCT  " + DBSyntax.NVL + "(ORIGINAL_TAG, 'N') ORIGINAL_TAG," + DBSyntax.NVL + "(R.PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG, CL.CLIENT_DESC, R.SL_TYPE,R.SL_CODE,bs.BANK_CODE, br.BRANCH_CODE,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE,to_char(R.KNOCKOFF_DATE,'DD-MM-yyyy') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,to_char(R.INSTRUMENT_DATE,'DD-MM-yyyy') INSTRUMENT_DATE,DRAWN_ON,R.INSTRUMENT_AMOUNT, " + DBSyntax.NVL + "(R.LOCK_CHECK,'N') LOCK_CHECK,R.ORG_ID,R.BRANCH_ID,R.RECEIPT_NO," + DBSyntax.NVL + "(R.STATUS,'Pending') STATUS,PRD.RECEIVED_AMOUNT,PRD.RECEIVED_AMOUNT_ADHOC ,R.REMARKS");

            sbSql.Append(" from  IL_PR_HEADER_T R ");
            sbSql.Append(" Inner join GL_BANK_SETUP_T bs on  bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE=R.BANK_CODE ");
            sbSql.Append(" Inner join GL_BANK_BRANCH_SETUP_T br on  br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE  ");
            sbSql.Append(" Inner join Gl_BANK_ACCOUNT_T ba on  ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account  ");
            sbSql.Append(" Inner join GLAS_CLIENT_SETUP_T CL on CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE  ");
            // Detail rows are matched on PR_MONTH and PR_YEAR as well as org, branch and receipt
            // number, and all of these joins are inner joins. A receipt with no detail row, or
            // with a bank, branch, account or client code missing from setup, is therefore not
            // returned.
            sbSql.Append(" Inner join IL_PR_DETAIL_T PRD on PRD.ORG_ID=R.ORG_ID  AND PRD.BRANCH_ID=R.BRANCH_ID AND PRD.RECEIPT_NO=R.RECEIPT_NO AND R.PR_MONTH =PRD.PR_MONTH AND R.PR_YEAR = PRD.PR_YEAR ");
            sbSql.Append(" where R.ORG_ID=:ORG_ID and R.BRANCH_ID=:BRANCH_ID ");
            _parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            _parameters.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            // For a policy, both the policy number and its proposal's MasterRefNo are bound, so
            // receipts filed under either number are listed. For a proposal, only its own
            // MasterRefNo is matched.
            if (model.IsPolicy)
            {
                sbSql.Append("AND R.POLICY IN (:POLICY,:PROPOSAL) ");
                _parameters.Add(new OracleParameter("POLICY", model.MasterRefNo));
                _parameters.Add(new OracleParameter("PROPOSAL", model.GetProposal().MasterRefNo));
            }
            else
            {
                sbSql.Append("AND R.POLICY = :POLICY ");
                _parameters.Add(new OracleParameter("POLICY", model.MasterRefNo));
            }
            // RECEIPT_NO*1 makes the sort numeric, so within one knock-off date receipt '10' sorts
            // above '9' instead of below it, as text ordering would place it.
            sbSql.Append("ORDER BY R.KNOCKOFF_DATE desc,R.RECEIPT_NO*1 DESC ");
            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray());
        }

        #endregion Policy Receipt Common Service and Task

        /// <summary>
        /// Sums TEST_RATE over the document's medical requirement rows. Because it is an aggregate
        /// with no GROUP BY, the result is exactly one row with one TEST_RATE column, and NVL turns
        /// an empty sum into 0.
        /// </summary>
        public DataTable GetTotalMedicalCharges(DocumentHeaderModelILAS model, OracleCommand command=null)
        {           
            StringBuilder sbsql = new StringBuilder("select ");
            sbsql.Append(DBSyntax.NVL + "(SUM(tmeddtl.TEST_RATE), 0) TEST_RATE");
            sbsql.Append(" FROM IL_DOC_HEADER_T dh ");
            sbsql.Append("LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T b ON (b.ORG_ID = dh.ORG_ID AND b.BRANCH_ID = dh.BRANCH_ID AND b.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND b.TAKAFUL_TYPE = dh.TAKAFUL_TYPE AND b.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND b.RECORD_TYPE = dh.RECORD_TYPE AND b.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND b.ISSUE_COUNT = dh.ISSUE_COUNT AND b.ENDORSEMENT_NO = dh.ENDORSEMENT_NO AND b.APPLICATION_ID = dh.APPLICATION_ID AND b.DOCUMENT_NO = dh.DOCUMENT_NO) ");
            // Medical detail rows join on the full twelve-column document key, running from ORG_ID
            // through DOCUMENT_NO, so only this document's own record type, issue and endorsement
            // contribute.
            sbsql.Append(" LEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON (dmed.ORG_ID = dh.ORG_ID AND dmed.BRANCH_ID = dh.BRANCH_ID AND dmed.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND dmed.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND dmed.TAKAFUL_TYPE = dh.TAKAFUL_TYPE AND dmed.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND dmed.RECORD_TYPE = dh.RECORD_TYPE AND dmed.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND dmed.ISSUE_COUNT = dh.ISSUE_COUNT AND dmed.ENDORSEMENT_NO = dh.ENDORSEMENT_NO AND dmed.APPLICATION_ID = dh.APPLICATION_ID AND dmed.DOCUMENT_NO = dh.DOCUMENT_NO) ");
            // Each medical row's service provider leads to its address and city, its provider
            // record, and then its tariff header; the rate lookup further down depends on this
            // chain.
            sbsql.Append(" LEFT OUTER JOIN ENTITY_ADDRESS_T eas ON \t(eas.org_id = dmed.org_id AND eas.ENTITY_TYPE = 'SRVPRV' AND eas.ENTITY_CODE = dmed.SERVICE_PROVIDER) ");
            sbsql.Append(" LEFT OUTER JOIN COUNTRY_CITY_T t ON \t(t.STATE_CODE = eas.STATE_CODE AND t.CITY_CODE = eas.CITY_CODE AND T.COUNTRY_CODE = EAS.COUNTRY_CODE)  ");
            // Each requirement joins its underwriting setup and then that setup's detail rows,
            // which supply MEDICAL_TEST_CODE. A requirement covering several tests therefore fans
            // out into one row per test, and each of those rows adds its own rate to the sum.
            sbsql.Append(" LEFT OUTER JOIN GLAS_UNDWT_REQ_SETUP_T uwhd ON \t(uwhd.ORG_ID = dmed.ORG_ID AND uwhd.REQ_TYPE_CODE = dmed.REQ_TYPE_CODE AND uwhd.REQ_CODE = dmed.UW_CODE) ");
            sbsql.Append(" LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = uwhd.ORG_ID AND uwdtl.REQ_CODE = uwhd.REQ_CODE) ");
            sbsql.Append(" LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (srv.ORG_ID = dmed.ORG_ID AND srv.SP_CODE = dmed.SERVICE_PROVIDER) ");
            sbsql.Append(" LEFT OUTER JOIN TARIFF_SETUP_T th ON (th.ORG_ID = srv.ORG_ID AND th.SP_CODE = srv.SP_CODE) ");
            // Only the latest tariff effective date up to today is joined, so each test rate is
            // counted once per provider in the SUM.
            sbsql.Append(" LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + "))) the ON (the.ORG_ID = th.ORG_ID AND the.TARIFF_CODE = th.TARIFF_CODE AND the.SP_CODE = srv.SP_CODE AND the.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + ")) ");
            // The rate is chosen by the provider's current effective-date code together with the
            // test code. Rows with no tariff match leave TEST_RATE null, which SUM ignores.
            sbsql.Append(" LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (tmeddtl.ORG_ID = the.ORG_ID AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE)) ");
            sbsql.Append(" LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (medhd.ORG_ID = dh.ORG_ID AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE) ");
            // The MEDICAL TYPE parameter lookup is fixed to application id '12' and matched on
            // medhd.MEDICAL_TYPE.
            sbsql.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p,GEN_PARAM_SETUP_DTL_T f WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID AND p.SETUP_ID = f.SETUP_ID AND p.SETUP_NAME = 'MEDICAL TYPE') nob3 ON (nob3.ORG_ID = dh.org_id AND nob3.APPLICATION_ID = '12' AND nob3.ABBREVIATION = medhd.MEDICAL_TYPE) ");
            // The document filter comes from GetWhereCondWithAlias("dh"). A null UW_STATUS becomes
            // 'P', so rows with no status, documents with no medical row at all, and any status
            // other than 'Y' or 'N' are all excluded from the sum.
            sbsql.Append(model.GetWhereCondWithAlias("dh") + "AND " + DBSyntax.NVL + "(DMED.UW_STATUS, 'P') IN ('Y', 'N')");
            return DB.ExecuteQuery(sbsql.ToString());
        }
            /// <summary>
            /// Returns two filter tables in this order: document types read from
            /// DOCUMENT_TYPE_SETUP_T through GetOrgParameter, then main products from the general
            /// parameters. Afterwards the caller's model keeps SetupName set to 'MAIN PRODUCT'.
            /// </summary>
            public DataSet GetDataForSearchingFilters(CommonParamsDataModel model)
        {
            CommonParamsGLASService svc_common = new CommonParamsGLASService();
            CommonParamsService svc_commonService = new CommonParamsService();
            DataSet dsSearchFilter = new DataSet();
                       
            DataTable dtblDocType = svc_common.GetOrgParameter(model, "DOCUMENT_TYPE_SETUP_T", "");
            dtblDocType.TableName = ZealTableNames.DataDocType.ToString();

            model.SetupName = "MAIN PRODUCT";
            DataTable dtblMainProduct = svc_commonService.GetFromGeneralParameter(model);
            dtblMainProduct.TableName = ZealTableNames.DataMainProduct.ToString();

            dsSearchFilter.Tables.Add(dtblDocType);
            dsSearchFilter.Tables.Add(dtblMainProduct);

            return dsSearchFilter;
        }

        /// <summary>
        /// ClientType is overwritten with 'ID' on the caller's model before GetClient runs, so any
        /// client type the caller supplied is replaced.
        /// </summary>
        public DataTable GetDataForClient(CommonParamsDataModel model)
        {
            CommonParamsGLASService svc = new CommonParamsGLASService();
            model.ClientType = "ID";            
            DataTable dtblClient = svc.GetClient(model);
            return dtblClient;
        }

        /// <summary>
        /// Reads GLAS_CLIENT_SETUP_T rows for the org, client type 'ID' and the given client code,
        /// sorted by description. The same parameter array produces the WHERE text through
        /// GetWhereFromParam and also supplies the bound values, so a parameter's name and its
        /// value cannot drift apart.
        /// </summary>
        public DataTable GetDataForClientByClientCode(CommonParamsDataModel model)
        {
            model.ClientType = "ID";
            List<OracleParameter> _parameters = new List<OracleParameter>();
            _parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            _parameters.Add(new OracleParameter("CLIENT_TYPE", model.ClientType));
            _parameters.Add(new OracleParameter("CLIENT_CODE", model.ClientCode));

            StringBuilder sbSql = new StringBuilder("select * from GLAS_CLIENT_SETUP_T ");
            sbSql.Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParam(_parameters.ToArray()));
            sbSql.Append(" order by CLIENT_DESC ");

            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray());
        }

        /// <summary>
        /// Returns EMP_ID and EMP_NAME for one referee; the employee id to look up is taken from
        /// model.BankRepresentativeName.
        /// </summary>
        public DataTable GetDataForRefereeByRefereeCode(CommonParamsDataModel model)
        {
            model.ClientType = "ID";
            List<OracleParameter> _parameters = new List<OracleParameter>();
            _parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            _parameters.Add(new OracleParameter("EMP_ID", model.BankRepresentativeName));

            StringBuilder sbSql = new StringBuilder("SELECT EMP_ID,EMP_NAME FROM AM_PARTNER_REFREE_T where ORG_ID=:ORG_ID AND EMP_ID=:EMP_ID");
          
            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray());
        }

        /// <summary>
        /// Collects six dropdown tables for the profile tab. Client type, client nature, nature of
        /// business and document-for come from the global parameter app id, communication channel
        /// from the ILAS app id, and employment classes from GetEmploymentClass. The caller's model
        /// is left with SetupName 'COMMUNICATION CHANNEL' and AppId set to ILASAppId.
        /// </summary>
        public DataSet GetDataForProfileTab(CommonParamsDataModel model)
        {
            CommonParamsGLASService svc_common = new CommonParamsGLASService();
            CommonParamsILASService svc_ilasCommon = new CommonParamsILASService();
            CommonParamsService svc_commonService = new CommonParamsService();

            
            DataSet dsProfileTab = new DataSet();        
            // AppId is set before every lookup, not once, because the channel lookup below
            // switches it to ILASAppId; setting it each time keeps each lookup independent of the
            // one before it.
            model.SetupName = "CLIENT TYPE";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblClientType = svc_commonService.GetFromGeneralParameter(model);
            dtblClientType.TableName = ZealTableNames.DataClientType.ToString();

            model.SetupName = "CLIENT NATURE";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblClientNature = svc_commonService.GetFromGeneralParameter(model);
            dtblClientNature.TableName = ZealTableNames.DataClientNature.ToString();

            model.SetupName = "NATURE OF BUSINESS";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblClientNatureOfBusiness = svc_commonService.GetFromGeneralParameter(model);
            dtblClientNatureOfBusiness.TableName = ZealTableNames.DataClientNatureOfBusiness.ToString();

            model.SetupName = "DOCUMENT FOR";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblDocumentFor = svc_commonService.GetFromGeneralParameter(model);
            dtblDocumentFor.TableName = ZealTableNames.DataDocumentFor.ToString();


            model.SetupName = "COMMUNICATION CHANNEL";
            model.AppId = ProjectGlobalValues.ILASAppId;
            DataTable dtblCommChannel = svc_commonService.GetFromGeneralParameter(model);
            dtblCommChannel.TableName = ZealTableNames.DataCommunicationChannel.ToString();


            DataTable dtblOccupationGroup = GetEmploymentClass(model.OrgId);
            dtblOccupationGroup.TableName = ZealTableNames.DataEmploymentClass.ToString();

            // Tables are added in a different order from the one they are fetched in, with
            // employment class fourth, so callers should locate them by TableName rather than by
            // position.
            dsProfileTab.Tables.Add(dtblClientType);
            dsProfileTab.Tables.Add(dtblClientNature);
            dsProfileTab.Tables.Add(dtblClientNatureOfBusiness);
            dsProfileTab.Tables.Add(dtblOccupationGroup);
            dsProfileTab.Tables.Add(dtblDocumentFor);
            dsProfileTab.Tables.Add(dtblCommChannel);

            return dsProfileTab;
        }

        /// <summary>
        /// Fills the personal-info dropdowns. Gender, marital status, religion, height scale and
        /// weight scale come from the global parameter app id and health status from the ILAS app
        /// id; each table is named from ZealTableNames and added in fetch order.
        /// </summary>
        public DataSet GetDataForPersonalInfo(CommonParamsDataModel model)
        {
            CommonParamsGLASService svc_common = new CommonParamsGLASService();
            CommonParamsService svc_commonService = new CommonParamsService();

            DataSet dsPersonalInfo = new DataSet();
            model.SetupName = "GENDER";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblGender = svc_commonService.GetFromGeneralParameter(model);
            dtblGender.TableName = ZealTableNames.DataGender.ToString();

            model.SetupName = "MARITAL STATUS";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblMaritalStatus = svc_commonService.GetFromGeneralParameter(model);
            dtblMaritalStatus.TableName = ZealTableNames.DataMaritalStatus.ToString();

            model.SetupName = "RELIGION";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblReligion = svc_commonService.GetFromGeneralParameter(model);
            dtblReligion.TableName = ZealTableNames.DataReligion.ToString();

            model.SetupName = "HEIGHT SCALE";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblHeightScale = svc_commonService.GetFromGeneralParameter(model);
            dtblHeightScale.TableName = ZealTableNames.DataHeightScale.ToString();

            model.SetupName = "WEIGHT SCALE";
            model.AppId = ProjectGlobalValues.GlobalParameterAppId;
            DataTable dtblWeightScale = svc_commonService.GetFromGeneralParameter(model);
            dtblWeightScale.TableName = ZealTableNames.DataWeightScale.ToString();

            model.SetupName = "HEALTH STATUS";
            model.AppId = ProjectGlobalValues.ILASAppId;
            DataTable dtblHealthType = svc_commonService.GetFromGeneralParameter(model);
            dtblHealthType.TableName = ZealTableNames.DataHealthType.ToString();

            dsPersonalInfo.Tables.Add(dtblGender);
            dsPersonalInfo.Tables.Add(dtblMaritalStatus);
            dsPersonalInfo.Tables.Add(dtblReligion);
            dsPersonalInfo.Tables.Add(dtblHeightScale);
            dsPersonalInfo.Tables.Add(dtblWeightScale);
            dsPersonalInfo.Tables.Add(dtblHealthType);

            return dsPersonalInfo;
        }

        /// <summary>
        /// Lists the document's social accounts together with the description from the SOCIAL
        /// ACCOUNT TYPE parameter setup. fromSource 'CL' binds p15 and 'PY' binds p16 as
        /// CLIENT_CODE; any other value returns the accounts of every client on the document.
        /// </summary>
        public DataTable SetCustomQueryForSocialAccounts(DocumentHeaderModelILAS model,string fromSource,string p15,string p16)
        {
            // The list starts as a copy of the model's where parameters, so appending CLIENT_CODE
            // leaves GetWhereParams itself unchanged. The WHERE text is built from those same
            // parameters, keeping the SQL and the bound values aligned.
            List<OracleParameter> _parameters = new List<OracleParameter>(model.GetWhereParams);
            StringBuilder sbSql = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.ACCOUNT_ID,a.CLIENT_CODE,a.ACCOUNT_TYPE,a.ACCOUNT_DESC,a.ACCOUNT_URL,c.DESCRIPTION Account_Description,a.APPLICATION_ID");
            sbSql.Append(" from IL_DOC_CLIENT_SOCIAL_ACC_T a ");
            // These are outer joins, so an account whose type has no parameter entry still
            // appears, with a null Account_Description. The setup header is fixed to application
            // id 12.
            sbSql.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON b.SETUP_NAME='SOCIAL ACCOUNT TYPE' and a.ORG_ID = b.ORG_ID and b.APPLICATION_ID = 12 ");
            sbSql.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON  b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ACCOUNT_TYPE ");

            sbSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            if (fromSource == "CL")
            {
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p15));
            }
            else if (fromSource == "PY")
            { 
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p16));
            }
            sbSql.Append(" order by a.ACCOUNT_ID");

            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray()); 
        }

        /// <summary>
        /// Lists the document's addresses with the ADDRESS TYPE description and Yes/No text for the
        /// correspondence and current-address flags. entryType 'CL' or 'PY' restricts the rows to
        /// client p15 or p16; any other value keeps every client.
        /// </summary>
        public DataTable SetCustomQueryForClientAddress(DocumentHeaderModelILAS model, string entryType, string p15, string p16)
        {            
                List<OracleParameter> _parameters = new List<OracleParameter>(model.GetWhereParams);
                StringBuilder sbSql = new StringBuilder("select ");
                sbSql.Append("a.*");
                // Flag values other than 'Y' or 'N', including null, produce a null tag.
                sbSql.Append(",case CORRESPONDENCE_TAG when 'Y' then 'Yes' when 'N' then 'No' end CORRESPONDENCETAG");
                sbSql.Append(",case CURRENT_ADDRESS when 'Y' then 'Yes' when 'N' then 'No' end CURRENT_ADDRESSTAG");
                sbSql.Append(", c.DESCRIPTION AS ADDRESS_TYPE_DESC");
                sbSql.Append(" from IL_DOC_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
                sbSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

                if (entryType == "CL")
                {
                    sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                    _parameters.Add(new OracleParameter("CLIENT_CODE", p15));
                }
                else if (entryType == "PY")
                {
                    sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                    _parameters.Add(new OracleParameter("CLIENT_CODE", p16));
                }

                // The parameter tables are inner-joined through these WHERE conditions, so an
                // address whose ADDRESS_TYPE has no entry under the global parameter app id is
                // left out of the result.
                sbSql.Append(" and b.SETUP_NAME='ADDRESS TYPE' ");
                sbSql.Append(" AND b.APPLICATION_ID=").Append(ProjectGlobalValues.GlobalParameterAppId).Append(" AND b.ORG_ID = a.ORG_ID ");
                sbSql.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
                sbSql.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
                sbSql.Append(" order by a.ADDRESS_TYPE");

                return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray()); 
        }


        /// <summary>
        /// Returns every IL_DOC_ATTACH_T column for rows matching the model's where parameters,
        /// with no alias, no parameter-table joins and no tag filters. GetSavedAttachments below
        /// applies those filters.
        /// </summary>
        public DataTable GetDocumentAttachment(DocumentHeaderModelILAS model)
        {
            StringBuilder selectColumns = new StringBuilder("a.* ");
            string fromClause = "IL_DOC_ATTACH_T  a";
            string whereCond = " " + FenleRex.DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams);
            string sql = new StringBuilder("select ").Append(selectColumns).Append(" from ").Append(fromClause).Append(" ").Append(whereCond).ToString();

            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }

        /// <summary>
        /// Lists the document's fund codes and shares with FUND_DESC from FUND_SETUP_T; the inner
        /// join drops any fund code missing from that setup. No extra binds are added, so the
        /// model's own parameter array is passed directly.
        /// </summary>
        public DataTable SetCustomQueryForFunds(DocumentHeaderModelILAS model)
        {
            StringBuilder sbSql = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.FUND_CODE, a.FUND_SHARE, b.FUND_DESC ");
            sbSql.Append("  ");
            sbSql.Append("from TK_ILL_DOC_FUNDS a, FUND_SETUP_T b ");
            sbSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sbSql.Append(" and a.ORG_ID = b.ORG_ID ");
            sbSql.Append("and a.FUND_CODE = b.FUND_CODE ");
            sbSql.Append(" order by a.FUND_CODE");

            return DB.ExecuteQuery(sbSql.ToString(), model.GetWhereParams); 

        }

        /// <summary>
        /// Lists immunization history with the type description from the IMMUNIZATION TYPE
        /// parameter rows, through inner joins that drop types with no entry. 'CL' and 'PY' pick
        /// p15 or p16 as the client, as in the other client-scoped queries.
        /// </summary>
        public DataTable SetCustomQueryForImmunizationHistory(DocumentHeaderModelILAS model,string fromSource,string p15, string p16)
        {
            List<OracleParameter> _parameters = new List<OracleParameter>(model.GetWhereParams);
            StringBuilder sbSql = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.IMMUNIZATION_ID,a.CLIENT_CODE,a.IMMUNIZATION_TYPE, ");
            // The dose code becomes text: '1' gives '1st Dose', '2' gives '2nd Dose', '3' gives
            // 'Booster', and any other code gives null. The raw IMMUNIZATION_DOSE is returned as
            // well. The date comes back as text in the DateFormats.DD_MON_YYYY_DASH form.
            sbSql.Append(" case a.IMMUNIZATION_DOSE when '1' then '1st Dose' when '2' then '2nd Dose' when '3' then 'Booster' end IMMUNIZATION_DOS ,a.IMMUNIZATION_DOSE, TO_CHAR(a.IMMUNIZATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') IMMUNIZATION_DATE,c.DESCRIPTION IMMUNIZATION  ");
            sbSql.Append(" from IL_DOC_CLIENT_IMMN_HIST_T a , GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            sbSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            if (fromSource == "CL")
            {
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p15));
            }
            else if (fromSource == "PY")
            {
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p16));
            }
            sbSql.Append(" and b.SETUP_NAME='IMMUNIZATION TYPE' ");
            sbSql.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sbSql.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.IMMUNIZATION_TYPE ");
            sbSql.Append(" order by a.IMMUNIZATION_ID");

            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray()); 
        }

        /// <summary>
        /// Lists the client's bank accounts on the document with bank_name from GL_BANK_SETUP_T.
        /// The left join keeps accounts whose bank code is not set up, giving them a null name.
        /// Client selection works through fromSource as in the queries above, and rows are ordered
        /// by serial_no.
        /// </summary>
        public DataTable SetCustomQueryForBankDetails(DocumentHeaderModelILAS model, string fromSource, string p15, string p16)
        {
            List<OracleParameter> _parameters = new List<OracleParameter>(model.GetWhereParams);
            StringBuilder sbSql = new StringBuilder("select b.bank_name,a.* from il_doc_client_bank_t a  ");
            sbSql.Append(" left join GL_BANK_SETUP_T b on (a.org_id=b.org_id and a.bank_code=b.bank_code) ");

            sbSql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            if (fromSource == "CL")
            {
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p15));
            }
            else if (fromSource == "PY")
            {
                sbSql.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
                _parameters.Add(new OracleParameter("CLIENT_CODE", p16));
            }
            sbSql.Append(" order by a.serial_no");

            return DB.ExecuteQuery(sbSql.ToString(), _parameters.ToArray());
        }

        /// <summary>
        /// Counts the document's header rows with ALTERATION_TYPE 'ALT_FC'. The where condition
        /// leaves out issue count and endorsement, so matching rows from every issue and
        /// endorsement are counted together.
        /// </summary>
        public int GetFundChargesCount(DocumentHeaderModelILAS model)
        {
            int counter = 0;
            StringBuilder sbSql = new StringBuilder("SELECT COUNT(*) FROM IL_DOC_HEADER_T ");
            sbSql.Append(model.GetWhereCondWihoutIssueCountAndEndorsement);
            sbSql.Append(" and ALTERATION_TYPE = 'ALT_FC'");

            DataTable dt = DB.ExecuteQuery(sbSql.ToString());
            // counter stays 0 when the result table has no rows; otherwise the single COUNT(*)
            // value is read from the first cell.
            if (dt.Rows.Count > 0)
                counter = Convert.ToInt32(dt.Rows[0][0]);
            return counter;
        }

        /// <summary>
        /// Lists attachments with their attachment-type and document-for descriptions. Top-up,
        /// settlement and underwriting attachments are excluded; a tag that is null or 'N' counts
        /// as not set.
        /// </summary>
        public DataTable GetSavedAttachments(DocumentHeaderModelILAS model, bool FromCustomerApi = false)
        {
            StringBuilder sbSql = new StringBuilder("select  ");
            sbSql.Append(" a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE ");
            sbSql.Append(" , a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE,a.ATTACHMENT_DESC ");
            sbSql.Append(" ,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY,a.CUSTOMER_ACCESS  ");
            // CREATION_DATE comes back as 12-hour text in 'dd/mm/yyyy hh:mi:ss AM' form, so it no
            // longer sorts as a date.
            sbSql.Append(" ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            sbSql.Append(" from IL_DOC_ATTACH_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            sbSql.Append(FenleRex.DordaTia.Utils.DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            // Both parameter lookups are inner joins, so an attachment whose ATTACHMENT_TYPE or
            // DOCUMENT_FOR has no parameter entry is omitted.
            sbSql.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            sbSql.Append(" and NVL(a.TOPUP_TAG, 'N') = 'N' ");
            sbSql.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sbSql.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            sbSql.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            sbSql.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            sbSql.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            sbSql.Append(" and " + DBSyntax.NVL + "(a.SETTLEMENT_TAG,'N') = 'N' and " + DBSyntax.NVL + "(UW_TAG,'N')='N'  ");

            // A SerialNo of 0 means no single-attachment filter. Any other value keeps only the
            // attachment whose ATTACHMENT_CODE equals it.
            if (model.SerialNo != 0)
                sbSql.Append(" and a.ATTACHMENT_CODE=").Append(model.SerialNo).Append(" ");

            // For customer API calls, only attachment types mapped to the document type with
            // CUSTOMER_ACCESS 'Y' are kept. to_char on both codes lets the comparison work
            // whichever datatype each code column has.
            if (FromCustomerApi)
                sbSql.Append(" and exists (select 'y' from GL_DOC_TYPE_ATTACHMENT_MAP_T gda where gda.DOC_TYPE=a.DOCUMENT_TYPE and to_char(gda.ATTACHMENT_CODE)=to_char(a.ATTACHMENT_TYPE) and gda.CUSTOMER_ACCESS='Y' ) ");

            return DB.ExecuteQuery(sbSql.ToString(), model.GetWhereParams);
        }

    }
}
