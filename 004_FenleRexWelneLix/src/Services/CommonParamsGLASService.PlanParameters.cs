/*
 * Reads plan benefit parameters, bundles and document attachments from Oracle without writing
 * anything. Each of the five methods copies fields from the passed model into named
 * OracleParameter objects and assembles a SELECT in a StringBuilder. It then returns the rows that
 * DB.ExecuteQuery produces as a DataTable. The three benefit lookups share one key: org, main
 * product, sub-product, plan and benefit code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;

namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        #region GLAS Parameters
        /// <summary>
        /// Returns a benefit's condition rows plus CN_DESC from the condition table.
        /// </summary>
        public DataTable GetIHCondition(CommonParamsDataModel record)
        {
            // The array lists parameters in the order their placeholders appear in the SQL, with
            // APPLICATION_ID first because it is used in the join. That order matters if the
            // command binds by position, which is the ODP.NET default when BindByName is not set.
            OracleParameter[] parameters = {
                    new OracleParameter("APPLICATION_ID", record.AppId),
                    new OracleParameter("ORG_ID", record.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                    new OracleParameter("PLAN_CODE", record.PlanCode),
                    new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode)
                };
            StringBuilder query = new StringBuilder("SELECT a.*,b.CN_DESC ");
            query.Append(" FROM GHAS_PROD_BEN_CONDITION_T a ");
            // The application filter sits in the ON clause of a LEFT JOIN, so it only limits which
            // descriptions match. Condition rows with no matching description are still returned,
            // with CN_DESC null.
            query.Append(" left join GLAS_CONDITION_T b on a.ORG_ID = b.ORG_ID and a.COND_CODE = b.COND_CODE AND a.Ih_benefit_code = b.benefit_code AND b.application_id = :APPLICATION_ID ");
            query.Append("  WHERE a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE");
            query.Append(" AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE");
            query.Append(" AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        /// <summary>
        /// Returns a benefit's contribution rows with the relation description attached.
        /// </summary>
        public DataTable GetIHBenefitContribution(CommonParamsDataModel record)
        {
            OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", record.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                    new OracleParameter("PLAN_CODE", record.PlanCode),
                    new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode)
                };
            StringBuilder query = new StringBuilder("select a.*, b.RELATION_DESC ");
            query.Append(" FROM GHAS_PROD_BEN_CONTR_T a ");
            // A LEFT JOIN on org and relation code keeps contribution rows whose relation has no
            // setup entry; their RELATION_DESC comes back null.
            query.Append(" left join GLAS_RELATION_SETUP_T b on a.ORG_ID = b.ORG_ID and a.RELATION=b.RELATION_CODE ");
            query.Append("  WHERE a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE");
            query.Append(" AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE");
            query.Append(" AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        public DataTable GetIHBenefitFamilyLimit(CommonParamsDataModel record)
        {
            OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", record.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE", record.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", record.SubProductCode),
                    new OracleParameter("PLAN_CODE", record.PlanCode),
                    new OracleParameter("IH_BENEFIT_CODE", record.BenefitCode)
                };
            // Returns a benefit's family limit rows with RELATION_DESC.
            StringBuilder query = new StringBuilder("SELECT a.*, b.RELATION_DESC ");
            // This comma join is an inner join, completed by the RELATION_CODE match further down.
            // Unlike the contribution query, it drops a limit row whose relation has no setup
            // entry.
            query.Append(" FROM GHAS_PROD_BEN_FAM_LIMIT_T a, GLAS_RELATION_SETUP_T b ");
            query.Append("  WHERE a.ORG_ID = b.ORG_ID AND a.ORG_ID = :ORG_ID AND a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE");
            query.Append(" AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE");
            query.Append(" AND a.PLAN_CODE = :PLAN_CODE AND a.IH_BENEFIT_CODE = :IH_BENEFIT_CODE AND a.RELATION_CODE = b.RELATION_CODE");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        /// <summary>
        /// Returns id, code and description of every bundle defined for the org and application.
        /// </summary>
        public DataTable GetBundleData(BaseDTO record)
        {
            // Both keys are bound as strings produced by ToString, not as their original types.
            OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", record.OrgId.ToString()),
                    new OracleParameter("APP_ID", record.AppId.ToString())
                };
            StringBuilder selSql = new StringBuilder(" Select BUNDLE_ID,BUNDLE_CODE,BUNDLE_DESCRIPTION from BUNDLE_SETUP_T ");
            selSql.Append(" Where ORG_ID=:ORG_ID and APP_ID=:APP_ID");
            return DB.ExecuteQuery(selSql.ToString(), parameters);
        }

        /// <summary>
        /// Returns the attachments of one document issue, matched on all twelve key fields, with
        /// type and "document for" descriptions resolved from the generic parameter setup tables.
        /// </summary>
        public DataTable GetAttachments(CommonParamsDataModel model)
        {
            #region List of Parameters
            // The parameters again follow the placeholder order in the WHERE clause, from ORG_ID
            // through TAKAFUL_TYPE.
            OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("DOCUMENT_TYPE", model.DocType),
                    new OracleParameter("DOCUMENT_NO", model.DocNo),
                    new OracleParameter("RECORD_TYPE", model.RecordType),
                    new OracleParameter("DOCUMENT_YEAR", model.DocYear),
                    new OracleParameter("ISSUE_COUNT", model.IssueCount),
                    new OracleParameter("ENDORSEMENT_NO", model.EndorsementNo),
                    new OracleParameter("APPLICATION_ID", model.ApplicationId),
                    new OracleParameter("TAKAFUL_TYPE", model.TakafulType)
                };
            #endregion

            #region Query
            StringBuilder query = new StringBuilder("select  ");
            query.Append(" a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE ");
            query.Append(" , a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE,a.ATTACHMENT_DESC ");
            query.Append(" ,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY,a.CUSTOMER_ACCESS  ");
            // The creation time comes back as text under the same column name, using a 12-hour
            // clock where mi is minutes. For example, 14:05:09 becomes 02:05:09 PM, so callers
            // receive a string, not a date.
            query.Append(" ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            // Two header/detail pairs are joined: b and c resolve ATTACHMENT_TYPE, and d and e
            // resolve DOCUMENT_FOR. All joins are inner, so an attachment whose abbreviation has
            // no detail row under the named setup is left out.
            query.Append(" from IL_DOC_ATTACH_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            query.Append(" WHERE a.ORG_ID = :ORG_ID ");
            query.Append(" and a.BRANCH_ID = :BRANCH_ID ");
            query.Append(" and a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE ");
            query.Append(" AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");
            query.Append(" AND a.DOCUMENT_TYPE = :DOCUMENT_TYPE ");
            query.Append(" AND a.DOCUMENT_NO = :DOCUMENT_NO ");
            query.Append(" AND a.RECORD_TYPE = :RECORD_TYPE ");
            query.Append(" AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR ");
            query.Append(" AND a.ISSUE_COUNT = :ISSUE_COUNT ");
            query.Append(" AND a.ENDORSEMENT_NO = :ENDORSEMENT_NO ");
            query.Append(" AND a.APPLICATION_ID = :APPLICATION_ID ");
            query.Append(" AND a.TAKAFUL_TYPE = :TAKAFUL_TYPE ");
            // The header is chosen by its SETUP_NAME within the attachment's org. The detail row
            // then has to share that header's org, setup id and application.
            query.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            // Top-up attachments are excluded; a null tag counts as 'N' and is kept.
            query.Append(" and NVL(a.TOPUP_TAG, 'N') = 'N' ");
            query.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            query.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            query.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            query.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            query.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            // The null-default function name comes from DBSyntax rather than being written inline.
            // Rows with a settlement or UW tag other than 'N' are excluded, while null tags are
            // kept.
            query.Append(" and " + DBSyntax.NVL + "(a.SETTLEMENT_TAG,'N') = 'N' and " + DBSyntax.NVL + "(UW_TAG,'N')='N'  ");
            #endregion

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
    }
}
