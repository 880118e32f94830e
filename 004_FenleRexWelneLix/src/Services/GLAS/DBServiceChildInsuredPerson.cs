/*
 * Validation hooks for insured-person rows of a policy document, run through the caller's
 * OracleCommand. BeforeSave reads the header's commencement and expiry dates and rejects an
 * effective date outside them. It then calls CheckForPosted, marks unrecognised rows "N" on
 * alterations, checks age against the sub-product limit and checks for a duplicate CNIC.
 * BeforeDelete, and BeforeUpdate for status "D", refuse when claim intimations exist for the item
 * within the header's period. BeforeDelete then removes the item's dependent data and item rows.
 * AfterUpdate repeats the CNIC check for new rows, clears data of deleted ones and, on
 * alterations, rewrites ITEM_STATUS in the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// The overrides read and write the row only through GetColumnValue and SetColumnValue on the
    /// SaveDataModel, so values set here stay on the record passed back to the caller.
    /// </summary>
    public class DBServiceChildInsuredPerson : DBService
    {
        
        #region BeforeSave Event
        /// <summary>
        /// Steps run in this order: effective-date range, posting check, alteration status, age
        /// limit, duplicate CNIC; the first CustomException ends the hook and later checks do not
        /// run.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The header model comes from the record's key columns; IssueDate is filled from
            // GDH_ISSUE_DATE before the model is passed to CheckForPosted.
            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);
            docheadermodel.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");

            string strCommdate = "";
            string strExpirydate = "";
            string where = " where ";

            where += PMDService.GetDocPK(record, "DH");

            // The dates come back as text in DateFormats.DD_MM_YYYY and are parsed below with the
            // "dd/MM/yyyy" pattern, so both must describe the same shape.
            string query = "select to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE ";
            query += " from TK_DOC_HEADER_T DH " + where;

            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, command);
            // With no matching header row the whole date-range check is skipped and the hook goes
            // on to the posting check.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                strCommdate = dr["GDH_COMM_DATE"].ToString();
                strExpirydate = dr["GDH_EXPIRY_DATE"].ToString();

                string effectdate = GetColumnValue(record, "EFFECTIVE_DATE");
                if (string.IsNullOrEmpty(effectdate))
                    effectdate = strCommdate;

                // Value throws if EFFECTIVE_DATE is not dd/MM/yyyy; an empty date is checked as
                // the commencement date.
                DateTime effectivedate = ConversionExtensions.ToDateTime(effectdate, "dd/MM/yyyy").Value;

                DateTime commdate = ConversionExtensions.ToDateTime(strCommdate, "dd/MM/yyyy").Value;
                DateTime expirydate = ConversionExtensions.ToDateTime(strExpirydate, "dd/MM/yyyy").Value;

                // Both bounds are inclusive: an effective date equal to the commencement or the
                // expiry date passes, while one day before commencement or one day after expiry
                // throws.
                if (effectivedate < commdate)
                {
                    throw new CustomException("effective date cannot be less than Start Date ");
                }

                if (effectivedate > expirydate)
                {
                    throw new CustomException("effective date cannot be greater than Expiry date ");
                }
            }

            DocHeaderUtility.CheckForPosted(docheadermodel, command);

            // On an alteration, any ITEM_STATUS other than D, E or U, including an empty one, is
            // replaced by N on the record.
            if (docheadermodel.IsAlteration)
            {
                bool isdeleted = GetColumnValue(record, "ITEM_STATUS") == "D";
                bool isexisting = GetColumnValue(record, "ITEM_STATUS") == "E";
                bool isupdated = GetColumnValue(record, "ITEM_STATUS") == "U";
                if (!isdeleted && !isexisting && !isupdated)
                {
                    SetColumnValue(record, "ITEM_STATUS", "N");       // New Item
                }

                // MaxValue is only set on alterations, from GetMaxItemNo for this document.
                record.MaxValue = new InsuredItemsUploadService().GetMaxItemNo(docheadermodel, command);
            }
            // Runs after the status step; it may also write EFFECTIVE_DATE onto the record when
            // that column is empty.
            ValidateAgeLimit(record, command);

            InsuredCalculationService insuredcalservice = new InsuredCalculationService();

            string cnicno = GetColumnValue(record, "CNIC_NO");

            // BeforeSave uses the overload without an item number; AfterUpdate calls the one that
            // also takes ITEM_NO.
            insuredcalservice.CheckForDuplicateCNIC(cnicno, docheadermodel, command);
        }

        /// <summary>
        /// Compares the person's age on the effective date with MAX_AGE_LIMIT of the sub-product
        /// that matches the header's org, product and sub-product codes.
        /// </summary>
        public void ValidateAgeLimit(SaveDataModel record, OracleCommand command)
        {
            int maxage = 0;
            string strCommdate = "";
            string agebasis = "";
            string calculationagetype = "";

            string where = " where ";

            where += PMDService.GetDocPK(record, "DH");

            // NVL turns a missing limit into 0 and a missing calculation type into 'A'; with a
            // limit of 0, any computed age above 0 throws below.
            string query = "select " + DBSyntax.NVL + "(MAX_AGE_LIMIT, 0) MAX_AGE_LIMIT,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE,AGE_BASIS," + DBSyntax.NVL + "(CALCULATION_AGE_TYPE ,'A') CALCULATION_AGE_TYPE ";
            query += " from TK_DOC_HEADER_T DH,GLAS_SUB_PRODUCT_SETUP_T P " + where;
            query += " AND P.ORG_ID = DH.ORG_ID AND P.MAIN_PRODUCT_CODE = DH.PRODUCT_CODE AND P.SUB_PRODUCT_CODE = DH.SUB_PRODUCT_CODE";

            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, command);
            // If no header and sub-product pair matches, maxage stays 0 and strCommdate stays
            // empty.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                maxage = Convert.ToInt32(dr["MAX_AGE_LIMIT"]);
                strCommdate = dr["GDH_COMM_DATE"].ToString();
                agebasis = dr["AGE_BASIS"].ToString();
                calculationagetype = dr["CALCULATION_AGE_TYPE"].ToString();
            }

            string strdob = GetColumnValue(record, "DATE_OF_BIRTH");

            // A date of birth is required before any age is computed.
            if (string.IsNullOrEmpty(strdob))
                throw new CustomException("Date of Birth Not Entered, Please Re-Check");

                DateTime dob = ConversionExtensions.ToDateTime(strdob, "dd/MM/yyyy").Value;
                // Now is kept only when EFFECTIVE_DATE is set but contains neither '-' nor '/'.
                DateTime effectiveDate = DateTime.Now;
                string strEffectiveDate = GetColumnValue(record, "EFFECTIVE_DATE");
                // An empty effective date is filled from the commencement date and written back
                // onto the record, so the saved row carries it.
                if (string.IsNullOrEmpty(strEffectiveDate))
                {
                    strEffectiveDate = strCommdate;
                    SetColumnValue(record, "EFFECTIVE_DATE", strCommdate);
                    effectiveDate = ConversionExtensions.ToDateTime(strEffectiveDate, "dd/MM/yyyy").Value;
                }

                // A value containing '-' is parsed as dd-MMM-yyyy and one containing '/' as
                // dd/MM/yyyy; after the fill above, the commencement text is parsed again here.
                if (strEffectiveDate.Contains("-"))
                effectiveDate = ConversionExtensions.ToDateTime(strEffectiveDate, "dd-MMM-yyyy").Value;

                else if (strEffectiveDate.Contains("/"))
                    effectiveDate = ConversionExtensions.ToDateTime(strEffectiveDate, "dd/MM/yyyy").Value;

            // GetItemAge receives the header's AGE_BASIS and calculation type; the comparison is
            // strict, so with a limit of 60 an age of exactly 60 passes and 61 throws.
            double age = new InsuredCalculationService().GetItemAge(dob, effectiveDate, agebasis, calculationagetype);

            if (age > maxage)
            {
                throw new CustomException("Person Age Greater Than Limit");
            }
        }
        #endregion BeforeSave Event

        
        #region BeforeDele Event

        /// <summary>
        /// The claim check runs first, so nothing is deleted while claim intimations exist for the
        /// item.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            ValidateInsuredPersonClaim(record, command);

            DocumentHeaderModel docmodel = DocHeaderUtility.GetDocObjForDBService(record);
            // The base condition has no RECORD_TYPE filter; 'P' rows are then excluded and the
            // item number is added as an integer.
            string where = docmodel.GetWhereCondWihoutRecordType;
            where += " AND RECORD_TYPE<> 'P' ";
            where += "AND ITEM_NO =" + GetColumnValue(record, "ITEM_NO").ToInt32();
            // DeleteItemData gets the clause that excludes only 'P'; the item delete below also
            // excludes 'O', so rows of record type P or O stay in GLAS_DOC_INSURED_ITEMS_T.
            new InsuredCalculationService().DeleteItemData(where, command);
            where += " AND RECORD_TYPE<> 'O' ";

            string deleteSql = "delete from GLAS_DOC_INSURED_ITEMS_T " + where;
            FenleRex.DordaTia.Utils.DB.ExecuteDML(deleteSql, command);
        }
        /// <summary>
        /// Counts claim intimations whose INSURED_ID is this item and whose event date lies within
        /// the commencement–expiry period of the header row with the same policy and endorsement.
        /// </summary>
        public void ValidateInsuredPersonClaim(SaveDataModel record, OracleCommand command)
        {
            string subproductcode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string itemno = GetColumnValue(record, "ITEM_NO");

            DocumentHeaderModel docmodel = DocHeaderUtility.GetDocObjForDBService(record);

            string mainrefnoquery = "select master_ref_no from tk_doc_header_t " + docmodel.GetWhereCond;
            // The policy number is the header's master_ref_no; if no header row matches, indexing
            // Rows[0] throws.
            string policyno = DB.ExecuteQuery(mainrefnoquery, command).Rows[0][0].ToString();


            StringBuilder query = new StringBuilder("select count(*) from TK_CLAIM_INTIMATION_T a ");
            query.Append("inner join tk_doc_header_t b on a.org_id=b.org_id and a.branch_id=b.branch_id and a.application_id=b.application_id and a.sub_product_code=b.sub_product_code and a.policy_no=b.master_ref_no and a.endorsement_no=b.endorsement_no  ");
            // Values are bound as parameters; INSURED_ID on the claim is compared with the row's
            // ITEM_NO.
            query.Append("where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID AND a.APPLICATION_ID=:APPLICATION_ID AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND a.POLICY_NO=:POLICY_NO AND a.INSURED_ID=:ITEM_NO ");
            // trunc drops the time, so an event on the first or last day of the period counts.
            query.Append("and trunc(a.event_date) between trunc(b.gdh_comm_date) and trunc(b.gdh_expiry_date) ");

            OracleParameter[] par = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", docmodel.OrgId),
                new OracleParameter("BRANCH_ID", docmodel.BranchId),
                new OracleParameter("APPLICATION_ID", docmodel.ApplicationId),
                new OracleParameter("SUB_PRODUCT_CODE", subproductcode),
                new OracleParameter("POLICY_NO", policyno),
                new OracleParameter("ITEM_NO", itemno)
            };

            // Any count above zero blocks the delete or the update to status D.
            int result = DB.ExecuteQuery(query.ToString(), par, command).Rows[0][0].ToString().ToInt32();

            if (result > 0)
            {
                throw new CustomException("Can not delete this insured person. Claim Intimation(s) exist against this insured person.");
            }
        }
        #endregion BeforeDelete Event

        #region AfterUpdate Event
        /// <summary>
        /// Runs CheckForPosted again, then handles new, deleted and alteration rows in that order.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);
            docheadermodel.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
            DocHeaderUtility.CheckForPosted(docheadermodel, command);

            InsuredCalculationService insuredcalservice = new InsuredCalculationService();

            string sumInsured = GetColumnValue(record, "SUM_INSURED");
            bool isReinstateCall = !string.IsNullOrEmpty(sumInsured) && (Convert.ToDouble(sumInsured) < 0);

            bool isdeleted = GetColumnValue(record, "ITEM_STATUS") == "D";
            bool isexisting = GetColumnValue(record, "ITEM_STATUS") == "E";
            bool isupdated = GetColumnValue(record, "ITEM_STATUS") == "U";
            // An empty ITEM_STATUS counts as new, like "N".
            bool isNew = GetColumnValue(record, "ITEM_STATUS") == "N" || string.IsNullOrEmpty(GetColumnValue(record, "ITEM_STATUS"));
            string itemno = GetColumnValue(record, "ITEM_NO");

            if (isNew)
            {
                string cnicno = GetColumnValue(record, "CNIC_NO");
                insuredcalservice.CheckForDuplicateCNIC(itemno, cnicno, docheadermodel, command);
            }

            // Deleted rows that are not a reinstate call have their item data cleared and their
            // effective date validated.
            if (isdeleted && !isReinstateCall)
            {
                DocumentHeaderModel docheadermodell = DocHeaderUtility.GetDocObjForDBService(record);
                docheadermodell.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
                docheadermodell.RecordType = "P";

                string query1 = "select to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE, GDH_DOC_REFERENCE_NO ";
                // Dates and reference come from the header row chosen by GetOriginalWhereCond and
                // are copied onto docheadermodel, which ValidateEffectiveDate receives.
                query1 += " from TK_DOC_HEADER_T " + docheadermodel.GetOriginalWhereCond;
                DataTable dt1 = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query1, command);
                if (dt1.Rows.Count > 0)
                {
                    docheadermodel.CommDate = dt1.Rows[0]["GDH_COMM_DATE"].ToString();
                    docheadermodel.ExpiryDate = dt1.Rows[0]["GDH_EXPIRY_DATE"].ToString();
                    docheadermodel.RefNo = dt1.Rows[0]["GDH_DOC_REFERENCE_NO"].ToString();

                    docheadermodell.CommDate = dt1.Rows[0]["GDH_COMM_DATE"].ToString();
                    docheadermodell.ExpiryDate = dt1.Rows[0]["GDH_EXPIRY_DATE"].ToString();
                }

                string where = " where ";
                where += PMDService.GetDocPK(record);
                where += " AND ITEM_NO =" + itemno.ToInt32();
                // Unlike BeforeDelete, this condition has no RECORD_TYPE filter, so DeleteItemData
                // gets every record type for the item.
                insuredcalservice.DeleteItemData(where, command);

                List<string> PKCols = DocHeaderUtility.GetPKCols();
                PKCols.Add("CREATED_BY");
                PKCols.Add("CREATION_DATE");

                string strEffectiveDate = GetColumnValue(record, "EFFECTIVE_DATE");
                // Here EFFECTIVE_DATE must be in dd/MM/yyyy form.
                DateTime effectiveDate = ConversionExtensions.ToDateTime(strEffectiveDate, "dd/MM/yyyy").Value;
                insuredcalservice.ValidateEffectiveDate(itemno, effectiveDate, docheadermodel);
            }

            if (docheadermodel.IsAlteration)
            {
                // On an alteration, a row updated while marked E is rewritten in the table as U.
                if (isexisting)
                {
                    // Update Status for Alteration

                    string updateQry = "Update GLAS_DOC_INSURED_ITEMS_T";
                    updateQry += " Set ";
                    updateQry += "  ITEM_STATUS = 'U' where ";
                    // ITEM_NO is embedded as a quoted literal with apostrophes doubled.
                    updateQry += PMDService.GetDocPK(record) + " ANd ITEM_NO='" + (GetColumnValue(record, "ITEM_NO") ?? "").Replace("'", "''") + "' ";

                    DB.ExecuteDML(updateQry, command);
                }

                // Rows with no recognised status get N written in the table, the same value
                // BeforeSave puts on the record.
                if (!isdeleted && !isexisting && !isupdated)
                {
                    // Update Status for Alteration

                    string updateQry = "Update GLAS_DOC_INSURED_ITEMS_T";
                    updateQry += " Set ";
                    updateQry += "  ITEM_STATUS = 'N' where ";
                    updateQry += PMDService.GetDocPK(record) + " ANd ITEM_NO='" + (GetColumnValue(record, "ITEM_NO") ?? "").Replace("'", "''") + "' ";

                    DB.ExecuteDML(updateQry, command);
                }
            }
        }

        #endregion AfterUpdate Event

        #region BeforeUpdate Event

        /// <summary>
        /// For status D the claim check runs first; then the effective date must lie within the
        /// header's commencement and expiry dates, both inclusive.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string itemstatus = GetColumnValue(record, "ITEM_STATUS");
            if (itemstatus == "D")
            {
                ValidateInsuredPersonClaim(record, command);
            }

            DocumentHeaderModel docheadermodel = DocHeaderUtility.GetDocObjForDBService(record);

            string strCommdate = "";
            string strExpirydate = "";
            string where = " where ";

            where += PMDService.GetDocPK(record, "DH");

            string query = "select to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE, to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE ";
            // The join to GLAS_DOC_INSURED_ITEMS_T on org, product and sub-product may return
            // several rows; only the first row's dates are used.
            query += " from TK_DOC_HEADER_T DH,GLAS_DOC_INSURED_ITEMS_T P " + where;
            query += " AND P.ORG_ID = DH.ORG_ID AND P.PRODUCT_CODE = DH.PRODUCT_CODE AND P.SUB_PRODUCT_CODE = DH.SUB_PRODUCT_CODE";

            DataTable dt = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                strCommdate = dr["GDH_COMM_DATE"].ToString();
                strExpirydate = dr["GDH_EXPIRY_DATE"].ToString();
            }
            // Unlike BeforeSave, an empty EFFECTIVE_DATE is not replaced by the commencement date
            // before it is parsed.
            string effectdate = GetColumnValue(record, "EFFECTIVE_DATE");

            DateTime effectivedate = ConversionExtensions.ToDateTime(effectdate, "dd/MM/yyyy").Value;

            // If the query found no row these strings stay empty and are still passed to the
            // parse.
            DateTime commdate = ConversionExtensions.ToDateTime(strCommdate, "dd/MM/yyyy").Value;
            DateTime expirydate = ConversionExtensions.ToDateTime(strExpirydate, "dd/MM/yyyy").Value;

            if (effectivedate < commdate)
            {
                throw new CustomException("effective date cannot be less than Start Date ");
            }

            if (effectivedate > expirydate)
            {
                throw new CustomException("effective date cannot be greater than Expiry date ");
            }
        }

        #endregion BeforeUpdate Event
    }
}
