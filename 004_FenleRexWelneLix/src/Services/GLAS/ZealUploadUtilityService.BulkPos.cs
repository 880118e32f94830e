/*
 * Loads the rows of an uploaded sheet into BULK_POSDTL_T as the detail lines of one bulk batch.
 * The batch's existing detail rows pick the mode. A first load reads every sheet row by column
 * position. A reprocess deletes the batch's rows tagged for reprocessing and rebuilds them from
 * the flagged sheet rows, read by column name. Each row then takes the same steps: gather "IS
 * NULL" notes, derive contribution and sum covered, build a parameter list named after the target
 * columns, and insert it. All statements share the caller's OracleCommand, and each row's serial
 * number depends on the inserts made before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Everything the method does goes through command, and nothing is returned. Exceptions
        /// from number parsing, date conversion or a missing column are not caught here, so they
        /// leave the method partway through a batch, and rows already inserted on command before
        /// the failing row are not undone by this method. The first-load path needs dt to have at
        /// least 77 columns in a fixed order. The reprocess path needs the named columns, including
        /// REPROCESS_TAG.
        /// </summary>
        public void UploadBulkPos(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command, string ExtraUploadValues)
        {
            // These defaults hold when ExtraUploadValues is empty or "0", so the batch id is then
            // 0 and branch, application and product codes are empty strings.
            string BULK_POS_ID = "0";
            // BRANCH_ID and the other codes default to empty strings, and those empty strings are
            // then inserted for every row.
            string BRANCH_ID = string.Empty;
            string APPLICATION_ID = string.Empty;
            string SUB_PRODUCT_CODE = string.Empty;
            string MAIN_PRODUCT_CODE = string.Empty;
            // IsNullOrEmpty treats null the same as an empty string, so a null ExtraUploadValues
            // also keeps the defaults and leaves OrgId as passed in.
            if (!string.IsNullOrEmpty(ExtraUploadValues))
            {
                // The test is an exact string match, so "00" or " 0" go on to the split. Example:
                // "00" splits into one item, and reading array[1] then throws
                // IndexOutOfRangeException.
                if (ExtraUploadValues != "0")
                {
                    // ExtraUploadValues is read by position as org, batch id, branch, application,
                    // main product and sub product. Fewer than six comma items throws
                    // IndexOutOfRangeException, and any item beyond the sixth is ignored.
                    string[] array = ExtraUploadValues.Split(',');
                    // The org id from the extra values replaces the OrgId argument for every query
                    // and insert below.
                    OrgId = array[0];
                    // The items are not trimmed. long.Parse accepts surrounding white space under
                    // its default style, so "5, 12" still queries batch 12, but the BULK_POS_ID
                    // parameter later carries the text " 12" with its space.
                    BULK_POS_ID = array[1];
                    // BRANCH_ID, APPLICATION_ID and the two product codes are only carried into
                    // each inserted row, and nothing in this method checks or parses them.
                    BRANCH_ID = array[2];
                    APPLICATION_ID = array[3];
                    // The fifth item is the main product code and the sixth is the sub product
                    // code, which is the reverse of the order in which the two locals are declared
                    // above.
                    MAIN_PRODUCT_CODE = array[4];
                    SUB_PRODUCT_CODE = array[5];
                }
            }
            ;

            // The detail rows of a batch decide the mode: none yet means a first load of every
            // sheet row, any existing means a reprocess of the flagged rows only. Both ids are
            // parsed as long before being joined into the SQL, so a non-numeric value throws here.
            var posdtlrecord = new StringBuilder("SELECT * FROM BULK_POSDTL_T WHERE ORG_ID=").Append(long.Parse(OrgId, CultureInfo.InvariantCulture))
                 .Append(" AND BULK_POS_ID=").Append(long.Parse(BULK_POS_ID, CultureInfo.InvariantCulture));
            // Only the row count of this result is read below, and its columns are never used.
            var dtposdtl = DB.ExecuteQuery(posdtlrecord.ToString(), command);
            // A batch that has detail rows but none tagged "Y" still takes the reprocess branch.
            // There the delete removes nothing, and the flagged sheet rows are added beside the
            // existing ones.
            if (dtposdtl.Rows.Count == 0)
            {
                // An empty sheet writes nothing on a first load, and the method returns without
                // error. The batch then still has no detail rows, so the next call takes this
                // branch again.
                if (dt.Rows.Count > 0)
                {
                    // Dates in the sheet are read with en-US rules, so "03/04/2020" is taken as 4
                    // March, not 3 April.
                    CultureInfo provider = new CultureInfo("en-US");
                    // The bound is the full row count, but the loop can end early on an empty
                    // first name, so not every row counted here is read.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The next serial number is read again for every row, after the previous
                        // row's insert on the same command, so each row gets max+1 in turn. Moving
                        // the insert out of the loop would give every row the same number. An
                        // empty table gives 1.
                        DataTable DTID = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(DTL_SR_NO),0)+1 FROM BULK_POSDTL_T", command);
                        // The first cell is turned to text and then to int. A maximum of
                        // 2,147,483,647 or more makes this throw OverflowException. Example: with
                        // serial numbers up to 41 in the table, this row gets 42.
                        int nextid = Convert.ToInt32(DTID.Rows[0][0].ToString());

                        #region BULK_POSDTL_T

                        // The first-load path reads cells by position, so the sheet's column order
                        // is the contract. Column 19 is never read, and beneficiary data starts at
                        // column 20.
                        var TITLE = dt.Rows[i][0] != DBNull.Value ? dt.Rows[i][0].ToString() : string.Empty;
                        // NAME1 is the end-of-data marker for this path. Its check comes after
                        // every cell of the row is read, so a table with fewer than 77 columns
                        // throws on the first row even when that row's name is empty.
                        var NAME1 = dt.Rows[i][1] != DBNull.Value ? dt.Rows[i][1].ToString() : string.Empty;
                        var MIDDLE_NAME1 = dt.Rows[i][2] != DBNull.Value ? dt.Rows[i][2].ToString() : string.Empty;
                        var LAST_NAME1 = dt.Rows[i][3] != DBNull.Value ? dt.Rows[i][3].ToString() : string.Empty;
                        // A DOB cell already typed as DateTime becomes text here through the
                        // current culture and is parsed back later with en-US rules. The date
                        // keeps its value only when both cultures put day and month in the same
                        // order.
                        var DOB1 = dt.Rows[i][4] != DBNull.Value ? dt.Rows[i][4].ToString() : string.Empty;
                        var AGE1 = dt.Rows[i][5] != DBNull.Value ? dt.Rows[i][5].ToString() : string.Empty;
                        var MOBILE_NO = dt.Rows[i][6] != DBNull.Value ? dt.Rows[i][6].ToString() : string.Empty;
                        // CNIC_NO is kept as text and sent as read. This method checks only that
                        // it is present.
                        var CNIC_NO = dt.Rows[i][7] != DBNull.Value ? dt.Rows[i][7].ToString() : string.Empty;
                        // GENDER1 is stored as given, and this method neither maps nor checks its
                        // values.
                        var GENDER1 = dt.Rows[i][8] != DBNull.Value ? dt.Rows[i][8].ToString() : string.Empty;
                        var PAYMENT_TERM = dt.Rows[i][9] != DBNull.Value ? dt.Rows[i][9].ToString() : string.Empty;
                        var POLICY_TERM = dt.Rows[i][10] != DBNull.Value ? dt.Rows[i][10].ToString() : string.Empty;
                        // BASIC_CONTRIBUTION_MODAL stays text for the insert. It is parsed as a
                        // number only to derive BASIC_CONTRIBUTION below.
                        var BASIC_CONTRIBUTION_MODAL = dt.Rows[i][11] != DBNull.Value ? dt.Rows[i][11].ToString() : string.Empty;
                        // COMM_DATE stays text here and is converted to a date only when its
                        // parameter is built.
                        var COMM_DATE = dt.Rows[i][12] != DBNull.Value ? dt.Rows[i][12].ToString() : string.Empty;
                        var TOTAL_CONTRIBUTION_MODAL = dt.Rows[i][13] != DBNull.Value ? dt.Rows[i][13].ToString() : string.Empty;
                        var PAYMENT_MODE = dt.Rows[i][14] != DBNull.Value ? dt.Rows[i][14].ToString() : string.Empty;
                        // COVER_MULTIPLE feeds both derived figures below, so each sum covered
                        // uses it twice.
                        var COVER_MULTIPLE = dt.Rows[i][15] != DBNull.Value ? dt.Rows[i][15].ToString() : string.Empty;
                        var SUM_COVERED_INDEXATION = dt.Rows[i][16] != DBNull.Value ? dt.Rows[i][16].ToString() : string.Empty;
                        var CONTRIBUTION_INDEXATION = dt.Rows[i][17] != DBNull.Value ? dt.Rows[i][17].ToString() : string.Empty;
                        var NO_OF_PERSONS = dt.Rows[i][18] != DBNull.Value ? dt.Rows[i][18].ToString() : string.Empty;

                        // Column 20 holds the flag that later decides whether the beneficiary,
                        // guardian and needs-analysis values are written at all.
                        var CONVERT_TO_PROPOSAL = dt.Rows[i][20] != DBNull.Value ? dt.Rows[i][20].ToString() : string.Empty;
                        // Beneficiary and guardian values sit in columns 21 to 29. The beneficiary
                        // ones are checked for presence on every row, while a missing guardian
                        // value adds no "IS NULL" note.
                        var BENEFICIARY_NAME = dt.Rows[i][21] != DBNull.Value ? dt.Rows[i][21].ToString() : string.Empty;
                        var BENEFICIARY_CNIC = dt.Rows[i][22] != DBNull.Value ? dt.Rows[i][22].ToString() : string.Empty;
                        var BENEFICIARY_DOB = dt.Rows[i][23] != DBNull.Value ? dt.Rows[i][23].ToString() : string.Empty;
                        var BENEFICIARY_PERCENTAGE = dt.Rows[i][24] != DBNull.Value ? dt.Rows[i][24].ToString() : string.Empty;
                        var BENEFICIARY_RELATION = dt.Rows[i][25] != DBNull.Value ? dt.Rows[i][25].ToString() : string.Empty;
                        var GUARDIAN_NAME = dt.Rows[i][26] != DBNull.Value ? dt.Rows[i][26].ToString() : string.Empty;
                        var GUARDIAN_CNIC_NO = dt.Rows[i][27] != DBNull.Value ? dt.Rows[i][27].ToString() : string.Empty;
                        // GUARDIAN_DOB decides whether the guardian check runs. The guardian name
                        // alone only sets IS_GUARDIAN.
                        var GUARDIAN_DOB = dt.Rows[i][28] != DBNull.Value ? dt.Rows[i][28].ToString() : string.Empty;
                        var GUARDIAN_RELATION_CODE = dt.Rows[i][29] != DBNull.Value ? dt.Rows[i][29].ToString() : string.Empty;

                        // Columns 30 to 75 hold needs-analysis answers. They are read for every
                        // row but stored only when the row is converted to a proposal, and none of
                        // them is checked here.
                        var ASSETS_BONUSES_LAST_YEAR = dt.Rows[i][30] != DBNull.Value ? dt.Rows[i][30].ToString() : string.Empty;
                        var ASSETS_BONUSES_CURRENT_YEAR = dt.Rows[i][31] != DBNull.Value ? dt.Rows[i][31].ToString() : string.Empty;
                        var ASSETS_PROPERTY_LAST_YEAR = dt.Rows[i][32] != DBNull.Value ? dt.Rows[i][32].ToString() : string.Empty;
                        var ASSETS_PROPERTY_CURRENT_YEAR = dt.Rows[i][33] != DBNull.Value ? dt.Rows[i][33].ToString() : string.Empty;
                        var ASSETS_ANNUAL_LAST_YEAR = dt.Rows[i][34] != DBNull.Value ? dt.Rows[i][34].ToString() : string.Empty;
                        var ASSETS_ANNUAL_CURRENT_YEAR = dt.Rows[i][35] != DBNull.Value ? dt.Rows[i][35].ToString() : string.Empty;
                        var ASSETS_INHERITANCE_LAST_YEAR = dt.Rows[i][36] != DBNull.Value ? dt.Rows[i][36].ToString() : string.Empty;
                        var ASSETS_INHERITANCE_CURRENT_YEAR = dt.Rows[i][37] != DBNull.Value ? dt.Rows[i][37].ToString() : string.Empty;
                        var LIABILITY_EXPENSES_LAST_YEAR = dt.Rows[i][38] != DBNull.Value ? dt.Rows[i][38].ToString() : string.Empty;
                        var LIABILITY_EXPENSES_CURRENT_YEAR = dt.Rows[i][39] != DBNull.Value ? dt.Rows[i][39].ToString() : string.Empty;
                        var LIABILITY_LOAN_LAST_YEAR = dt.Rows[i][40] != DBNull.Value ? dt.Rows[i][40].ToString() : string.Empty;
                        var LIABILITY_LOAN_CURRENT_YEAR = dt.Rows[i][41] != DBNull.Value ? dt.Rows[i][41].ToString() : string.Empty;
                        var SAVING_NEED = dt.Rows[i][42] != DBNull.Value ? dt.Rows[i][42].ToString() : string.Empty;
                        var SAVING_AND_INVESTMENT = dt.Rows[i][43] != DBNull.Value ? dt.Rows[i][43].ToString() : string.Empty;
                        var HEALTH_INSURANCE = dt.Rows[i][44] != DBNull.Value ? dt.Rows[i][44].ToString() : string.Empty;
                        var DESIRABLE_RETURNS = dt.Rows[i][45] != DBNull.Value ? dt.Rows[i][45].ToString() : string.Empty;
                        var DESIRABLE_PENSION = dt.Rows[i][46] != DBNull.Value ? dt.Rows[i][46].ToString() : string.Empty;
                        var LIFE_INSURANCE = dt.Rows[i][47] != DBNull.Value ? dt.Rows[i][47].ToString() : string.Empty;
                        var DESIRABLE_SUM_ASSURED = dt.Rows[i][48] != DBNull.Value ? dt.Rows[i][48].ToString() : string.Empty;
                        var DESIRABLE_LIMIT_COVERAGE = dt.Rows[i][49] != DBNull.Value ? dt.Rows[i][49].ToString() : string.Empty;
                        var PENSION_PLANNING = dt.Rows[i][50] != DBNull.Value ? dt.Rows[i][50].ToString() : string.Empty;
                        var LIFE_STAGE_RECOM = dt.Rows[i][51] != DBNull.Value ? dt.Rows[i][51].ToString() : string.Empty;
                        var PROTECTION_NEED_RECOM = dt.Rows[i][52] != DBNull.Value ? dt.Rows[i][52].ToString() : string.Empty;
                        var APPETITE_FOR_RISK_RECOM = dt.Rows[i][53] != DBNull.Value ? dt.Rows[i][53].ToString() : string.Empty;
                        var POLICY_RECOMMENDATION = dt.Rows[i][54] != DBNull.Value ? dt.Rows[i][54].ToString() : string.Empty;
                        var YEAR_COMMITMENT = dt.Rows[i][55] != DBNull.Value ? dt.Rows[i][55].ToString() : string.Empty;
                        var RISK_ELEMENTS = dt.Rows[i][56] != DBNull.Value ? dt.Rows[i][56].ToString() : string.Empty;
                        var MEMBERSHIP_RECOM = dt.Rows[i][57] != DBNull.Value ? dt.Rows[i][57].ToString() : string.Empty;
                        var CONSULTANT_NAME = dt.Rows[i][58] != DBNull.Value ? dt.Rows[i][58].ToString() : string.Empty;
                        var CONSULTANT_CODE = dt.Rows[i][59] != DBNull.Value ? dt.Rows[i][59].ToString() : string.Empty;
                        var COLD_CONTACT = dt.Rows[i][60] != DBNull.Value ? dt.Rows[i][60].ToString() : string.Empty;
                        var KNOWN_DURATION = dt.Rows[i][61] != DBNull.Value ? dt.Rows[i][61].ToString() : string.Empty;
                        var IS_RELATIVE = dt.Rows[i][62] != DBNull.Value ? dt.Rows[i][62].ToString() : string.Empty;
                        var RELATION_STATE = dt.Rows[i][63] != DBNull.Value ? dt.Rows[i][63].ToString() : string.Empty;
                        var TAKAFUL_PURPOSE = dt.Rows[i][64] != DBNull.Value ? dt.Rows[i][64].ToString() : string.Empty;
                        var APPLICATION_PENDING = dt.Rows[i][65] != DBNull.Value ? dt.Rows[i][65].ToString() : string.Empty;
                        var COVERED_INCOME = dt.Rows[i][66] != DBNull.Value ? dt.Rows[i][66].ToString() : string.Empty;
                        var UNFAVORABLE_INFO = dt.Rows[i][67] != DBNull.Value ? dt.Rows[i][67].ToString() : string.Empty;
                        var UNFAVORABLE_DETAIL = dt.Rows[i][68] != DBNull.Value ? dt.Rows[i][68].ToString() : string.Empty;
                        var BUILDING_CAPITAL = dt.Rows[i][69] != DBNull.Value ? dt.Rows[i][69].ToString() : string.Empty;
                        var INVESTING_CAPITAL = dt.Rows[i][70] != DBNull.Value ? dt.Rows[i][70].ToString() : string.Empty;
                        var PLANNING_CHILDREN_WEDDING = dt.Rows[i][71] != DBNull.Value ? dt.Rows[i][71].ToString() : string.Empty;
                        var PLANNING_CHILDREN_EDUCATION = dt.Rows[i][72] != DBNull.Value ? dt.Rows[i][72].ToString() : string.Empty;
                        var RETIREMENT_INCOME = dt.Rows[i][73] != DBNull.Value ? dt.Rows[i][73].ToString() : string.Empty;
                        var FINANCIAL_SECURITY_IN_EVENT_OF_DEATH = dt.Rows[i][74] != DBNull.Value ? dt.Rows[i][74].ToString() : string.Empty;
                        var FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS = dt.Rows[i][75] != DBNull.Value ? dt.Rows[i][75].ToString() : string.Empty;
                        // Column 76 is the last one read, so dt needs at least 77 columns. With
                        // fewer, the indexer throws IndexOutOfRangeException on the first row.
                        var EMAIL_ADDRESS = dt.Rows[i][76] != DBNull.Value ? dt.Rows[i][76].ToString() : string.Empty;

                        // Channel, partner, model, agent, partner branch and issue count are fixed
                        // for every uploaded row and are not taken from the sheet.
                        var CHANNEL_ID = "1";
                        var PARTNER_ID = "1";
                        var MODEL_ID = "1";
                        var AGENT_ID = "2";
                        var PARTNER_BRANCH_ID = "5";
                        var ISSUE_COUNT = "1";
                        // The three figures are reset to 0 for each row, so a row whose inputs are
                        // missing stores 0 and never the previous row's values.
                        double SUM_COVERED_MODAL = 0;
                        double BASIC_CONTRIBUTION = 0;
                        double SUM_COVERED = 0;

                        // ERROR_REMARKS starts empty for every row and collects that row's notes
                        // in the order of the checks below.
                        string ERROR_REMARKS = string.Empty;
                        // IsGaurdian stays "N" unless a guardian name turns it to "Y" inside the
                        // proposal block.
                        string IsGaurdian = "N";

                        // An empty first name ends the whole loop, not just this row, so every
                        // later row in the sheet is left unread even if it is filled in.
                        if (string.IsNullOrEmpty(NAME1))
                        {
                            break;
                        }

                        // Missing fields do not stop the insert. Each one adds a "FIELD IS NULL |"
                        // note to ERROR_REMARKS, and the row is still written with whatever it
                        // has.
                        if (string.IsNullOrEmpty(CNIC_NO))
                        {
                            ERROR_REMARKS += " CNIC_NO IS NULL |";
                        }
                        if (string.IsNullOrEmpty(DOB1))
                        {
                            ERROR_REMARKS += " DOB IS NULL |";
                        }
                        if (string.IsNullOrEmpty(MOBILE_NO))
                        {
                            ERROR_REMARKS += " MOBILE_NO IS NULL |";
                        }
                        if (string.IsNullOrEmpty(POLICY_TERM))
                        {
                            ERROR_REMARKS += " POLICY_TERM IS NULL |";
                        }
                        if (string.IsNullOrEmpty(PAYMENT_TERM))
                        {
                            ERROR_REMARKS += " PAYMENT_TERM IS NULL |";
                        }
                        if (string.IsNullOrEmpty(COMM_DATE))
                        {
                            ERROR_REMARKS += " COMM_DATE IS NULL |";
                        }
                        if (string.IsNullOrEmpty(TOTAL_CONTRIBUTION_MODAL))
                        {
                            ERROR_REMARKS += " TOTAL_CONTRIBUTION_MODAL IS NULL |";
                        }
                        if (string.IsNullOrEmpty(GENDER1))
                        {
                            // The note spells the field GENDER_1, not GENDER1, so anything that
                            // matches on this text needs that spelling.
                            ERROR_REMARKS += " GENDER_1 IS NULL |";
                        }
                        if (string.IsNullOrEmpty(TITLE))
                        {
                            ERROR_REMARKS += " TITLE IS NULL |";
                        }
                        if (string.IsNullOrEmpty(PAYMENT_MODE))
                        {
                            // From this note on, notes end in "| ", and the notes after it start
                            // without a space. Example: a row missing only CNIC_NO and
                            // COVER_MULTIPLE stores " CNIC_NO IS NULL |COVER_MULTIPLE IS NULL | ".
                            ERROR_REMARKS += " PAYMENT_MODE IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            ERROR_REMARKS += "COVER_MULTIPLE IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(CONTRIBUTION_INDEXATION))
                        {
                            // The note uses the long name CONTRIBUTION_INDEXATION, though the
                            // value is stored under CONTRIBUTION_INDEX below.
                            ERROR_REMARKS += "CONTRIBUTION_INDEXATION IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(SUM_COVERED_INDEXATION))
                        {
                            ERROR_REMARKS += "SUM_COVERED_INDEXATION IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(NO_OF_PERSONS))
                        {
                            // NO_OF_PERSONS is checked only for presence, so a non-numeric value
                            // passes through as text.
                            ERROR_REMARKS += "NO_OF_PERSONS IS NULL | ";
                        }

                        // Both values are parsed with the current culture, and a non-numeric cell
                        // throws FormatException, which stops the upload. Example: a modal
                        // contribution of 1000 and a cover multiple of 5 give a BASIC_CONTRIBUTION
                        // of 5000.
                        if (!string.IsNullOrEmpty(BASIC_CONTRIBUTION_MODAL) && !string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            // BASIC_CONTRIBUTION_MODAL has no note of its own. When it is empty
                            // this product is skipped, and BASIC_CONTRIBUTION stays 0 with nothing
                            // recorded in ERROR_REMARKS.
                            BASIC_CONTRIBUTION = Convert.ToDouble(BASIC_CONTRIBUTION_MODAL) * Convert.ToDouble(COVER_MULTIPLE);
                        }

                        // The multiple is applied again to the derived contribution. Continuing
                        // the example, 5000 × 5 gives 25000, stored as both SUM_COVERED and
                        // SUM_COVERED_MODAL. If the contribution is missing or zero, both stay 0.
                        if (BASIC_CONTRIBUTION != 0 && !string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            SUM_COVERED = BASIC_CONTRIBUTION * Convert.ToDouble(COVER_MULTIPLE);
                            // SUM_COVERED_MODAL always equals SUM_COVERED on this path, and
                            // PAYMENT_MODE plays no part in either figure.
                            SUM_COVERED_MODAL = SUM_COVERED;
                        }

                        // A blank flag is stored as "N". Only the exact value "Y" adds the
                        // proposal fields below, so "y" or "Yes" are treated as not a proposal.
                        if (string.IsNullOrEmpty(CONVERT_TO_PROPOSAL))
                        {
                            CONVERT_TO_PROPOSAL = "N";
                        }
                        //BENIFICIARY VALIDATION
                        if (string.IsNullOrEmpty(BENEFICIARY_NAME))
                        {
                            // Beneficiary notes are added for every row, including rows that will
                            // not become proposals.
                            ERROR_REMARKS += "BENEFICIARY_NAME IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_CNIC))
                        {
                            ERROR_REMARKS += "BENEFICIARY_CNIC IS NULL | ";
                        }
                        // An empty BENEFICIARY_DOB also means the CNIC and minor-beneficiary
                        // helpers below are never called for this row.
                        if (string.IsNullOrEmpty(BENEFICIARY_DOB))
                        {
                            ERROR_REMARKS += "BENEFICIARY_DOB IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_PERCENTAGE))
                        {
                            ERROR_REMARKS += "BENEFICIARY_PERCENTAGE IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_RELATION))
                        {
                            ERROR_REMARKS += "BENEFICIARY_RELATION IS NULL | ";
                        }

                        // Parameter names double as column names for the generated insert, so each
                        // name must match a BULK_POSDTL_T column.
                        List<OracleParameter> parametersList = new List<OracleParameter>();
                        // OrgId is the first item of ExtraUploadValues when that list was used,
                        // otherwise the argument. It is sent as the string, not as the long parsed
                        // for the lookup.
                        parametersList.Add(new OracleParameter("ORG_ID", OrgId));
                        parametersList.Add(new OracleParameter("BRANCH_ID", BRANCH_ID));
                        parametersList.Add(new OracleParameter("APPLICATION_ID", APPLICATION_ID));
                        parametersList.Add(new OracleParameter("BULK_POS_ID", BULK_POS_ID));
                        // DTL_SR_NO is bound as the int from the max+1 read, while the ids beside
                        // it are bound as strings.
                        parametersList.Add(new OracleParameter("DTL_SR_NO", nextid));
                        parametersList.Add(new OracleParameter("MAIN_PRODUCT_CODE", MAIN_PRODUCT_CODE));
                        parametersList.Add(new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE));
                        parametersList.Add(new OracleParameter("ISSUE_COUNT", ISSUE_COUNT));
                        parametersList.Add(new OracleParameter("CNIC_NO", CNIC_NO));
                        parametersList.Add(new OracleParameter("NAME1", NAME1));
                        parametersList.Add(new OracleParameter("LAST_NAME1", LAST_NAME1));
                        parametersList.Add(new OracleParameter("MIDDLE_NAME1", MIDDLE_NAME1));
                        // An empty date adds no parameter at all, so the column is left out of the
                        // insert instead of being sent an empty string. An unparsable date throws.
                        if (!string.IsNullOrEmpty(DOB1))
                        {
                            parametersList.Add(new OracleParameter("DOB1", Convert.ToDateTime(DOB1, provider)));
                        }
                        // MOBILE_NO is stored as text exactly as read, and its format is not
                        // checked here.
                        parametersList.Add(new OracleParameter("MOBILE_NO", MOBILE_NO));
                        parametersList.Add(new OracleParameter("POLICY_TERM", POLICY_TERM));
                        parametersList.Add(new OracleParameter("PAYMENT_TERM", PAYMENT_TERM));
                        // AGE1 is stored as given and is not compared with DOB1.
                        parametersList.Add(new OracleParameter("AGE1", AGE1));
                        parametersList.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", BASIC_CONTRIBUTION_MODAL));
                        // Both derived figures are bound as doubles and hold 0 when they could not
                        // be derived.
                        parametersList.Add(new OracleParameter("SUM_COVERED_MODAL", SUM_COVERED_MODAL));
                        parametersList.Add(new OracleParameter("BASIC_CONTRIBUTION", BASIC_CONTRIBUTION));
                        if (!string.IsNullOrEmpty(COMM_DATE))
                        {
                            // COMM_DATE uses the same en-US reading as DOB1. Example: "12/31/2020"
                            // parses as 31 December, while "31/12/2020" throws FormatException and
                            // stops the upload.
                            parametersList.Add(new OracleParameter("COMM_DATE", Convert.ToDateTime(COMM_DATE, provider)));
                        }
                        // The fixed ids set above are sent as strings for every row, whatever the
                        // sheet holds.
                        parametersList.Add(new OracleParameter("CHANNEL_ID", CHANNEL_ID));
                        parametersList.Add(new OracleParameter("TOTAL_CONTRIBUTION_MODAL", TOTAL_CONTRIBUTION_MODAL));
                        parametersList.Add(new OracleParameter("GENDER1", GENDER1));
                        parametersList.Add(new OracleParameter("MODEL_ID", MODEL_ID));
                        parametersList.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                        parametersList.Add(new OracleParameter("PARTNER_ID", PARTNER_ID));
                        parametersList.Add(new OracleParameter("PARTNER_BRANCH_ID", PARTNER_BRANCH_ID));
                        parametersList.Add(new OracleParameter("TITLE", TITLE));
                        parametersList.Add(new OracleParameter("PAYMENT_MODE", PAYMENT_MODE));
                        parametersList.Add(new OracleParameter("COVER_MULTIPLE", COVER_MULTIPLE));
                        // The sheet's CONTRIBUTION_INDEXATION value is stored under the shorter
                        // name CONTRIBUTION_INDEX. The reprocess path expects its uploaded table
                        // to use this short name.
                        parametersList.Add(new OracleParameter("CONTRIBUTION_INDEX", CONTRIBUTION_INDEXATION));
                        parametersList.Add(new OracleParameter("SUM_COVERED_INDEX", SUM_COVERED_INDEXATION));
                        parametersList.Add(new OracleParameter("NO_OF_PERSONS", NO_OF_PERSONS));
                        // The flag is stored as written, so a "y" is saved as "y" even though only
                        // "Y" opens the proposal block.
                        parametersList.Add(new OracleParameter("CONVERT_TO_PROPOSAL", CONVERT_TO_PROPOSAL));
                        parametersList.Add(new OracleParameter("SUM_COVERED", SUM_COVERED));
                        // EMAIL_ADDRESS has no presence check and no "IS NULL" note.
                        parametersList.Add(new OracleParameter("EMAIL_ADDRESS", EMAIL_ADDRESS));

                        // Beneficiary, guardian, needs-analysis and ERROR_REMARKS values go into
                        // the insert only inside this block. A row not converted to a proposal is
                        // stored without ERROR_REMARKS, even when notes were gathered above.
                        if (CONVERT_TO_PROPOSAL == "Y")
                        {
                            // Empty beneficiary values are still added here as empty strings.
                            parametersList.Add(new OracleParameter("BENEFICIARY_NAME", BENEFICIARY_NAME));
                            parametersList.Add(new OracleParameter("BENEFICIARY_CNIC", BENEFICIARY_CNIC));
                            // IS_GUARDIAN is "Y" whenever a guardian name is given. It does not
                            // depend on the beneficiary's age.
                            if (!string.IsNullOrEmpty(GUARDIAN_NAME))
                            {
                                IsGaurdian = "Y";
                            }
                            // IS_GUARDIAN gets a value only for proposal rows. Other rows add no
                            // IS_GUARDIAN parameter at all.
                            parametersList.Add(new OracleParameter("IS_GUARDIAN", IsGaurdian));

                            // Without a beneficiary DOB, neither that date nor the two check
                            // results reach the row, even for a proposal.
                            if (!string.IsNullOrEmpty(BENEFICIARY_DOB))
                            {
                                // The check helpers receive the list as built so far.
                                // BENEFICIARY_DOB is added first, and the percentage, relation and
                                // guardian values are added after these calls.
                                parametersList.Add(new OracleParameter("BENEFICIARY_DOB", Convert.ToDateTime(BENEFICIARY_DOB, provider)));

                                // The CNIC and minor-beneficiary checks run only when a
                                // beneficiary DOB is present. Any text they return is appended to
                                // the row's notes.
                                string beneficiaryCNIC = CheckForCNIC(parametersList);
                                // A null or empty result adds nothing. Any other text is appended
                                // as returned, with no separator added here.
                                if (!string.IsNullOrEmpty(beneficiaryCNIC))
                                {
                                    ERROR_REMARKS += beneficiaryCNIC;
                                }
                                // CheckForMinorBeneficiary gets the same list after the CNIC
                                // check, so its text follows the CNIC text in ERROR_REMARKS.
                                string minorBeneficiary = CheckForMinorBeneficiary(parametersList);
                                if (!string.IsNullOrEmpty(minorBeneficiary))
                                {
                                    ERROR_REMARKS += minorBeneficiary;
                                }
                            }
                            // BENEFICIARY_PERCENTAGE is stored as text, and this method neither
                            // parses it nor checks its range.
                            parametersList.Add(new OracleParameter("BENEFICIARY_PERCENTAGE", BENEFICIARY_PERCENTAGE));
                            parametersList.Add(new OracleParameter("BENEFICIARY_RELATION", BENEFICIARY_RELATION));
                            // Guardian name and CNIC are added even when empty, so every proposal
                            // row carries these two parameters.
                            parametersList.Add(new OracleParameter("GUARDIAN_NAME", GUARDIAN_NAME));
                            parametersList.Add(new OracleParameter("GUARDIAN_CNIC_NO", GUARDIAN_CNIC_NO));
                            if (!string.IsNullOrEmpty(GUARDIAN_DOB))
                            {
                                // The guardian check runs only when a guardian DOB is given, and
                                // sees GUARDIAN_DOB as the last parameter added.
                                parametersList.Add(new OracleParameter("GUARDIAN_DOB", Convert.ToDateTime(GUARDIAN_DOB, provider)));
                                string minorberificiary = CheckForMinorGuardian(parametersList);
                                if (!string.IsNullOrEmpty(minorberificiary))
                                {
                                    ERROR_REMARKS += minorberificiary;
                                }
                            }
                            // GUARDIAN_RELATION_CODE is stored as given, with no presence check.
                            parametersList.Add(new OracleParameter("GUARDIAN_RELATION_CODE", GUARDIAN_RELATION_CODE));
                            // ERROR_REMARKS is added after the helper checks, so their notes are
                            // included in the stored value.
                            parametersList.Add(new OracleParameter("ERROR_REMARKS", ERROR_REMARKS));

                            // These needs-analysis answers are bound as sheet text with no checks,
                            // one parameter per column.
                            parametersList.Add(new OracleParameter("ASSETS_BONUSES_LAST_YEAR", ASSETS_BONUSES_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_BONUSES_CURRENT_YEAR", ASSETS_BONUSES_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_PROPERTY_LAST_YEAR", ASSETS_PROPERTY_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_PROPERTY_CURRENT_YEAR", ASSETS_PROPERTY_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_ANNUAL_LAST_YEAR", ASSETS_ANNUAL_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_ANNUAL_CURRENT_YEAR", ASSETS_ANNUAL_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_INHERITANCE_LAST_YEAR", ASSETS_INHERITANCE_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_INHERITANCE_CURRENT_YEAR", ASSETS_INHERITANCE_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_EXPENSES_LAST_YEAR", LIABILITY_EXPENSES_LAST_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_EXPENSES_CURRENT_YEAR", LIABILITY_EXPENSES_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_LOAN_LAST_YEAR", LIABILITY_LOAN_LAST_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_LOAN_CURRENT_YEAR", LIABILITY_LOAN_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("SAVING_NEED", SAVING_NEED));
                            parametersList.Add(new OracleParameter("SAVING_AND_INVESTMENT", SAVING_AND_INVESTMENT));
                            parametersList.Add(new OracleParameter("HEALTH_INSURANCE", HEALTH_INSURANCE));
                            parametersList.Add(new OracleParameter("DESIRABLE_RETURNS", DESIRABLE_RETURNS));
                            parametersList.Add(new OracleParameter("DESIRABLE_PENSION", DESIRABLE_PENSION));
                            parametersList.Add(new OracleParameter("LIFE_INSURANCE", LIFE_INSURANCE));
                            parametersList.Add(new OracleParameter("DESIRABLE_SUM_ASSURED", DESIRABLE_SUM_ASSURED));
                            parametersList.Add(new OracleParameter("DESIRABLE_LIMIT_COVERAGE", DESIRABLE_LIMIT_COVERAGE));
                            parametersList.Add(new OracleParameter("PENSION_PLANNING", PENSION_PLANNING));
                            parametersList.Add(new OracleParameter("LIFE_STAGE_RECOM", LIFE_STAGE_RECOM));
                            parametersList.Add(new OracleParameter("PROTECTION_NEED_RECOM", PROTECTION_NEED_RECOM));
                            parametersList.Add(new OracleParameter("APPETITE_FOR_RISK_RECOM", APPETITE_FOR_RISK_RECOM));
                            parametersList.Add(new OracleParameter("POLICY_RECOMMENDATION", POLICY_RECOMMENDATION));
                            parametersList.Add(new OracleParameter("YEAR_COMMITMENT", YEAR_COMMITMENT));
                            parametersList.Add(new OracleParameter("RISK_ELEMENTS", RISK_ELEMENTS));
                            parametersList.Add(new OracleParameter("MEMBERSHIP_RECOM", MEMBERSHIP_RECOM));
                            parametersList.Add(new OracleParameter("CONSULTANT_NAME", CONSULTANT_NAME));
                            parametersList.Add(new OracleParameter("CONSULTANT_CODE", CONSULTANT_CODE));
                            parametersList.Add(new OracleParameter("COLD_CONTACT", COLD_CONTACT));
                            parametersList.Add(new OracleParameter("KNOWN_DURATION", KNOWN_DURATION));
                            parametersList.Add(new OracleParameter("IS_RELATIVE", IS_RELATIVE));
                            parametersList.Add(new OracleParameter("RELATION_STATE", RELATION_STATE));
                            parametersList.Add(new OracleParameter("TAKAFUL_PURPOSE", TAKAFUL_PURPOSE));
                            parametersList.Add(new OracleParameter("APPLICATION_PENDING", APPLICATION_PENDING));
                            parametersList.Add(new OracleParameter("COVERED_INCOME", COVERED_INCOME));
                            parametersList.Add(new OracleParameter("UNFAVORABLE_INFO", UNFAVORABLE_INFO));
                            parametersList.Add(new OracleParameter("UNFAVORABLE_DETAIL", UNFAVORABLE_DETAIL));
                            parametersList.Add(new OracleParameter("BUILDING_CAPITAL", BUILDING_CAPITAL));
                            parametersList.Add(new OracleParameter("INVESTING_CAPITAL", INVESTING_CAPITAL));
                            parametersList.Add(new OracleParameter("PLANNING_CHILDREN_WEDDING", PLANNING_CHILDREN_WEDDING));
                            parametersList.Add(new OracleParameter("PLANNING_CHILDREN_EDUCATION", PLANNING_CHILDREN_EDUCATION));
                            parametersList.Add(new OracleParameter("RETIREMENT_INCOME", RETIREMENT_INCOME));
                            parametersList.Add(new OracleParameter("FINANCIAL_SECURITY_IN_EVENT_OF_DEATH", FINANCIAL_SECURITY_IN_EVENT_OF_DEATH));
                            parametersList.Add(new OracleParameter("FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS", FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS));
                        }



                        // Every inserted row is tagged "Y", so a later reprocess deletes and
                        // rebuilds it.
                        parametersList.Add(new OracleParameter("REPROCESS_TAG", "Y"));
                        // CREATED_BY is read from UserGlobals for each row, not once per upload.
                        parametersList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        // DateTime.Now is local time taken per row, so the rows of one upload can
                        // carry slightly different creation times.
                        parametersList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        // The insert statement is generated from the parameter list, so a row's
                        // column set varies with the branches taken above.
                        var generateScript = DB.GetInsertQueryFromParam("BULK_POSDTL_T", parametersList.ToArray());
                        // Each ToArray call builds a new array holding the same parameter objects,
                        // so the statement text and the bound values come from one list.
                        ExecuteQuery(generateScript.ToString(), parametersList.ToArray(), command);

                        #endregion
                    }
                }
            }
            else
            {
                // Only rows tagged "Y" in this batch are removed. Rows whose tag was changed
                // elsewhere stay in place, and new rows get fresh serial numbers.
                var posdtlrecordreprocess = new StringBuilder("DELETE FROM BULK_POSDTL_T WHERE ORG_ID=").Append(long.Parse(OrgId, CultureInfo.InvariantCulture))
                    .Append(" AND BULK_POS_ID=").Append(long.Parse(BULK_POS_ID, CultureInfo.InvariantCulture)).Append(" AND REPROCESS_TAG='Y'");
                // The delete runs before the sheet is filtered. A sheet with no flagged rows
                // therefore still removes the batch's flagged rows and adds none back.
                DB.ExecuteDML(posdtlrecordreprocess.ToString(), command);

                // Only uploaded rows whose REPROCESS_TAG is exactly "Y" are reloaded. If that
                // column is missing from the table, this throws.
                List<DataRow> dataFilterList = dt.AsEnumerable().Where(row => !row.IsNull("REPROCESS_TAG") && row.Field<string>("REPROCESS_TAG") == "Y").ToList();
                // Field<string> casts the cell, so a REPROCESS_TAG column holding a non-string
                // type throws InvalidCastException while the list above is built.
                if (dataFilterList.Count > 0)
                {
                    // Dates on this path are read with the same en-US rules as on the first load.
                    CultureInfo provider = new CultureInfo("en-US");
                    // Flagged rows are handled in table order, so their serial numbers follow that
                    // order.
                    foreach (DataRow dataRow in dataFilterList)
                    {
                        // The same max+1 numbering as the first load applies, and it relies on the
                        // previous row's insert on this command.
                        DataTable DTID = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(DTL_SR_NO),0)+1 FROM BULK_POSDTL_T", command);
                        // Example: if the batch's flagged rows were numbered 40 to 42 and rows up
                        // to 45 remain in the table after the delete, the first rebuilt row gets
                        // 46, not 40.
                        int nextid = Convert.ToInt32(DTID.Rows[0][0].ToString());

                        #region BULK_POSDTL_T

                        // This path reads cells by column name, so the table must carry these
                        // names. A missing column throws ArgumentException. A DBNull cell gives an
                        // empty string, because ToString on DBNull returns empty.
                        var TITLE = dataRow["TITLE"]?.ToString() ?? string.Empty;
                        // The name check below comes after every column is read, so a missing
                        // column throws even on rows whose name is empty.
                        var NAME1 = dataRow["NAME1"]?.ToString() ?? string.Empty;
                        var MIDDLE_NAME1 = dataRow["MIDDLE_NAME1"]?.ToString() ?? string.Empty;
                        var LAST_NAME1 = dataRow["LAST_NAME1"]?.ToString() ?? string.Empty;
                        // A DOB1 column typed as DateTime becomes text through the current culture
                        // here and is parsed back with en-US rules below.
                        var DOB1 = dataRow["DOB1"]?.ToString() ?? string.Empty;
                        var AGE1 = dataRow["AGE1"]?.ToString() ?? string.Empty;
                        var MOBILE_NO = dataRow["MOBILE_NO"]?.ToString() ?? string.Empty;
                        var CNIC_NO = dataRow["CNIC_NO"]?.ToString() ?? string.Empty;
                        var GENDER1 = dataRow["GENDER1"]?.ToString() ?? string.Empty;
                        var PAYMENT_TERM = dataRow["PAYMENT_TERM"]?.ToString() ?? string.Empty;
                        var POLICY_TERM = dataRow["POLICY_TERM"]?.ToString() ?? string.Empty;
                        var BASIC_CONTRIBUTION_MODAL = dataRow["BASIC_CONTRIBUTION_MODAL"]?.ToString() ?? string.Empty;
                        var COMM_DATE = dataRow["COMM_DATE"]?.ToString() ?? string.Empty;
                        var TOTAL_CONTRIBUTION_MODAL = dataRow["TOTAL_CONTRIBUTION_MODAL"]?.ToString() ?? string.Empty;
                        var PAYMENT_MODE = dataRow["PAYMENT_MODE"]?.ToString() ?? string.Empty;
                        var COVER_MULTIPLE = dataRow["COVER_MULTIPLE"]?.ToString() ?? string.Empty;
                        // The index columns are read under their short names here. They are
                        // validated and stored the same way as the indexation columns on the
                        // first-load path.
                        var SUM_COVERED_INDEX = dataRow["SUM_COVERED_INDEX"]?.ToString() ?? string.Empty;  
                        var CONTRIBUTION_INDEX = dataRow["CONTRIBUTION_INDEX"]?.ToString() ?? string.Empty;
                        var NO_OF_PERSONS = dataRow["NO_OF_PERSONS"]?.ToString() ?? string.Empty;

                        // CONVERT_TO_PROPOSAL is read from the uploaded table, so a row can change
                        // its proposal status on reprocess.
                        var CONVERT_TO_PROPOSAL = dataRow["CONVERT_TO_PROPOSAL"]?.ToString() ?? string.Empty;
                        var BENEFICIARY_NAME = dataRow["BENEFICIARY_NAME"]?.ToString() ?? string.Empty;
                        var BENEFICIARY_CNIC = dataRow["BENEFICIARY_CNIC"]?.ToString() ?? string.Empty;
                        var BENEFICIARY_DOB = dataRow["BENEFICIARY_DOB"]?.ToString() ?? string.Empty;
                        var BENEFICIARY_PERCENTAGE = dataRow["BENEFICIARY_PERCENTAGE"]?.ToString() ?? string.Empty;
                        var BENEFICIARY_RELATION = dataRow["BENEFICIARY_RELATION"]?.ToString() ?? string.Empty;
                        var GUARDIAN_NAME = dataRow["GUARDIAN_NAME"]?.ToString() ?? string.Empty;
                        var GUARDIAN_CNIC_NO = dataRow["GUARDIAN_CNIC_NO"]?.ToString() ?? string.Empty;
                        var GUARDIAN_DOB = dataRow["GUARDIAN_DOB"]?.ToString() ?? string.Empty;
                        var GUARDIAN_RELATION_CODE = dataRow["GUARDIAN_RELATION_CODE"]?.ToString() ?? string.Empty;

                        var ASSETS_BONUSES_LAST_YEAR = dataRow["ASSETS_BONUSES_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_BONUSES_CURRENT_YEAR = dataRow["ASSETS_BONUSES_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_PROPERTY_LAST_YEAR = dataRow["ASSETS_PROPERTY_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_PROPERTY_CURRENT_YEAR = dataRow["ASSETS_PROPERTY_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_ANNUAL_LAST_YEAR = dataRow["ASSETS_ANNUAL_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_ANNUAL_CURRENT_YEAR = dataRow["ASSETS_ANNUAL_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_INHERITANCE_LAST_YEAR = dataRow["ASSETS_INHERITANCE_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var ASSETS_INHERITANCE_CURRENT_YEAR = dataRow["ASSETS_INHERITANCE_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        var LIABILITY_EXPENSES_LAST_YEAR = dataRow["LIABILITY_EXPENSES_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var LIABILITY_EXPENSES_CURRENT_YEAR = dataRow["LIABILITY_EXPENSES_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        var LIABILITY_LOAN_LAST_YEAR = dataRow["LIABILITY_LOAN_LAST_YEAR"]?.ToString() ?? string.Empty;
                        var LIABILITY_LOAN_CURRENT_YEAR = dataRow["LIABILITY_LOAN_CURRENT_YEAR"]?.ToString() ?? string.Empty;
                        // The source column here is SAVING_NEEDS, but it is stored as SAVING_NEED.
                        var SAVING_NEED = dataRow["SAVING_NEEDS"]?.ToString() ?? string.Empty;
                        var SAVING_AND_INVESTMENT = dataRow["SAVING_AND_INVESTMENT"]?.ToString() ?? string.Empty;
                        var HEALTH_INSURANCE = dataRow["HEALTH_INSURANCE"]?.ToString() ?? string.Empty;
                        var DESIRABLE_RETURNS = dataRow["DESIRABLE_RETURNS"]?.ToString() ?? string.Empty;
                        var DESIRABLE_PENSION = dataRow["DESIRABLE_PENSION"]?.ToString() ?? string.Empty;
                        var LIFE_INSURANCE = dataRow["LIFE_INSURANCE"]?.ToString() ?? string.Empty;
                        var DESIRABLE_SUM_ASSURED = dataRow["DESIRABLE_SUM_ASSURED"]?.ToString() ?? string.Empty;
                        var DESIRABLE_LIMIT_COVERAGE = dataRow["DESIRABLE_LIMIT_COVERAGE"]?.ToString() ?? string.Empty;
                        var PENSION_PLANNING = dataRow["PENSION_PLANNING"]?.ToString() ?? string.Empty;
                        var LIFE_STAGE_RECOM = dataRow["LIFE_STAGE_RECOM"]?.ToString() ?? string.Empty;
                        var PROTECTION_NEED_RECOM = dataRow["PROTECTION_NEED_RECOM"]?.ToString() ?? string.Empty;
                        var APPETITE_FOR_RISK_RECOM = dataRow["APPETITE_FOR_RISK_RECOM"]?.ToString() ?? string.Empty;
                        var POLICY_RECOMMENDATION = dataRow["POLICY_RECOMMENDATION"]?.ToString() ?? string.Empty;
                        var YEAR_COMMITMENT = dataRow["YEAR_COMMITMENT"]?.ToString() ?? string.Empty;
                        var RISK_ELEMENTS = dataRow["RISK_ELEMENTS"]?.ToString() ?? string.Empty;
                        var MEMBERSHIP_RECOM = dataRow["MEMBERSHIP_RECOM"]?.ToString() ?? string.Empty;
                        var CONSULTANT_NAME = dataRow["CONSULTANT_NAME"]?.ToString() ?? string.Empty;
                        var CONSULTANT_CODE = dataRow["CONSULTANT_CODE"]?.ToString() ?? string.Empty;
                        var COLD_CONTACT = dataRow["COLD_CONTACT"]?.ToString() ?? string.Empty;
                        var KNOWN_DURATION = dataRow["KNOWN_DURATION"]?.ToString() ?? string.Empty;
                        var IS_RELATIVE = dataRow["IS_RELATIVE"]?.ToString() ?? string.Empty;
                        var RELATION_STATE = dataRow["RELATION_STATE"]?.ToString() ?? string.Empty;
                        var TAKAFUL_PURPOSE = dataRow["TAKAFUL_PURPOSE"]?.ToString() ?? string.Empty;
                        var APPLICATION_PENDING = dataRow["APPLICATION_PENDING"]?.ToString() ?? string.Empty;
                        var COVERED_INCOME = dataRow["COVERED_INCOME"]?.ToString() ?? string.Empty;
                        var UNFAVORABLE_INFO = dataRow["UNFAVORABLE_INFO"]?.ToString() ?? string.Empty;
                        var UNFAVORABLE_DETAIL = dataRow["UNFAVORABLE_DETAIL"]?.ToString() ?? string.Empty;
                        var BUILDING_CAPITAL = dataRow["BUILDING_CAPITAL"]?.ToString() ?? string.Empty;
                        var INVESTING_CAPITAL = dataRow["INVESTING_CAPITAL"]?.ToString() ?? string.Empty;
                        var PLANNING_CHILDREN_WEDDING = dataRow["PLANNING_CHILDREN_WEDDING"]?.ToString() ?? string.Empty;
                        var PLANNING_CHILDREN_EDUCATION = dataRow["PLANNING_CHILDREN_EDUCATION"]?.ToString() ?? string.Empty;
                        var RETIREMENT_INCOME = dataRow["RETIREMENT_INCOME"]?.ToString() ?? string.Empty;
                        var FINANCIAL_SECURITY_IN_EVENT_OF_DEATH = dataRow["FINANCIAL_SECURITY_IN_EVENT_OF_DEATH"]?.ToString() ?? string.Empty;
                        var FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS = dataRow["FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS"]?.ToString() ?? string.Empty;
                        // EMAIL_ADDRESS is the last named column read. On this path column
                        // position never matters, only the names.
                        var EMAIL_ADDRESS = dataRow["EMAIL_ADDRESS"]?.ToString() ?? string.Empty;

                        // These fixed ids repeat the first-load values, and changing them in one
                        // path does not change the other.
                        var CHANNEL_ID = "1";
                        var PARTNER_ID = "1";
                        var MODEL_ID = "1";
                        var AGENT_ID = "2";
                        var PARTNER_BRANCH_ID = "5";
                        var ISSUE_COUNT = "1";
                        double SUM_COVERED_MODAL = 0;
                        double BASIC_CONTRIBUTION = 0;
                        double SUM_COVERED = 0;

                        // ERROR_REMARKS starts empty, so notes stored on the deleted row are not
                        // carried into the rebuilt row.
                        string ERROR_REMARKS = string.Empty;
                        string IsGaurdian = "N";

                        // A flagged row with an empty first name is skipped, and the flagged rows
                        // after it are still reinserted.
                        if (string.IsNullOrEmpty(NAME1))
                        {
                            continue;
                        }

                        // The checks and note texts match the first load, so a rebuilt row's
                        // ERROR_REMARKS has the same format.
                        if (string.IsNullOrEmpty(CNIC_NO))
                        {
                            ERROR_REMARKS += " CNIC_NO IS NULL |";
                        }
                        if (string.IsNullOrEmpty(DOB1))
                        {
                            ERROR_REMARKS += " DOB IS NULL |";
                        }
                        if (string.IsNullOrEmpty(MOBILE_NO))
                        {
                            ERROR_REMARKS += " MOBILE_NO IS NULL |";
                        }
                        if (string.IsNullOrEmpty(POLICY_TERM))
                        {
                            ERROR_REMARKS += " POLICY_TERM IS NULL |";
                        }
                        if (string.IsNullOrEmpty(PAYMENT_TERM))
                        {
                            ERROR_REMARKS += " PAYMENT_TERM IS NULL |";
                        }
                        if (string.IsNullOrEmpty(COMM_DATE))
                        {
                            ERROR_REMARKS += " COMM_DATE IS NULL |";
                        }
                        if (string.IsNullOrEmpty(TOTAL_CONTRIBUTION_MODAL))
                        {
                            ERROR_REMARKS += " TOTAL_CONTRIBUTION_MODAL IS NULL |";
                        }
                        if (string.IsNullOrEmpty(GENDER1))
                        {
                            ERROR_REMARKS += " GENDER_1 IS NULL |";
                        }
                        if (string.IsNullOrEmpty(TITLE))
                        {
                            ERROR_REMARKS += " TITLE IS NULL |";
                        }
                        if (string.IsNullOrEmpty(PAYMENT_MODE))
                        {
                            ERROR_REMARKS += " PAYMENT_MODE IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            ERROR_REMARKS += "COVER_MULTIPLE IS NULL | ";
                        }
                        // The note text still says CONTRIBUTION_INDEXATION although the value here
                        // comes from CONTRIBUTION_INDEX, so the notes read the same on both paths.
                        if (string.IsNullOrEmpty(CONTRIBUTION_INDEX))
                        {
                            ERROR_REMARKS += "CONTRIBUTION_INDEXATION IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(SUM_COVERED_INDEX))
                        {
                            ERROR_REMARKS += "SUM_COVERED_INDEXATION IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(NO_OF_PERSONS))
                        {
                            ERROR_REMARKS += "NO_OF_PERSONS IS NULL | ";
                        }

                        // Example: a modal contribution of 1000 and a cover multiple of 5 give
                        // 5000, and the sum covered becomes 5000 × 5 = 25000.
                        if (!string.IsNullOrEmpty(BASIC_CONTRIBUTION_MODAL) && !string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            BASIC_CONTRIBUTION = Convert.ToDouble(BASIC_CONTRIBUTION_MODAL) * Convert.ToDouble(COVER_MULTIPLE);
                        }

                        if (BASIC_CONTRIBUTION != 0 && !string.IsNullOrEmpty(COVER_MULTIPLE))
                        {
                            SUM_COVERED = BASIC_CONTRIBUTION * Convert.ToDouble(COVER_MULTIPLE);
                            // As on the first load, SUM_COVERED_MODAL always equals SUM_COVERED.
                            SUM_COVERED_MODAL = SUM_COVERED;
                        }

                        if (string.IsNullOrEmpty(CONVERT_TO_PROPOSAL))
                        {
                            // An empty flag becomes "N" here as well, and that "N" is what the
                            // rebuilt row stores.
                            CONVERT_TO_PROPOSAL = "N";
                        }
                        //BENIFICIARY VALIDATION
                        if (string.IsNullOrEmpty(BENEFICIARY_NAME))
                        {
                            ERROR_REMARKS += "BENEFICIARY_NAME IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_CNIC))
                        {
                            ERROR_REMARKS += "BENEFICIARY_CNIC IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_DOB))
                        {
                            ERROR_REMARKS += "BENEFICIARY_DOB IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_PERCENTAGE))
                        {
                            ERROR_REMARKS += "BENEFICIARY_PERCENTAGE IS NULL | ";
                        }
                        if (string.IsNullOrEmpty(BENEFICIARY_RELATION))
                        {
                            ERROR_REMARKS += "BENEFICIARY_RELATION IS NULL | ";
                        }

                        List<OracleParameter> parametersList = new List<OracleParameter>();
                        // The batch values are the same ones used in the delete, so the rebuilt
                        // rows go into the batch that was just cleared.
                        parametersList.Add(new OracleParameter("ORG_ID", OrgId));
                        parametersList.Add(new OracleParameter("BRANCH_ID", BRANCH_ID));
                        parametersList.Add(new OracleParameter("APPLICATION_ID", APPLICATION_ID));
                        parametersList.Add(new OracleParameter("BULK_POS_ID", BULK_POS_ID));
                        // nextid is bound as int, as on the first load.
                        parametersList.Add(new OracleParameter("DTL_SR_NO", nextid));
                        parametersList.Add(new OracleParameter("MAIN_PRODUCT_CODE", MAIN_PRODUCT_CODE));
                        parametersList.Add(new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE));
                        parametersList.Add(new OracleParameter("ISSUE_COUNT", ISSUE_COUNT));
                        parametersList.Add(new OracleParameter("CNIC_NO", CNIC_NO));
                        parametersList.Add(new OracleParameter("NAME1", NAME1));
                        parametersList.Add(new OracleParameter("LAST_NAME1", LAST_NAME1));
                        parametersList.Add(new OracleParameter("MIDDLE_NAME1", MIDDLE_NAME1));
                        if (!string.IsNullOrEmpty(DOB1))
                        {
                            // Convert.ToDateTime throws FormatException for text that en-US rules
                            // cannot read, and that stops the reprocess after the delete has
                            // already run.
                            parametersList.Add(new OracleParameter("DOB1", Convert.ToDateTime(DOB1, provider)));
                        }
                        parametersList.Add(new OracleParameter("MOBILE_NO", MOBILE_NO));
                        parametersList.Add(new OracleParameter("POLICY_TERM", POLICY_TERM));
                        parametersList.Add(new OracleParameter("PAYMENT_TERM", PAYMENT_TERM));
                        parametersList.Add(new OracleParameter("AGE1", AGE1));
                        parametersList.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", BASIC_CONTRIBUTION_MODAL));
                        parametersList.Add(new OracleParameter("SUM_COVERED_MODAL", SUM_COVERED_MODAL));
                        parametersList.Add(new OracleParameter("BASIC_CONTRIBUTION", BASIC_CONTRIBUTION));
                        if (!string.IsNullOrEmpty(COMM_DATE))
                        {
                            parametersList.Add(new OracleParameter("COMM_DATE", Convert.ToDateTime(COMM_DATE, provider)));
                        }
                        parametersList.Add(new OracleParameter("CHANNEL_ID", CHANNEL_ID));
                        parametersList.Add(new OracleParameter("TOTAL_CONTRIBUTION_MODAL", TOTAL_CONTRIBUTION_MODAL));
                        parametersList.Add(new OracleParameter("GENDER1", GENDER1));
                        parametersList.Add(new OracleParameter("MODEL_ID", MODEL_ID));
                        parametersList.Add(new OracleParameter("AGENT_ID", AGENT_ID));
                        parametersList.Add(new OracleParameter("PARTNER_ID", PARTNER_ID));
                        parametersList.Add(new OracleParameter("PARTNER_BRANCH_ID", PARTNER_BRANCH_ID));
                        parametersList.Add(new OracleParameter("TITLE", TITLE));
                        parametersList.Add(new OracleParameter("PAYMENT_MODE", PAYMENT_MODE));
                        parametersList.Add(new OracleParameter("COVER_MULTIPLE", COVER_MULTIPLE));
                        // CONTRIBUTION_INDEX and SUM_COVERED_INDEX are stored under the same names
                        // they were read from.
                        parametersList.Add(new OracleParameter("CONTRIBUTION_INDEX", CONTRIBUTION_INDEX));
                        parametersList.Add(new OracleParameter("SUM_COVERED_INDEX", SUM_COVERED_INDEX));
                        parametersList.Add(new OracleParameter("NO_OF_PERSONS", NO_OF_PERSONS));
                        // The flag goes in as read, so only rows whose value is exactly "Y" get
                        // the proposal fields below.
                        parametersList.Add(new OracleParameter("CONVERT_TO_PROPOSAL", CONVERT_TO_PROPOSAL));
                        parametersList.Add(new OracleParameter("SUM_COVERED", SUM_COVERED));
                        parametersList.Add(new OracleParameter("EMAIL_ADDRESS", EMAIL_ADDRESS));

                        // As on the first load, ERROR_REMARKS and the proposal fields are written
                        // only for rows flagged "Y".
                        if (CONVERT_TO_PROPOSAL == "Y")
                        {
                            parametersList.Add(new OracleParameter("BENEFICIARY_NAME", BENEFICIARY_NAME));
                            parametersList.Add(new OracleParameter("BENEFICIARY_CNIC", BENEFICIARY_CNIC));
                            if (!string.IsNullOrEmpty(GUARDIAN_NAME))
                            {
                                IsGaurdian = "Y";
                            }
                            // IS_GUARDIAN is "Y" only when the uploaded row has a guardian name.
                            parametersList.Add(new OracleParameter("IS_GUARDIAN", IsGaurdian));

                            // Without a beneficiary DOB, the two helper checks are skipped for
                            // this rebuilt row too.
                            if (!string.IsNullOrEmpty(BENEFICIARY_DOB))
                            {
                                parametersList.Add(new OracleParameter("BENEFICIARY_DOB", Convert.ToDateTime(BENEFICIARY_DOB, provider)));


                                // The checks see the parameters added so far, with BENEFICIARY_DOB
                                // as the latest.
                                string beneficiaryCNIC = CheckForCNIC(parametersList);
                                // A null or empty result leaves ERROR_REMARKS unchanged. Any other
                                // text is appended as returned.
                                if (!string.IsNullOrEmpty(beneficiaryCNIC))
                                {
                                    ERROR_REMARKS += beneficiaryCNIC;
                                }
                                // The minor-beneficiary text follows the CNIC text, as on the
                                // first load.
                                string minorBeneficiary = CheckForMinorBeneficiary(parametersList);
                                if (!string.IsNullOrEmpty(minorBeneficiary))
                                {
                                    ERROR_REMARKS += minorBeneficiary;
                                }
                            }
                            parametersList.Add(new OracleParameter("BENEFICIARY_PERCENTAGE", BENEFICIARY_PERCENTAGE));
                            parametersList.Add(new OracleParameter("BENEFICIARY_RELATION", BENEFICIARY_RELATION));
                            // Guardian name and CNIC are added even when empty, so every rebuilt
                            // proposal row carries them.
                            parametersList.Add(new OracleParameter("GUARDIAN_NAME", GUARDIAN_NAME));
                            parametersList.Add(new OracleParameter("GUARDIAN_CNIC_NO", GUARDIAN_CNIC_NO));
                            // The guardian check needs a guardian DOB. Without one, neither the
                            // guardian date nor a check result is stored.
                            if (!string.IsNullOrEmpty(GUARDIAN_DOB))
                            {
                                parametersList.Add(new OracleParameter("GUARDIAN_DOB", Convert.ToDateTime(GUARDIAN_DOB, provider)));
                                // CheckForMinorGuardian sees the list with GUARDIAN_DOB last and
                                // the beneficiary parameters before it.
                                string minorberificiary = CheckForMinorGuardian(parametersList);
                                if (!string.IsNullOrEmpty(minorberificiary))
                                {
                                    ERROR_REMARKS += minorberificiary;
                                }
                            }
                            parametersList.Add(new OracleParameter("GUARDIAN_RELATION_CODE", GUARDIAN_RELATION_CODE));
                            // ERROR_REMARKS goes in after all three helper calls, so their text is
                            // part of the stored value.
                            parametersList.Add(new OracleParameter("ERROR_REMARKS", ERROR_REMARKS));

                            // As on the first load, the needs-analysis answers are stored only for
                            // proposal rows, as text with no checks.
                            parametersList.Add(new OracleParameter("ASSETS_BONUSES_LAST_YEAR", ASSETS_BONUSES_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_BONUSES_CURRENT_YEAR", ASSETS_BONUSES_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_PROPERTY_LAST_YEAR", ASSETS_PROPERTY_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_PROPERTY_CURRENT_YEAR", ASSETS_PROPERTY_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_ANNUAL_LAST_YEAR", ASSETS_ANNUAL_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_ANNUAL_CURRENT_YEAR", ASSETS_ANNUAL_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_INHERITANCE_LAST_YEAR", ASSETS_INHERITANCE_LAST_YEAR));
                            parametersList.Add(new OracleParameter("ASSETS_INHERITANCE_CURRENT_YEAR", ASSETS_INHERITANCE_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_EXPENSES_LAST_YEAR", LIABILITY_EXPENSES_LAST_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_EXPENSES_CURRENT_YEAR", LIABILITY_EXPENSES_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_LOAN_LAST_YEAR", LIABILITY_LOAN_LAST_YEAR));
                            parametersList.Add(new OracleParameter("LIABILITY_LOAN_CURRENT_YEAR", LIABILITY_LOAN_CURRENT_YEAR));
                            parametersList.Add(new OracleParameter("SAVING_NEED", SAVING_NEED));
                            parametersList.Add(new OracleParameter("SAVING_AND_INVESTMENT", SAVING_AND_INVESTMENT));
                            parametersList.Add(new OracleParameter("HEALTH_INSURANCE", HEALTH_INSURANCE));
                            parametersList.Add(new OracleParameter("DESIRABLE_RETURNS", DESIRABLE_RETURNS));
                            parametersList.Add(new OracleParameter("DESIRABLE_PENSION", DESIRABLE_PENSION));
                            parametersList.Add(new OracleParameter("LIFE_INSURANCE", LIFE_INSURANCE));
                            parametersList.Add(new OracleParameter("DESIRABLE_SUM_ASSURED", DESIRABLE_SUM_ASSURED));
                            parametersList.Add(new OracleParameter("DESIRABLE_LIMIT_COVERAGE", DESIRABLE_LIMIT_COVERAGE));
                            parametersList.Add(new OracleParameter("PENSION_PLANNING", PENSION_PLANNING));
                            parametersList.Add(new OracleParameter("LIFE_STAGE_RECOM", LIFE_STAGE_RECOM));
                            parametersList.Add(new OracleParameter("PROTECTION_NEED_RECOM", PROTECTION_NEED_RECOM));
                            parametersList.Add(new OracleParameter("APPETITE_FOR_RISK_RECOM", APPETITE_FOR_RISK_RECOM));
                            parametersList.Add(new OracleParameter("POLICY_RECOMMENDATION", POLICY_RECOMMENDATION));
                            parametersList.Add(new OracleParameter("YEAR_COMMITMENT", YEAR_COMMITMENT));
                            parametersList.Add(new OracleParameter("RISK_ELEMENTS", RISK_ELEMENTS));
                            parametersList.Add(new OracleParameter("MEMBERSHIP_RECOM", MEMBERSHIP_RECOM));
                            parametersList.Add(new OracleParameter("CONSULTANT_NAME", CONSULTANT_NAME));
                            parametersList.Add(new OracleParameter("CONSULTANT_CODE", CONSULTANT_CODE));
                            parametersList.Add(new OracleParameter("COLD_CONTACT", COLD_CONTACT));
                            parametersList.Add(new OracleParameter("KNOWN_DURATION", KNOWN_DURATION));
                            parametersList.Add(new OracleParameter("IS_RELATIVE", IS_RELATIVE));
                            parametersList.Add(new OracleParameter("RELATION_STATE", RELATION_STATE));
                            parametersList.Add(new OracleParameter("TAKAFUL_PURPOSE", TAKAFUL_PURPOSE));
                            parametersList.Add(new OracleParameter("APPLICATION_PENDING", APPLICATION_PENDING));
                            parametersList.Add(new OracleParameter("COVERED_INCOME", COVERED_INCOME));
                            parametersList.Add(new OracleParameter("UNFAVORABLE_INFO", UNFAVORABLE_INFO));
                            parametersList.Add(new OracleParameter("UNFAVORABLE_DETAIL", UNFAVORABLE_DETAIL));
                            parametersList.Add(new OracleParameter("BUILDING_CAPITAL", BUILDING_CAPITAL));
                            parametersList.Add(new OracleParameter("INVESTING_CAPITAL", INVESTING_CAPITAL));
                            parametersList.Add(new OracleParameter("PLANNING_CHILDREN_WEDDING", PLANNING_CHILDREN_WEDDING));
                            parametersList.Add(new OracleParameter("PLANNING_CHILDREN_EDUCATION", PLANNING_CHILDREN_EDUCATION));
                            parametersList.Add(new OracleParameter("RETIREMENT_INCOME", RETIREMENT_INCOME));
                            parametersList.Add(new OracleParameter("FINANCIAL_SECURITY_IN_EVENT_OF_DEATH", FINANCIAL_SECURITY_IN_EVENT_OF_DEATH));
                            parametersList.Add(new OracleParameter("FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS", FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS));
                        }



                        // The rebuilt rows stay tagged "Y", so the batch can be reprocessed again.
                        parametersList.Add(new OracleParameter("REPROCESS_TAG", "Y"));
                        // CREATED_BY is read again on reprocess, so a rebuilt row takes the name
                        // returned at that time, not the one stored on the deleted row.
                        parametersList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        // CREATION_DATE likewise becomes the time of the reprocess.
                        parametersList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        // The insert lists only the parameters added for this row, so a
                        // non-proposal row leaves the proposal columns out entirely.
                        var generateScript = DB.GetInsertQueryFromParam("BULK_POSDTL_T", parametersList.ToArray());
                        // A failing insert here throws out of the loop, and by then the delete and
                        // the earlier rebuilt rows have already been run on command.
                        ExecuteQuery(generateScript.ToString(), parametersList.ToArray(), command);

                        #endregion
                    }
                }
            }

        }
    }
}
