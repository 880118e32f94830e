/*
 * Generates and reads back illustration data for an insurance document in Oracle. Generation
 * passes a document's key fields to stored procedures that fill the detail tables. The POS path
 * first reloads the header and updates its total contribution in a transaction, then runs two
 * procedures, then reloads and validates the header. The read methods build SELECT text over the
 * POS illustration tables and filter them by the header model's key fields. Most of them take the
 * WHERE text and its bound values from the same model.GetWhereParams.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Security;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using static DevExpress.Xpo.DB.DataStoreLongrunnersWatch;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Joins the key column names with commas ("ORG_ID,BRANCH_ID,...,DOCUMENT_NO") to form the
        /// column list of an INSERT. The position of each name lines up with GetPKValsForInsert.
        /// </summary>
        public static string GetPKColsForInsert()
        {
            return string.Join(",", GetPKColsArray());
        }

        /// <summary>
        /// Lists the twelve key columns in a fixed order. GetPKValsArray must return values in this
        /// same order and count, or columns and values would pair up wrongly.
        /// </summary>
        public static string[] GetPKColsArray()
        {
            string[] arr = {
                "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE",
                "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE", "DOCUMENT_YEAR",
                "ISSUE_COUNT","ENDORSEMENT_NO", "APPLICATION_ID","DOCUMENT_NO"
            };
            return arr;
        }

        /// <summary>
        /// Builds the twelve key values in the order of GetPKColsArray. The four ids are turned
        /// into text with ToString. The other eight string properties are taken as they are, so a
        /// null property stays null in the array.
        /// </summary>
        public static string[] GetPKValsArray(DocumentHeaderModelILAS DocObj)
        {
            string[] arr = {
                DocObj.OrgId.ToString() ?? "",  DocObj.BranchId.ToString() ?? "",  DocObj.MainProductCode.ToString() ?? "",  DocObj.SubProductCode.ToString() ?? "",
                DocObj.InsuType,  DocObj.DocType,  DocObj.RecordType,  DocObj.Year,
                DocObj.IssueCount, DocObj.EndorsementNo, DocObj.ApplicationId, DocObj.DocNo
            };
            return arr;
        }

        /// <summary>
        /// Quotes each key value and joins them with "','", so values 1, 2 and "P" become
        /// "'1','2','P'". string.Join writes a null element as empty text, which gives ''. The
        /// values are put into the text itself rather than bound as parameters.
        /// </summary>
        public static string GetPKValsForInsert(DocumentHeaderModelILAS DocObj)
        {
            return "'" + string.Join("','", GetPKValsArray(DocObj)) + "'";
        }

        /// <summary>
        /// Asks GENERATE_IL_DETAIL_NEW_P to build illustration detail for a document header. Only
        /// OrgId is converted, to int; the other fields are passed as stored. Nothing is returned,
        /// so the results exist only in the database.
        /// </summary>
        public void GenerateIllustrationData(DocumentHeaderModel record)
        {
            string SPNAME = "GENERATE_IL_DETAIL_NEW_P";
            OracleParameter[] param = new OracleParameter[] {
                    new OracleParameter("@P_ORG_ID", Convert.ToInt32(record.OrgId)),
                    new OracleParameter("@P_BRANCH_ID", record.BranchId),
                    new OracleParameter("@P_PRODUCT_CODE", record.MainProductCode),
                    new OracleParameter("@P_SUB_PRODUCT_CODE", record.SubProductCode),
                    new OracleParameter("@P_TAKAFUL_TYPE", record.InsuType),
                    new OracleParameter("@P_DOCUMENT_TYPE", record.DocType),
                    new OracleParameter("@P_DOCUMENT_NO", record.DocNo),
                    new OracleParameter("@P_RECORD_TYPE", record.RecordType),
                    new OracleParameter("@P_DOCUMENT_YEAR", record.Year)
            };

            DB.ExecuteSP(SPNAME, param, "select");
        }

        /// <summary>
        /// Returning a proposal runs exactly the POS illustration generation, with no other step.
        /// </summary>
        public void ReturnProposal(IllustrationDataModel record)
        {
            GenerateIllustrationDataForPOS(record);
        }

        public void GenerateIllustrationDataForPOS(IllustrationDataModel record)
        {
            // The header is seeded only with key fields so that its ReferenceKey can find the
            // stored header row. Year, application id and issue count are held as strings on the
            // header, so they are converted here.
            IllustrationHeaderDataModel IllustrationObj = new IllustrationHeaderDataModel()
            {
                OrgId = record.ORG_ID,
                BranchId = record.BRANCH_ID,
                MainProductCode = record.MAIN_PRODUCT_CODE,
                SubProductCode = record.SUB_PRODUCT_CODE,
                DocNo = record.DOCUMENT_NO,
                DocYear = record.DOCUMENT_YEAR.ToString() ?? "",
                ApplicationId = record.APPLICATION_ID.ToString() ?? "",
                IssueCount = record.ISSUE_COUNT.ToString() ?? ""
            };
            // Reloading the header and updating its total contribution share one transaction
            // through command1. That transaction has finished before either generation procedure
            // below is called.
            TransactionHandler Ztrans = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command1) =>
            {
                // The lambda assigns to the outer IllustrationObj, so after ExecuteTransaction the
                // variable holds the loaded header, not the seeded one.
                IllustrationObj = IllustrationHeaderUtility.GetDocObj(IllustrationObj.ReferenceKey, command1);
                IllustrationHeaderUtility.UpdateTotalContributionOnHeader(IllustrationObj, command1);
            });
            Ztrans.ExecuteTransaction(body);

            // The POS procedure runs first and the monthly procedure second. Both get the same
            // nine key parameters, including the record's own ILLUSTRATION_ID.
            string SPNAME = "GENERATE_IL_DETAIL_POS_P";
            OracleParameter[] param = new OracleParameter[] {
                    new OracleParameter("@P_ORG_ID", record.ORG_ID),
                    new OracleParameter("@P_BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("@P_MAIN_PRODUCT_CODE", record.MAIN_PRODUCT_CODE),
                    new OracleParameter("@P_SUB_PRODUCT_CODE", record.SUB_PRODUCT_CODE),
                    new OracleParameter("@P_ISSUE_COUNT", record.ISSUE_COUNT),
                    new OracleParameter("@P_DOCUMENT_NO", record.DOCUMENT_NO),
                    new OracleParameter("@P_DOCUMENT_YEAR", record.DOCUMENT_YEAR),
                    new OracleParameter("@P_APPLICATION_ID", record.APPLICATION_ID),
                    new OracleParameter("@P_ILLUSTRATION_ID", record.ILLUSTRATION_ID)
            };
            DB.ExecuteSP(SPNAME, param, "select");

            // SPNAME and param are reused, and the nine parameters are built again with the same
            // values for the monthly procedure.
            SPNAME = "GENERATE_IL_DETAIL_MONTHLY_P";
            param = new OracleParameter[] {
                    new OracleParameter("@P_ORG_ID", record.ORG_ID),
                    new OracleParameter("@P_BRANCH_ID", record.BRANCH_ID),
                    new OracleParameter("@P_MAIN_PRODUCT_CODE", record.MAIN_PRODUCT_CODE),
                    new OracleParameter("@P_SUB_PRODUCT_CODE", record.SUB_PRODUCT_CODE),
                    new OracleParameter("@P_ISSUE_COUNT", record.ISSUE_COUNT),
                    new OracleParameter("@P_DOCUMENT_NO", record.DOCUMENT_NO),
                    new OracleParameter("@P_DOCUMENT_YEAR", record.DOCUMENT_YEAR),
                    new OracleParameter("@P_APPLICATION_ID", record.APPLICATION_ID),
                    new OracleParameter("@P_ILLUSTRATION_ID", record.ILLUSTRATION_ID)
            };
            DB.ExecuteSP(SPNAME, param, "select");

            // The header is read again after both procedures so that validation works on the state
            // they leave behind. Both calls are given a null command.
            IllustrationObj = IllustrationHeaderUtility.GetDocObj(IllustrationObj.ReferenceKey, null);
            ValidateReverseCalculation(IllustrationObj, null);
        }

        /// <summary>
        /// Wrapper kept so callers holding a header model reach the same monthly procedure call,
        /// with an optional shared command.
        /// </summary>
        public void GenerateIllustrationFromIllustrationObject(IllustrationHeaderDataModel model, OracleCommand command = null)
        {
            CallGenerateIllustrationSP(model, command);
        }

        /// <summary>
        /// Loads the illustration header from the proposal record on the caller's command, if one
        /// is given, and then runs the monthly procedure on that same command.
        /// </summary>
        public void GenerateIllustrationDataForProposal(DocumentHeaderModelILAS record, OracleCommand command = null)
        {
            IllustrationHeaderDataModel illustrationHeaderDataModel = record.GetIllustration(command);
            this.CallGenerateIllustrationSP(illustrationHeaderDataModel, command);
        }

        /// <summary>
        /// Runs only the monthly procedure, with ILLUSTRATION_ID fixed at 1, and uses the caller's
        /// command when one is given.
        /// </summary>
        public void CallGenerateIllustrationSP(IllustrationHeaderDataModel model, OracleCommand command)
        {
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("@P_ORG_ID", model.OrgId),
                new OracleParameter("@P_BRANCH_ID", model.BranchId),
                new OracleParameter("@P_MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("@P_SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("@P_ISSUE_COUNT", model.IssueCount),
                new OracleParameter("@P_DOCUMENT_NO", model.DocNo),
                new OracleParameter("@P_DOCUMENT_YEAR", model.DocYear),
                new OracleParameter("@P_APPLICATION_ID", model.ApplicationId),
                new OracleParameter("@P_ILLUSTRATION_ID", 1)//ILLUSTRATION NEVER GENERATED FOR PROP
            };
            string SPNAME = "GENERATE_IL_DETAIL_MONTHLY_P";
            DB.ExecuteSP(SPNAME, param, "select", command);
            // The caller's command is set back to CommandType.Text so that later plain SQL sent
            // through the same command runs as text. A null command needs no reset.
            if (command != null) command.CommandType = CommandType.Text;
        }

        /// <summary>
        /// Runs the monthly procedure for an alteration from the header model's keys, with
        /// ILLUSTRATION_ID fixed at 1, the same as for a proposal.
        /// </summary>
        public void GenerateIllustrationDataForAlteration(IllustrationHeaderDataModel model, OracleCommand command = null)
        {
            OracleParameter[] param = new OracleParameter[] {
                new OracleParameter("@P_ORG_ID", model.OrgId),
                new OracleParameter("@P_BRANCH_ID", model.BranchId),
                new OracleParameter("@P_MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("@P_SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("@P_ISSUE_COUNT", model.IssueCount),
                new OracleParameter("@P_DOCUMENT_NO", model.DocNo),
                new OracleParameter("@P_DOCUMENT_YEAR", model.DocYear),
                new OracleParameter("@P_APPLICATION_ID", model.ApplicationId),
                new OracleParameter("@P_ILLUSTRATION_ID", 1)
            };
            string SPNAME = "GENERATE_IL_DETAIL_MONTHLY_P";
            DB.ExecuteSP(SPNAME, param, "select");
        }

        /// <summary>
        /// Reads the saved FAP rows (serial, year, amount) for the header's keys. The WHERE text
        /// and the bound values both come from model.GetWhereParams, so they match name for name.
        /// </summary>
        public DataTable GetSavedFAP(IllustrationHeaderDataModel model)
        {
            string COLS = "SERIAL_NO,FAP_YEAR,FAP_AMOUNT";
            string TAB = " TK_ILL_POS_FAP";
            string WHR = " " + DB.GetWhereFromParam(model.GetWhereParams);
            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            return DB.ExecuteQuery(SQLCOMM, model.GetWhereParams);
        }

        /// <summary>
        /// Reads cashback percent and amount per policy year from the POS cashback table, filtered
        /// the same way as the FAP query.
        /// </summary>
        public DataTable GetCashBackValues(IllustrationHeaderDataModel model)
        {
            string COLS = "POLICY_YEAR,CASHBACK_PERCENT,CASHBACK_AMOUNT";
            string TAB = " TK_ILLUST_CASHBACK_POS_T";
            string WHR = " " + DB.GetWhereFromParam(model.GetWhereParams);

            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            return DB.ExecuteQuery(SQLCOMM, model.GetWhereParams);
        }

        /// <summary>
        /// Lists the medical underwriting requirements for ITEM_NO '1' in display order. Each row
        /// carries a readable status label and, when one exists, its service provider.
        /// </summary>
        public DataTable GetSavedMedicalRequirements(IllustrationHeaderDataModel model)
        {
            string ITEM_NO = "1";
            StringBuilder MEDICAL_REQ_QUERY = new StringBuilder
                ("select to_char(COMPLETION_DATE, 'dd-Mon-YY') COMPLETION_DATE ");
            MEDICAL_REQ_QUERY.Append(" , b.ACTIVE, b.DESCRIPTION ,  a.UW_CODE, a.REQ_TYPE_CODE ");
            MEDICAL_REQ_QUERY.Append(" , a.UW_STATUS, a.SERIAL_NO ");//2
            // Maps UW_STATUS codes to labels. 'P' and 'Y' both show as Pending, 'N' and 'C' both
            // as Completed, and any other code gives an empty label.
            MEDICAL_REQ_QUERY.Append(" , case a.UW_STATUS  ");
            MEDICAL_REQ_QUERY.Append(" when 'PC' then 'Patially Completed' ");
            MEDICAL_REQ_QUERY.Append(" when 'W' then 'Waive' ");
            MEDICAL_REQ_QUERY.Append(" when 'P' then 'Pending' ");
            MEDICAL_REQ_QUERY.Append(" when 'Y' then 'Pending' ");
            MEDICAL_REQ_QUERY.Append(" when 'N' then 'Completed' ");
            MEDICAL_REQ_QUERY.Append(" when 'S' then 'Submitted' ");
            MEDICAL_REQ_QUERY.Append(" when 'C' then 'Completed' else '' end SATUSDESC  ");
            MEDICAL_REQ_QUERY.Append(" ,c.SP_CODE as SERVICE_PROVIDER, c.SP_DESC as SERVICE_PROVIDER_DESC, a.REQUIREMENT_NOTES ");
            MEDICAL_REQ_QUERY.Append(" from IL_POS_MED_DTL_T a  ");
            // The left outer join keeps requirements that have no provider. SP_CODE is turned into
            // text with to_char because SERVICE_PROVIDER is compared as text.
            MEDICAL_REQ_QUERY.Append(" left outer join GLAS_SERVICE_PROVIDER_T c on (a.ORG_ID=c.ORG_ID and a.SERVICE_PROVIDER = to_char(c.SP_CODE)) ");
            // The setup table is joined by comma. Its join condition is added after the WHERE
            // clause, in the "and a.ORG_ID = b.ORG_ID" line.
            MEDICAL_REQ_QUERY.Append(" , GLAS_UNDWT_REQ_SETUP_T b");
            // The lines after this one begin with " and ...", so the query relies on this call
            // producing a WHERE clause that is not empty.
            MEDICAL_REQ_QUERY.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            MEDICAL_REQ_QUERY.Append(" and  a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE ");
            MEDICAL_REQ_QUERY.Append(" and a.ITEM_NO='").Append(ITEM_NO).Append("' ");
            MEDICAL_REQ_QUERY.Append(" order by a.DISPLAY_ORDER");
            return DB.ExecuteQuery(MEDICAL_REQ_QUERY.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Fetches DOC_REFERENCE_NO from the POS illustration header for the model's keys. It
        /// returns a table, which is empty when no header row matches.
        /// </summary>
        public DataTable GetDocReferenceNo(IllustrationHeaderDataModel model)
        {
            string COLS = "DOC_REFERENCE_NO";
            string TAB = " TK_ILLUSTRATIONHD_POS";
            string WHR = " " + DB.GetWhereFromParam(model.GetWhereParams);

            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            return DB.ExecuteQuery(SQLCOMM, model.GetWhereParams);
        }

        /// <summary>
        /// Reads the saved fund codes and their shares for the illustration, filtered by the header
        /// keys.
        /// </summary>
        public DataTable GetSavedFunds(IllustrationHeaderDataModel model)
        {
            string COLS = "FUND_CODE,FUND_SHARE ";
            string TAB = " TK_ILL_POS_FUNDS";
            string WHR = " " + DB.GetWhereFromParam(model.GetWhereParams);
            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            return DB.ExecuteQuery(SQLCOMM, model.GetWhereParams);
        }

        /// <summary>
        /// Reads saved riders together with their product benefit mapping. NVL defaults apply where
        /// the mapping or loading is missing: SA_TYPE becomes 'A', caps become 0 and CHARGABLE
        /// becomes 'Y'. INDEXATION_ON is always the constant 'f'.
        /// </summary>
        public DataTable GetSavedRiders(IllustrationHeaderDataModel model, OracleCommand command = null)
        {
            StringBuilder COLS = new StringBuilder
                ("a.BENEFIT_CODE,a.SUM_ASSURED, a.CONTRIBUTION, a.RIDER_TERM, a.PAYMENT_TERM, a.SA_PERCENT, a.MONTHLY_AMOUNT ");
            COLS.Append(", a.RIDER_RATE, a.MODE_CONTRIBUTION,a.RIDER_NET_RATE, a.MODE_NET_CONTRIBUTION,a.NET_CONTRIBUTION  ");
            COLS.Append(",").Append(DBSyntax.NVL).Append("(a.MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION ");
            COLS.Append(", ").Append(DBSyntax.NVL).Append("(a.ANNUAL_LOADING_CONTRIBUTION,0) ANNUAL_LOADING_CONTRIBUTION ");
            COLS.Append(",a.DECISION_CODE, 'f' as INDEXATION_ON ");
            COLS.Append(",").Append(DBSyntax.NVL).Append("(b.SA_TYPE,'A') SA_TYPE ");
            COLS.Append(", ").Append(DBSyntax.NVL).Append("(b.MIN_SA_CAP,0) MIN_SA_CAP ");
            COLS.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_SA_CAP,0) MAX_SA_CAP ");
            COLS.Append(",").Append(DBSyntax.NVL).Append("(b.CHARGABLE,'Y') CHARGABLE ");
            // The totals add the loading to the base contribution, treating nulls as 0. A
            // CONTRIBUTION of 100 with a null annual loading gives TOTAL_LOAD_CONT_ANN = 100.
            COLS.Append(",").Append(DBSyntax.NVL).Append("(a.CONTRIBUTION,0)+")
                .Append(DBSyntax.NVL).Append("(a.ANNUAL_LOADING_CONTRIBUTION,0) AS TOTAL_LOAD_CONT_ANN ");
            COLS.Append(",").Append(DBSyntax.NVL).Append("(a.MODE_CONTRIBUTION,0)+")
                .Append(DBSyntax.NVL).Append("(a.MODE_LOADING_CONTRIBUTION,0) AS TOTAL_LOAD_CONT_MODAL ");

            string TAB = " TK_ILL_POS_RIDERS a ";
            // The left join keeps riders that have no mapping row. For those riders the b columns
            // are null and take the NVL defaults above.
            TAB += "left join GLAS_SUB_PROD_BENEFIT_MAP_T b on a.ORG_ID=b.ORG_ID AND a.BENEFIT_CODE=b.BENEFIT_CODE and a.MAIN_PRODUCT_CODE=b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ";
            // The filter text comes from GetWhereCondWithAlias and not from parameters. Rows are
            // ordered by the mapping's CALCULATION_ORDER.
            string WHR = " " + model.GetWhereCondWithAlias("a") + " ORDER BY b.CALCULATION_ORDER ";

            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            // Only the SQL text and the optional command are passed, with no parameter list, so
            // the filter must be complete inside the text.
            return DB.ExecuteQuery(SQLCOMM, command);
        }

        /// <summary>
        /// Lists riders for display. The BENEFIT_CODE column here holds the benefit description,
        /// and contributions include loading. The inner join to benefit setup drops any rider whose
        /// benefit has no setup row for its application.
        /// </summary>
        public DataTable GetSavedRidersWithDesc(IllustrationHeaderDataModel model)
        {
            StringBuilder COLS = new StringBuilder
                (" select ");
            COLS.Append(" GSP.BUILT_IN,c.BENEFIT_DESC BENEFIT_CODE");
            COLS.Append(" , ").Append(DBSyntax.NVL).Append("(c.CALCULATION_TYPE_IL,0) CALCULATION_TYPE, r.SUM_ASSURED");
            COLS.Append(" , (").Append(DBSyntax.NVL).Append("(r.CONTRIBUTION,0)+").Append(DBSyntax.NVL).Append("(r.ANNUAL_LOADING_CONTRIBUTION,0)) AS contribution");
            COLS.Append(" , r.RIDER_TERM, r.PAYMENT_TERM, r.SA_PERCENT");
            COLS.Append(" , ").Append(DBSyntax.NVL).Append("(r.MONTHLY_AMOUNT,0) MONTHLY_AMOUNT, r.RIDER_RATE, r.RIDER_NET_RATE, r.MODE_NET_CONTRIBUTION");
            COLS.Append(" ,r.NET_CONTRIBUTION");
            COLS.Append(" , (").Append(DBSyntax.NVL).Append("(r.MODE_CONTRIBUTION,0)+").Append(DBSyntax.NVL).Append("(r.MODE_LOADING_CONTRIBUTION,0)) MODE_CONTRIBUTION");
            COLS.Append(" from ");

            COLS.Append(" TK_ILL_POS_RIDERS r ");
            COLS.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T c ON (c.ORG_ID = r.ORG_ID AND c.BENEFIT_CODE = r.BENEFIT_CODE AND c.APPLICATION_ID = r.APPLICATION_ID) ");
            COLS.Append(" LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON (r.ORG_ID = GSP.ORG_ID AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE AND r.BENEFIT_CODE = GSP.BENEFIT_CODE)");

            COLS.Append(" ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "r")).Append("  ");

            // Keeps riders whose decision is standard or sub-standard, and also those with no
            // decision, since NVL turns a null DECISION_CODE into 0.
            COLS.Append(" and ((r.DECISION_CODE in ( ");
            COLS.Append(" ").Append(ProjectGlobalValues.UNDWT_DECISION_STANDARD).Append(" ");
            COLS.Append(" ,").Append(ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD).Append("))  ");
            COLS.Append(" or (").Append(DBSyntax.NVL).Append("(r.DECISION_CODE,0)=0))  ");

            COLS.Append(" ORDER BY GSP.DISPLAY_ORDER");

            return DB.ExecuteQuery(COLS.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Yearly illustration detail. Each death benefit is the larger of sum assured and cash
        /// value: SA 50000 with CV1 42000 gives 50000, and CV1 60000 gives 60000. When the two are
        /// equal, the cash value is used.
        /// </summary>
        public DataTable GetIllustrationDetail(IllustrationHeaderDataModel model)
        {
            string TAB = "TK_ILLUSTRATIONDTL_POS";
            string COLS = "POLICY_YEAR,round(sum(BASIC_CONTRIBUTION),2) CONTRIBUTION,round(INVESTED_CONTRIBUTION,2) INVESTED_CONTRIBUTION, " +
                         "round(CASH_VALUE1,6) CASH_VALUE1, round(CASH_VALUE2,6) CASH_VALUE2, round(CASH_VALUE3,6) CASH_VALUE3 ";
            COLS += ",CASE WHEN SUM_ASSURED > CASH_VALUE1 THEN round(SUM_ASSURED,6) ELSE round(CASH_VALUE1,6) END DEATH_BENEFIT1";
            COLS += ",CASE WHEN SUM_ASSURED > CASH_VALUE2 THEN round(SUM_ASSURED,6) ELSE round(CASH_VALUE2,6) END DEATH_BENEFIT2";
            COLS += ",CASE WHEN SUM_ASSURED > CASH_VALUE3 THEN round(SUM_ASSURED,6) ELSE round(CASH_VALUE3,6) END DEATH_BENEFIT3";
            string WHR = " " + DB.GetWhereFromParam(model.GetWhereParams);
            WHR += " order by POLICY_YEAR";

            string SQLCOMM = new StringBuilder("select " + COLS + " from ")
                                        .Append(TAB)
                                        .Append(" " + WHR).ToString();
            return DB.ExecuteQuery(SQLCOMM, model.GetWhereParams);
        }

        /// <summary>
        /// Month-based illustration reduced to one row per shown policy year. When ViewOnly is
        /// false, ValidateNegativeIllustrationValues runs before the query.
        /// </summary>
        public DataTable GetIllustrationDetailMonthWise(IllustrationHeaderDataModel model, bool ViewOnly = false)
        {
            if (!ViewOnly)
            {
                ValidateNegativeIllustrationValues(model);
            }

            StringBuilder COLS = new StringBuilder("select ");
            // AGE1 is the number of months between today shifted by (POLICY_YEAR-1)*12 months and
            // Dob1, divided by 12 and rounded. For policy year 3 the date moves 24 months ahead,
            // and 510 months becomes 42.5, which rounds to 43.
            COLS.Append("Round(months_between(TRUNC(add_months(").Append(DBSyntax.GetSysdateSyntax()).Append("");
            COLS.Append(", (a.POLICY_YEAR-1)*12)), i.Dob1)/12) as AGE1");
            COLS.Append(", a.POLICY_YEAR");
            COLS.Append(", round(b.CONTRIBUTION,6) CONTRIBUTION");
            COLS.Append(", round(b.ALLOCATION_CONTRIBUTION,6) ALLOCATION_CONTRIBUTION");
            COLS.Append(", round(a.INVESTED_CONTRIBUTION,6) INVESTED_CONTRIBUTION ");
            // Cash values shown are net of the surrender charge. CV 1000 at rate 0.05 gives 950,
            // and a null rate leaves 1000. The death benefit lines below compare against the
            // unreduced cash values.
            COLS.Append(", round(a.CASH_VALUE1,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE1");
            COLS.Append(", round(a.CASH_VALUE2,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE2");
            COLS.Append(", round(a.CASH_VALUE3,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE3 ");
            COLS.Append(",CASE WHEN a.SUM_ASSURED > a.CASH_VALUE1 THEN round(a.SUM_ASSURED,6) ELSE round(a.CASH_VALUE1,6) END DEATH_BENEFIT1");
            COLS.Append(",CASE WHEN a.SUM_ASSURED > a.CASH_VALUE2 THEN round(a.SUM_ASSURED,6) ELSE round(a.CASH_VALUE2,6) END DEATH_BENEFIT2");
            COLS.Append(",CASE WHEN a.SUM_ASSURED > a.CASH_VALUE3 THEN round(a.SUM_ASSURED,6) ELSE round(a.CASH_VALUE3,6) END DEATH_BENEFIT3");
            COLS.Append(" from ");

            COLS.Append("TK_ILLUSTRATIONDTL_MONTHLY_T a INNER JOIN TK_ILLUSTRATIONHD_POS i ");
            COLS.Append("ON (a.ORG_ID = i.ORG_ID ");
            COLS.Append("AND a.BRANCH_ID = i.BRANCH_ID ");
            COLS.Append("AND a.sub_product_code = i.sub_product_code ");
            COLS.Append("AND a.document_no = i.document_no ");
            COLS.Append("AND a.document_year = i.document_year ");
            COLS.Append("AND a.issue_count = i.issue_count ");
            COLS.Append("AND a.application_id = i.application_id), ");
            // Subquery b totals basic and allocation contributions over all months of each policy
            // year. It is filtered by model.GetWhereCond text and joined back on policy_year.
            COLS.Append("(SELECT POLICY_YEAR, round(sum(BASIC_CONTRIBUTION),2) CONTRIBUTION, round(sum(ALLOCATION_CONTRIBUTION),2) ALLOCATION_CONTRIBUTION ");
            COLS.Append("FROM TK_ILLUSTRATIONDTL_MONTHLY_T ").Append(model.GetWhereCond).Append(" group by POLICY_YEAR) b ");
            COLS.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            COLS.Append("and a.policy_year=b.policy_year  ");
            // Shows years 1 to 9, every fifth year and the final term year. With a term of 23 that
            // is 1–9, 10, 15, 20 and 23. The brackets keep these OR tests apart from the AND
            // conditions.
            COLS.Append("AND  (MOD(a.POLICY_YEAR ,5) = 0 ");
            COLS.Append("OR a.POLICY_YEAR < 10 ");
            COLS.Append("or a.POLICY_YEAR = '").Append(model.PolicyTerm).Append("') ");
            // Only month 12 of each year is taken, so each shown year appears once, with its
            // year-end values.
            COLS.Append("and a.POLICY_MONTH = 12 ");
            COLS.Append("ORDER BY a.POLICY_YEAR");

            return DB.ExecuteQuery(COLS.ToString(), model.GetWhereParams);
        }
    }
}
