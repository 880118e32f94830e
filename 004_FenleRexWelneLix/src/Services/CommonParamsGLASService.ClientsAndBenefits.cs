/*
 * Reads lookup and reference lists from an Oracle database for a partial service class: clients,
 * agents, branch currencies, client sub-records such as designations and salary slabs, benefits,
 * riders, diseases, exclusions, conditions and form field types. Most methods share one pattern.
 * They bind the caller's organisation (and sometimes application, client or product codes) as
 * named Oracle parameters, build a SELECT from table, column and where fragments, and hand both to
 * DB.ExecuteQuery, returning the DataTable unchanged. GetSavedBenefitWiseRidersContribution
 * differs: it takes a caller-built where fragment and the caller's OracleCommand, and reduces the
 * result to a single number.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {

        /// <summary>
        /// Lists clients of the type held in model.PROCESS_TYPE, which is bound as CLIENT_TYPE, for
        /// one organisation, sorted by description. The comma-separated tables are joined in the
        /// where clause on organisation and client code.
        /// </summary>
        public DataTable GetClientforReports(CommonParamsDataModel model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_TYPE",model.PROCESS_TYPE)   };

            // A client is listed when it is the party of a document header that has a master
            // reference. A client with several such headers repeats once per header, and the
            // DISTINCT in the column list collapses these repeats back to one row per client.
            var tableName = "GLAS_CLIENT_SETUP_T c, TK_DOC_HEADER_T a";
            var columnsToSelect = "distinct c.CLIENT_CODE,c.CLIENT_DESC,c.CLIENT_TYPE,c.AML_TYPE";
            var wherecond = " where c.ORG_ID=:ORG_ID and c.CLIENT_TYPE = :CLIENT_TYPE and a.MASTER_REF_NO IS NOT NULL and c.ORG_ID = a.ORG_ID AND c.CLIENT_CODE = a.PPS_PARTY_CODE";
            wherecond = wherecond + " order by CLIENT_DESC ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Lists agents that have at least one active channel-model row in the organisation, sorted
        /// by name. The parentheses around AGT.AGENT_ID do not narrow DISTINCT: it applies to the
        /// whole selected row. An agent linked to several active channel models therefore still
        /// yields one row. Id and name each appear twice, once under the AGENCY_ aliases and once
        /// under their own names.
        /// </summary>
        public DataTable GetAgent(BaseDTO model)
        {

            StringBuilder columnsToSelect = new StringBuilder("SELECT DISTINCT (AGT.AGENT_ID) AS AGENCY_CODE, AGT.AGENT_ID,AGT.AGENT_NAME AS AGENCY_DESC, AGT.AGENT_NAME,AGT.AGENT_CODE FROM");
            columnsToSelect.Append(" AM_AGENT_CHANNEL_MODEL_T AACMT INNER JOIN AM_AGENT_T AGT ON (AACMT.ORG_ID=AGT.ORG_ID AND AACMT.AGENT_ID =AGT.AGENT_ID)");
            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId)  };
            columnsToSelect.Append(" where AACMT.ORG_ID=:ORG_ID AND AACMT.ACTIVE='Y' order by AGT.AGENT_NAME ");
            return DB.ExecuteQuery(columnsToSelect.ToString(), parameters);

        }
        /// <summary>
        /// Unlike GetAgent, reads active agents straight from the agent table with no channel-model
        /// condition. Only the AGENCY_CODE and AGENCY_DESC aliases come back, sorted by agent id
        /// rather than name.
        /// </summary>
        public DataTable GetShareAgent(CommonParamsDataModel model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId)  };

            var tableName = "AM_AGENT_T";
            var columnsToSelect = "AGENT_ID AGENCY_CODE, AGENT_NAME AGENCY_DESC";
            var wherecond = " where ORG_ID=:ORG_ID and ACTIVE='Y'";
            wherecond = wherecond + " order by AGENT_ID ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns the currencies mapped to one branch of the organisation, with no ordering.
        /// Through the NVL function a missing currency name comes back as 'N/A' and an empty
        /// default tag as 'N', so callers can test DEFAULT_TAG without a null check.
        /// </summary>
        public DataTable GetBranchCurrency(BaseDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
             new OracleParameter("BRANCH_ID",model.BranchId)    };

            var tableName = "CURRENCY_SETUP_T TBST inner   join BRANCH_CURRENCY_MAPPING_T CST On TBST.CURRENCY_CODE = CST.CURRENCY_CODE";
            // Both joined tables hold ORG_ID, so it is taken from the branch mapping.
            var wherecond = "where CST.ORG_ID =:ORG_ID AND CST.BRANCH_ID =:BRANCH_ID";
            var columnsToSelect = DBSyntax.NVL + "(TBST.CURRENCY_NAME, 'N/A') CURRENCY_NAME, CST.BRANCH_ID , CST.CURRENCY_CODE," + DBSyntax.NVL + "(CST.DEFAULT_TAG,'N') DEFAULT_TAG";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns the active designations defined for one client of the organisation, in no set
        /// order. ACTIVE is unqualified but resolves to alias a because only one table is read.
        /// </summary>
        public DataTable GetClientDesignation(ClientDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_CODE",model.ClientCode)  };

            var tableName = "GLAS_CLIENT_DESIGNATION_T a";
            var wherecond = " where a.ORG_ID=:ORG_ID and a.CLIENT_CODE=:CLIENT_CODE and ACTIVE='Y' ";
            var columnsToSelect = "a.DESIGNATION_CODE, a.DESIGNATION_DESC, a.CLIENT_CODE, a.CATEGORY_CODE";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();

            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns all employee detail rows of one client, ordered by EMP_DET_CODE. The three dates
        /// are turned into text by to_char with the DateFormats.DD_MM_YYYY mask, so the columns
        /// arrive as strings, not dates. EMP_NUMBER is selected twice, once under the alias
        /// PEROSNAL_ID and once under its own name.
        /// </summary>
        public DataTable GetClientEmployee(ClientDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_CODE",model.ClientCode)      };

            var tableName = "GLAS_CLIENT_EMP_DTL_T";
            var columnsToSelect = "EMP_DET_CODE,EMP_NAME, EMP_NUMBER PEROSNAL_ID,   EMP_FATHER_NAME, EMP_GENDER, EMP_NATIONALITY , to_char(EMP_DOB, '" + DateFormats.DD_MM_YYYY + "') EMP_DOB, EMP_NUMBER, EMP_DESIGNATION, CNIC_NO, to_char(CNIC_ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE ,  to_char(CNIC_EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE";
            var wherecond = " where ORG_ID=:ORG_ID and CLIENT_CODE=:CLIENT_CODE order by EMP_DET_CODE ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns the business units of one client with no ACTIVE filter and no ordering, unlike
        /// the category and designation lookups.
        /// </summary>
        public DataTable GetClientBU(ClientDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_CODE",model.ClientCode)      };

            var tableName = "GLAS_CLIENT_BUS_UNIT_T";
            var wherecond = " where ORG_ID=:ORG_ID and CLIENT_CODE=:CLIENT_CODE ";
            var columnsToSelect = "BUS_UNIT_CODE, BUS_UNIT_DESC";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Returns the active categories of one client, sorted by description.
        /// </summary>
        public DataTable GetClientCategory(ClientDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_CODE",model.ClientCode)     };

            var tableName = "GLAS_CLIENT_CATEGORY_T";
            var wherecond = "where ACTIVE='Y' and ORG_ID=:ORG_ID and CLIENT_CODE=:CLIENT_CODE order by CATEGORY_DESC";
            var columnsToSelect = "CATEGORY_CODE,CATEGORY_DESC";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns the active salary slabs of one client with their minimum and maximum salary
        /// bounds, in no set order.
        /// </summary>
        public DataTable GetClientSalarySlab(ClientDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("CLIENT_CODE",model.ClientCode)  };

            var tableName = "GLAS_CLIENT_SALARY_SLAB_T a";
            var wherecond = " where a.ORG_ID=:ORG_ID and a.CLIENT_CODE=:CLIENT_CODE and ACTIVE='Y' ";
            var columnsToSelect = "a.SLAB_CODE, a.SLAB_DESC, a.MIN_SALARY, a.MAX_SALARY";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Has no access modifier, so it is private to the class. It lists industry details with
        /// their group description and an occupational class description. The description comes
        /// from the general parameter setup named by the fixed SETUP_NAME value. Because the joins
        /// are inner, a detail is dropped when its group or its class has no matching parameter
        /// row.
        /// </summary>
        DataTable GetNatureOfBusiness(BaseDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("SETUP_NAME","OCCUPATIONAL CLASS"),
            new OracleParameter("ORG_ID",model.OrgId)  };

            var tableName =" INDUSTRY_DETAIL_T d inner join INDUSTRY_GROUP_T g  on (g.GROUP_CODE=d.GROUP_CODE and g.ORG_ID=d.ORG_ID) ";
            tableName += " inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=d.ORG_ID and c.SETUP_NAME=:SETUP_NAME ) ";
            // to_char turns OCCUPATIONAL_CLASS into text, so it is compared as a string with the
            // parameter ABBREVIATION.
            tableName += " inner join GEN_PARAM_SETUP_DTL_T a  on (a.ORG_ID=c.ORG_ID and a.APPLICATION_ID = c.APPLICATION_ID and a.SETUP_ID=c.SETUP_ID and a.ABBREVIATION=to_char(d.OCCUPATIONAL_CLASS)) ";

            var columnsToSelect = "d.DETAIL_CODE,d.DESCRIPTION, g.DESCRIPTION GROUP_DESC, a.DESCRIPTION Class_Description";
            var wherecond = "  where d.ORG_ID=:ORG_ID";
            
            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns the benefits set up for one organisation and application, sorted by description,
        /// with each benefit's NATURE_CODE.
        /// </summary>
        public DataTable GetBenefits(BaseDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId)  };

            var tableName = "GLAS_BENEFIT_SETUP_T";
            var columnsToSelect = "BENEFIT_CODE,BENEFIT_DESC, NATURE_CODE";
            var wherecond = " where ORG_ID=:ORG_ID AND APPLICATION_ID=:APPLICATION_ID order by BENEFIT_DESC ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Returns the letter types of the organisation, ordered by TYPE_ID.
        /// </summary>
        public DataTable GetLetters(BaseDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId)  };

            var tableName = "Types_of_letter_Setup_t";
            var columnsToSelect = "TYPE_ID,TYPE_NAME";
            var wherecond = " where ORG_ID=:ORG_ID  order by TYPE_ID ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Returns each employee of the organisation with one display string, in no set order. In
        /// Oracle, || treats a null part as empty. For example, number 7, first name Ali, no middle
        /// name and last name Khan give "7 - Ali  Khan", with two spaces where the middle name
        /// would be.
        /// </summary>
        public DataTable GetEmployeeName(BaseDTO model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId)  };

            var tableName = "Employee emp";
            var columnsToSelect = "emp.EMPLOYEEID,emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeName";
            var wherecond = "where ORG_ID=:ORG_ID ";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Lists benefits of one application with the mapping type from the sub-product benefit
        /// map. The product and calculation-order filters bind five parameters from the model.
        /// </summary>
        public DataTable GetBenefitWiseRidersAndPlans(CommonParamsDataModel model)
        {
            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
            new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("CALCULATION_ORDER",model.CalculationOrder)  };

            var query = new StringBuilder("select a.BENEFIT_CODE, a.BENEFIT_DESC,b.MAPPING_TYPE from GLAS_BENEFIT_SETUP_T a ");
            query.Append("left join GLAS_SUB_PROD_BENEFIT_MAP_T b on a. ORG_ID=b.ORG_ID AND a.BENEFIT_CODE=b.BENEFIT_CODE ");
            query.Append("WHERE a.ORG_ID=:ORG_ID AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE")
                .Append(" AND a.APPLICATION_ID=:APPLICATION_ID AND " + DBSyntax.NVL + "(B.CALCULATION_ORDER,0)< :CALCULATION_ORDER");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Returns the riders mapped under one benefit of a main and sub product. The left join
        /// keeps a rider with no sub-product benefit map row, and its MAPPING_TYPE then comes back
        /// null. BenefitCode is bound as its string form.
        /// </summary>
        public DataTable GetSavedBenefitWiseRidersAndPlans(CommonParamsDataModel model)
        {
            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                new OracleParameter("BENEFIT_CODE",model.BenefitCode.ToString())  };

            var query = new StringBuilder("select a.RIDER_MAPPING_CODE,b.MAPPING_TYPE from GLAS_SUB_PROD_BEN_RIDER_MAP_T a ");
            query.Append("left join GLAS_SUB_PROD_BENEFIT_MAP_T b on a.ORG_ID=b.ORG_ID AND a.RIDER_MAPPING_CODE=b.BENEFIT_CODE and a.MAIN_PRODUCT_CODE=b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ");
            query.Append("WHERE a.ORG_ID=:ORG_ID AND a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND a.BENEFIT_CODE=:BENEFIT_CODE");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Sums, over the selected riders, their total contribution minus their modal contribution.
        /// The query runs through the caller's OracleCommand, and the caller's wherecond is
        /// appended verbatim to both branches of the UNION ALL. wherecond must therefore be valid
        /// against the pos, a and b aliases of each branch. The second branch appends " AND
        /// B.MAPPING_TYPE = 'B'" directly after it.
        /// </summary>
        public double GetSavedBenefitWiseRidersContribution(CommonParamsDataModel model, string wherecond, OracleCommand command)
        {
            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                new OracleParameter("CALCULATION_ORDER",model.CalculationOrder),
                new OracleParameter("BENEFIT_CODE",model.BenefitCode.ToString())  };
            
                        // The UNION ALL column names come from the first branch, so the second
                        // branch's TOTAL_RIDER_CONTRIBUTIONv alias does not change what the outer
                        // SUM reads.
                        var query = new StringBuilder(" SELECT sum(TOTAL_RIDER_CONTRIBUTION - MODE_RIDER_CONTRIBUTION)  FROM(SELECT a.RIDER_MAPPING_CODE");
                        query.Append(",    (" + DBSyntax.NVL + "(POS.ANNUAL_LOADING_CONTRIBUTION, 0) ");
                        query.Append("+" + DBSyntax.NVL + "(POS.CONTRIBUTION, 0)) ");
                        // First branch, per rider row: (annual loading + contribution) × payment
                        // term. A null payment term counts as 1 and null amounts as 0. Example:
                        // 100 loading, 900 contribution and 10 terms give 10000.
                        query.Append(" * " + DBSyntax.NVL + "(POS.PAYMENT_TERM, 1) TOTAL_RIDER_CONTRIBUTION");
                        query.Append(", (" + DBSyntax.NVL + "(POS.MODE_LOADING_CONTRIBUTION, 0) ");
                        // Mode loading plus mode contribution gives the per-mode figure. With 10
                        // and 90 it is 100, so this row adds 10000 − 100 = 9900 to the sum.
                        query.Append("+" + DBSyntax.NVL + "(POS.MODE_CONTRIBUTION, 0)) MODE_RIDER_CONTRIBUTION ");
                        query.Append(" FROM TK_ILL_POS_RIDERS pos ");
                        query.Append(" INNER JOIN GLAS_SUB_PROD_BEN_RIDER_MAP_T a ON a.ORG_ID = POS.ORG_ID AND a.MAIN_PRODUCT_CODE = POS.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = POS.SUB_PRODUCT_CODE AND a.RIDER_MAPPING_CODE = pos.BENEFIT_CODE AND a.BENEFIT_CODE = :BENEFIT_CODE");
                        query.Append(" INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T b ON a.ORG_ID = b.ORG_ID AND a.RIDER_MAPPING_CODE = b.BENEFIT_CODE AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
                        query.Append(wherecond);
                        query.Append(" UNION ALL  ");
                        query.Append(" SELECT a.RIDER_MAPPING_CODE ");
                        // Second branch reads the illustration header table and uses basic
                        // contribution in place of contribution, with the same NVL defaults.
                        query.Append(" ,("+ DBSyntax.NVL + "(pos.BASIC_CONTRIBUTION, 0) ");
                        query.Append(" +"+ DBSyntax.NVL + "(pos.ANNUAL_LOADING_CONTRIBUTION, 0)) ");
                        query.Append(" * "+ DBSyntax.NVL + "(pos.PAYMENT_TERM, 1) TOTAL_RIDER_CONTRIBUTIONv ");
                        query.Append(" ,(" + DBSyntax.NVL + "(pos.BASIC_CONTRIBUTION_MODAL, 0) ");
                        query.Append(" +"+ DBSyntax.NVL + "(pos.MODE_LOADING_CONTRIBUTION, 0)) MODE_RIDER_CONTRIBUTION ");
                        query.Append(" FROM TK_ILLUSTRATIONHD_POS pos  ");
                        // Here the rider map is matched to pos on organisation and product codes
                        // only, with no rider-code condition.
                        query.Append(" INNER JOIN GLAS_SUB_PROD_BEN_RIDER_MAP_T a ON a.ORG_ID = POS.ORG_ID AND a.MAIN_PRODUCT_CODE = POS.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = POS.SUB_PRODUCT_CODE AND a.BENEFIT_CODE = :BENEFIT_CODE");
                        query.Append(" INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T b ON a.ORG_ID = b.ORG_ID AND a.RIDER_MAPPING_CODE = b.BENEFIT_CODE AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
                        query.Append(wherecond);
                        query.Append(" AND B.MAPPING_TYPE = 'B') ");
            // Stays 0 when nothing matches. SUM over no rows gives one row holding NULL, which the
            // DBNull check leaves at 0.
            double sum=0;

            DataTable dt = DB.ExecuteQuery(query.ToString(),parameters, command);
            if (dt.Rows.Count > 0)
            {
                if(dt.Rows[0][0] != System.DBNull.Value)
                  sum= dt.Rows[0][0].ToString().ToDouble();
            }
            return sum;
        }


        /// <summary>
        /// Builds one row per agent designation for the organisation by inner joins. Any agent
        /// missing a partner, channel, channel model, designation or matching parameter row is left
        /// out. An agent with several designation rows appears several times. APPLICATION_ID is
        /// bound to the fixed "20" rather than model.AppId.
        /// </summary>
        public DataTable GetAgentFullInfo(BaseDTO model)
        {
            string appId = "20";
            OracleParameter[] parameters ={
            new OracleParameter("APPLICATION_ID",appId),
            new OracleParameter("SETUP_NAME","DESIGNATION"),
            new OracleParameter("ORG_ID",model.OrgId)  };

            var tableName = new StringBuilder(" AM_AGENT_T AG ");
            tableName.Append(" INNER JOIN  AM_AGENT_DESIGNATION_T AGD  on AG.ORG_ID = AGD.ORG_ID and AG.AGENT_ID = AGD.AGENT_ID ");
            tableName.Append(" INNER JOIN AM_PARTNER_T APT on AGD.ORG_ID = APT.ORG_ID AND AGD.PARTNER_ID  = APT.PARTNER_ID  ");
            tableName.Append(" INNER JOIN AM_DISTRIBUTION_CHANNEL_T ADC on ADC.ORG_ID = AGD.ORG_ID AND ADC.CHANNEL_ID = AGD.CHANNEL_ID  ");
            tableName.Append(" INNER JOIN AM_CHANNEL_MODEL_T ACM  on ACM.ORG_ID = AGD.ORG_ID AND ACM.CHANNEL_ID = AGD.CHANNEL_ID AND ACM.MODEL_ID = AGD.MODEL_ID ");
            tableName.Append(" INNER JOIN AM_DESIGNATION_T AMD on AMD.ORG_ID = AGD.ORG_ID AND AMD.DESIGNATION_ID = AGD.DESIGNATION_ID ");
            tableName.Append(" Inner join GEN_PARAM_SETUPHD_T a on a.ORG_ID = AGD.org_id   AND a.APPLICATION_ID=:APPLICATION_ID and a.SETUP_NAME=:SETUP_NAME ");
            // The designation description comes from the parameter detail whose ABBREVIATION
            // equals the designation name.
            tableName.Append(" Inner join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=AMD.DESIGNATION_NAME ");

            // AGENCY_DESC reads "agent (partner - channel - model - designation description)". Any
            // null part becomes empty under ||.
            var columnsToSelect = " AG.AGENT_ID AGENCY_CODE, APT.PARTNER_ID, APT.PARTNER_NAME, ADC.CHANNEL_ID,  b.DESCRIPTION,  AMD.DESIGNATION_ID,  ADC.CHANNEL_NAME, ACM.MODEL_ID, ACM.MODEL_NAME,   AG.AGENT_NAME || ' (' || APT.PARTNER_NAME || ' - '  || ADC.CHANNEL_NAME || ' - '||  ACM.MODEL_NAME ||' - ' ||  b.DESCRIPTION ||')' AGENCY_DESC ";
            var wherecond = " where AG.ORG_ID = :ORG_ID";

            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns the diseases mapped to one benefit, with descriptions taken from the disease
        /// setup, ordered by disease code. The comma join in the where clause drops a mapping whose
        /// disease code has no setup row.
        /// </summary>
        public DataTable GetBenefitDiseaseMapping(CommonParamsDataModel model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId),
            new OracleParameter("BENEFIT_CODE",model.BenefitCode.ToString())  };

            string query = "select a.BENEFIT_CODE, a.DISEASE_CODE, b.DISEASE_DESC, a.ORG_ID ";
            query = query + " from GLAS_BENEFIT_DISEASES_T a, GLAS_DISEASE_SETUP_T b";
            query = query + " where a.ORG_ID = b.ORG_ID and a.DISEASE_CODE = b.DISEASE_CODE ";

            query = query + " and a.ORG_ID=:ORG_ID and a.APPLICATION_ID =:APPLICATION_ID";
            query = query + " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            query = query + " order by a.DISEASE_CODE";
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns every exclusion of one benefit, active or not, with its quotation and policy
        /// texts, ordered by exclusion code. ACTIVE and DEFAULT_TAG are returned for the caller to
        /// test.
        /// </summary>
        public DataTable GetBenefitExclusion(CommonParamsDataModel model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId),
            new OracleParameter("BENEFIT_CODE",model.BenefitCode.ToString())  };

            string query = "select a.BENEFIT_CODE, a.EXCLUSION_CODE,a.DEFAULT_TAG,a.ACTIVE,a.PRINT_ORDER,a.EX_TEXT_QUOTATION,a.EX_TEXT_POLICY, a.EX_DESC, a.ORG_ID,a.APPLICATION_ID ";
            query = query + " from GLAS_EXCLUTION_T a";
            query = query + " where a.ORG_ID=:ORG_ID and a.APPLICATION_ID =:APPLICATION_ID";
            query = query + " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            query = query + " order by a.EXCLUSION_CODE";
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Mirrors GetBenefitExclusion for conditions, returning all rows of one benefit, ordered
        /// by condition code.
        /// </summary>
        public DataTable GetBenefitCondition(CommonParamsDataModel model)
        {

            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId),
            new OracleParameter("APPLICATION_ID",model.AppId),
            new OracleParameter("BENEFIT_CODE",model.BenefitCode.ToString())  };

            string query = "select a.BENEFIT_CODE, a.COND_CODE,a.DEFAULT_TAG, a.CN_DESC ,a.ACTIVE,a.PRINT_ORDER,a.CN_TEXT_POLICY,a.CN_TEXT_QUOTATION,a.ORG_ID,a.APPLICATION_ID ";
            query = query + " from GLAS_CONDITION_T a";
            query = query + " where a.ORG_ID=:ORG_ID and a.APPLICATION_ID =:APPLICATION_ID";
            query = query + " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            query = query + " order by a.COND_CODE";
            return DB.ExecuteQuery(query, parameters);
        }


        /// <summary>
        /// Returns field types whose ACTIVE is '1' rather than the 'Y' used elsewhere in this
        /// class, sorted by description. The SQL has no bind variables and no organisation
        /// condition, and DB.ExecuteQuery is called with the query alone.
        /// </summary>
        public DataTable GetFieldTypes(BaseDTO model)
        {
            OracleParameter[] parameters ={
            new OracleParameter("ORG_ID",model.OrgId)  };
            StringBuilder tableName = new StringBuilder("TK_FORM_FIELDS_TYPE_T");
            string columnsToSelect = " FIELD_TYPE_ID,FIELD_TYPE_DESC ";
            var wherecond = " where ACTIVE='1' ";
            wherecond = wherecond + " order by FIELD_TYPE_DESC";
            var query = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tableName).Append(" ").Append(wherecond).ToString();
            return DB.ExecuteQuery(query);
        }
    }
}
