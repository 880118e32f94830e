/*
 * Loads DataTable rows into Oracle setup tables for account matrix details, value sets,
 * requirements and their details, document printing, agencies, agency levels, agents and agent
 * hierarchy. Most methods follow the same path: clear existing rows when AppendRecords is false,
 * read the current highest id with a MAX query, then walk the table row by row, giving each row
 * the next id and inserting it from a parameter list that DB.GetInsertQueryFromParam turns into
 * INSERT text. Cells are read by fixed column position, so the column order of the DataTable is
 * part of each method's contract. Every statement runs on the OracleCommand the caller passes in.
 * Several methods also take ExtraUploadValues, a comma-separated string whose parts supply keys
 * that every inserted row shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        #region --Account Detail Setup Upload--
        /// <summary>
        /// Reads seven columns per row by position: matrix id, detail description, variable name,
        /// COA code, subledger type, subledger code and active flag. A table with fewer than seven
        /// columns throws on the first row.
        /// </summary>
        public void UploadAccountDetailSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // The clear runs before the MAX lookup below, so the lookup sees the table as it
            // stands after the clear and new ids continue from whatever remains.
            if (!AppendRecords) DeleteWithOrgOnly("GL_ACCOUNT_MATRIX_DTL_T", OrgId, command);

            #region -- Maximum Finding --

            // The highest MATRIX_DETAIL_ID is taken for this org only, so ids are numbered per org
            // and another org's rows do not move this starting point.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(MATRIX_DETAIL_ID),0)) FROM GL_ACCOUNT_MATRIX_DTL_T  where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            // int.Parse needs the single result cell to be a whole number inside int range;
            // anything else throws FormatException or OverflowException before any row is
            // inserted.
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());

            #endregion

            // An empty DataTable skips the loop, so only the clear, if requested, takes effect.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Incrementing before use makes the first row take max plus one: if the lookup
                // returned 7, three rows get ids 8, 9 and 10.
                UniqueDocId = UniqueDocId + 1;
                // RowCounter is a class field, not a local, and is 1-based, so the row at index 0
                // shows as 1; if an insert throws, it still holds the number of the row that
                // failed.
                RowCounter = i + 1;
                string MatrixId = dt.Rows[i][0].ToString().Trim();
                // Unlike MatrixId and Active, the description, variable name, COA code and
                // subledger cells are not trimmed, so leading or trailing spaces in the DataTable
                // are stored as they are.
                string MatrixDetailDesc = dt.Rows[i][1].ToString();
                string VariableName = dt.Rows[i][2].ToString();
                string CoaCode = dt.Rows[i][3].ToString();
                string SubLedgerType = dt.Rows[i][4].ToString();
                string SubLedgerCode = dt.Rows[i][5].ToString();
                string Active = dt.Rows[i][6].ToString().Trim();


                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("MATRIX_DETAIL_ID", UniqueDocId));
                Params.Add(new OracleParameter("MATRIX_DETAIL_DESC", MatrixDetailDesc));
                Params.Add(new OracleParameter("VARIABLE_NAME", VariableName));
                Params.Add(new OracleParameter("ACTIVE", Active));
                // The fourth column goes into COA_CODE_CREDIT; this method writes no other COA
                // column.
                Params.Add(new OracleParameter("COA_CODE_CREDIT", CoaCode));
                Params.Add(new OracleParameter("SUBLEDGER_TYPE", SubLedgerType));
                Params.Add(new OracleParameter("SUBLEDGER_CODE", SubLedgerCode));
                Params.Add(new OracleParameter("MATRIX_ID", MatrixId));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // DateTime.Now is read once per row, so rows from one upload can carry slightly
                // different creation times.
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // The INSERT text is built from the same parameter list that is then passed for
                // execution, so the two stay in step; adding a column means adding one parameter
                // here.
                string Sql = DB.GetInsertQueryFromParam("GL_ACCOUNT_MATRIX_DTL_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }

        #endregion

        #region --Value Set Setup Upload--
        /// <summary>
        /// Reads two columns per row, description and active flag, both trimmed. Rows carry ORG_ID
        /// on insert, but neither the clear nor the MAX lookup filters by org.
        /// </summary>
        public void UploadValueSetSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
       {

            StringBuilder objectSql = new StringBuilder();

            // Both deletes have no WHERE clause, so replace mode clears these two tables for every
            // org, not just OrgId.
            if (!AppendRecords)
            {
                objectSql = new StringBuilder("delete from PF_VALUESET_VALUES_T");
                DB.ExecuteDML(objectSql.ToString(), command);
                

                objectSql = new StringBuilder("delete from PF_VALUESETS_T");
                DB.ExecuteDML(objectSql.ToString(), command);
            }

            #region -- Maximum Finding --
            // VALUESET_ID is numbered across the whole table rather than per org, matching the
            // unfiltered delete above: if any orgs hold ids up to 12, the next upload starts at
            // 13.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(VALUESET_ID),0)) FROM PF_VALUESETS_T");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());

            #endregion

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string VALUESET_DESC = dt.Rows[i][0].ToString().Trim();
                string ACTIVE = dt.Rows[i][1].ToString().Trim();


                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("VALUESET_ID", UniqueDocId));
                Params.Add(new OracleParameter("VALUESET_DESC", VALUESET_DESC));
                Params.Add(new OracleParameter("ACTIVE", ACTIVE));
                // Audit columns here are CREATE_USER and CREATE_DATE, not the CREATED_BY and
                // CREATION_DATE used by every other method in this file.
                Params.Add(new OracleParameter("CREATE_USER", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATE_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("PF_VALUESETS_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

        #region --Requirement Setup Upload--
        /// <summary>
        /// Writes requirement rows into GLAS_UNDWT_REQ_SETUP_T under one application and
        /// requirement type taken from ExtraUploadValues; each row reads description, short
        /// description, active flag and remarks from columns 0 to 3, all trimmed.
        /// </summary>
        public void UploadRequirementSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string ApplicationId = string.Empty;
            string RequirementType = string.Empty;
            // ExtraUploadValues is split on commas as application id then requirement type, so
            // "12,3" gives ApplicationId "12" and RequirementType "3". It must hold at least two
            // parts, or strArr[1] throws IndexOutOfRangeException. Null, empty or "0" leaves both
            // keys as empty strings, and those empty strings are then used in the deletes and
            // inserts.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                ApplicationId = strArr[0];
                RequirementType = strArr[1];
            }


            StringBuilder objectSql = null;
            objectSql = new StringBuilder("");
            if (!AppendRecords)
            {
                // Details are deleted first because this statement finds them through a subquery
                // on GLAS_UNDWT_REQ_SETUP_T; with the headers deleted first the subquery would
                // match nothing and those details would stay. It removes details of every
                // requirement for the given org, type and application.
                objectSql = new StringBuilder("delete from GLAS_UNDWT_REQ_DTL_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "' and " +
                    "REQ_CODE in (select REQ_CODE from  GLAS_UNDWT_REQ_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "' " +
                    "and REQ_TYPE_CODE = '" + EscapeSqlLiteral(RequirementType) + "' and APPLICATION_ID='" + EscapeSqlLiteral(ApplicationId) + "') ");
                DB.ExecuteDML(objectSql.ToString(), command);

                 objectSql = new StringBuilder("delete from GLAS_UNDWT_REQ_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'" +
                    " and REQ_TYPE_CODE = '" + EscapeSqlLiteral(RequirementType) + "' and APPLICATION_ID='" + EscapeSqlLiteral(ApplicationId) + "'");
                DB.ExecuteDML(objectSql.ToString(), command);
            }

           

            #region -- Maximum Finding --
            // REQ_CODE is numbered per org across all applications and requirement types, so codes
            // keep rising even though the clear above only touches one type and application.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(REQ_CODE),0)) FROM GLAS_UNDWT_REQ_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());

            #endregion

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // If the org's highest REQ_CODE is 20, two uploaded rows become requirements 21
                // and 22.
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string Description = dt.Rows[i][0].ToString().Trim();
                string ShortDescription = dt.Rows[i][1].ToString().Trim();
                string Active = dt.Rows[i][2].ToString().Trim();
                string Remarks = dt.Rows[i][3].ToString().Trim();


                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("APPLICATION_ID", ApplicationId));
                Params.Add(new OracleParameter("REQ_CODE", UniqueDocId));
                Params.Add(new OracleParameter("REQ_TYPE_CODE", RequirementType));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("SHORT_DESC", ShortDescription));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("REMARKS", Remarks));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("GLAS_UNDWT_REQ_SETUP_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

        #region --DP Setup Upload--
        /// <summary>
        /// Inserts document printing setup rows under one application id; each row reads seven
        /// trimmed columns: description, active flag, template type, template name, claim tag,
        /// show-after-lock flag and reprint tag.
        /// </summary>
        public void UploadDPSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string ApplicationId = string.Empty;
            string RequirementType = string.Empty;
            // Only strArr[0] is read, so "12" alone and "12,3" both give ApplicationId "12"; null,
            // empty or "0" leaves it empty.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                ApplicationId = strArr[0];

            }


            StringBuilder objectSql = null;
            objectSql = new StringBuilder("");



            #region -- Maximum Finding --
            // Oracle's to_number is applied inside MAX here, so codes are compared as numbers:
            // stored codes "9" and "10" give 10, not "9". nvl turns the null MAX of an org with no
            // rows into 0, so its first row gets code 1. to_number raises a database error if any
            // of the org's DOC_PRINTING_CODE values is not numeric.
            StringBuilder sbMax = new StringBuilder("SELECT  " + "nvl(max(to_number(DOC_PRINTING_CODE)),0) from DOC_PRINTING_SETUP_T  where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());

            #endregion

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string DocPrintingDesc = dt.Rows[i][0].ToString().Trim();
                string Active = dt.Rows[i][1].ToString().Trim();
                string TemplateType = dt.Rows[i][2].ToString().Trim();
                string TemplateName = dt.Rows[i][3].ToString().Trim();
                string ClaimTag = dt.Rows[i][4].ToString().Trim();
                string ShowAfterLock = dt.Rows[i][5].ToString().Trim();
                string ReprintTag = dt.Rows[i][6].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("APPLICATION_ID", ApplicationId));
                Params.Add(new OracleParameter("DOC_PRINTING_CODE", UniqueDocId));
                Params.Add(new OracleParameter("DOC_PRINTING_DESC", DocPrintingDesc));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("TEMPLATE_TYPE", TemplateType));
                Params.Add(new OracleParameter("TEMPLATE_NAME", TemplateName));
                Params.Add(new OracleParameter("CLAIM_TAG", ClaimTag));
                Params.Add(new OracleParameter("SHOW_AFTER_LOCK", ShowAfterLock));
                Params.Add(new OracleParameter("REPRINTING_TAG", ReprintTag));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("DOC_PRINTING_SETUP_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion


        #region --Requirement Details Setup Upload--
        /// <summary>
        /// Adds detail rows under one requirement, taking application id, requirement type and
        /// requirement code from the first three comma-separated parts of ExtraUploadValues; fewer
        /// than three parts makes strArr[2] throw IndexOutOfRangeException. Each row reads
        /// description, short description, active flag and remarks from columns 0 to 3.
        /// </summary>
        public void UploadRequirementDetailsSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
           
            string ApplicationId = string.Empty;
            string RequirementType = string.Empty;
            string RequirementCode = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                ApplicationId = strArr[0];
                RequirementType = strArr[1];
                RequirementCode = strArr[2];
            }


            StringBuilder objectSql = null;
            objectSql = new StringBuilder("");
            if (!AppendRecords)
            {
                // This clears only the details of RequirementCode, and only while that requirement
                // matches the org, type and application. Rows for other requirement codes of the
                // same type are kept.
                objectSql = new StringBuilder("delete from GLAS_UNDWT_REQ_DTL_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "' and REQ_CODE = '" + EscapeSqlLiteral(RequirementCode) + "' and " +
                    "REQ_CODE in (select REQ_CODE from  GLAS_UNDWT_REQ_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "' " +
                    "and REQ_TYPE_CODE = '" + EscapeSqlLiteral(RequirementType) + "' and APPLICATION_ID='" + EscapeSqlLiteral(ApplicationId) + "') ");
                DB.ExecuteDML(objectSql.ToString(), command);
            }



            #region -- Maximum Finding --
            // REQ_DTL_CODE is numbered per org across every requirement, so detail codes do not
            // restart at 1 for each requirement code.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(REQ_DTL_CODE),0)) FROM GLAS_UNDWT_REQ_DTL_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());

            #endregion

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string Description = dt.Rows[i][0].ToString().Trim();
                string ShortDescription = dt.Rows[i][1].ToString().Trim();
                string Active = dt.Rows[i][2].ToString().Trim();
                string Remarks = dt.Rows[i][3].ToString().Trim();


                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));                
                Params.Add(new OracleParameter("REQ_DTL_CODE", UniqueDocId));
                // Every inserted row is tied to the RequirementCode from ExtraUploadValues; the
                // requirement type and application id only scope the delete and are not stored on
                // detail rows.
                Params.Add(new OracleParameter("REQ_CODE", RequirementCode));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("SHORT_DESC", ShortDescription));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("REMARKS", Remarks));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("GLAS_UNDWT_REQ_DTL_SETUP_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion
        #region --Agency Setup Upload--
        /// <summary>
        /// Reads five trimmed columns per row: description, active flag, overriding rate, reference
        /// number and remarks, and gives each row a new AGENCY_CODE.
        /// </summary>
        public void UploadAgencySetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords) DeleteWithOrgOnly("TK_AGENCY_SETUP_T", OrgId, command);

            #region -- Maximum Finding --

            // AGENCY_CODE is numbered per org; the agency structure, agent and hierarchy uploads
            // below take an agency code through ExtraUploadValues rather than generating one.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(AGENCY_CODE),0)) FROM TK_AGENCY_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());
            #endregion
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string AgencyDesc = dt.Rows[i][0].ToString().Trim();
                string Active = dt.Rows[i][1].ToString().Trim();
                string OverridingRate = dt.Rows[i][2].ToString().Trim();
                string ReferenceNo = dt.Rows[i][3].ToString().Trim();
                string Remarks = dt.Rows[i][4].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("AGENCY_CODE", UniqueDocId));
                Params.Add(new OracleParameter("AGENCY_DESC", AgencyDesc));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("OVERRIDING_RATE", OverridingRate));
                Params.Add(new OracleParameter("REFERENCE_NO", ReferenceNo));
                Params.Add(new OracleParameter("REMARKS", Remarks));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("TK_AGENCY_SETUP_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

        #region --Agency Structure Setup Upload--
        /// <summary>
        /// Defines agent levels for one agency, whose code is the first comma-separated part of
        /// ExtraUploadValues. Each row reads level description, level length, overriding rate and
        /// effective start and end dates from columns 0 to 4.
        /// </summary>
        public void UploadAgencyStructureSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string AgencyCode = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                AgencyCode = strArr[0];
            }
            if (!AppendRecords)
            {
                // The delete is keyed on ORG_ID and AGENCY_CODE together; with null, empty or "0"
                // ExtraUploadValues, AgencyCode is an empty string and that empty value is the key
                // passed.
                OracleParameter[] DeleteWfOrgAndGlId = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("AGENCY_CODE", AgencyCode) };
                DB.DeleteRecord("AGENT_LEVEL_DEFINITION_T", DeleteWfOrgAndGlId, command);
            }

            #region -- Maximum Finding --

            // LEVEL_ID is taken per org across all agencies, so level ids keep rising from one
            // agency's upload to the next instead of restarting for each agency.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(LEVEL_ID),0)) FROM AGENT_LEVEL_DEFINITION_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());
            #endregion
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string LevelDescription = dt.Rows[i][0].ToString().Trim();
                string LevelLength = dt.Rows[i][1].ToString().Trim();
                string OverridingRate = dt.Rows[i][2].ToString().Trim();
                string EffectiveStartDate = dt.Rows[i][3].ToString().Trim();
                string EffectiveEndDate = dt.Rows[i][4].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("AGENCY_CODE", AgencyCode));
                Params.Add(new OracleParameter("LEVEL_ID", UniqueDocId));
                Params.Add(new OracleParameter("LEVEL_DESCRIPTION", LevelDescription));
                Params.Add(new OracleParameter("LEVEL_LENGTH", LevelLength));
                Params.Add(new OracleParameter("OVERRIDING_RATE", OverridingRate));
                // Both date cells go to ToDateTime with the day-first pattern dd/MM/yyyy, so the
                // DataTable must carry them as text in that layout rather than month first.
                Params.Add(new OracleParameter("EFFECTIVE_START_DATE", EffectiveStartDate.ToDateTime("dd/MM/yyyy")));
                Params.Add(new OracleParameter("EFFECTIVE_END_DATE", EffectiveEndDate.ToDateTime("dd/MM/yyyy")));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("AGENT_LEVEL_DEFINITION_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

        #region --Agent Setup Upload--
        /// <summary>
        /// Adds agents to TK_AGENT_SETUP_T, reading eleven trimmed columns per row by fixed
        /// position, from agent description at index 0 through remarks at index 10; a table with
        /// fewer columns throws on the first row.
        /// </summary>
        public void UploadAgentSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string AgencyCode = string.Empty;
            StringBuilder objectSql = null;
            objectSql = new StringBuilder("");
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                AgencyCode = strArr[0];
            }

            if (!AppendRecords)
            {
                OracleParameter[] DeleteWfOrgAndGlId = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("AGENCY_CODE", AgencyCode) };
                DB.DeleteRecord("TK_AGENT_SETUP_T", DeleteWfOrgAndGlId, command);
            }

            #region -- Maximum Finding --

            // AGENT_CODE is numbered per org: with a current max of 40 and five rows, the new
            // agents get codes 41 to 45.
            StringBuilder sbMax = new StringBuilder("SELECT " + "to_number(" + DBSyntax.NVL + "(MAX(AGENT_CODE),0)) FROM TK_AGENT_SETUP_T where ORG_ID= '" + EscapeSqlLiteral(OrgId) + "'");
            DataTable dtMax = DB.ExecuteQuery(sbMax.ToString(), command);
            var UniqueDocId = int.Parse(dtMax.Rows[0][0].ToString());
            #endregion
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                UniqueDocId = UniqueDocId + 1;
                RowCounter = i + 1;
                string AgentDesc = dt.Rows[i][0].ToString().Trim();
                string CommissionRate = dt.Rows[i][1].ToString().Trim();
                string CommissionFlat = dt.Rows[i][2].ToString().Trim();
                string Active = dt.Rows[i][3].ToString().Trim();
                string DirectAgent = dt.Rows[i][4].ToString().Trim();
                string Broker = dt.Rows[i][5].ToString().Trim();
                string Gender = dt.Rows[i][6].ToString().Trim();
                string PhoneNo = dt.Rows[i][7].ToString().Trim();
                string Address = dt.Rows[i][8].ToString().Trim();
                string ReferenceNo = dt.Rows[i][9].ToString().Trim();
                string Remarks = dt.Rows[i][10].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("AGENT_CODE", UniqueDocId));
                Params.Add(new OracleParameter("AGENT_DESC", AgentDesc));
                Params.Add(new OracleParameter("COMMISSION_RATE", CommissionRate));
                Params.Add(new OracleParameter("COMMISSION_FLAT", CommissionFlat));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("DIRECT_AGENT", DirectAgent));
                Params.Add(new OracleParameter("BROKER", Broker));
                Params.Add(new OracleParameter("GENDER", Gender));
                Params.Add(new OracleParameter("PHONE_NO", PhoneNo));
                Params.Add(new OracleParameter("ADDRESS", Address));
                Params.Add(new OracleParameter("REFERENCE_NO", ReferenceNo));
                Params.Add(new OracleParameter("REMARKS", Remarks));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("TK_AGENT_SETUP_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

        #region --Agent Hierarchy Setup Upload--
        /// <summary>
        /// Links agents to parent agents within the agency from ExtraUploadValues. Unlike the other
        /// uploads it makes no MAX lookup and generates no id: AGENT_ID, PARENT_AGENT and
        /// AGENT_LEVEL come straight from columns 0 to 2 of each row, so the caller supplies them
        /// as they are to be stored.
        /// </summary>
        public void UploadAgentHierarchySetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string AgencyCode = string.Empty;
            StringBuilder objectSql = null;
            objectSql = new StringBuilder("");
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] strArr = null;
                strArr = ExtraUploadValues.Split(',');
                AgencyCode = strArr[0];
            }

            if (!AppendRecords)
            {
                OracleParameter[] DeleteWfOrgAndGlId = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("AGENCY_CODE", AgencyCode) };
                DB.DeleteRecord("AGENT_HIERARCHY_T", DeleteWfOrgAndGlId, command);
            }

            // Rows are not checked against each other here, so an agent id repeated in the
            // DataTable is inserted again as given.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string AgentId = dt.Rows[i][0].ToString().Trim();
                string ParentAgent = dt.Rows[i][1].ToString().Trim();
                string AgentLevel = dt.Rows[i][2].ToString().Trim();
                string EffectiveStartDate = dt.Rows[i][3].ToString().Trim();
                string EffectiveEndDate = dt.Rows[i][4].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("AGENT_ID", AgentId));
                Params.Add(new OracleParameter("PARENT_AGENT", ParentAgent));
                Params.Add(new OracleParameter("AGENCY_CODE", AgencyCode));
                Params.Add(new OracleParameter("AGENT_LEVEL", AgentLevel));
                // Dates use the same day-first dd/MM/yyyy pattern as the agency structure upload.
                Params.Add(new OracleParameter("EFFECTIVE_START_DATE", EffectiveStartDate.ToDateTime("dd/MM/yyyy")));
                Params.Add(new OracleParameter("EFFECTIVE_END_DATE", EffectiveEndDate.ToDateTime("dd/MM/yyyy")));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string Sql = DB.GetInsertQueryFromParam("AGENT_HIERARCHY_T", Params.ToArray());
                ExecuteQuery(Sql.ToString(), Params.ToArray(), command);
            }
        }
        #endregion

    }
}
