/*
 * Reads chart-of-accounts setup data from Oracle: report-code and sub-nature lookups, level
 * definitions, dimensions, account codes with their parents, and the highest existing code at a
 * level. Each method builds SQL text in a StringBuilder, pairs it with OracleParameter values
 * taken from the incoming model, and returns whatever DataTable DB.ExecuteQuery gives back. The
 * class holds no fields, so the methods share no state and need no call order. Level definitions
 * (a level ID and its code length) link the queries: the code lookups join on them, and a parent
 * code is cut from a child code using the previous level's length.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services.GLApp
{
    public class COASetupGLService
    {
        /// <summary>
        /// Get Report Code from Static Table.
        /// </summary>
        public DataTable GetNature(BaseDTO model)
        {
            OracleParameter[] o_values = new OracleParameter[]
              {
                     new OracleParameter("ORG_ID", model.OrgId),
              };
            StringBuilder l_query = new StringBuilder("select a.DESCRIPTION, a.FULLNAME");
            l_query.Append(" FROM GENERAL_PARAMETER a");
            l_query.Append(" where a.TYPE='RPTCODE' order by a.DESCRIPTION");
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }
        /// <summary>
        /// Returns one row with the largest COA_CODE at the given level that starts with the given
        /// code, or '0' through NVL when nothing matches. MAX compares the codes as strings, so
        /// equal-length codes such as '0109' and '0110' order as numbers would.
        /// </summary>
        public DataTable GetMaxLevel(COASetupGLModel model)
        {

            OracleParameter[] o_values = new OracleParameter[]
           {

                    new OracleParameter("COA_CODE", model.COA_CODE+"%"),
                         new OracleParameter("COA_LEVEL", model.COA_LEVEL),

           };

            StringBuilder l_query = new StringBuilder(" select nvl(MAX(COA_CODE),'0') COA_CODE");
            l_query.Append(" FROM CHART_OF_ACCOUNT_GL_T COAG Inner join COA_LEVEL_DEFINITION_T COAD on COAG.COA_LEVEL = COAD.LEVEL_ID ");
            l_query.Append(" where  COA_CODE like :COA_CODE AND COA_LEVEL = :COA_LEVEL");
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }


        /// <summary>
        /// Returns every level of the organization with its code length, ordered by LEVEL_ID so
        /// that callers read the levels from top to bottom.
        /// </summary>
        public DataTable GetCOADEFINTION(BaseDTO model)
        {

            OracleParameter[] o_values = new OracleParameter[]
            {
                                  new OracleParameter("ORG_ID", model.OrgId),
            };

            StringBuilder l_query = new StringBuilder("select COAD.LEVEL_ID, COAD.LEVEL_LENGTH");
            l_query.Append(" FROM COA_LEVEL_DEFINITION_T COAD");
            l_query.Append(" where ORG_ID =:ORG_ID ORDER BY LEVEL_ID");
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }

        /// <summary>
        /// Because the WHERE clause tests columns of the mapping table CD, only dimensions that
        /// have a mapping row for this organization and code are returned.
        /// </summary>
        public DataTable GetMappedDimensions(COASetupDTO model)
        {
            OracleParameter[] o_values = new OracleParameter[]
            {
                                   new OracleParameter("ORG_ID", model.OrgId),
                                    new OracleParameter("COA_CODE", model.COACode),
            };
            StringBuilder l_query = new StringBuilder("select D.DIMENSION_ID,D.DIMENSION_NAME from DIMENSION_SETUP_T D ");
            l_query.Append(" left join COA_DIMENSION_MAPPING_T CD ");
            l_query.Append(" ON D.ORG_ID=CD.ORG_ID AND D.DIMENSION_ID=CD.DIMENSION_ID ");
            l_query.Append(" WHERE CD.ORG_ID=:ORG_ID AND CD.COA_CODE=:COA_CODE ");
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }

        /// <summary>
        /// Finds the level's length and its highest existing code, grouped by level and length, so
        /// the result has at most one row.
        /// </summary>
        public DataTable GetLevel(CommonParamsDataModel model)
        {
            // The parameter array is chosen together with the query text in each branch so that it
            // matches the placeholders that branch writes.
            OracleParameter[] o_values;
            StringBuilder l_query = new StringBuilder("Select COA_LEVEL, LEVEL_LENGTH, MAX(COA_CODE) COA_CODE ");
            l_query.Append(" from CHART_OF_ACCOUNT_GL_T COAG Inner join COA_LEVEL_DEFINITION_T COAD on COAG.COA_LEVEL = COAD.LEVEL_ID AND COAG.ORG_ID = COAD.ORG_ID ");
            // Above level 1 the search is limited to codes under the parent prefix. For example,
            // COA_CODE '01' at level 2 becomes LIKE '01%'. At level 1 every code at that level in
            // the organization is considered.
            if(model.COA_LEVEL.ToInt32() > 1)
            {
                o_values = new OracleParameter[]
                {
                    new OracleParameter("COA_CODE", model.COA_CODE + "%"),
                    new OracleParameter("COA_LEVEL", model.COA_LEVEL),
                    new OracleParameter("ORG_ID", model.OrgId),
                };
                l_query.Append(" where  COA_CODE like :COA_CODE AND COA_LEVEL =:COA_LEVEL AND COAG.ORG_ID =:ORG_ID Group by COA_LEVEL, LEVEL_LENGTH ");
            }
            else
            {
                o_values = new OracleParameter[]
                {
                    new OracleParameter("COA_LEVEL", model.COA_LEVEL),
                    new OracleParameter("ORG_ID", model.OrgId),
                };
                l_query.Append(" where  COA_LEVEL =:COA_LEVEL AND COAG.ORG_ID =:ORG_ID Group by COA_LEVEL, LEVEL_LENGTH ");
            }
            
            
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }
        /// <summary>
        /// Returns 'ACShort' entries from GENERAL_PARAMETER, filtered on RPT only when a non-empty
        /// nature is given, and otherwise all of them, sorted by DESCRIPTION.
        /// </summary>
        public DataTable GetSubNature(CommonParamsDataModel model)
        {

            OracleParameter[] o_values = new OracleParameter[]
            {
                                  new OracleParameter("COA_NATURE", model.COA_NATURE),
            };
            StringBuilder l_query = new StringBuilder("Select DESCRIPTION,FULLNAME ");
            l_query.Append(" from GENERAL_PARAMETER");
            l_query.Append(" where TYPE='ACShort' ");
            if (model.COA_NATURE  != null && model.COA_NATURE!= "")
            {
                l_query.Append(" and RPT=:COA_NATURE");
            }
            l_query.Append(" order by DESCRIPTION");
            return DB.ExecuteQuery(l_query.ToString(),o_values);
        }

        public DataTable GetDimensions(CommonParamsDataModel model)
        {
            OracleParameter[] o_values = new OracleParameter[]
             {
                                   new OracleParameter("ORG_ID", model.OrgId),
             };
            StringBuilder l_query = new StringBuilder("SELECT DIMENSION_ID,DIMENSION_NAME FROM DIMENSION_SETUP_T WHERE ORG_ID=:ORG_ID");
            return DB.ExecuteQuery(l_query.ToString(), o_values);
        }

        /// <summary>
        /// Lists every account of the organization with a running serial number and its parent. The
        /// parent code is the first N characters of the code, where N is the length defined for the
        /// level one above. For example, code '010203' at level 3 with a level-2 length of 4 gives
        /// parent '0102'. When no row exists for the level above, such as for level 1, the parent
        /// code is null.
        /// </summary>
        public DataTable GetCoaCode(CommonParamsDataModel model)
        {
            OracleParameter[] o_values = new OracleParameter[]
           {
                                  new OracleParameter("ORG_ID", model.OrgId),
           };
            StringBuilder l_query = new StringBuilder("SELECT ROW_NUMBER() OVER (ORDER BY COA.COA_CODE) AS SR_NO,COA.COA_CODE,COA.COA_DESC,COA.COA_TYPE,COA.COA_NATURE,COA.COA_SUB_NATURE,COA.COA_LEVEL,case when  CL.LEVEL_ID is not null then substr(coa.coa_code,1,cl.level_length) else null end parent_code,");
            l_query.Append(" coa_p.coa_desc parent_desc  FROM CHART_OF_ACCOUNT_GL_T COA LEFT OUTER JOIN  COA_LEVEL_DEFINITION_T CL ON (COA.ORG_ID = CL.ORG_ID AND (COA.COA_LEVEL -1) = CL.LEVEL_ID) LEFT OUTER JOIN CHART_OF_ACCOUNT_GL_T coa_p");
            // The second self-join finds the parent account by that derived code to fetch its
            // description, and the LEFT joins keep accounts whose parent is missing.
            l_query.Append("  ON (COA.ORG_ID = coa_p.ORG_ID AND coa_p.coa_code=case when  CL.LEVEL_ID is not null then substr(coa.coa_code,1,cl.level_length) else null end)   where coa.org_id=:ORG_ID  order by coa.coa_code");
            return DB.ExecuteQuery(l_query.ToString(), o_values);

        }
        /// <summary>
        /// Returns the organization's levels with their descriptions and lengths; no ORDER BY is
        /// applied.
        /// </summary>
        public DataTable GetCoaLevelDefinition(CommonParamsDataModel model)
        {
            OracleParameter[] o_values = new OracleParameter[]
           {
                                  new OracleParameter("ORG_ID", model.OrgId),
           };
            StringBuilder l_query = new StringBuilder("SELECT LEVEL_ID,LEVEL_DESCRIPTION,LEVEL_LENGTH FROM COA_LEVEL_DEFINITION_T WHERE ORG_ID=:ORG_ID");
            return DB.ExecuteQuery(l_query.ToString(), o_values);

        }


    }
}
