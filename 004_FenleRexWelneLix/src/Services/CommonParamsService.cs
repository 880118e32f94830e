/*
 * Serves lookup and setup data to screens as DataTables. Most methods build one Oracle SELECT and
 * run it through DB.ExecuteQuery, and a few writes go through DB.ExecuteDML, either directly or
 * inside a TransactionHandler body. GetOrgParameterNew is a dispatcher keyed by a setup-name
 * string: it routes each name to a private reader or to the generic GetOrgParameter builder.
 * Shared state is small. GetAgentHierarchy builds up two instance tables across its recursion, and
 * GetGeneralParameterDesc memoizes descriptions in a static dictionary shared by every instance.
 * Values reach SQL either as bound OracleParameters or pasted into the text, and EscapeLiteral
 * doubles the quotes of pasted strings in the write paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data.OleDb;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Controllers;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.DordaTia.Models;





namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Holds no input of its own: callers pass a CommonParamsDataModel or BaseDTO whose OrgId,
    /// AppId and other fields drive each query. Most methods are independent; the exceptions are
    /// the two DataTable fields used by GetAgentHierarchy and the static Cache_Descriptions.
    /// </summary>
    public class CommonParamsService
    {
        /// <summary>
        /// Output table of GetAgentHierarchy: one row whose columns are the primary agent, then an
        /// Overriding Id-n and Overriding-n Name pair per supervisor. It lives on the instance and
        /// nothing in this class clears it, so each hierarchy lookup expects a fresh service
        /// instance.
        /// </summary>
        DataTable DtResponse = new DataTable();
        /// <summary>
        /// Working table for GetAgentHierarchy. Each recursive step merges its single agent row
        /// here, so after the walk row 0 is the starting agent and each later row is the next
        /// supervisor up.
        /// </summary>
        DataTable DtAgentHierarchy = new DataTable();

        /// <summary>
        /// Generic single-table reader that produces select Columns from TableName where
        /// ORG_ID=:ORG_ID followed by ExtraClause. Only ORG_ID is bound; TableName, Columns and
        /// ExtraClause go in as text. ExtraClause must therefore continue the WHERE, e.g. " and
        /// ACTIVE='Y' " gives ... where ORG_ID=:ORG_ID  and ACTIVE='Y'. An empty clause returns
        /// every row of the organization.
        /// </summary>
        private DataTable GetOrgParameter(CommonParamsDataModel model, string TableName, string ExtraClause, string Columns = "*")
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };

            StringBuilder c = new StringBuilder("select ");
            c.Append(Columns).Append(" from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);

            return DB.ExecuteQuery(c.ToString(), _params);
        }

        /// <summary>
        /// Same builder as the CommonParamsDataModel overload. It takes a BaseDTO so
        /// GetOrgParameterNew can pass its model straight through.
        /// </summary>
        private DataTable GetOrgParameter(BaseDTO model, string TableName, string ExtraClause, string Columns = "*")
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };

            StringBuilder c = new StringBuilder("select ");
            c.Append(Columns).Append(" from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);

            return DB.ExecuteQuery(c.ToString(), _params);
        }

        /// <summary>
        /// Returns the loss types of the org and application with an IS_DEATH column. That column
        /// starts as the literal 'N' on every row and is then set row by row below.
        /// </summary>
        private DataTable GetLossType(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId)
            };
            string septsReport = "SELECT a.LOSS_TYPE_CODE,a.TITLE,'N'as IS_DEATH FROM GP_LOSS_TYPE_SETUP_T a WHERE A.ORG_ID=:ORG_ID and A.APPLICATION_ID=:APPLICATION_ID";
            DataTable septsReportData = DB.ExecuteQuery(septsReport, _params);
            // One extra COUNT query runs per loss type, so 20 loss types mean 21 queries in all. A
            // loss type is marked IS_DEATH 'Y' when at least one of its mapped benefit names
            // matches a benefit type flagged DEATH_BENEFIT='Y'. The change stays in the returned
            // DataTable; nothing is written back.
            foreach (DataRow dr in septsReportData.Rows)
            {
                // Because B.DEATH_BENEFIT='Y' sits in the WHERE, only mappings whose benefit type
                // row exists and is a death benefit are counted.
                string ss = "SELECT COUNT(*) FROM LOSS_TYPE_BENEFIT_TYPE_MAP_T A " +
                "LEFT JOIN BENEFIT_TYPE_T B ON(A.ORG_ID = B.ORG_ID AND A.BENEFIT_NAME = B.BENEFIT_TYPE_CODE AND A.APPLICATION_ID = B.APPLICATION_ID)" +
                "WHERE A.ORG_ID = " + model.OrgId + " AND A.APPLICATION_ID = " + model.AppId + " AND A.LOSS_TYPE_CODE = " + dr["LOSS_TYPE_CODE"].ToString() + " AND B.DEATH_BENEFIT = 'Y'";
                // COUNT(*) always returns exactly one row, so Rows[0][0] is present even when
                // nothing matches; zero leaves IS_DEATH at 'N'.
                int Count = Convert.ToInt32(DB.ExecuteQuery(ss).Rows[0][0].ToString());
                if (Count > 0)
                {
                    dr["IS_DEATH"] = 'Y';
                }
            }
            return septsReportData;
        }

        /// <summary>
        /// Reads the LOSS_NATURE of one loss type in the org and application. The parameter array
        /// follows the order of the placeholders in the SQL, as it does throughout this class.
        /// </summary>
        public DataTable GetLossNature(string OrgId, string AppId, string LossTypeCode)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("LOSS_TYPE_CODE", LossTypeCode),
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("APPLICATION_ID", AppId)
            };
            string query = "SELECT a.LOSS_NATURE FROM GP_LOSS_TYPE_SETUP_T a where a.LOSS_TYPE_CODE=:LOSS_TYPE_CODE and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID";
            return DB.ExecuteQuery(query, _params);
        }
        /// <summary>
        /// Same result as GetUserPartner, but takes the ids as arguments and places them into the
        /// SQL text instead of binding them.
        /// </summary>
        public DataTable GetUserPartnerMapping(int OrgId, int UserId)
        {
            string query = "SELECT A.*, B.PARTNER_NAME FROM USER_PARTNER_MAPPING_T A LEFT JOIN AM_PARTNER_T B ON A.PARTNER_ID = B.PARTNER_ID AND A.ORG_ID = B.ORG_ID where A.USER_ID='" + UserId + "' and A.ORG_ID=" + OrgId;
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Partner mappings of the logged-in user within the org. The left join keeps a mapping row
        /// with a null PARTNER_NAME when the partner record is absent.
        /// </summary>
        public DataTable GetUserPartner(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USER_ID", model.LoggedUserId), new OracleParameter("ORG_ID", model.OrgId) };
            string query = "SELECT A.*, B.PARTNER_NAME FROM USER_PARTNER_MAPPING_T A LEFT JOIN AM_PARTNER_T B ON A.PARTNER_ID = B.PARTNER_ID AND A.ORG_ID = B.ORG_ID where A.USER_ID=:USER_ID and A.ORG_ID=:ORG_ID";
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// All rating scale details of the org, sorted so the details of each RATING_ID stay
        /// together in DISPLAY_ORDER.
        /// </summary>
        public DataTable GetAllRatingDetail(string OrgId)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) };
            var c = new StringBuilder("select * from HR_RATING_SCALE_DETAILS_T WHERE ORG_ID=:ORG_ID").Append(" ORDER BY RATING_ID ASC,DISPLAY_ORDER ASC");
            return DB.ExecuteQuery(c.ToString(), _params);
        }


        /// <summary>
        /// Returns every value of model.ValueSetId in VALUE_ID order, with no ACTIVE or org filter.
        /// </summary>
        public DataTable GetValueSetValueOnSubStandard(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("VALUESET_ID", model.ValueSetId) };
            var c = new StringBuilder("select * from PF_VALUESET_VALUES_T WHERE VALUESET_ID=:VALUESET_ID").Append(" ORDER BY VALUE_ID ASC");
            return DB.ExecuteQuery(c.ToString(), _params);
        }

        /// <summary>
        /// Looks up the detail of the 'LOSS NATURE' general-parameter setup whose ABBREVIATION
        /// equals the LossTypeCode argument. It returns that abbreviation aliased as LOSS_NATURE,
        /// with its description and default tag. Only active detail rows are returned, ordered by
        /// description.
        /// </summary>
        public DataTable GetLossNatureDescription(string OrgId, string AppId, string LossTypeCode)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID", AppId),
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("ABBREVIATION", LossTypeCode)
            };
            string query =
                @"SELECT b.ABBREVIATION as LOSS_NATURE,b.DESCRIPTION as LOSS_NATURE_DESC, DEFAULT_TAG FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b
            where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID=:APPLICATION_ID and a.ORG_ID=:ORG_ID              \r\n            " +
            "and a.SETUP_NAME='LOSS NATURE' and b.ABBREVIATION=:ABBREVIATION and b.ACTIVE='Y'  order by b.DESCRIPTION";
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// Causes of loss mapped to one loss type in the org and application, with description and
        /// short name.
        /// </summary>
        public DataTable GetCauseOfLoss(string OrgId, string AppId, string LossTypeCode)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("LOSS_TYPE_CODE", LossTypeCode),
                new OracleParameter("APPLICATION_ID", AppId)
            };
            string query =
                @"select a.CAUSE_OF_LOSS_CODE,a.DESCRIPTION,a.SHORT_NAME from LT_CAUSES_OF_LOSS_MAPPING_T a
                where a.ORG_ID=:ORG_ID and a.LOSS_TYPE_CODE=:LOSS_TYPE_CODE and a.application_id=:APPLICATION_ID";
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// Benefits attached to one insured item, joined to the benefit setup for description and
        /// age band; DISTINCT folds repeated attachments of the same benefit.
        /// </summary>
        public DataTable GetBenefitCode(string OrgId, string AppId, string InsuredId, string LossNature)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ITEM_NO", InsuredId),
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("APPLICATION_ID", AppId)
            };
            StringBuilder query = new StringBuilder(
                @"select distinct b.BENEFIT_CODE, b.BENEFIT_DESC, b.AGE_FROM, b.AGE_TO from GLAS_DOC_INSURED_BENEFIT_T a, GLAS_BENEFIT_SETUP_T b
                where a.ORG_ID = b.ORG_ID  and a.BENEFIT_CODE = b.BENEFIT_CODE and a.APPLICATION_ID = b.APPLICATION_ID
                and a.ITEM_NO=:ITEM_NO and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID ");

            // LossNature picks the nature filter. "A" keeps benefits whose NATURE_CODE is the
            // accident code or the both code, and "N" keeps the life code or the both code. Any
            // other value, including null, adds no nature filter. The codes come from
            // ProjectGlobalValues and are quoted into the text.
            if (LossNature == "A")
            {
                query.Append(" and (b.NATURE_CODE='").Append(ProjectGlobalValues.BENEFIT_NATURE_ACCIDENT).Append("' OR b.NATURE_CODE='").
                    Append(ProjectGlobalValues.BENEFIT_NATURE_BOTH).Append("')");
            }
            else if (LossNature == "N")
            {
                query.Append(" and (b.NATURE_CODE='").Append(ProjectGlobalValues.BENEFIT_NATURE_LIFE).Append("' OR b.NATURE_CODE='").
                    Append(ProjectGlobalValues.BENEFIT_NATURE_BOTH).Append("')");
            }
            // The ordering is appended after the optional filter so that it always ends the
            // statement.
            query.Append(" order by b.BENEFIT_CODE");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Distinct benefits referenced by any GHAS_DOC_BENEFIT_T row of the org and application,
        /// with description and age band, ordered by benefit code.
        /// </summary>
        public DataTable GetGHBenefitCode(string OrgId, string AppId, string InsuredId)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("APPLICATION_ID", AppId)
            };
            StringBuilder query = new StringBuilder(
                @"select distinct b.BENEFIT_CODE, b.BENEFIT_DESC, b.AGE_FROM, b.AGE_TO from GHAS_DOC_BENEFIT_T a, GLAS_BENEFIT_SETUP_T b
                where a.ORG_ID = b.ORG_ID  and a.GH_BENEFIT_CODE = b.BENEFIT_CODE and a.APPLICATION_ID = b.APPLICATION_ID
                 and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID ");
            query.Append(" order by b.BENEFIT_CODE");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Reads the detail rows of one named general-parameter setup. Both the header and the
        /// detail must be active, and a null ACTIVE counts as 'N'.
        /// </summary>
        public DataTable GetFromGeneralParameter(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) , new OracleParameter("APPLICATION_ID", model.AppId) ,new OracleParameter("SETUP_NAME" , model.SetupName)};
            string c = "GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b";
            string condition = "where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID   ";
            // DBSyntax.NVL supplies the null-replacement function name that is placed before each
            // parenthesized pair.
            condition += "and a.SETUP_NAME=:SETUP_NAME and " + DBSyntax.NVL + "(b.ACTIVE,'N') ='Y' and " + DBSyntax.NVL +  "(a.ACTIVE,'N')='Y' ";
            // OrderBySeq 0 sorts alphabetically by description; any other value, positive or
            // negative, sorts by the configured DISPLAY_ORDER.
            if (model.OrderBySeq == 0)
            {
                condition += " order by b.DESCRIPTION ";
            }
            else
            {
                condition += " order by b.DISPLAY_ORDER ";
            }
            // Mandatory details get a marker appended to the description: DESCRIPTION 'Cash' with
            // MANDATORY_TAG 'Y' comes back as 'Cash (*)'. A null tag counts as 'N' and leaves the
            // text unchanged. MANDATORY_TAG itself is also returned, so callers need not parse the
            // marker.
            string columns = "b.CODE,b.ABBREVIATION, case when " + DBSyntax.NVL + "(b.MANDATORY_TAG,'N')='Y' then " + DBSyntax.NVL +  "(b.DESCRIPTION,'')||' (*)' else b.DESCRIPTION end as DESCRIPTION, DEFAULT_TAG, SHORT_CODE,b.MANDATORY_TAG ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Same active-detail lookup as GetFromGeneralParameter, but without the CODE column or the
        /// mandatory marker, and with a fixed sort.
        /// </summary>
        public DataTable GetFromGeneralParameterNumberBased(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("SETUP_NAME", model.SetupName) };
            string c = "GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b";
            string condition = "where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID   ";
            // Sorting NVL(DEFAULT_TAG,'E') descending puts 'Y' rows first, then 'N', then untagged
            // rows treated as 'E'. Within each group ABBREVIATION is compared as text, so '9'
            // comes before '10' in descending order.
            condition += "and a.SETUP_NAME=:SETUP_NAME and " + DBSyntax.NVL + "(b.ACTIVE,'N') ='Y' and " + DBSyntax.NVL +  "(a.ACTIVE,'N')='Y'  order by  " + DBSyntax.NVL +  "(DEFAULT_TAG,'E') desc, to_char(b.ABBREVIATION) desc   ";
            

            string columns = "b.ABBREVIATION,b.DESCRIPTION, DEFAULT_TAG, SHORT_CODE ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Returns CODE and DESCRIPTION of the active details of one setup, with header and detail
        /// both required to be active, in no set order.
        /// </summary>
        public DataTable GetFromGeneralParameterCodeBased(string ORG_ID, string APP_ID, string SETUP_NAME)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", ORG_ID) , new OracleParameter("APPLICATION_ID", APP_ID) ,new OracleParameter("SETUP_NAME" , SETUP_NAME)};

            string query = "SELECT B.CODE,B.DESCRIPTION FROM GEN_PARAM_SETUPHD_T A  ";
            query += " LEFT JOIN GEN_PARAM_SETUP_DTL_T B ON a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID";
            query += " WHERE A.ORG_ID=:ORG_ID AND A.APPLICATION_ID=:APPLICATION_ID AND A.SETUP_NAME=:SETUP_NAME and " + DBSyntax.NVL + "(b.ACTIVE,'N') ='Y' and " + DBSyntax.NVL + "(a.ACTIVE,'N')='Y' ";
            
            
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// Like GetFromGeneralParameterNumberBased but ordered only by the default tag. The default
        /// detail ('Y') comes first, and the order within each tag group is left to the database.
        /// </summary>
        public DataTable GetFromGeneralParameterDefault(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("SETUP_NAME", model.SetupName) };
            string c = "GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b";
            string condition = "where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID  ";
            condition += "and a.SETUP_NAME=:SETUP_NAME and " + DBSyntax.NVL + "(b.ACTIVE,'N') ='Y' and " + DBSyntax.NVL +  "(a.ACTIVE,'N')='Y'  order by  " + DBSyntax.NVL +  "(DEFAULT_TAG,'E') desc   ";


            string columns = "b.ABBREVIATION,b.DESCRIPTION, DEFAULT_TAG, SHORT_CODE ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Lists every fiscal year of the org with its DEFAULT_TAG, in no set order.
        /// </summary>
        private DataTable GetFiscalYearData(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };
            string c = "GL_FISCAL_YEAR_SETUP_T a";
            string condition = "where a.ORG_ID=" + model.OrgId.ToString();
            string columns = "a.FISCAL_YEAR,a.DEFAULT_TAG ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Lists the org's fiscal years whose YEAR_END_FLAG is 'N', with a null flag treated as
        /// 'N'.
        /// </summary>
        private DataTable GetYearEndFiscalYear(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };
            string c = "GL_FISCAL_YEAR_SETUP_T a";
            string condition = "where a.ORG_ID=" + model.OrgId.ToString() + "and " + DBSyntax.NVL + "(YEAR_END_FLAG,'N')='N'";
            string columns = "a.FISCAL_YEAR ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Returns each distinct document submission date of the org as text in the
        /// DD_MON_YYYY_DASH format.
        /// </summary>
        public DataTable GetSubmissionDate(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };

            string query = "SELECT DISTINCT  TO_CHAR(SUBMIT_DATE ,'" + DateFormats.DD_MON_YYYY_DASH + "') SUBMIT_DATE FROM IL_DOC_HEADER_T WHERE ORG_ID ='" + model.OrgId + "'  ORDER BY SUBMIT_DATE ";


            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// States of one country ordered by STATE_CODE, including inactive ones; ACTIVE is returned
        /// so callers can filter.
        /// </summary>
        public DataTable GetState(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode) };
            string c = " COUNTRY_STATE_T CST  ";
            string condition = " Where CST.COUNTRY_CODE= :COUNTRY_CODE  ORDER BY CST.STATE_CODE ASC";
            string columns = "distinct CST.COUNTRY_CODE,  CST.STATE_CODE, CST.STATE_NAME, SHORT_CODE,ACTIVE ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Active medical tests of the org with a combined label. The 'MEDICAL TYPE' header is
        /// joined on org and setup name, and its detail row is picked by matching ABBREVIATION to
        /// the test's MEDICAL_TYPE.
        /// </summary>
        private DataTable GetMedicalTests(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };
            string c = " IL_MEDICAL_TEST_SETUP_T MT  ";
            string join = " left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=MT.ORG_ID ";
            join+=" and gen_paramhd.SETUP_NAME='MEDICAL TYPE' ";
            join+=" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= MT.MEDICAL_TYPE ";
            string condition = " Where MT.ORG_ID= :ORG_ID AND MT.ACTIVE='Y'  ORDER BY MT.MEDICAL_TEST_CODE DESC";
            // MEDICAL_SERVICE_DESC joins the type description and the test description with ' - ',
            // e.g. 'Lab' and 'Blood Sugar' give 'Lab - Blood Sugar'.
            string columns = "distinct MT.MEDICAL_TEST_CODE,MT.MEDICAL_TYPE,(gen_paramdtl.DESCRIPTION ||' - ' || MT.DESCRIPTION) AS MEDICAL_SERVICE_DESC, MT.DESCRIPTION, MT.ACTIVE";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(join).Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Holiday list of the org ordered by date. HOLD_DATE is returned as text in the DD_MM_YYYY
        /// display format, and again as yyyy-mm-dd under HOLDLIDAY_DATE. Every raw column is
        /// returned as well through b.*.
        /// </summary>
        public DataTable GridData(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };

            string c = " HOLIDAY_T b  ";

            string condition = " where b.ORG_ID= :ORG_ID order by b.HOLD_DATE ";
            string columns = "b.HOLIDAY_NAME as HolidayName,to_char(b.HOLD_DATE,'" + DateFormats.DD_MM_YYYY + "') as HOLD_DATE,to_char(b.HOLD_DATE,'yyyy-mm-dd') as HOLDLIDAY_DATE, b.* ";


            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Cities of one state within a country, by name, including inactive rows.
        /// </summary>
        public DataTable GetCity(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode), new OracleParameter("STATE_CODE", model.StateCode) };
            string c = " COUNTRY_CITY_T CCT  ";
            string condition = " Where CCT.COUNTRY_CODE= :COUNTRY_CODE AND CCT.STATE_CODE = :STATE_CODE   ORDER BY CCT.CITY_NAME ASC";
            string columns = "distinct COUNTRY_CODE,  STATE_CODE, CITY_CODE, CITY_NAME,ACTIVE ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Active cities of a whole country regardless of state. Here ACTIVE is compared with '1'.
        /// </summary>
        public DataTable GetCityAgainstCountryCode(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode) };
            string c = " COUNTRY_CITY_T CCT  ";
            string condition = " Where CCT.COUNTRY_CODE= :COUNTRY_CODE AND ACTIVE='1' ORDER BY CCT.CITY_NAME ASC";
            string columns = "distinct COUNTRY_CODE,  STATE_CODE, CITY_CODE, CITY_NAME,ACTIVE ";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Active value sets of the org and application, by description. The WHERE text comes from
        /// DB.GetWhereFromParam, built from the same parameter array that is then bound.
        /// </summary>
        private DataTable GetValueSets(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) , new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ACTIVE", "Y") };
            string c = "PF_VALUESETS_T";
            string condition = DB.GetWhereFromParam(_params)+ " order by VALUESET_DESC";
            string columns = "VALUESET_ID,VALUESET_DESC";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Applications with ACTIVE '1', sorted by APPLICATION_DESC descending.
        /// </summary>
        public DataTable GetApplications()
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };
            string c = "SM_APPLICATION_SETUPHD_T";
            string condition = "where ACTIVE= :ACTIVE  order by APPLICATION_DESC desc";
            string columns = "APPLICATION_ID,APPLICATION_DESC";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// Applications mapped to one tariff in the org, with their descriptions. The left join
        /// keeps a mapping whose application row is absent, with a null description.
        /// </summary>
        public DataTable CustomQueryForTariffApplicationMapping(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(
                @"SELECT a.APPLICATION_ID, b.APPLICATION_DESC,a.TARIFF_CODE FROM TARIFF_APPLICATION_MAP_T a LEFT JOIN SM_APPLICATION_SETUPHD_T b ON a.APPLICATION_ID=b.APPLICATION_ID
            WHERE a.TARIFF_CODE =" + model.TariffCode.ToString() + "  AND a.ORG_ID = '" + model.OrgId.ToString() + "'");

            return DB.ExecuteQuery(query.ToString());

        }

        /// <summary>
        /// Issues the same query as GetApplications and returns the same rows.
        /// </summary>
        public DataTable GetApplcaitoonMapping()
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };
            string c = "SM_APPLICATION_SETUPHD_T";
            string condition = "where ACTIVE= :ACTIVE  order by APPLICATION_DESC desc";
            string columns = "APPLICATION_ID,APPLICATION_DESC";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }

        /// <summary>
        /// First level of the event cascade: the event groups of the org. GetEventCategories
        /// narrows by group, and GetEventSetups by group and category.
        /// </summary>
        private DataTable GetEventGroups(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };
            StringBuilder c = new StringBuilder("SELECT a.GROUP_CODE,a.DESCRIPTION FROM IL_EVENT_GROUP_SETUP_T a");
            c.Append(" where a.ORG_ID = :ORG_ID ORDER BY a.GROUP_CODE");
            return DB.ExecuteQuery(c.ToString(), _params);
        }

        /// <summary>
        /// Categories under one event group; the chosen CATEGORY_CODE feeds GetEventSetups.
        /// </summary>
        public DataTable GetEventCategories(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("GROUP_CODE", model.GroupCode) };
            StringBuilder c = new StringBuilder("SELECT a.CATEGORY_CODE,a.DESCRIPTION FROM IL_EVENT_CATEGORY_SETUP_T a");
            c.Append(" WHERE a.ORG_ID =:ORG_ID AND a.GROUP_CODE =:GROUP_CODE ORDER BY a.CATEGORY_CODE");
            return DB.ExecuteQuery(c.ToString(), _params);
        }
        /// <summary>
        /// Events for an org, group and category, ordered by EVENT_CODE.
        /// </summary>
        public DataTable GetEventSetups(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("GROUP_CODE", model.GroupCode), new OracleParameter("CATEGORY_CODE", model.CategoryCode) };
            StringBuilder c = new StringBuilder("SELECT a.EVENT_CODE,a.DESCRIPTION FROM IL_EVENT_SETUP_T a");
            c.Append(" WHERE a.ORG_ID =:ORG_ID AND a.GROUP_CODE=:GROUP_CODE AND a.CATEGORY_CODE=:CATEGORY_CODE");

            c.Append(" ORDER BY EVENT_CODE");
            return DB.ExecuteQuery(c.ToString(), _params);
        }
        
        /// <summary>
        /// Values with ACTIVE '1' from every value set, ordered by description; VALUESET_ID is
        /// returned so callers can group them.
        /// </summary>
        public DataTable GetValueSetValues()
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };
            string c = "PF_VALUESET_VALUES_T";
            string condition = "where ACTIVE= :ACTIVE order by VALUE_DESC";
            string columns = "VALUESET_ID,VALUE_ID,VALUE_DESC,VALUE_SCORE";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }
        /// <summary>
        /// Returns the active value-set values used by the fields of one form, with model.p1 as the
        /// form id.
        /// </summary>
        public DataTable GetFormValueSet(CommonParamsDataModelForPost model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("FORM_ID", model.p1),
                new OracleParameter("ACTIVE", "Y")
            };
            StringBuilder query = new StringBuilder("SELECT * FROM PF_VALUESET_VALUES_T WHERE VALUESET_ID IN (");
            // p2 equal to "CustomFrom" (exact, case-sensitive) reads the custom form field
            // mapping; anything else, including null, reads the form task mapping. Both branches
            // end so that the same ON and WHERE tail lines up with the text appended below.
            if (model.p2 == "CustomFrom")
                query.Append(" SELECT B.VALUE_SET_ID FROM HCM.CUSTOM_FORMS_SETUP_T  A  INNER JOIN HCM.CUSTOM_FORM_FIELDS_MAPPING_T B");
            else
                query.Append(" SELECT B.VALUE_SET_ID FROM HCM.FORM_SETUP_T  A INNER JOIN HCM.FORM_TASK_MAPPING_T B");

            // Closes the IN subquery before the ACTIVE filter, so ACTIVE applies to the value rows
            // rather than to the forms.
            query.Append("  ON (A.FORM_ID=B.FORM_ID) WHERE A.FORM_ID=:FORM_ID) AND ACTIVE=:ACTIVE");
         
            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Active custom form field types (ACTIVE '1'), by description.
        /// </summary>
        public DataTable GetCustomFormFieldTypes()
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };

            string c = "TK_FORM_FIELDS_TYPE_T";
            string condition = "where ACTIVE= :ACTIVE  order by FIELD_TYPE_DESC";
            string columns = "FIELD_TYPE_ID,FIELD_TYPE_DESC";

            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }
        /// <summary>
        /// Active task stages of the org, read through the generic builder.
        /// </summary>
        public DataTable GetTaskStage(CommonParamsDataModel model)
        {
            return this.GetOrgParameter(model, "TASK_STAGE_T", " and ACTIVE='Y' ");
        }

        /// <summary>
        /// Email templates of the application, newest TEMPLATE_ID first, with no org filter.
        /// </summary>
        private DataTable GetEmailTemplateName(BaseDTO model)
        {
            string query = @"select * from EMAIL_TEMPLATES_T where APPLICATION_ID=:APPLICATION_ID order by TEMPLATE_ID desc ";

            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID", model.AppId),
            };

            return DB.ExecuteQuery(query, _params);

        }
        /// <summary>
        /// Employees of the org with one fixed EMPLOYEESTATUS. Each is labelled as number, first,
        /// middle and last name joined by single spaces, e.g. number E12 with names A, B, C gives
        /// 'E12 A B C'.
        /// </summary>
        private DataTable GetActiveEmployees(int OrgId)
        {
            string query = "select EMPLOYEEID,EMPLOYEENUMBER,EMPLOYEENUMBER||' ' ||FIRSTNAME||' '||MIDDLENAME||' '|| LASTNAME AS NAME from employee WHERE EMPLOYEESTATUS='6065' AND ORG_ID=" + OrgId;
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Returns the Gender column of one employee as text. GetOrgParameterNew uses it to trim
        /// the leave types it returns.
        /// </summary>
        private string GetEmployeeGender(int OrgId , string employeeId)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("EMPLOYEEID", employeeId), new OracleParameter("ORG_ID", OrgId) };
            string query = "select Gender from employee WHERE EMPLOYEEID=:EMPLOYEEID AND ORG_ID=:ORG_ID";
            DataTable dt = DB.ExecuteQuery(query, _params);
            // A missing employee stops the request with a CustomException rather than returning a
            // blank gender.
            if (dt.Rows.Count == 0) throw new CustomException("Employee Gender Not Saved.");

            return dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// Stores the logo path on the org setup row inside a TransactionHandler body, after
        /// EscapeLiteral has doubled any quotes in the path.
        /// </summary>
        public void SaveOrganizationAttachment(CommonParamsDataModel model, String file_path)
        {

            TransactionHandler Zth = new TransactionHandler();
            TransactionHandler.TransactionBody trb = delegate (OracleCommand command)
            {
                string query = "Update TK_ORGANIZATION_SETUP_T  ";
                query += " set LOGO_IMAGE='" + EscapeLiteral(file_path) + "'";
                query += " where org_id=" + model.OrgId.ToString();
                DB.ExecuteDML(query, command);
            };
            Zth.ExecuteTransaction(trb);
        }

        /// <summary>
        /// Stores an attachment path on one document printing setup row, keyed by org, application
        /// and DOC_PRINTING_CODE.
        /// </summary>
        public void SaveDocPrintingAttachment(CommonParamsDataModel model, String file_path)
        {

            TransactionHandler Zth = new TransactionHandler();
            TransactionHandler.TransactionBody trb = delegate (OracleCommand command)
            {
                string query = "Update DOC_PRINTING_SETUP_T  ";
                query += " set ATTACHMENT='" + EscapeLiteral(file_path) + "'";
                query += " where org_id=" + model.OrgId.ToString() + " and APPLICATION_ID=" + model.AppId.ToString() + " and DOC_PRINTING_CODE=" + model.DOC_PRINTING_CODE +" ";
                DB.ExecuteDML(query, command);
            };
            Zth.ExecuteTransaction(trb);
        }

        /// <summary>
        /// Stores an attachment path on one underwriting requirement detail row, keyed by org and
        /// REQ_DTL_CODE.
        /// </summary>
        public void SaveUnderwritingRequirementsSetupAttachment(CommonParamsDataModel model, String file_path)
        {

            TransactionHandler Zth = new TransactionHandler();
            TransactionHandler.TransactionBody trb = delegate (OracleCommand command)
            {
                string query = "Update GLAS_UNDWT_REQ_DTL_SETUP_T  ";
                query += " set ATTACHMENT='" + EscapeLiteral(file_path) + "'";
                query += " where org_id=" + model.OrgId.ToString() + " and REQ_DTL_CODE=" + model.REQ_DTL_CODE + " ";
                DB.ExecuteDML(query, command);
            };
            Zth.ExecuteTransaction(trb);
        }

        /// <summary>
        /// Returns the description of one active general-parameter detail, memoized in
        /// Cache_Descriptions.
        /// </summary>
        public string GetGeneralParameterDesc(int OrgId, int AppId, string SetupName, string DetailCode)
        {
            // The cache key is the four values run together: setup 'BANK TYPE', org 1, application
            // 8 and code 'C' give 'BANK TYPE18C'.
            StringBuilder sbCacheCode = new StringBuilder(SetupName).Append(OrgId).Append(AppId).Append(DetailCode);
            string cachedDescription = null;
            // Reads and inserts lock the shared static dictionary, since Dictionary does not
            // support concurrent writers. The database query runs outside the lock, so a slow read
            // does not hold up other callers.
            lock (Cache_Descriptions)
            {
                Cache_Descriptions.TryGetValue(sbCacheCode.ToString(), out cachedDescription);
            }
            // A cached empty string is not null, so a code that was once not found keeps returning
            // "" without another query for as long as the entry stays in the dictionary.
            if (cachedDescription != null) return cachedDescription;
            else
            {
                OracleParameter[] _params = new OracleParameter[] { new OracleParameter("SETUP_NAME", SetupName), new OracleParameter("ABBREVIATION", DetailCode) };
                StringBuilder query = new StringBuilder("select DESCRIPTION from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ");
                // AppId and OrgId are ints and go into the text as quoted digits; SETUP_NAME and
                // ABBREVIATION are bound.
                query.Append("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID='").Append(AppId).Append("' and a.ORG_ID='").Append(OrgId).Append("'  ");
                query.Append("and a.SETUP_NAME=:SETUP_NAME and b.ACTIVE='Y' and ABBREVIATION=:ABBREVIATION ");

                DataTable dt = DB.ExecuteQuery(query.ToString(), _params);
                if (dt.Rows.Count > 0)
                {
                    lock (Cache_Descriptions)
                    {
                        // Another thread may add the same key between the unlocked query and this
                        // lock; the ContainsKey check keeps Add from throwing on the duplicate.
                        if (!Cache_Descriptions.ContainsKey(sbCacheCode.ToString()))
                            Cache_Descriptions.Add(sbCacheCode.ToString(), dt.Rows[0][0].ToString());
                    }
                    return dt.Rows[0][0].ToString();
                }
                else
                {
                    // Misses are cached as "" too, so repeated lookups of an unknown code cost one
                    // query in total.
                    lock (Cache_Descriptions)
                    {
                        if (!Cache_Descriptions.ContainsKey(sbCacheCode.ToString()))
                            Cache_Descriptions.Add(sbCacheCode.ToString(), "");
                    }
                    return "";
                }
            }
        }

        /// <summary>
        /// Policy numbers of the org. Only the exact role text "agent" narrows the list to policies
        /// created by the current user name and sorts them. Every other role, including a null
        /// role, gets all of the org's policies unsorted.
        /// </summary>
        public DataTable GetTravelPolicyOfCurrentUser(CommonParamsDataModel model)
        {
            List<OracleParameter> _params = new List<OracleParameter>();
            string c = " TRAVLE_POLICY_T TP ";
            String condition = " Where TP.ORG_ID='" + model.OrgId.ToString() + "'";
            string currentUserRole = model.LoggedUserRole;
            if (currentUserRole == "agent")
            {
                condition = condition + " AND TP.CREATED_BY = :CREATED_BY   ORDER BY TP.POLICY_NUMBER ASC";
                _params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            }
            string columns = " POLICY_NUMBER ";
            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params.ToArray());
        }

        /// <summary>
        /// Returns the role description of the current user name in one application. It returns ""
        /// when no mapping exists or ROLE_DESC is null. With several mapped roles the first row
        /// returned wins, and no ORDER BY fixes which one that is.
        /// </summary>
        public string GetRoleOfTheUser(string APPLICATION_ID)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("APPLICATION_ID", APPLICATION_ID), new OracleParameter("USERNAME", UserGlobals.GetUserName()) };
            string c = " SM_USER_ROLE_MAPPING_T A LEFT JOIN SM_ROLE_SETUP_T B ON(B.ROLE_ID = A.ROLE_ID) LEFT JOIN SM_USERS_T U ON(U.USERID = A.USERID) ";
            String condition = " WHERE A.APPLICATION_ID=:APPLICATION_ID AND U.USERNAME=:USERNAME";
            string columns = " B.ROLE_DESC ";
            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            DataTable temp = DB.ExecuteQuery(sb.ToString(), _params);
            if (temp.Rows.Count > 0)
                if (temp.Rows[0][0] != DBNull.Value)
                    return temp.Rows[0][0].ToString();

            return "";

        }

        /// <summary>
        /// Active users mapped to the org, with FULLNAME in the form 'USERNAME (FIRST LAST)'. The
        /// mapping table's USERID is matched against the user's USERNAME.
        /// </summary>
        private DataTable GetOrgUsers(BaseDTO model)
        {
            string query = "select b.USERID,b.USERNAME, ( b.USERNAME || ' (' || b.FIRST_NAME || ' ' || b.LAST_NAME||')') FULLNAME from SM_USERS_T  b inner join SM_USER_ORG_MAPPING_T tk on (b.USERNAME=tk.USERID)" +
                " where b.ACTIVE='1' and tk.org_id='" + model.OrgId + "' order by b.USERNAME";
            return DB.ExecuteQuery(query);
        }


        /// <summary>
        /// Returns the user's row only when IMPERSONATE_ALLOW is 'Y'. An empty table means the user
        /// does not exist or does not allow impersonation.
        /// </summary>
        public DataTable GetImpersonateUser(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERNAME", model.User) };
            string query = "select * from SM_USERS_T where USERNAME = :USERNAME and IMPERSONATE_ALLOW = 'Y' ";
            return DB.ExecuteQuery(query, _params);
        }

        /// <summary>
        /// Email templates of the org and application. TEMPLATE_BODY_OTHER_LANG is replaced from
        /// the messages that ZealMessageUtility.GetUrduMessages returns for the org.
        /// </summary>
        private DataTable GetEmailTemplatesData(BaseDTO model)
        {
            List<EmailMessageDataModel> Messages = ZealMessageUtility.GetUrduMessages(model.OrgId.ToString() ?? "");

            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
            };

            var query = "select ORG_ID,TEMPLATE_ID,APPLICATION_ID,TEMPLATE_TYPE_ID,TEMPLATE_NAME,TEMPLATE_SUBJECT,TEMPLATE_BODY,TEMPLATE_BODY_OTHER_LANG from EMAIL_TEMPLATES_T " + DB.GetWhereFromParam(_params);

            var data = DB.ExecuteQuery(query, _params);
            // Each row takes the BODY of every message with the same TEMPLATE_ID, so when two
            // messages share an id the later one in the list wins; rows with no match keep the
            // database value. TEMPLATE_ID must parse as an int, or Convert.ToInt32 throws.
            foreach (DataRow row in data.Rows)
            {
                foreach (EmailMessageDataModel message in Messages)
                {
                    if (message.TEMPLATE_ID == Convert.ToInt32(row["TEMPLATE_ID"].ToString()))
                    {
                        row["TEMPLATE_BODY_OTHER_LANG"] = message.BODY;
                    }

                }
            }
            return data;
        }

        /// <summary>
        /// Union of two lists in one shape. Real users are tagged USER_TYPE 'U'. General-parameter
        /// detail rows are tagged 'R', with DESCRIPTION filling both USERID and LAST_NAME and
        /// ABBREVIATION acting as USERNAME. USERID goes through to_char so the union columns line
        /// up as text, and UNION drops exact duplicate rows.
        /// </summary>
        private DataTable GetAllUsers(BaseDTO model)
        {
            string c = "SM_USERS_T b";
            string columns = "to_char(b.USERID) USERID, b.USERNAME, b.FIRST_NAME, b.LAST_NAME, 'U' USER_TYPE";
            string condition = " union select DESCRIPTION USERID, ABBREVIATION USERNAME, '' FIRST_NAME,DESCRIPTION LAST_NAME, 'R' USER_TYPE from GEN_PARAM_SETUP_DTL_T where APPLICATION_ID=1 and SETUP_ID=2 and ACTIVE='1' ";


            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Active users of the org whose USER_ROLE is exactly 'agent', ordered by USERID.
        /// </summary>
        private DataTable GetOrgUsersWithRoleAgent(BaseDTO model)
        {
            string query = "select b.USERID,b.USERNAME from SM_USERS_T  b inner join SM_USER_ORG_MAPPING_T tk on (b.USERNAME=tk.USERID)" +
                " where b.ACTIVE='1' and tk.org_id='" + model.OrgId + "' and b.USER_ROLE='agent' order by b.USERID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Same as GetOrgUsersWithRoleAgent, for USER_ROLE 'branch_admin'.
        /// </summary>
        private DataTable GetOrgUsersWithRoleBranchAdmin(BaseDTO model)
        {
            string query = "select b.USERID,b.USERNAME from SM_USERS_T  b inner join SM_USER_ORG_MAPPING_T tk on (b.USERNAME=tk.USERID)" +
                " where b.ACTIVE='1' and tk.org_id='" + model.OrgId + "' and b.USER_ROLE='branch_admin' order by b.USERID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Reports whether the document header table has at least one row for the org, master
        /// reference and endorsement number.
        /// </summary>
        public bool IsAlterationExist(string orgId, string masterRefNo, int endorsementNo)
        {
            bool isAlterationExist = false;

            TransactionHandler Zth = new TransactionHandler();
            // The delegate sets the captured local, which is read after ExecuteTransaction
            // returns; if the delegate never runs, the method answers false.
            TransactionHandler.TransactionBody trb = delegate (OracleCommand command)
            {

                string query = "Select count(*) from il_doc_header_t where ORG_ID=:ORG_ID and master_ref_no=:MASTER_REF_NO and endorsement_no=:ENDORSEMENT_NO ";
                OracleParameter[] paramSet = new OracleParameter[]
                    { new OracleParameter("ORG_ID", orgId), 
                    new OracleParameter("MASTER_REF_NO", masterRefNo), 
                    new OracleParameter("ENDORSEMENT_NO", endorsementNo)};
                // COUNT(*) returns one row, so Rows[0][0] always exists; the count is parsed
                // through the ToInt32 string extension.
                int empId = DB.ExecuteQuery(query, paramSet, command).Rows[0][0].ToString().ToInt32();
                if (empId > 0) isAlterationExist = true;
            };
            Zth.ExecuteTransaction(trb);

            return isAlterationExist;
        }

        /// <summary>
        /// Branches of partner records with IS_PARTNER=0 in the org, aliased BRANCH_ID and
        /// BRANCH_DESC, the same column names the 'Branch' setup returns in GetOrgParameterNew.
        /// </summary>
        private DataTable GetAgencyBranch(BaseDTO model)
        {
            StringBuilder query = new StringBuilder("SELECT APBT.PARTNER_BRANCH_ID BRANCH_ID ,APBT.PARTNER_BRANCH_NAME BRANCH_DESC FROM AM_PARTNER_T APT LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON");
            query.Append(" APT.ORG_ID=APBT.ORG_ID AND APT.PARTNER_ID=APBT.PARTNER_ID WHERE APT.IS_PARTNER=0 AND APBT.ORG_ID=" + model.OrgId);
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Designations available for a channel and model, labelled 'description(Level: n)', e.g.
        /// 'Manager(Level: 2)'.
        /// </summary>
        public DataTable GetDesignation(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), 
            new OracleParameter("APP_ID", model.AppId), new OracleParameter("CHANNEL_ID", model.ChannelId), new OracleParameter("MODEL_ID", model.ModelId) };

            StringBuilder query = new StringBuilder("select d.DESIGNATION_ID,( b.DESCRIPTION ||'(Level: '||d.DESIGNATION_LEVEL ||')') DESIGNATION");
            query.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_DESIGNATION_T d");
            query.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON d.ORG_ID=AADT.ORG_ID AND d.DESIGNATION_ID=AADT.DESIGNATION_ID");
            query.Append(" WHERE a.ORG_ID=b.ORG_ID AND b.ORG_ID=d.ORG_ID AND a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=d.DESIGNATION_NAME");
            query.Append(" and d.ORG_ID= :ORG_ID and a.APPLICATION_ID=:APP_ID and a.SETUP_NAME='DESIGNATION'");
            query.Append(" AND AADT.CHANNEL_ID=:CHANNEL_ID AND AADT.MODEL_ID=:MODEL_ID");
            // Several agents can hold the same designation; GROUP BY collapses their rows to one
            // row per designation.
            query.Append(" GROUP BY d.DESIGNATION_ID,d.DESIGNATION_LEVEL,b.DESCRIPTION");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Vehicle makes of the org; GetCarModel takes a MAKE_ID from this list.
        /// </summary>
        public DataTable GetCarMake(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId)};

            StringBuilder query = new StringBuilder("SELECT MAKE_ID, MAKE_NAME");
            query.Append(" FROM AM_VEHICLE_MAKE_T");
            query.Append(" WHERE ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Models of one vehicle make in the org.
        /// </summary>
        public DataTable GetCarModel(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), 
            new OracleParameter("MAKE_ID", model.MakeId) };

            StringBuilder query = new StringBuilder("SELECT MODEL_ID,MODEL_NAME");
            query.Append(" FROM AM_VEHICLE_MODEL_T");
            query.Append(" WHERE ORG_ID=:ORG_ID and MAKE_ID=:MAKE_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Returns DESIGNATION_ID once for each compensation row of that designation, so the row
        /// count shows whether compensation exists.
        /// </summary>
        public DataTable GetCompensationId(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("DESIGNATION_ID", model.DesignationId) };

            StringBuilder query = new StringBuilder("SELECT DESIGNATION_ID");
            query.Append(" FROM AM_COMPENSATION_T");
            query.Append(" WHERE ORG_ID=:ORG_ID and DESIGNATION_ID=:DESIGNATION_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Active benefit types of the org and application, sorted by title.
        /// </summary>
        private DataTable GettingBenefitType(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.AppId) };

            StringBuilder query = new StringBuilder("SELECT a.BENEFIT_TYPE_CODE,a.BENEFIT_TYPE_TITLE");
            query.Append(" FROM BENEFIT_TYPE_T a");
            query.Append(" WHERE a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.ACTIVE='Y' order by a.BENEFIT_TYPE_TITLE");

            return DB.ExecuteQuery(query.ToString(), _params);
        } 

        /// <summary>
        /// Distribution models of one channel in the org.
        /// </summary>
        public DataTable GetModel(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), 
            new OracleParameter("CHANNEL_ID", model.ChannelId) };

            StringBuilder query = new StringBuilder("SELECT MODEL_ID,MODEL_NAME");
            query.Append(" FROM AM_CHANNEL_MODEL_T");
            query.Append(" WHERE ORG_ID=:ORG_ID AND CHANNEL_ID=:CHANNEL_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Partners linked to one channel; the inner join drops links whose partner record is
        /// absent.
        /// </summary>
        public DataTable GetChannelPartner(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), 
            new OracleParameter("CHANNEL_ID", model.ChannelId) };

            StringBuilder query = new StringBuilder("SELECT APCT.PARTNER_ID, APT.PARTNER_NAME");
            query.Append(" FROM AM_PARTNER_CHANNEL_T APCT");
            query.Append(" INNER JOIN  AM_PARTNER_T APT ON APCT.ORG_ID = APT.ORG_ID AND APCT.PARTNER_ID = APT.PARTNER_ID ");
            query.Append(" WHERE APCT.ORG_ID=:ORG_ID AND APCT.CHANNEL_ID=:CHANNEL_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Walks an agent's supervisor chain recursively and flattens it into one row. Example:
        /// agent 10 reports to 20, who reports to 30 with no supervisor. The walk merges rows 10,
        /// 20 and 30, and the result holds Primary Id 10, Overriding Id-1 20 and Overriding Id-2
        /// 30. If any agent in the chain is not found, the walk stops before the flattening step
        /// and the table has no columns.
        /// </summary>
        public DataTable GetAgentHierarchy(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("AGENT_ID", model.AgentId) };
            StringBuilder query = new StringBuilder("SELECT AGT.AGENT_NAME,AGDT.AGENT_ID,AGDT.SUPERVISOR_ID FROM AM_AGENT_DESIGNATION_T AGDT INNER JOIN AM_AGENT_T AGT ON AGDT.AGENT_ID=AGT.AGENT_ID");
            // Partner, channel, model and org come from the caller and stay the same at every
            // level of the walk; only AGENT_ID changes.
            query.Append(" WHERE AGDT.PARTNER_ID=" + model.PartnerId + " AND AGDT.CHANNEL_ID=" + model.ChannelId + " AND AGDT.MODEL_ID=" + model.ModelId + " AND AGDT.AGENT_ID=:AGENT_ID AND AGDT.ORG_ID=" + model.OrgId);

            DataTable dt = DB.ExecuteQuery(query.ToString(), _params);
            DataRow dtRow = dt.Rows.Count > 0 ? dt.Rows[0] : null;

            if (dtRow != null)
            {
                // Merge appends this level's row to the growing chain, so the order of the calls
                // sets the chain's order, starting agent first.
                DtAgentHierarchy.Merge(dt);
                // A non-null SUPERVISOR_ID means there is another level, so the method recurses
                // with the same filters and the supervisor as AgentId. The recursive call returns
                // the same DtResponse instance, so its return value is not needed here.
                if (!dtRow.IsNull("SUPERVISOR_ID"))
                {
                    int id = Convert.ToInt32(dtRow["SUPERVISOR_ID"]);
                    CommonParamsDataModel Model = new CommonParamsDataModel
                    {
                        PartnerId = model.PartnerId,
                        ChannelId = model.ChannelId,
                        ModelId = model.ModelId,
                        AgentId = id.ToString(),
                        OrgId =  model.OrgId

                    };
                    GetAgentHierarchy(Model);
                }
                else if (dtRow.IsNull("SUPERVISOR_ID"))
                {
                    // The top of the chain has been reached, so the flattened row is built. Column
                    // 1 of the collected rows is AGENT_ID and column 0 is AGENT_NAME, following
                    // the SELECT order.
                    for (int i = 0; i < DtAgentHierarchy.Rows.Count; i++)
                    {
                        // The first iteration creates the Primary columns and the single output
                        // row that later iterations fill in.
                        if (i == 0)
                        {
                            DtResponse.Columns.Add("Primary Id", typeof(string));
                            DtResponse.Columns.Add("Primary Name", typeof(string));
                            DtResponse.Rows.Add(
                                   DtAgentHierarchy.Rows[0][1].ToString(),
                                   DtAgentHierarchy.Rows[0][0].ToString()
                             );
                        }
                        // Each supervisor i gets its own numbered pair of columns, added only when
                        // missing, and its values are written into row 0.
                        if (i > 0)
                        {
                            string Id = "Overriding Id-" + i;
                            string Name = "Overriding-" + i + " Name";
                            if (!DtResponse.Columns.Contains(Id))
                            {
                                DtResponse.Columns.Add(Id, typeof(string));
                            }

                            if (!DtResponse.Columns.Contains(Name))
                            {
                                DtResponse.Columns.Add(Name, typeof(string));
                            }
                            DtResponse.Rows[0][Id] = DtAgentHierarchy.Rows[i][1].ToString();
                            DtResponse.Rows[0][Name] = DtAgentHierarchy.Rows[i][0].ToString();
                        }
                    }

                }
            }
            return DtResponse;
        }

        /// <summary>
        /// Scheme setup details of the org and application, default-tagged details first. The (+)
        /// outer joins keep the header even with no detail rows, and NVL(B.active,'1') lets that
        /// detail-less row pass the active filter.
        /// </summary>
        public DataTable GetSchemesDetailData(BaseDTO model)
        {
            StringBuilder query = new StringBuilder("select b.ABBREVIATION, b.DESCRIPTION, b.DISPLAY_ORDER, a.SETUP_ID ");
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ");
            query.Append(" where a.ORG_ID= b.ORG_ID(+) and a.APPLICATION_ID=b.APPLICATION_ID(+) and a.SETUP_ID=b.SETUP_ID(+) and a.APPLICATION_ID='" + model.AppId + "' and a.ORG_ID='" + model.OrgId + "' and a.SETUP_NAME='SCHEME SETUP' AND nvl(B.active,'1') ='1'  order by  nvl(DEFAULT_TAG,'E') desc  ");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Tariff setup rows for one SP_CODE. CONTACT_PERSON_NAME is the client title description,
        /// a space, then the contact person. Titles come from the 'CLIENT TITLE' setup of
        /// model.AppId.
        /// </summary>
        public DataTable CustomQueryTariffSetup(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("SP_CODE", model.SP_CODE) };
            StringBuilder query = new StringBuilder("select C.DESCRIPTION ||' '||a.contact_person as CONTACT_PERSON_NAME,A.* from TARIFF_SETUP_T A");
            query.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T B ON (A.ORG_ID=B.ORG_ID AND B.APPLICATION_ID="+model.AppId+" AND B.SETUP_NAME='CLIENT TITLE')");
            query.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T C ON (B.ORG_ID=C.ORG_ID AND B.APPLICATION_ID=C.APPLICATION_ID AND B.SETUP_ID=C.SETUP_ID AND A.CONTACT_PERSON_TITLE=C.ABBREVIATION)");
            query.Append(" where a.org_id=" + model.OrgId + " and a.SP_CODE=:SP_CODE");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Addresses of one entity, with SP_CODE used as ENTITY_CODE, each with its address type
        /// description from the 'ADDRESS TYPE' setup. Addresses whose type has no matching detail
        /// row are left out by the join conditions.
        /// </summary>
        public DataTable GetClientBranchAddressData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ENTITY_TYPE", model.ENTITY_TYPE), new OracleParameter("ENTITY_CODE", model.SP_CODE) };
            StringBuilder query = new StringBuilder("select a.ORG_ID,a.SERIAL_NO, a.ENTITY_TYPE, a.ENTITY_CODE, a.ADDRESS_TYPE, a.ADDRESS1, a.ADDRESS2, a.CITY_CODE, a.STATE_CODE, a.COUNTRY_CODE, a.ZIP_CODE, a.PHONE1, a.MOBILE_PHONE, a.HOME_PHONE, a.OFFICE_PHONE");
            query.Append(" ,a.PHONE2, a.FAX1, a.FAX2, a.EMAIL, a.WEBSITE, c.DESCRIPTION ADDRESS_TYPE_DESC ");
            query.Append(" from ENTITY_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
            query.Append(" where a.ENTITY_TYPE=:ENTITY_TYPE ");
            query.Append(" and a.ENTITY_CODE=:ENTITY_CODE ");
            query.Append(" and b.ORG_ID='" + model.OrgId + "' ");
            query.Append(" and b.SETUP_NAME='ADDRESS TYPE' ");
            query.Append(" and a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            query.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
            query.Append(" and b.APPLICATION_ID = '" + model.AppId + "'");
            query.Append(" order by a.ADDRESS_TYPE");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Medical test tariffs of one effective date code in the org, with the test's description
        /// and the service type description.
        /// </summary>
        public DataTable GetMedicalTestTariffData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("EFFECTIVE_DATE_CODE", model.EffectiveDateCode) };
            StringBuilder query = new StringBuilder("select a.ORG_ID,b.DESCRIPTION,c.DESCRIPTION as SERVICE_TYPE_DESC,a.MEDICAL_SERIVICE_TYPE,a.MEDICAL_TEST_NAME,a.MEDICAL_TEST_CODE,a.TEST_RATE,a.REMARKS ");
            // MEDICAL_TEST_NAME holds the test code as text, so the join compares it with to_char
            // of MEDICAL_TEST_CODE; it also requires the service type to match the test's
            // MEDICAL_TYPE.
            query.Append(" from MEDICAL_TEST_TARIFF_T a left join il_medical_test_setup_t b on a.medical_test_name = To_char(b.medical_test_code) and a.medical_serivice_type=b.medical_type ");
            query.Append(" left join GEN_PARAM_SETUPHD_T p on a.ORG_ID=p.ORG_ID AND p.SETUP_NAME='MEDICAL TYPE' ");
            query.Append(" left join GEN_PARAM_SETUP_DTL_T c on p.ORG_ID = c.ORG_ID and p.APPLICATION_ID = c.APPLICATION_ID and p.SETUP_ID = c.SETUP_ID  and a.MEDICAL_SERIVICE_TYPE= c.ABBREVIATION ");
            query.Append(" WHERE a.ORG_ID='" + model.OrgId + "' ");
            query.Append(" and a.EFFECTIVE_DATE_CODE=:EFFECTIVE_DATE_CODE ");
            query.Append(" order by a.MEDICAL_TEST_NAME");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Commission share rows of one commission cycle, with model.SerialNo bound as
        /// COMMISSION_CYCLE_ID. The inner joins drop rows whose agent or document type record is
        /// missing.
        /// </summary>
        public DataTable GetSharesData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COMMISSION_CYCLE_ID", model.SerialNo) };
            StringBuilder query = new StringBuilder("select SERIAL_NO,COMMISSION_CYCLE_ID, DOCUMENT_NO,a.DOCUMENT_TYPE,a.ORG_ID,d.DESCRIPTION,a.AGENT_CODE,AGENCY_TYPE,a.SHARES,b.AGENT_NAME,a.PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.COMMISSION_RATE, a.COMMISSION_FLAT_AMT,a.COMMISSION_AMOUNT,a.AGENCY_TYPE,a.BRANCH_ID,GROSS_CONTRIBUTION");
            query.Append("  from GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID = a.AGENT_CODE and a.ORG_ID = b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d on(a.DOCUMENT_TYPE = d.DOCUMENT_TYPE and a.ORG_ID = d.ORG_ID)");
            query.Append(" where a.COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Banks of the org with the bank type description from the 'BANK TYPE' setup; the outer
        /// joins keep banks that have no description.
        /// </summary>
        private DataTable GetBankSetup(BaseDTO model)
        {
            string query = "select WHT.ORG_ID, WHT.BANK_CODE, wht.BANK_NAME, WHT.ABBREVIATION, WHT.BANK_TYPE, det.DESCRIPTION BANKTYPE ";
            query += " from GL_BANK_SETUP_T WHT ";
            query += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id =  " + model.AppId.ToString() + "  and STH.SETUP_NAME = 'BANK TYPE'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det on det.ORG_ID = sth.ORG_ID and det.Application_id = STH.Application_id and det.SETUP_ID = sth.SETUP_ID  and det.ABBREVIATION = WHT.BANK_TYPE";
            query += " Where WHT.Org_Id=" + model.OrgId.ToString();
            return DB.ExecuteQuery(query.ToString());

        }

        /// <summary>
        /// Branches of one bank with branch type, country, state and city descriptions attached
        /// through outer joins.
        /// </summary>
        public DataTable GetBranchSetup(CommonParamsDataModel model)
        {
            string query = "select WHT.BRANCH_NAME, WHT.BANK_CODE,wht.BRANCH_CODE ,wht.BRANCH_ADDRESS, wht.CONTACT_PERSON, det.DESCRIPTION BRANXH_DESCRIPTION, WHT.BRANCH_TYPE, WHT.CONTACT_NUMBER, wht.FAX_NUMBER, wht.EMAIL,    det3.COUNTRY_DESC ,  WHT.STATE, wht.COUNTRY,   det1.STATE_NAME, wht.CITY, det2.CITY_NAME,   det.DESCRIPTION BANKTYPE ";
            query += " from GL_BANK_BRANCH_SETUP_T WHT ";
            query += " Inner join  GL_BANK_SETUP_T bs on wHT.ORG_ID = BS.ORG_ID and BS.BANK_CODE = WHT.BANK_CODE ";
            query += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id =  " + model.AppId.ToString() + "  and STH.SETUP_NAME = 'BANK BRANCH TYPE'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det on det.ORG_ID = sth.ORG_ID and det.Application_id  = sth.Application_id and det.SETUP_ID = sth.SETUP_ID  and det.ABBREVIATION =WHT.BRANCH_TYPE";
            query += " left outer join  COUNTRY  det3 on det3.COUNTRY_CODE  = wht.COUNTRY ";
            query += " left outer join  COUNTRY_STATE_T  det1 on det1.COUNTRY_CODE  = wht.COUNTRY AND WHT.STATE = DET1.STATE_CODE";
            // The city join converts the branch's STATE and CITY with to_number, so those columns
            // must hold numeric text for this query to run.
            query += " left outer join  COUNTRY_CITY_T  det2 on det2.COUNTRY_CODE  = wht.COUNTRY and det2.STATE_CODE =to_number(wht.STATE)  and det2.CITY_CODE=to_number(wht.CITY)  ";
            query += " where WHT.ORG_ID = " + model.OrgId.ToString() + " AND WHT.BANK_CODE =" + model.BankCode.ToString();
            return DB.ExecuteQuery(query.ToString());

        }

        /// <summary>
        /// Accounts of one bank branch, with account type and status descriptions from the 'ACCOUNT
        /// TYPE' and 'ACCOUNT STATUS' setups and the GL account description.
        /// </summary>
        public DataTable GetBankAccount(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("BRANCH_CODE", model.BranchCode) };
            string query = "select WHT.ORG_ID,WHT.BANK_CODE , wht.BRANCH_CODE, wht.ACCOUNT_CODE, WHT.IBAN,  ACCOUNT_TITLE,  wht.ACCOUNT_TYPE, det.Description ACCOUNT_DESC, det1.Description ACCOUTSTATUS, wht.COA_CODE,  coa.COA_DESC, wht.ACCOUNT_STATUS";
            query += " from Gl_BANK_ACCOUNT_T WHT ";
            query += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = " + model.AppId.ToString() + " and STH.SETUP_NAME = 'ACCOUNT TYPE'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det on det.ORG_ID = sth.ORG_ID and det.Application_id =STH.Application_id  and det.SETUP_ID = sth.SETUP_ID  and det.ABBREVIATION =WHT.ACCOUNT_TYPE";
            query += " left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = " + model.AppId.ToString() + " and STH1.SETUP_NAME = 'ACCOUNT STATUS'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det.Application_id =STH.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION =WHT.ACCOUNT_STATUS";
            query += " left outer join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = wht.org_id  and coa.coa_code = wht.COa_COde  ";
            query += " WHERE wht.ORG_ID = " + model.OrgId.ToString() + " and WHT.BANK_CODE=" + model.BankCode.ToString() + " and wht.BRANCH_CODE=:BRANCH_CODE";

            return DB.ExecuteQuery(query.ToString(), _params);

        }

        /// <summary>
        /// Voucher types mapped to one bank branch, with their descriptions from GL_VOUCHER_TYPE_T.
        /// </summary>
        public DataTable GetAdviceAccount(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("BRANCH_CODE", model.BranchCode) };
            string query = "select b.VOUCHER_DESCRIPTION,a.VOUCHER_CODE,a.ACTIVE,a.ACCOUNT_CODE,a.BRANCH_CODE,a.BANK_CODE,a.ORG_ID";
            query += " from GL_ACCOUNT_ADVICE_MAPING_T a ";
            query += " Inner join GL_VOUCHER_TYPE_T b on  a.org_id = b.ORG_ID and b.VOUCHER_TYPE = a.VOUCHER_CODE ";
            query += " WHERE a.ORG_ID = " + model.OrgId.ToString() + " and a.BANK_CODE=" + model.BankCode.ToString() + " and a.BRANCH_CODE=:BRANCH_CODE";

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Cheque series of one account and voucher code at a bank branch. ACTIVE 'Y' shows as
        /// 'Yes' and anything else as 'No', and the start date is returned as text in DD_MM_YYYY.
        /// </summary>
        public DataTable GetCheques(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("BRANCH_CODE", model.BranchCode),
                new OracleParameter("ACCOUNT_CODE", model.BankAccountCode),
                new OracleParameter("VOUCHER_CODE", model.VoucherCode)
            };
            string query = "select ORG_ID, BANK_CODE, BRANCH_CODE, ACCOUNT_CODE, CHEQUE_SERIES_NO, STARTING_NO, ENDING_NO, CURRENT_NO, to_char(EFFECITVE_START_DATE, '" + DateFormats.DD_MM_YYYY + "') EFFECITVE_START_DATE, Case ACTIVE When 'Y'  then 'Yes' Else 'No' End ACTIVEDESC, ACTIVE,VOUCHER_CODE";
            query += " from GL_CHEQUE_SERIES_T WHT ";
            query += " WHERE ORG_ID=" + model.OrgId.ToString() + " and WHT.BANK_CODE=" + model.BankCode.ToString() + " and wht.BRANCH_CODE=:BRANCH_CODE ANd WHT.ACCOUNT_CODE = :ACCOUNT_CODE and VOUCHER_CODE=:VOUCHER_CODE ";

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Chart-of-account level definitions of the org: the id, description and length of each
        /// level.
        /// </summary>
        public DataTable GetCOAStructure(CommonParamsDataModel model)
        {
            string query = "select  WHT.ORG_ID, WHT.LEVEL_ID,WHT.LEVEL_DESCRIPTION, WHT.LEVEL_LENGTH ";
            query += " from COA_LEVEL_DEFINITION_T WHT ";
            query += " where WHT.ORG_ID = " + model.OrgId.ToString();

            return DB.ExecuteQuery(query.ToString());
        }


        /// <summary>
        /// Dimension mappings of one COA code, with each dimension's name.
        /// </summary>
        public DataTable GetCOADMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COA_CODE", model.COA_CODE) };
            string query = "select dm.*,ds.DIMENSION_NAME from DIMENSION_SETUP_T ds left join COA_DIMENSION_MAPPING_T dm";
            query += " on ds.ORG_ID = dm.ORG_ID AND ds.DIMENSION_ID = dm.DIMENSION_ID ";
            query += " where ds.ORG_ID = " + model.OrgId.ToString() + " and  COA_CODE = :COA_CODE";
            return DB.ExecuteQuery(query.ToString(), _params);

        }

        /// <summary>
        /// Every bank account of the org. It works like GetBankAccount but is not limited to one
        /// bank or branch, and it also carries the bank and branch names.
        /// </summary>
        private DataTable GetCompanyBankAccount(BaseDTO model)
        {
            string query = "select WHT.ORG_ID,WHT.BANK_CODE ,GBST.BANK_NAME, wht.BRANCH_CODE,GBBST.BRANCH_NAME, wht.ACCOUNT_CODE, WHT.IBAN,  ACCOUNT_TITLE,  wht.ACCOUNT_TYPE, det.Description ACCOUNT_DESC, det1.Description ACCOUTSTATUS, wht.COA_CODE,  coa.COA_DESC, wht.ACCOUNT_STATUS,WHT.BANK_ACCOUNT_TYPE,WHT.BANK_ACCOUNT_CODE";
            query += " from Gl_BANK_ACCOUNT_T WHT ";
            query += " left outer join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = " + model.AppId.ToString() + " and STH.SETUP_NAME = 'ACCOUNT TYPE'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det on det.ORG_ID = sth.ORG_ID and det.Application_id =STH.Application_id  and det.SETUP_ID = sth.SETUP_ID  and det.ABBREVIATION =WHT.ACCOUNT_TYPE";
            query += " left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = " + model.AppId.ToString() + " and STH1.SETUP_NAME = 'ACCOUNT STATUS'";
            query += " left outer join  GEN_PARAM_SETUP_DTL_T  det1 on det1.ORG_ID = sth.ORG_ID and det.Application_id =STH.Application_id and det1.SETUP_ID = sth1.SETUP_ID  and det1.ABBREVIATION =WHT.ACCOUNT_STATUS";
            query += " left outer join CHART_OF_ACCOUNT_GL_T coa on  coa.ORG_ID = wht.org_id  and coa.coa_code = wht.COa_COde  ";
            query += " left outer join GL_BANK_SETUP_T GBST ON WHT.ORG_ID = GBST.ORG_ID AND WHT.BANK_CODE = GBST.BANK_CODE ";
            query += " left outer join GL_BANK_BRANCH_SETUP_T GBBST ON WHT.ORG_ID = GBBST.ORG_ID AND WHT.BANK_CODE = GBBST.BANK_CODE AND WHT.BRANCH_CODE = GBBST.BRANCH_CODE ";
            query += " WHERE wht.ORG_ID = " + model.OrgId.ToString() + "";
            return DB.ExecuteQuery(query.ToString());

        }

        /// <summary>
        /// Same query as GetAdviceAccount.
        /// </summary>
        public DataTable GetCompanyAdviceAccount(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("BRANCH_CODE", model.BranchCode) };
            string query = "select b.VOUCHER_DESCRIPTION,a.VOUCHER_CODE,a.ACTIVE,a.ACCOUNT_CODE,a.BRANCH_CODE,a.BANK_CODE,a.ORG_ID";
            query += " from GL_ACCOUNT_ADVICE_MAPING_T a ";
            query += " Inner join GL_VOUCHER_TYPE_T b on  a.org_id = b.ORG_ID and b.VOUCHER_TYPE = a.VOUCHER_CODE ";
            query += " WHERE a.ORG_ID = " + model.OrgId.ToString() + " and a.BANK_CODE=" + model.BankCode.ToString() + " and a.BRANCH_CODE=:BRANCH_CODE";

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Like GetCheques, but the account code comes from model.AccountCode and ACTIVE '1', not
        /// 'Y', maps to 'Yes'.
        /// </summary>
        public DataTable GetCompanyCheques(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("BRANCH_CODE", model.BranchCode),
                new OracleParameter("ACCOUNT_CODE", model.AccountCode),
                new OracleParameter("VOUCHER_CODE", model.VoucherCode)
            };
            string query = "select ORG_ID, BANK_CODE, BRANCH_CODE, ACCOUNT_CODE, CHEQUE_SERIES_NO, STARTING_NO, ENDING_NO, CURRENT_NO, to_char(EFFECITVE_START_DATE, '" + DateFormats.DD_MM_YYYY + "') EFFECITVE_START_DATE, Case ACTIVE When '1'  then 'Yes' Else 'No' End ACTIVEDESC, ACTIVE,VOUCHER_CODE";
            query += " from GL_CHEQUE_SERIES_T WHT ";
            query += " WHERE ORG_ID=" + model.OrgId.ToString() + " and WHT.BANK_CODE=" + model.BankCode.ToString() + " and wht.BRANCH_CODE=:BRANCH_CODE and WHT.ACCOUNT_CODE = :ACCOUNT_CODE and VOUCHER_CODE=:VOUCHER_CODE ";


            return DB.ExecuteQuery(query.ToString(), _params);
        }


        /// <summary>
        /// Country rights of the logged-in user, with the user id compared case-insensitively
        /// through upper().
        /// </summary>
        public DataTable GetUserCountryMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.LoggedUserId) };
            string query = "select a.COUNTRY_ID, a.USERID, b.COUNTRY_DESC, a.ACTIVE ";
            query += " from USER_COUNTRY_WISE a, COUNTRY b where a.COUNTRY_ID = b.COUNTRY_CODE ";
            query += " and upper(USERID) = upper(:USERID) order by a.COUNTRY_ID ";
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Index rights of model.User, compared case-insensitively.
        /// </summary>
        public DataTable GetUserIndexMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USER_NAME", model.User) };
            string query = "select a.INDEX_CODE,b.INDEX_NAME,a.ACTIVE,a.USER_NAME ";
            query += " from USER_INDEX_MAPPING a, INDEX_SETUP_T b where a.INDEX_CODE = b.INDEX_CODE ";
            query += " and upper(USER_NAME) = upper(:USER_NAME) order by a.INDEX_CODE ";
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Organizations the logged-in user is mapped to, matched case-insensitively on USERID.
        /// </summary>
        public DataTable GetUserOrgMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.LoggedUserId) };
            string query = "select a.ORG_ID,b.ORG_DESC,a.USERID ";
            query += " from SM_USER_ORG_MAPPING_T a, tk_organization_setup_t b where a.ORG_ID = b.ORG_ID ";
            query += " and upper(USERID) = upper(:USERID) order by a.ORG_ID ";
            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Branches the logged-in user is mapped to inside the current org, with org and branch
        /// descriptions.
        /// </summary>
        public DataTable GetUserBranchMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.LoggedUserId) };
            string query = "select a.ORG_ID,b.ORG_DESC,a.USERID, a.BRANCH_ID, c.BRANCH_DESC ";
            query += " from SM_USER_BRANCH_MAPPING_T a, tk_organization_setup_t b, TK_BRANCH_SETUP_T c ";
            query += " where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.BRANCH_ID = c.BRANCH_ID ";
            query += " and upper(USERID) = upper(:USERID) and a.ORG_ID='" + model.OrgId.ToString() + "' order by a.ORG_ID ";
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Company tickers mapped to the logged-in user, by symbol.
        /// </summary>
        public DataTable GetUserTickerMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.LoggedUserId) };
            string query = "select USERID,a.COMPANY_SYMBOL,b.COMPANY_CIK, b.COMPANY_NAME ";
            query += " from USERTICKERMAP a, COMPANY_SETUP b where a.COMPANY_CIK = b.COMPANY_CIK ";
            query += " and upper(USERID) = upper(:USERID) order by a.COMPANY_SYMBOL";
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Reporting structures assigned to model.User, each with its country name; the structure
        /// must exist for the same country as the assignment.
        /// </summary>
        public DataTable GetUserReportingStructureMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USER_NAME", model.User) };
            string query = "select a.COUNTRY_CODE,c.COUNTRY_DESC,a.USER_NAME, a.REPORTING_STRUCTURE_CODE, a.USER_NAME, a.ACTIVE, a.USER_TYPE, b.STRUCTURE_NAME ";
            query += " from USER_REPORTING_STRUCTURE_T a, REPORTING_STRUCTURE_MASTER b, COUNTRY c where a.REPORTING_STRUCTURE_CODE = b.STRUCTURE_CODE ";
            query += " and a.COUNTRY_CODE = b.COUNTRY_CODE and b.COUNTRY_CODE = c.COUNTRY_CODE ";
            query += " and upper(USER_NAME) = upper(:USER_NAME) order by c.COUNTRY_DESC ";
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Primary roles of model.User per application, with role and application descriptions; the
        /// user name match is case-insensitive.
        /// </summary>
        public DataTable GetUserPrimaryRoleMapping(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERNAME", model.User) };
            StringBuilder query = new StringBuilder("SELECT ");
            query.Append(" a.ROLE_ID, a.APPLICATION_ID, a.USERID, b.ROLE_DESC, d.APPLICATION_DESC ");
            query.Append(" FROM SM_USER_PRIMARY_ROLE_MAPPING_T a, SM_ROLE_SETUP_T b, SM_USERS_T c, SM_APPLICATION_SETUPHD_T d ");
            query.Append(" WHERE a.ROLE_ID = b.ROLE_ID and a.USERID = c.USERID and a.APPLICATION_ID = d.APPLICATION_ID ");
            query.Append(" and upper(c.USERNAME) = upper(:USERNAME) ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Tax regimes of the org, with ACTIVE 'Y' shown as 'Yes' and anything else as 'No'.
        /// </summary>
        public DataTable GetRegime(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID,WHT.DESCRIPTION, case WHT.ACTIVE when 'Y' then 'Yes' else 'No' end  ACTIVE_VAL,   WHT.ACTIVE";
            query += " from GL_TAX_REGIME_SETUP_T WHT Where ORG_ID =" + model.OrgId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }


        /// <summary>
        /// Taxes of one regime with their TYPE description from the 'TAX TYPE' setup, whose header
        /// is looked up under a fixed application id. The inner joins drop taxes whose type has no
        /// detail row.
        /// </summary>
        public DataTable GetTax(CommonParamsDataModel model)
        {
            string query = "select WHT.REGIME_ID, WHT.ORG_ID, WHT.TAX_CODE, wht.TAX_NAME, WHT.TYPE, case WHT.ACTIVE when 'Y' then 'Yes' else 'No' end  ACTIVE_VAL,   WHT.ACTIVE, WHT.active, det.Description DESCRIPTION";
            query += " from GL_TAX_SETUP_T WHT ";
            query += " Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = " + 8 + " and STH.SETUP_NAME = 'TAX TYPE'";
            query += " Inner join  GEN_PARAM_SETUP_DTL_T  det on det.ORG_ID = sth.ORG_ID and det.SETUP_ID = sth.SETUP_ID  and det.ABBREVIATION =WHT.TYPE";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " and WHT.REGIME_ID=" + model.RegimeId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Jurisdictions under one regime and tax code, with ACTIVE_TAG 'Y' shown as 'Yes'.
        /// </summary>
        public DataTable GetJurisdication(CommonParamsDataModel model)
        {
            string query = "select WHT.REGIME_ID,WHT.ORG_ID, WHT.TAX_CODE,wht.REGIME_ID, wht.JURISDICTION_ID, WHT.JURISDICTION_DESCRIPTION , case WHT.ACTIVE_TAG when 'Y' then 'Yes' else 'No' end  ACTIVE_VAL,   WHT.ACTIVE_TAG";
            query += " from GL_TAX_JURISDICTION_SETUP_T WHT ";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " and WHT.REGIME_ID=" + model.RegimeId.ToString() + " and TAX_CODE=" + model.TaxCode.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Detail rates of one tax and jurisdiction, with dates as 'DD-MON-YY' text and a null
        /// TAX_RECOVERY returned as 0. Details whose COA code has no chart entry are dropped by the
        /// inner join.
        /// </summary>
        public DataTable GetTaxDetail(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.TAX_CODE,  EXEMPTED_AMOUNT, FLAT_AMOUNT, wht.REGIME_ID,  JURISDICTION_ID,wht.TAX_DETAIL_CODE, wht.DESCRIPTION, WHT.COA_CODE, WHT.RATE, TO_CHAR(wht.EFFECTIVE_START_DATE, 'DD-MON-YY') EFFECTIVE_START_DATE , TO_CHAR(wht.EFFECTIVE_END_DATE, 'DD-MON-YY')  EFFECTIVE_END_DATE, coa.COA_DESC, nvl(TAX_RECOVERY,0) TAX_RECOVERY";
            query += " from GL_TAX_SETUP_DETAIL_T WHT ";
            query += " Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.COa_COde and coa.Org_id = wht.org_id ";
            query += " where wht.ORG_ID =" + model.OrgId.ToString() + " and wht.TAX_CODE=" + model.TaxCode.ToString();
            query += " and JURISDICTION_ID=" + model.JurisdictionId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// The methods from here to GetSubLedger each read the GL_TAX_APPLICAPIBILITY_T rows of one
        /// TYPE for a tax detail and join VALUE to the table that describes it. This one reads TYPE
        /// 'Country' and returns the country description.
        /// </summary>
        public DataTable GetCountries(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE,  COUNTRY_DESC, PARENT_KEY";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " Inner Join COUNTRY cnt on WHT.VALUE = CNT.COUNTRY_CODE ";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " AND Type ='Country' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'State': VALUE is matched to a STATE_CODE to get the state name.
        /// </summary>
        public DataTable GetStates(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, STATE_NAME, PARENT_KEY";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " INNER JOIN  COUNTRY_STATE_T cntc on WHT.VALUE = cntc.STATE_CODE";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " and Type ='State' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString();
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// TYPE 'City' rows under one PARENT_KEY, bound as text, with VALUE matched to a CITY_CODE
        /// to get the city name.
        /// </summary>
        public DataTable GetCities(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("PARENT_KEY", model.ParentKey.ToString()) };
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, CTC.CITY_NAME";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " INNER JOIN COUNTRY_CITY_T CTC on ctc.CITY_CODE = WHT.VALUE ";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " and Type ='City' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString() + " and  PARENT_KEY=:PARENT_KEY";
            return DB.ExecuteQuery(query.ToString(), _params);

        }

        /// <summary>
        /// TYPE 'Branch': VALUE is a BRANCH_ID, and the branch description is returned as
        /// DESCRIPTION.
        /// </summary>
        public DataTable GetBranches(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, BRANCH_DESC DESCRIPTION";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " Inner join TK_BRANCH_SETUP_T STH on STH.branCH_ID = WHT.VALUE";
            query += " where WHT.ORG_ID =" + model.OrgId.ToString() + " and Type ='Branch' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'VOUCHER TYPE': VALUE is a voucher type of the same org.
        /// </summary>
        public DataTable GetVoucherType(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, STH.VOUCHER_DESCRIPTION DESCRIPTION";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " Inner join GL_VOUCHER_TYPE_T STH  on STH.ORG_ID = WHT.ORG_ID AND STH.VOUCHER_TYPE= WHT.VALUE ";
            query += " where WHT.ORG_ID=" + model.OrgId.ToString() + " and  Type ='VOUCHER TYPE' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'GLACCOUNT': VALUE is a COA code of the same org.
        /// </summary>
        public DataTable GetGLAccount(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE,  coa.COA_DESC";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " Inner join CHART_OF_ACCOUNT_GL_T coa on  coa.coa_code = wht.VALUE and COA.ORG_ID = WHT.ORG_ID ";
            query += " where WHT.ORG_ID=" + model.OrgId.ToString() + " and Type ='GLACCOUNT' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString() + " And WHT.ORG_ID=" + model.OrgId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'Filer' needs no join: VALUE 'F' reads 'Filer', 'N' reads 'Non Filer', and any
        /// other value 'N/A'.
        /// </summary>
        public DataTable GetFiler(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, case wht.VALUE when 'F' then 'Filer' when 'N' then 'Non Filer' else 'N/A' End FILERDESC";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " where WHT.ORG_ID=" + model.OrgId.ToString() + " and Type ='Filer' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString() + "And WHT.ORG_ID=" + model.OrgId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'Entity': VALUE 'I' reads 'Individual', 'C' reads 'Company', and any other value
        /// 'N/A'.
        /// </summary>
        public DataTable GetEntity(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, case wht.VALUE when 'I' then 'Individual' when 'C' then 'Company' else 'N/A' End ENTITYDESC";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT ";
            query += " where WHT.ORG_ID=" + model.OrgId.ToString() + " and Type ='Entity' and TAX_DETAIL_CODE=" + model.TaxDetailCode.ToString() + " And WHT.ORG_ID=" + model.OrgId.ToString();
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// TYPE 'SLTYPE': VALUE is matched to an active detail of the application's 'SUBLEDGER
        /// TYPE' setup to get its description.
        /// </summary>
        public DataTable GetSubLedger(CommonParamsDataModel model)
        {
            string query = "select WHT.ORG_ID, WHT.REGIME_ID, wht.TAX_CODE,wht.TAX_DETAIL_CODE, wht.JURISDICTION_ID, WHT.TAX_DETAIL_CODE, WHT.TYPE, wht.SERIAL_NUMBER , wht.VALUE, DESCRIPTION SL_DESC ";
            query += " from GL_TAX_APPLICAPIBILITY_T WHT, GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ";
            query += " where WHT.ORG_ID=" + model.OrgId.ToString() + " and  WHT.ORG_ID= a.ORG_ID AND  a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID='" + model.AppId.ToString() + "'  ";
            query += " and Type = 'SLTYPE' and TAX_DETAIL_CODE = " + model.TaxDetailCode.ToString();
            query += " and a.SETUP_NAME='SUBLEDGER TYPE' and b.ACTIVE='Y'";
            query += " and b.ABBREVIATION= WHT.VALUE";
            return DB.ExecuteQuery(query.ToString());
        }


        /// <summary>
        /// Designations of the org and application with both the designation description and the
        /// level description, from the 'DESIGNATION' and 'DESIGNATION LEVEL' setups. A designation
        /// appears only when it has a matching detail row in both setups.
        /// </summary>
        public DataTable GetDesigantion(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("select b.DESCRIPTION DESIGNATION, b.DEFAULT_TAG ,d.DESIGNATION_ID,d.ORG_ID,d.DESIGNATION_NAME,d.DESIGNATION_LEVEL,f.DESCRIPTION D_LEVEL");
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b,AM_DESIGNATION_T d,GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            query.Append(" where a.ORG_ID=b.ORG_ID and b.ORG_ID=d.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID ");
            query.Append(" and a.APPLICATION_ID = '" + model.AppId + "' and a.ORG_ID = '" + model.OrgId + "' and a.SETUP_NAME = 'DESIGNATION'  and b.ABBREVIATION = d.DESIGNATION_NAME");
            query.Append(" and e.ORG_ID=f.ORG_ID and e.ORG_ID=d.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.APPLICATION_ID='" + model.AppId + "' and");
            query.Append("  e.ORG_ID='" + model.OrgId + "' and e.SETUP_NAME = 'DESIGNATION LEVEL'  and f.ABBREVIATION = d.DESIGNATION_LEVEL order by b.DESCRIPTION");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Distinct description of one benefit code, returned only when some group-health document
        /// benefit of the org uses that code.
        /// </summary>
        public DataTable GetBenefitDescription(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("BENEFIT_CODE", model.BenefitCode) };
            StringBuilder query = new StringBuilder("select distinct c.BENEFIT_DESC from GHAS_DOC_BENEFIT_T b, GLAS_BENEFIT_SETUP_T c");
            query.Append("  where b.ORG_ID = c.ORG_ID and b.GH_BENEFIT_CODE = c.BENEFIT_CODE and b.APPLICATION_ID = c.APPLICATION_ID");
            query.Append("  and c.ORG_ID='" + model.OrgId + "' and c.BENEFIT_CODE = :BENEFIT_CODE");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Active sub-benefits (ACTIVE '1') of one benefit in the org and application.
        /// </summary>
        public DataTable GetSubBenefit(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("BENEFIT_CODE", model.BenefitCode) };
            StringBuilder query = new StringBuilder("select a.SUB_BENEFIT_CODE, a.SUB_BENEFIT_DESC from GLAS_SUB_BENEFITS_T a");
            query.Append("  where a.ORG_ID='" + model.OrgId + "' and a.APPLICATION_ID='" + model.AppId + "' and a.BENEFIT_CODE = :BENEFIT_CODE and a.ACTIVE='1' ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Detail lines of one account matrix with debit and credit account descriptions; two
        /// separate joins to the chart of accounts supply the two names.
        /// </summary>
        public DataTable GetAccountDetail(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("MATRIX_ID", model.MatrixId) };
            StringBuilder query = new StringBuilder("select coa_d.COA_DESC DEBIT_COA,coa_c.COA_DESC CREDIT_COA,amd.*  from GL_ACCOUNT_MATRIX_DTL_T amd ");
            query.Append(" LEFT JOIN CHART_OF_ACCOUNT_GL_T coa_d on coa_d.ORG_ID = amd.ORG_ID AND coa_d.COA_CODE = amd.COA_CODE_DEBIT");
            query.Append(" LEFT JOIN CHART_OF_ACCOUNT_GL_T coa_c on coa_c.ORG_ID = amd.ORG_ID AND coa_c.COA_CODE = amd.COA_CODE_CREDIT");
            query.Append(" WHERE amd.ORG_ID = " + model.OrgId + " and amd.MATRIX_ID=:MATRIX_ID");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Competency templates of the org with the rating scale name and the rate formula name.
        /// Status 1 reads 'Active', 2 reads 'In-Active', and anything else 'Select'.
        /// </summary>
        public DataTable GetRelationHeader(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder();
            string altquery = " select distinct  ";
            altquery += "o.ORG_ID, ";
            altquery += "o.COMPETENCY_ID, ";
            altquery += "o.COMPETENCY_NAME, ";
            altquery += "o.COMPETENCY_RATING_SCALE as COMPETENCY_RATING_SCALE, ";
            altquery += "R.RATING_NAME as COMPETENCY_RATING_SCALE_NAME, ";
            altquery += " o.COMPETENCY_RATE_FORMULA as COMPETENCY_RATE_FORMULA, ";
            altquery += " F.DESCRIPTION as COMPETENCY_RATE_FORMULA_NAME, ";
            altquery += "o.COMPETENCY_STATUS as COMPETENCY_STATUS, ";
            altquery += "case when o.COMPETENCY_STATUS = 1 then 'Active' when o.COMPETENCY_STATUS = 2 then 'In-Active' else 'Select' end as COMPETENCY_STATUS_NAME ";
            altquery += " from  HR_COMPETENCY_TEMPLATE_T o ";
            altquery += " LEFT join HR_RATING_SCALE_T r on  O.COMPETENCY_RATING_SCALE = R.RATING_ID  AND O.ORG_ID=R.ORG_ID";
            altquery += " left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID =o.org_id   AND a.APPLICATION_ID=16 and a.SETUP_NAME='RATE FORMULA'";
            // The formula detail is matched on CODE rather than ABBREVIATION, and its header is
            // looked up under a fixed application id.
            altquery += " left join  GEN_PARAM_SETUP_DTL_T f on a.ORG_ID= f.ORG_ID and  a.SETUP_ID=f.SETUP_ID AND a.APPLICATION_ID=f.APPLICATION_ID and O.COMPETENCY_RATE_FORMULA = F.CODE where o.org_id=" + model.OrgId;
            query.Append(altquery);
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Competency list entries of one competency in the org; status is shown the same way as in
        /// GetRelationHeader.
        /// </summary>
        public DataTable GetRelationDetails(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder();
            string altquery = " select distinct ";
            altquery += " o.ORG_ID, ";
            altquery += " o.COMPETENCY_ID, ";
            altquery += " o.COMPETENCY_LIST_ID, ";
            altquery += " o.COMPETENCY_LIST_NAME, ";
            altquery += " o.COMPETENCY_LIST_DESCRIPTION, ";
            altquery += " o.COMPETENCY_LIST_STATUS as COMPETENCY_LIST_STATUS,";
            altquery += " case when o.COMPETENCY_LIST_STATUS = 1 then 'Active' when o.COMPETENCY_LIST_STATUS = 2 then 'In-Active' else 'Select' end as COMPETENCY_LIST_STATUS_NAME ";
            altquery += " from HR_COMPETENCY_LIST_T o ";
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COMPETENCY_ID", model.competencyID) };
            altquery += " where o.COMPETENCY_ID=:COMPETENCY_ID AND o.ORG_ID=" + model.OrgId;
            query.Append(altquery);
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Document statuses allowed for one transaction type code in the org, by status code.
        /// </summary>
        public DataTable GetSatausMapping(CommonParamsDataModel model)
        {
            string query = "select a.ORG_ID,a.STATUS_CODE, a.TYPE_CODE, b.STATUS_DESC ";
            query += " from IL_TRANS_TYPE_STATUS_MAP_T a, IL_DOC_STATUS_SETUP_T b ";
            query += " where  a.STATUS_CODE = b.STATUS_CODE and a.org_id = b.Org_id ";
            query += " and b.ORG_ID='" + model.OrgId + "' ";
            query += " and a.TYPE_CODE=:TYPE_CODE ";
            query += " order by a.STATUS_CODE";
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("TYPE_CODE", model.TypeCode) };
            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Risk profile questions of the org and application. Each has its question type
        /// description, matched on SHORT_CODE of the 'Checklist Type' setup, and its factor
        /// description.
        /// </summary>
        public DataTable GetQuestion(CommonParamsDataModel model)
        {
            string query = "select b.DESCRIPTION AS QUESTION_TYPE_DESC,d.FACTOR_DESC,a.* from PF_RISK_PROF_QUESTION_SETUP_T a ";
            query = query + "left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=" + model.AppId + " and c.SETUP_NAME='Checklist Type'  ";
            query += "left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.SHORT_CODE=a.QUESTION_TYPE ";
            query += "LEFT JOIN PF_RISK_PROFILE_FACTOR_T d on a.RISK_PROFILE_FACTOR_ID=d.FACTOR_ID AND a.ORG_ID=d.ORG_ID ";
            query = query + " where a.ORG_ID='" + model.OrgId + "' and a.APPLICATION_ID='" + model.AppId + "'";
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Templates mapped to one event, with separate SMS and email template names from two joins
        /// to the template table.
        /// </summary>
        public DataTable GetSatausMappingEventSetup(CommonParamsDataModel model)
        {
            string query = "select a.ORG_ID, a.EVENT_CODE, a.GROUP_CODE, a.CATEGORY_CODE,b.TEMPLATE_NAME TEMPLATE_NAME_SMS, c.TEMPLATE_NAME TEMPLATE_NAME_EMAIL, a.TEMPLATE_CODE, a.TEMPLATE_CODE_SMS, a.TEMPLATE_CODE_EMAIL, a.ACTIVE, a.EFFECTIVE_DAYS_AFTER ";
            query += " from IL_EVENT_TEMPLATE_MAP_T a ";
            query += " left outer join EMAIL_TEMPLATES_T b on ( a.TEMPLATE_CODE_SMS = b.TEMPLATE_ID)  ";
            query += " left outer join EMAIL_TEMPLATES_T c on ( a.TEMPLATE_CODE_EMAIL = c.TEMPLATE_ID)    ";
            query = query + " where a.ORG_ID='" + model.OrgId + "' ";
            query = query + " and a.EVENT_CODE=:EVENT_CODE ";
            // ORDER BY 2,3 refers to positions in the select list: 2 is EVENT_CODE and 3 is
            // GROUP_CODE, so reordering the columns above changes the sort.
            query += " order by 2,3";
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("EVENT_CODE", model.EventCode) };
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// SetupName picks the reader, and any unknown name, including null, ends in a
        /// CustomException. Names are compared exactly, so case and spelling must match the
        /// literals here.
        /// </summary>
        public DataTable GetOrgParameterNew(BaseDTO model)
        {
            if (model.SetupName == "ProcessRequest") return GetOrgParameter(model, "IL_PROCESS_REQUEST_SETUP_T", " ");
            else if (model.SetupName == "ProcessReason") return GetOrgParameter(model, "IL_PROCESS_REASON_SETUP_T", " ");
            else if (model.SetupName == "GetAssigneeType") return GetOrgParameter(model, "IL_ASSIGNEE_SETUP_T", " ");
            else if (model.SetupName == "AllSubProductsData") return GetOrgParameter(model, "GLAS_SUB_PRODUCT_SETUP_T", " ");
            else if (model.SetupName == "AbsenseTypeData" || model.SetupName == "LeaveTypeData") {
                // Leave or absence types. When ExtraAttribute carries an employee id, that
                // employee's gender is read first, which throws if the employee is absent. Gender
                // '1' excludes LEAVETYPE_ID 5; any other value returns every type.
                string empGender = "";
                if (!string.IsNullOrEmpty(model.ExtraAttribute))
                {
                    empGender = GetEmployeeGender(model.OrgId, model.ExtraAttribute);
                }
                return GetOrgParameter(model, "lm_leavetype_t", empGender == "1" ? "AND LEAVETYPE_ID != 5" : " "); 
            }
            else if (model.SetupName == "ExceptionTypesData") return GetOrgParameter(model, "Exception_T", " ");
            else if (model.SetupName == "HolidaysData") return GridData(model);
            else if (model.SetupName == "ActiveEmployees") return GetActiveEmployees(model.OrgId);
            else if (model.SetupName == "AgencyBranch") return GetAgencyBranch(model);
            else if (model.SetupName == "FiscalYearData") return GetFiscalYearData(model);
            else if (model.SetupName == "YearEndFiscalYear") return GetYearEndFiscalYear(model);
            else if (model.SetupName == "Diseases") return GetOrgParameter(model, "GLAS_DISEASE_SETUP_T", " AND ACTIVE='Y' ");
            else if (model.SetupName == "GROUP_ICD10")
            {
                // The group variant returns all ICD10 rows of the org with no extra clause.
                return GetOrgParameter(model, "GLAS_ICD10_SETUP","");
            }
            else if (model.SetupName == "ICD10")
            {
                // ICD10 search uses one mode. ExtraAttribute2 wins and matches one exact code.
                // Otherwise ExtraAttribute does a case-insensitive substring search on the
                // description, so 'fever' matches 'Dengue Fever'. With neither, only the first 100
                // rows are returned.
                if (!string.IsNullOrEmpty(model.ExtraAttribute2))
                {
                    // The code is quote-doubled and placed inside a single quoted value, so the IN
                    // list always holds one code.
                    return GetOrgParameter(model, "GLAS_ICD10_SETUP", " and code in ('" + EscapeLiteral(model.ExtraAttribute2) + "')  ");
                }
                else if (!string.IsNullOrEmpty(model.ExtraAttribute))
                {
                    // Both sides are lowered, and single quotes in the search text are doubled
                    // before it goes between the % wildcards.
                    return GetOrgParameter(model, "GLAS_ICD10_SETUP", " and lower(description) like '%" + model.ExtraAttribute.ToLower().Replace("'", "''") + "%'  ");
                }
                else return GetOrgParameter(model, "GLAS_ICD10_SETUP", "  fetch first 100  rows only");
            }
            else if (model.SetupName == "MedicalTests") return GetMedicalTests(model);
            else if (model.SetupName == "EventGroups") return GetEventGroups(model);

            else if (model.SetupName == "OrgUsers") return GetOrgUsers(model);
            else if (model.SetupName == "OrgUsersWithRoleAgent") return GetOrgUsersWithRoleAgent(model);
            else if (model.SetupName == "OrgUsersWithRoleBranchAdmin") return GetOrgUsersWithRoleBranchAdmin(model);
            

            else if (model.SetupName == "AllUsers") return GetAllUsers(model);
            else if (model.SetupName == "EmailTemplateName") return GetEmailTemplateName(model);
            else if (model.SetupName == "LossType") return GetLossType(model);
            else if (model.SetupName == "ValueSets") return GetValueSets(model);
            else if (model.SetupName == "BankSetup") return GetBankSetup(model);
            else if (model.SetupName == "BenefitType") return GettingBenefitType(model);

            else if (model.SetupName == "EmailTemplatesData") return GetEmailTemplatesData(model);
            else if (model.SetupName == "CompanyBankAccount") return GetCompanyBankAccount(model);

            else if (model.SetupName == "SchemesDetailData") return GetSchemesDetailData(model);
            else if (model.SetupName == "SuitabilityScore") return GetOrgParameter(model, "SUITABILITY_SCORE_LABELING_T", "");
            else if (model.SetupName == "Channel") return GetOrgParameter(model, "AM_DISTRIBUTION_CHANNEL_T", "");
            else if (model.SetupName == "ActiveAgentByOrg") return GetOrgParameter(model, "AM_AGENT_T", " and ACTIVE='Y' order by AGENT_NAME ");
            else if (model.SetupName == "Branch") return GetOrgParameter(model, "GL_SUBLEDGER_ACCOUNTS", " and AUTO_TAG='N' AND ACTIVE='Y' AND SL_TYPE='LOC' ", "SL_CODE BRANCH_ID,SL_DESC BRANCH_DESC");
            else if (model.SetupName == "Variables") return GetOrgParameter(model, "TK_VARIABLE_SETUP_T", " order by VARIABLE_NAME ");
            else if (model.SetupName == "TarrifSetupData") return GetOrgParameter(model, "TARIFF_SETUP_T", "");
            else if (model.SetupName == "OccupationalCategory") return GetOrgParameter(model, "OCCUPTION_GROUP_T", " AND ACTIVE='Y' ");
            else if (model.SetupName == "Organizations") return GetOrganizations(model);
            else if (model.SetupName == "LoadCompliance") return LoadCompliance(model);
            else if (model.SetupName == "GetMedicalRequirements") return GetMedicalRequirements(model);
            else if (model.SetupName == "GetCOACode") return GetCOACode(model);
            else throw new CustomException("Not a valid Parameter Type: " + model.SetupName);

        }


        /// <summary>
        /// True when the field in this container and table is configured with VISIBLE 'N'; a field
        /// with no configuration row counts as visible.
        /// </summary>
        public Boolean IsFieldHidden(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("CONTAINER_ID", model.ContainerId),
                new OracleParameter("FIELD_ID", model.FieldName),
                new OracleParameter("TABLE_NAME", model.TableName)
            };
            StringBuilder q = new StringBuilder("select * from SM_MANDATORY_FIELDS_T smft ");
            q.Append(" WHERE smft.CONTAINER_ID = :CONTAINER_ID and smft.FIELD_ID = :FIELD_ID and smft.TABLE_NAME = :TABLE_NAME and smft.VISIBLE = 'N' ");
            DataTable dt = DB.ExecuteQuery(q.ToString(), _params);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// All active organizations by description, independent of the model's org.
        /// </summary>
        public DataTable GetOrganizations(BaseDTO model)
        {
            string query = "select distinct ORG_ID,  ORG_DESC FROM  TK_ORGANIZATION_SETUP_T where ACTIVE='Y' order by ORG_DESC";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Tabs of one menu in the application.
        /// </summary>
        public DataTable GetTabs(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("MENU_ID", model.MenuId) };
            StringBuilder query = new StringBuilder("select TAB_ID, TAB_DESC, TAB_HTML_ID from SM_APPLICATION_MENU_TABS_T " +
                " where APPLICATION_ID='" + model.AppId + "' and MENU_ID=:MENU_ID");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Restrictions defined for the application, by description.
        /// </summary>
        public DataTable GetRestrictions(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("select RESTRICTION_ID,RESTRICTION_DESC,RESTRICTION_TYPE from SM_RESTRICTIONS_T " +
                " where APPLICATION_ID='" + model.AppId + "' order by RESTRICTION_DESC");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Menus of the application, by MENU_ID.
        /// </summary>
        public DataTable GetMenuOptions(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder("select MENU_ID,MENU_DESC from SM_APPLICATION_MENU_T " +
                " where APPLICATION_ID='" + model.AppId + "' order by MENU_ID");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Forwards to CacheManager.RefreshReserveWords.
        /// </summary>
        public void RefreshReserveWords(CommonParamsDataModel model)
        {
            CacheManager.RefreshReserveWords();
        }


        /// <summary>
        /// Treaty detail rows of the org under the 'TREATY SETUP' setup, matched on TREATY_CODE.
        /// The date format string is bound, so model.EffectiveDateCode must be an Oracle format
        /// mask such as 'DD-MM-YYYY'.
        /// </summary>
        public DataTable GetTreaty(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("DATE_FORMAT", model.EffectiveDateCode) };
            StringBuilder query = new StringBuilder("select c.ORG_ID, c.TREATY_CODE, c.TREATY_DETAIL_CODE ,to_char(EFFECTIVE_START_DATE,:DATE_FORMAT) EFFECTIVE_DATE ,b.ABBREVIATION,b.DESCRIPTION "); ;
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c ");
            query.Append(" where " + " a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            query.Append(" and b.ABBREVIATION = c.TREATY_CODE ");
            query.Append(" and a.ORG_ID='" + model.OrgId + "' ");
            query.Append(" and a.SETUP_NAME='TREATY SETUP'");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Commission cycle rows of the org for one document type. Only original records
        /// (record_type 'O') that belong to an existing document header are returned.
        /// </summary>
        public DataTable GetCommissionCycle(CommonParamsDataModel model)
        {
            List<OracleParameter> _params = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("select DOCUMENT_NO,a.DOCUMENT_TYPE,d.DESCRIPTION,A.COMMISSIONABLE_GROSS,a.AGENT_CODE,AGENCY_TYPE,f.DESCRIPTION,b.AGENT_NAME,a.SHARES,a.ENDORSEMENT_NO,a.SERIAL_NO,a.COMMISSION_CYCLE_ID,a.COMMISSION_RATE,NVL(a.COMMISSION_AMOUNT,0) COMMISSION_AMOUNT,GROSS_CONTRIBUTION," +
                "case  a.ACTIVITY_TYPE WHEN 'S' THEN 'Business Share Change' when 'A' then 'Agency / Share change' END ACTIVITY_TYPE ,a.GDH_DOC_REFERENCE_NO,a.COMM_PERCENT_SHARE,"
                + "TO_CHAR(ACTIVITY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ACTIVITY_DATE,COMM_PERCENT_SHARE, " +
                "TO_CHAR(POSTED_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') POSTED_DATE,POSTED_BY,POSTING_TAG,INSTALLMENT_NO ");
            query.Append(" from GLAS_DOC_COMMISSION_CYCLE_T a inner join AM_AGENT_T b on (b.AGENT_ID=a.AGENT_CODE and a.ORG_ID=b.ORG_ID) INNER JOIN DOCUMENT_TYPE_SETUP_T d on (a.DOCUMENT_TYPE=d.DOCUMENT_TYPE and a.ORG_ID=d.ORG_ID) ");
            query.Append(" inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND C.SETUP_NAME='AGENCY TYPE') ");
            query.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T f ON (    f.Org_id = c.Org_id AND f.APPLICATION_ID = c.APPLICATION_ID and f.SETUP_ID=c.SETUP_ID AND f.ABBREVIATION = a.AGENCY_TYPE )");
            // The EXISTS subquery is left open so the optional header filters below can be added
            // inside it before the closing parenthesis.
            query.Append(" where a.ORG_ID='" + model.OrgId + "' and a.record_type='O'  and exists " + "( select 'x' from tk_doc_header_t dh  where a.gdh_doc_reference_no = dh.gdh_doc_reference_no and a.issue_count = dh.issue_count  ");

            // A null MasterRefNo skips the master reference filter, and IssueCount 0 skips the
            // issue count filter. The parameter list grows only for filters actually added.
            // MASTER_REF_NO goes in before DOCUMENT_TYPE, matching the placeholder order in the
            // text.
            if (model.MasterRefNo != null)
            {
                query.Append(" and dh.master_ref_no=:MASTER_REF_NO ");
                _params.Add(new OracleParameter("MASTER_REF_NO", model.MasterRefNo));

            }
            if (model.IssueCount != 0)
            {
                query.Append(" and dh.issue_count='" + model.IssueCount + "' ");

            }
            // Closes the EXISTS subquery; DOCUMENT_TYPE and the sort then apply to the outer
            // commission rows.
            query.Append(") ");

            query.Append(" and A.DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            _params.Add(new OracleParameter("DOCUMENT_TYPE", model.DocType));

            query.Append("  ORDER BY a.ENDORSEMENT_NO , a.AGENCY_TYPE, a.AGENT_CODE");


            return DB.ExecuteQuery(query.ToString(), _params.ToArray());
        }

        /// <summary>
        /// Same shape as GetTreaty, but the setup detail is matched on TREATY_DETAIL_CODE and the
        /// format mask comes from model.DateFormat.
        /// </summary>
        public DataTable GetRITreaty(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("DATE_FORMAT", model.DateFormat) };
            StringBuilder query = new StringBuilder("select c.ORG_ID, c.TREATY_CODE, c.TREATY_DETAIL_CODE ,to_char(EFFECTIVE_START_DATE,:DATE_FORMAT) EFFECTIVE_DATE ,b.ABBREVIATION,b.DESCRIPTION "); ;
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c ");
            query.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            query.Append(" and b.ABBREVIATION = c.TREATY_DETAIL_CODE ");
            query.Append(" and a.ORG_ID='" + model.OrgId + "' ");
            query.Append(" and a.SETUP_NAME='TREATY SETUP'");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// States of one country ordered by code, with the same columns as GetState.
        /// </summary>
        public DataTable GetStateData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode) };
            StringBuilder query = new StringBuilder(" select distinct CST.COUNTRY_CODE,  CST.STATE_CODE, CST.STATE_NAME, CST.SHORT_CODE,CST.ACTIVE ");
            query.Append(" from COUNTRY_STATE_T CST ");
            query.Append(" Where CST.COUNTRY_CODE=:COUNTRY_CODE   ORDER BY CST.STATE_CODE ASC  ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Cities of one state with their mapped service provider, if any. The org filter sits in
        /// the ON clause, so cities without a provider in this org are kept with null provider
        /// fields.
        /// </summary>
        public DataTable GetCityData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode), new OracleParameter("STATE_CODE", model.StateCode) };
            StringBuilder query = new StringBuilder(" select distinct COUNTRY_CODE,  STATE_CODE, CITY_CODE, CITY_NAME,s.SP_DESC,SERVICE_PROVIDER ,CCT.ACTIVE ");
            query.Append(" from COUNTRY_CITY_T CCT left outer join GLAS_SERVICE_PROVIDER_T s ON (s.SP_CODE=CCT.SERVICE_PROVIDER and s.ORG_ID=" + model.OrgId + ")");
            query.Append(" Where CCT.COUNTRY_CODE=:COUNTRY_CODE AND CCT.STATE_CODE = :STATE_CODE  ORDER BY CCT.CITY_NAME ASC");
            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Active service providers of the org; a null ACTIVE counts as 'N'.
        /// </summary>
        public DataTable GetProviderServices(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(" select SP_CODE,SP_DESC from GLAS_SERVICE_PROVIDER_T Where ORG_ID='" + model.OrgId + "' and nvl(ACTIVE,'N')='Y' ORDER BY SP_CODE ");
            return DB.ExecuteQuery(query.ToString());
        }


        /// <summary>
        /// Returns the companies not yet mapped to model.User, that is, the tickers still open to
        /// add, sorted by name.
        /// </summary>
        public DataTable GetMappedTickers(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.User) };
            StringBuilder query = new StringBuilder(" select b.COMPANY_SYMBOL, b.COMPANY_NAME from COMPANY_SETUP b");
            query.Append(" where b.COMPANY_SYMBOL not in (select COMPANY_SYMBOL from USERTICKERMAP where upper(USERID) = upper(:USERID)) order by b.COMPANY_NAME");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Standard types from FORMULA_SETUP that model.User does not yet have, each listed once.
        /// </summary>
        public DataTable GetStandards(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.User) };
            StringBuilder query = new StringBuilder("select distinct STANDARD_TYPE");
            query.Append(" from FORMULA_SETUP fs ");
            query.Append(" where STANDARD_TYPE not in (select STYPE from USERSTANDARDMAP where upper(USERID) = upper(:USERID))");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Every country, sorted by description.
        /// </summary>
        public DataTable GetCountries()
        {
            StringBuilder query = new StringBuilder("select COUNTRY_CODE,COUNTRY_DESC");
            query.Append(" from COUNTRY ");
            query.Append(" order by COUNTRY_DESC ");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Every index, sorted by name.
        /// </summary>
        public DataTable GetIndex()
        {
            StringBuilder query = new StringBuilder("select INDEX_CODE,INDEX_NAME");
            query.Append(" from INDEX_SETUP_T ");
            query.Append(" order by INDEX_NAME ");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Reporting structures of one country, by name.
        /// </summary>
        public DataTable GetReportingStructure(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("COUNTRY_CODE", model.CountryCode) };

            StringBuilder query = new StringBuilder("select STRUCTURE_CODE,STRUCTURE_NAME");
            query.Append(" from REPORTING_STRUCTURE_MASTER ");
            query.Append(" where COUNTRY_CODE=:COUNTRY_CODE order by STRUCTURE_NAME");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Attendance dates of model.User, newest first, formatted with the bound model.DateFormat
        /// mask.
        /// </summary>
        public DataTable GetAttendance(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("DATE_FORMAT", model.DateFormat), new OracleParameter("USERNAME", model.User) };
            StringBuilder query = new StringBuilder("select a.USERID, to_char(ATTENDANCE_DATE,:DATE_FORMAT)");
            query.Append(" from USER_ATTENDANCE_T a, SM_USERS_T b ");
            query.Append(" where b.USERNAME = :USERNAME and a.USERID = b.USERID order by ATTENDANCE_DATE desc ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Active branches of the org (ACTIVE '1'), by description.
        /// </summary>
        public DataTable GetBranch(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };



            StringBuilder query = new StringBuilder("select BRANCH_ID,BRANCH_DESC ");
            query.Append(" from TK_BRANCH_SETUP_T ");
            query.Append(" where ACTIVE='1' and ORG_ID=:ORG_ID order by BRANCH_DESC");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Active country ids saved for model.User.
        /// </summary>
        public DataTable GetSavedCountries(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USERID", model.User) };
            StringBuilder query = new StringBuilder("select COUNTRY_ID ");
            query.Append(" from USER_COUNTRY_WISE ");
            query.Append(" where upper(USERID)= upper(:USERID) and ACTIVE='1' order by COUNTRY_ID");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Primary-role choices of the org: the active rows of the same detail setup that
        /// GetAllUsers draws its 'R' entries from.
        /// </summary>
        public DataTable GetPrimaryRole(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) };

            StringBuilder query = new StringBuilder("select ABBREVIATION,DESCRIPTION ");
            query.Append(" from GEN_PARAM_SETUP_DTL_T ");
            query.Append(" where APPLICATION_ID=1 and SETUP_ID=2 and ACTIVE='Y' and ORG_ID=:ORG_ID order by DESCRIPTION");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Ratio column names of every category, grouped by CATEGORY_ID.
        /// </summary>
        public DataTable GetCategoryColumns()
        {
            StringBuilder query = new StringBuilder("select CATEGORY_ID,RATIO_COLUMN_NAME ");
            query.Append(" from PF_CATEGORY_RATIOS_T ");
            query.Append(" order by CATEGORY_ID ");

            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Returns the name, abbreviation and type of every bank of the org; it is reached through
        /// the 'LoadCompliance' setup name.
        /// </summary>
        public DataTable LoadCompliance(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("Org_Id", model.OrgId) };
            StringBuilder query = new StringBuilder("select BANK_NAME, ABBREVIATION, BANK_TYPE ");
            query.Append(" from GL_BANK_SETUP_T ");
            query.Append(" where Org_Id=:Org_Id");

            return DB.ExecuteQuery(query.ToString(), _params);

        }

        /// <summary>
        /// Rule attribute variables of the org for one transaction type, by name.
        /// </summary>
        public DataTable GetVariableName(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("Org_Id", model.OrgId), new OracleParameter("TRANSACTION_TYPE", model.TRANSACTION_TYPE) };
            StringBuilder query = new StringBuilder("select a.VARIABLE_CODE,a.VARIABLE_NAME ");
            query.Append(" from GLAS_RULE_ATTRIBUTES_T a ");
            query.Append(" where a.ORG_ID=:Org_Id and TRANSACTION_TYPE=:TRANSACTION_TYPE");
            query.Append(" order by a.VARIABLE_NAME ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Underwriting requirements of the org, by description.
        /// </summary>
        public DataTable GetMedicalRequirements(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("Org_Id", model.OrgId) };
            StringBuilder query = new StringBuilder("select REQ_CODE,DESCRIPTION ");
            query.Append(" from GLAS_UNDWT_REQ_SETUP_T ");
            query.Append(" where ORG_ID=:Org_Id ");
            query.Append(" order by DESCRIPTION ");

            return DB.ExecuteQuery(query.ToString(), _params);

        }

        /// <summary>
        /// Active detail accounts (COA_TYPE 'D') of the org, each labelled 'code-description', e.g.
        /// '1001-Cash'.
        /// </summary>
        public DataTable GetCOACode(BaseDTO model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("Org_Id", model.OrgId) };
            StringBuilder query = new StringBuilder("select a.COA_CODE,(a.COA_CODE||'-'||a.COA_DESC) AS COA_DESC ");
            query.Append(" from CHART_OF_ACCOUNT_GL_T a ");
            query.Append(" where a.ORG_ID=:Org_Id and a.COA_ACTIVE='Y' and COA_TYPE='D' ");
            query.Append(" order by a.COA_CODE ");

            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Approvers of the org and application, with DOCUMENT_TYPE 'P' shown as 'Policy', 'Q' as
        /// 'Quotation', and others as a blank.
        /// </summary>
        public DataTable GetDocumentApprData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("Org_Id", model.OrgId) , new OracleParameter("APPLICATION_ID", model.AppId) };
            StringBuilder query = new StringBuilder("SELECT ORG_ID,APPLICATION_ID,APPROVER,APPROVAL_ORDER, CASE  WHEN DOCUMENT_TYPE = 'P' THEN 'Policy' WHEN DOCUMENT_TYPE = 'Q' THEN 'Quotation' ELSE ' ' END AS DOCUMENT_TYPE FROM DOCUMENT_APPROVAL_SETUP_T where ORG_ID=:ORG_ID and APPLICATION_ID=:APPLICATION_ID");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Inserts or updates one approver step, chosen by ApproverOrder: 0 means a new step, and
        /// any other value updates the step with that order.
        /// </summary>
        public void SaveDocumentApproForm(CommonParamsDataModel record)
        {
            string SysDateSynt = DBSyntax.GetSysdateSyntax();
            string SysDate = DBSyntax.GetSysdate();
            string query = "";
            if (record.ApproverOrder == 0)
            {
                OracleParameter[] _params = new OracleParameter[] { new OracleParameter("DOCUMENT_TYPE", record.DocType) };
                // The new step takes one more than the highest APPROVAL_ORDER stored for the
                // document type; the lookup filters on DOCUMENT_TYPE alone. Existing orders 1 and
                // 2 give 3, and none gives 1 through NVL. The value is written back into
                // record.ApproverOrder.
                query = "select nvl(max(APPROVAL_ORDER),0)+1 from DOCUMENT_APPROVAL_SETUP_T where DOCUMENT_TYPE=:DOCUMENT_TYPE ";
                record.ApproverOrder = Convert.ToInt32(DB.ExecuteQuery(query, _params).Rows[0][0].ToString());
                query = "insert into DOCUMENT_APPROVAL_SETUP_T (ORG_ID,APPLICATION_ID,APPROVAL_ORDER,DOCUMENT_TYPE,APPROVER,CREATED_BY,CREATION_DATE) ";
                // Text values pass through EscapeLiteral, and the creation date uses the
                // database's current-date syntax from DBSyntax rather than a client time.
                query += " values ('" + record.OrgId.ToString() + "','" + record.AppId.ToString() + "','" + record.ApproverOrder.ToString() + "','" + EscapeLiteral(record.DocType) + "','" + EscapeLiteral(record.User) + "','" + EscapeLiteral(GetLoginUser()) + "'," + SysDateSynt + ") ";
                DB.ExecuteDML(query);
            }
            else
            {
                // Updates only the approver and audit columns of the step identified by org,
                // application, document type and order.
                query = "update DOCUMENT_APPROVAL_SETUP_T set APPROVER='" + EscapeLiteral(record.User) + "' ";
                query += ",LAST_UPDATED_BY='" + EscapeLiteral(GetLoginUser()) + "'";
                query += ",LAST_UPDATE_DATE=" + SysDateSynt + " ";
                query += " where ORG_ID='" + record.OrgId.ToString() + "' and APPLICATION_ID='" + record.AppId.ToString() + "'and DOCUMENT_TYPE='" + EscapeLiteral(record.DocType) + "' and APPROVAL_ORDER='" + record.ApproverOrder.ToString() + "' ";
                DB.ExecuteDML(query);
            }
        }

        /// <summary>
        /// Removes one approver step. The remaining orders are not renumbered: deleting 2 from 1,
        /// 2, 3 leaves 1 and 3, and the next new step gets 4.
        /// </summary>
        public void DeleteDocumentApproForm(CommonParamsDataModel record)
        {

            string query = "Delete from DOCUMENT_APPROVAL_SETUP_T ";
            query += " where ORG_ID='" + record.OrgId.ToString() + "' and APPLICATION_ID='" + record.AppId.ToString() + "'and DOCUMENT_TYPE='" + EscapeLiteral(record.DocType) + "' and APPROVAL_ORDER='" + record.ApproverOrder.ToString() + "' ";
            DB.ExecuteDML(query);
        }
        /// <summary>
        /// Current user name, written as CREATED_BY and LAST_UPDATED_BY.
        /// </summary>
        public String GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Prepares a string for a single-quoted SQL literal by doubling every quote, so O'Neil
        /// becomes O''Neil. Null becomes the empty string. The caller still has to wrap the result
        /// in quotes.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Approver steps of one document type in the org and application, in approval order.
        /// </summary>
        public DataTable GetDocumentApprovals(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) , new OracleParameter("APPLICATION_ID", model.AppId)
            , new OracleParameter("DOCUMENT_TYPE", model.DocType)};
            string c = "DOCUMENT_APPROVAL_SETUP_T a ";
            string condition = "where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and DOCUMENT_TYPE=:DOCUMENT_TYPE order by a.approval_order ";
            string columns = " a.* ";
            StringBuilder sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(c).Append(" ").Append(condition);

            return DB.ExecuteQuery(sb.ToString(), _params);
        }


        /// <summary>
        /// Contact persons of one assignee, with the designation description from the 'Assignee
        /// Designation' setup. DESIGNATION is converted with to_char so it can be compared with the
        /// text ABBREVIATION.
        /// </summary>
        public DataTable GetContactPersonData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId),
            new OracleParameter("ASSIGNEE_CODE", model.AssigneeCode)
             };
            StringBuilder query = new StringBuilder("SELECT b.ORG_ID,b.ASSIGNEE_CODE,b.SERIAL_NO,b.PERSON_NAME,b.DESIGNATION,b.ACTIVE,gen_paramdtl.DESCRIPTION ");
            query.Append(" from IL_ASSIGNEE_CONTACT_T b ");
            query.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON gen_paramhd.ORG_ID = b.ORG_ID AND gen_paramhd.SETUP_NAME = 'Assignee Designation' ");
            query.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID AND gen_paramdtl.ABBREVIATION = to_char(b.DESIGNATION) ");
            query.Append(" WHERE b.ORG_ID =:ORG_ID AND b.ASSIGNEE_CODE=:ASSIGNEE_CODE ");
            return DB.ExecuteQuery(query.ToString(), _params);
        }
        /// <summary>
        /// Assignees of the org, with ASSIGNEE_TYPE shown as 'Company' for 'C', 'Individual' for
        /// 'I', 'Bank' for 'B', and blank otherwise.
        /// </summary>
        public DataTable GetAssigneeData(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId)};
            StringBuilder query = new StringBuilder("SELECT CASE WHEN ASSIGNEE_TYPE ='C' THEN 'Company' WHEN ASSIGNEE_TYPE ='I' THEN 'Individual' WHEN ASSIGNEE_TYPE ='B' THEN 'Bank'  ELSE '' END ASSIGNEETYPE, ORG_ID,ASSIGNEE_CODE,ASSIGNEE_NAME,ASSIGNEE_TYPE,PHONE,NTN_NO,ACTIVE FROM IL_ASSIGNEE_SETUP_T where ORG_ID=:ORG_ID");
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Referees registered for one partner in the org.
        /// </summary>
        public DataTable GetRefereeDataAgainstPartner(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId) ,  new OracleParameter("PARTNER_ID", model.PartnerId)};
            StringBuilder query = new StringBuilder("SELECT EMP_ID,EMP_NAME FROM AM_PARTNER_REFREE_T where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID");
            return DB.ExecuteQuery(query.ToString(),_params);
        }

        /// <summary>
        /// Stores the partner logo path on one partner row inside a TransactionHandler body.
        /// </summary>
        public void SavePartnerAttachment(CommonParamsDataModel model, String file_path)
        {

            TransactionHandler Zth = new TransactionHandler();
            TransactionHandler.TransactionBody trb = delegate (OracleCommand command)
            {
                string query = "Update AM_PARTNER_T  ";
                query += " set LOGO_ATTACHMENT='" + EscapeLiteral(file_path) + "'";
                query += " where org_id=" + model.OrgId.ToString() + "  and PARTNER_ID=" + model.PartnerId.ToString() + " ";
                DB.ExecuteDML(query, command);
            };
            Zth.ExecuteTransaction(trb);
        }

        /// <summary>
        /// All field settings of one container in the org, whereas IsFieldHidden checks a single
        /// field for VISIBLE 'N'.
        /// </summary>
        public DataTable GetFormDetails(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
              new OracleParameter("CONTAINER_ID", model.ContainerId)
            };
            StringBuilder query = new StringBuilder("Select * FROM SM_MANDATORY_FIELDS_T h ");
            query.Append(" WHERE h.ORG_ID=:ORG_ID AND h.CONTAINER_ID=:CONTAINER_ID");
            DataTable forms = DB.ExecuteQuery(query.ToString(), _params);
            return forms;
        }
        /// <summary>
        /// Partner branches mapped to the logged-in user for the org and partner, with branch names
        /// from the left join.
        /// </summary>
        public DataTable GetUserPartnerBranch(CommonParamsDataModel model)
        {
            OracleParameter[] _params = new OracleParameter[] { new OracleParameter("USER_ID", model.LoggedUserId) };
            StringBuilder query = new StringBuilder("SELECT A.*, B.PARTNER_BRANCH_NAME FROM USER_PARTNER_BRANCH_MAP_T A LEFT JOIN AM_PARTNER_BRANCHES_T B ON A.BRANCH_ID = B.PARTNER_BRANCH_ID AND A.ORG_ID = B.ORG_ID AND A.PARTNER_ID = B.PARTNER_ID where A.USER_ID=:USER_ID");
            query.Append(" AND A.ORG_ID=").Append(model.OrgId).Append(" AND A.PARTNER_ID=").Append(model.PartnerId);
            
            return DB.ExecuteQuery(query.ToString(), _params);
        }

        /// <summary>
        /// Static memo for GetGeneralParameterDesc, shared by all instances and locked on itself.
        /// Nothing in this class removes entries, so a description changed in the database after
        /// its first lookup keeps returning the cached text.
        /// </summary>
        public static Dictionary<string, string> Cache_Descriptions = new Dictionary<string, string>();
    }
}
