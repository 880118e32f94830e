/*
 * Manages insured-member rows in the database. It copies a member from one document header into
 * another together with the member's benefit and benefit-UW rows, and marks members deleted with
 * checked effective dates. It also counts claims against a member, numbers new items, loads a
 * document header with its reporting dimensions, and bulk-inserts uploaded member sheets. Most
 * operations load two headers through GetDocObj: record type "O" is the header written into
 * (OldDocObj) and record type "P" is the header read from (BaseDocObj). ItemSaveInAlteration is
 * the shared copy step behind the add, delete and bulk-delete paths. The public add and delete
 * entry points run inside TransactionHandler, so all their statements share one OracleCommand.
 */
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.WelneLix.Models.CyveNo;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using System.Globalization;
using FenleRex.BelvaVia.Models;
using System.Collections.Generic;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Holds no state beyond the calculation service below. Each method either receives the
    /// OracleCommand it must run on or opens one through TransactionHandler; the three-argument
    /// GetDocObj passes null instead.
    /// </summary>
    public class InsuredItemsUploadService
    {
        /// <summary>
        /// Used only by DeleteBulkSupportingMethod, to clear item data for a condition and to check
        /// a deletion effective date. One instance is created per service object, and it is shared
        /// by every call on that object.
        /// </summary>
        InsuredCalculationService _InsuredCalculationService = new InsuredCalculationService();

        /// <summary>
        /// Reads one item from the base header, writes it into the old header as a new item row,
        /// then copies that item's benefit and benefit-UW rows across. With isItemDelete the copied
        /// row gets status "D", otherwise "E". The copy reuses ITEM_NO unchanged, so both headers
        /// end up holding the same item number. If the base header has no row for ItemNo, nothing
        /// is written and no error is raised.
        /// </summary>
        public void ItemSaveInAlteration(DocumentHeaderModel BaseDocObj, DocumentHeaderModel OldDocObj, int ItemNo, OracleCommand command, bool isItemDelete = false, String alterationEffectiveDate = null)
        {
            // Dates are selected with to_char in DD_MM_YYYY, so the model receives them as text in
            // one fixed layout rather than as DateTime values.
            StringBuilder strbuff = new StringBuilder(" select ");
            strbuff.Append(" FIRST_NAME");
            strbuff.Append(",LAST_NAME");
            strbuff.Append(",FATHER_NAME");
            strbuff.Append(",GENDER");
            strbuff.Append(",NATIONALITY_CODE");
            strbuff.Append(", to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "') DATE_OF_BIRTH");
            strbuff.Append(", to_char(JOINING_DATE,'" + DateFormats.DD_MM_YYYY + "') JOINING_DATE");
            strbuff.Append(", to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_DATE");
            strbuff.Append(",DESIGNATION_CODE");
            strbuff.Append(",CATEGORY_CODE");
            strbuff.Append(",ITEM_BRANCH_ID");
            strbuff.Append(",SALARY");
            strbuff.Append(",PERSONAL_ID");
            strbuff.Append(",SMOKER_TYPE");
            strbuff.Append(",BASIC_CONTRIBUTION");
            strbuff.Append(",GROSS_CONTRIBUTION");
            strbuff.Append(",IS_OVER_AGE");
            strbuff.Append(",OVER_AGE_TAG");
            strbuff.Append(",BELOW_AGE_TAG");
            strbuff.Append(",FCL");
            strbuff.Append(",OVER_FCL_TAG");
            strbuff.Append(", to_char(RETIREMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') RETIREMENT_DATE");
            strbuff.Append(", to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE");
            strbuff.Append(", to_char(CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE");
            strbuff.Append(",EMPLOYEE_EMAIL_ADDRESS");
            strbuff.Append(",EMPLOYEE_CONTACT");
            strbuff.Append(",CNIC_NO");
            strbuff.Append(",POLICY_ITEM");
            strbuff.Append(",OCCUPATIONAL_CLASS");
            strbuff.Append(",FOLIO_NO");
            strbuff.Append(",RELATION_CODE");
            strbuff.Append(",PLAN_CODE");
            strbuff.Append(",MARITAL_STATUS,AGE");
            strbuff.Append(" from GLAS_DOC_INSURED_ITEMS_T ");


            // The row is looked up under the base header's key plus the item number. ITEM_NO is
            // compared as a quoted literal, so the database converts it.
            strbuff.Append(BaseDocObj.GetWhereCond);
            strbuff.Append(" and ITEM_NO='").Append(ItemNo).Append("' ");

            DataTable dt = DB.ExecuteQuery(strbuff.ToString(), command);
            // Only the first row is used; an item number is expected to identify one row within a
            // header.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                InsuredPersonDataModel InsObj = new InsuredPersonDataModel();



                // ItemNo is already an int, so this conversion leaves the value unchanged.
                InsObj.ITEM_NO = Convert.ToInt32(ItemNo);
                InsObj.FirstName = dr["FIRST_NAME"].ToString();
                InsObj.LastName = dr["LAST_NAME"].ToString();
                InsObj.FatherName = dr["FATHER_NAME"].ToString();
                // The null-checked date and contribution fields keep the model's default when the
                // column is NULL. The unchecked fields become "" because DBNull.ToString() returns
                // an empty string.
                if (dr["DATE_OF_BIRTH"] != DBNull.Value) InsObj.DateOfBirth = dr["DATE_OF_BIRTH"].ToString();
                InsObj.Gender = dr["GENDER"].ToString();
                // Left-pads short codes with zeros to three characters: "5" becomes "005" and "42"
                // becomes "042". A code of three or more characters is left as it is, and a NULL
                // code becomes "000".
                InsObj.NationalityCode = dr["NATIONALITY_CODE"].ToString().PadLeft(3, '0');
                if (dr["JOINING_DATE"] != DBNull.Value) InsObj.JoiningDate = dr["JOINING_DATE"].ToString();
                if (dr["EFFECTIVE_DATE"] != DBNull.Value) InsObj.EffectiveDate = dr["EFFECTIVE_DATE"].ToString();
                if (dr["RETIREMENT_DATE"] != DBNull.Value) InsObj.RetirementDate = dr["RETIREMENT_DATE"].ToString();
                InsObj.DesignationCode = dr["DESIGNATION_CODE"].ToString();
                InsObj.CategoryCode = dr["CATEGORY_CODE"].ToString();
                if (dr["CNIC_ISSUE_DATE"] != DBNull.Value) InsObj.CNICIssueDate = dr["CNIC_ISSUE_DATE"].ToString();
                if (dr["CNIC_EXPIRY_DATE"] != DBNull.Value) InsObj.CNICExpiryDate = dr["CNIC_EXPIRY_DATE"].ToString();
                InsObj.ItemBranchId = dr["ITEM_BRANCH_ID"].ToString();
                InsObj.Salary = dr["SALARY"].ToString();
                InsObj.PersonalId = dr["PERSONAL_ID"].ToString();
                InsObj.SmokerType = dr["SMOKER_TYPE"].ToString();
                if (dr["BASIC_CONTRIBUTION"] != DBNull.Value) InsObj.BasicContribution = dr["BASIC_CONTRIBUTION"].ToString();
                if (dr["GROSS_CONTRIBUTION"] != DBNull.Value) InsObj.GrossContribution = dr["GROSS_CONTRIBUTION"].ToString();
                if (dr["IS_OVER_AGE"] != DBNull.Value) InsObj.IsOverAge = dr["IS_OVER_AGE"].ToString();
                if (dr["OVER_AGE_TAG"] != DBNull.Value) InsObj.OverAgeTag = dr["OVER_AGE_TAG"].ToString();
                if (dr["BELOW_AGE_TAG"] != DBNull.Value) InsObj.BelowAgeTag = dr["BELOW_AGE_TAG"].ToString();
                if (dr["FCL"] != DBNull.Value) InsObj.FCL = dr["FCL"].ToString();
                if (dr["OVER_FCL_TAG"] != DBNull.Value) InsObj.OverFCLTag = dr["OVER_FCL_TAG"].ToString();
                InsObj.EmailAddress = dr["EMPLOYEE_EMAIL_ADDRESS"].ToString();
                InsObj.ContactNo = dr["EMPLOYEE_CONTACT"].ToString();
                InsObj.CNICNo = dr["CNIC_NO"].ToString();
                InsObj.POLICY_ITEM = dr["POLICY_ITEM"].ToString();
                InsObj.OccupationalClass = dr["OCCUPATIONAL_CLASS"].ToString();
                InsObj.PlanCode = dr["PLAN_CODE"].ToString();
                InsObj.FOLIO_NO = dr["FOLIO_NO"].ToString();
                InsObj.Relation = dr["RELATION_CODE"].ToString();
                InsObj.MaritalStatus = dr["MARITAL_STATUS"].ToString();
                // AGE goes through the ToInt32 string extension, unlike ITEM_NO, which used
                // Convert.ToInt32 on an int.
                InsObj.ITEM_AGE = dr["AGE"].ToString().ToInt32();

                // On a deletion the base row's effective date is replaced by the alteration's date
                // when one is supplied. An empty or null alterationEffectiveDate keeps the date
                // read from the base header.
                if (isItemDelete)
                {
                    InsObj.ItemStatus = "D";
                    if (!string.IsNullOrEmpty(alterationEffectiveDate))
                        InsObj.EffectiveDate = alterationEffectiveDate;
                }
                else
                    InsObj.ItemStatus = "E";
                // Must come before InsertItem. It throws when the old header already holds this
                // item number, so a second add or delete of the same member stops here. Because
                // this call throws, DeleteBulkSupportingMethod removes the old header's row before
                // it calls this method.
                ValidateAddToAlteration(OldDocObj, InsObj.ITEM_NO, command);
                // Writes the built model as a new item row under OldDocObj's key. The benefit
                // copies below assume this row now exists in the same transaction.
                DocHeaderUtility.InsertItem(OldDocObj, InsObj, command);


                // Columns left out of the generic copy. The primary-key columns are supplied
                // separately with OldDocObj's values. The audit, posting and conversion columns
                // are not carried over from the base rows.
                List<string> COLUMNS_TO_EXCEPT = new List<string>();
                List<string> pk = DocHeaderUtility.GetPKCols();
                foreach (string s in pk)
                {
                    COLUMNS_TO_EXCEPT.Add(s);
                }
                COLUMNS_TO_EXCEPT.Add("CREATED_BY");
                COLUMNS_TO_EXCEPT.Add("CREATION_DATE");
                COLUMNS_TO_EXCEPT.Add("POSTING_TAG");
                COLUMNS_TO_EXCEPT.Add("POST_USER");
                COLUMNS_TO_EXCEPT.Add("POST_DATE");
                COLUMNS_TO_EXCEPT.Add("CONVERT_TAG");
                COLUMNS_TO_EXCEPT.Add("CONVERTED_POLICY_NO");




                // The insert side takes OldDocObj's key columns and values, while SOURCE_COND
                // selects the base header's rows for the same item. Each copied row therefore
                // keeps its data but moves to the old header's key.
                string SOURCE_PK_COLS = DocHeaderUtility.GetPKColsForInsert();
                string SOURCE_PK_VALS = DocHeaderUtility.GetPKValsForInsert(OldDocObj);
                string SOURCE_COND = BaseDocObj.GetWhereCond + " and ITEM_NO='" + ItemNo.ToString() + "' ";




                String tablename = "GLAS_DOC_INSURED_BENEFIT_T";

                // The column list is fetched per table because the two benefit tables have
                // different columns. The same exclusion list is applied to both.
                string aliasColumns = DocHeaderUtility.GetMainCols(tablename, COLUMNS_TO_EXCEPT, command);
                // Source and target are the same table: rows are re-inserted under a different
                // header key rather than moved.
                DocHeaderUtility.CopyRecord(tablename, tablename, aliasColumns, SOURCE_PK_COLS, SOURCE_PK_VALS, SOURCE_COND, command);

                // Same copy for the underwriting benefit table, using the same key values and
                // source condition.
                tablename = "GLAS_DOC_INSURED_BENEFIT_UW_T";
                aliasColumns = DocHeaderUtility.GetMainCols(tablename, COLUMNS_TO_EXCEPT, command);
                DocHeaderUtility.CopyRecord(tablename, tablename, aliasColumns, SOURCE_PK_COLS, SOURCE_PK_VALS, SOURCE_COND, command);


            }
        }

        /// <summary>
        /// Adds one member from the base header to the old header with status "E", all in a single
        /// transaction. The loading, posted check and copy succeed or fail together.
        /// </summary>
        public void AddToAlteration(PostingDataModel model)
        {
            TransactionHandler objTraHandler = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = (OracleCommand command) =>
            {

                // Fresh service instances are used only to call GetDocObj. Each call throws
                // "Document Not Found" if its header is missing, which stops the transaction
                // before any write.
                DocumentHeaderModel OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", command);
                DocumentHeaderModel BaseDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "P", command);
                // Runs before any write so that the copy is never attempted on an old header that
                // CheckForPosted rejects.
                DocHeaderUtility.CheckForPosted(OldDocObj, command);
                ItemSaveInAlteration(BaseDocObj, OldDocObj, Convert.ToInt32(model.ITEM_NO), command);


            };
            // The body only runs inside ExecuteTransaction, which supplies the OracleCommand that
            // every query above shares.
            objTraHandler.ExecuteTransaction(objTransactionBody);
        }
        /// <summary>
        /// Copies one member, or a member's whole family, into the old header with status "D" and
        /// the requested effective date. Every affected item is checked first: its effective date
        /// must not fall after the policy expiry or before the date the item was added.
        /// </summary>
        public void AddToAlterationAndDelete(PostingDataModel model)
        {
            TransactionHandler objTraHandler = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = (OracleCommand command) =>
            {
                DocumentHeaderModel OldDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "O", command);
                DocumentHeaderModel BaseDocObj = new InsuredItemsUploadService().GetDocObj(model.ORG_ID, model.BRANCH_ID, model.REF_NO, "P", command);
                DocHeaderUtility.CheckForPosted(OldDocObj, command);
                // Always true here, so every copied row in this method gets status "D".
                bool isItemDelete = true;
                // For delete-of-family alterations, every base row sharing the supplied
                // PERSONAL_ID is deleted, not just model.ITEM_NO.
                if (OldDocObj.IsAlterationTypeDeleteOfFamily)
                {
                    // PERSONAL_ID is matched case-insensitively. Quotes are doubled, so ab'c is
                    // written as 'ab''c', and a null EMPLOYEE_NO is matched as an empty string.
                    string cond = BaseDocObj.GetWhereCond + " AND UPPER(PERSONAL_ID) = UPPER('" + (model.EMPLOYEE_NO ?? string.Empty).Replace("'", "''") + "') ";
                    DataTable selfAndDependants = DocHeaderUtility.GetSelfAndDependants(cond, command);



                    // Each row found is checked and copied in turn. If a later row fails its
                    // check, the exception abandons the transaction body, including the copies
                    // already made.
                    foreach (DataRow selfDependantsRowInfo in selfAndDependants.Rows)
                    {
                        string ItemNo = selfDependantsRowInfo["ITEM_NO"].ToString();

                        // Searches across all endorsements of the policy, because the endorsement
                        // is left out of the condition. It keeps the row from the original issue
                        // (endorsement 0) or a row with status 'N'. The EFFECTIVE_DATE of that row
                        // counts as the item's addition date.
                        string pol_whereCond = OldDocObj.GetWhereCondWihoutEndorsement + " and ITEM_NO='" + ItemNo + "' and (endorsement_no=0 or item_status='N') ";
              
                        string additionDate = DocHeaderUtility.GetItemAdditionDate(pol_whereCond, command);

                        // Both dates must be exactly in dd/MM/yyyy; any other layout makes
                        // ParseExact throw a FormatException. An effective date one day past the
                        // expiry is rejected, while one equal to the expiry passes.
                        if (!string.IsNullOrEmpty(OldDocObj.ExpiryDate) && !string.IsNullOrEmpty(model.EffectiveDate))
                        {
                            DateTime expDate = DateTime.ParseExact(OldDocObj.ExpiryDate, "dd/MM/yyyy",
                                                                 CultureInfo.InvariantCulture);
                            DateTime effDate = DateTime.ParseExact(model.EffectiveDate, "dd/MM/yyyy",
                                                                  CultureInfo.InvariantCulture);
                            if (effDate > expDate)
                            {
                                throw new CustomException("Member " + model.ITEM_NO + " effective date later than the policy expiry date.");
                            }
                        }

                        // An effective date earlier than the addition date is rejected, while one
                        // on the same day passes. The check is skipped when either date is
                        // missing.
                        if (!string.IsNullOrEmpty(additionDate) && !string.IsNullOrEmpty(model.EffectiveDate))
                        {
                            DateTime expAdditionDate = DateTime.ParseExact(model.EffectiveDate, "dd/MM/yyyy",
                                                                 CultureInfo.InvariantCulture);
                            DateTime addDate = DateTime.ParseExact(additionDate, "dd/MM/yyyy",
                                                                  CultureInfo.InvariantCulture);
                            if (expAdditionDate < addDate)
                            {
                                throw new CustomException("Member " + model.ITEM_NO + " effective date is earlier that the addition date.");
                            }
                        }
                        ItemSaveInAlteration(BaseDocObj, OldDocObj, Convert.ToInt32(ItemNo), command, isItemDelete, model.EffectiveDate);
                    }
                }
                else
                {
                    // For other alteration types only the one requested item is checked and
                    // copied. The checks are the same two as in the family branch.
                    string pol_whereCond = OldDocObj.GetWhereCondWihoutEndorsement + " and ITEM_NO='" + Convert.ToInt32(model.ITEM_NO) + "' and (endorsement_no=0 or item_status='N') ";
                    string additionDate = DocHeaderUtility.GetItemAdditionDate(pol_whereCond, command);

                    if (!string.IsNullOrEmpty(OldDocObj.ExpiryDate) && !string.IsNullOrEmpty(model.EffectiveDate))
                    {
                        DateTime expDate = DateTime.ParseExact(OldDocObj.ExpiryDate, "dd/MM/yyyy",
                                                             CultureInfo.InvariantCulture);
                        DateTime effDate = DateTime.ParseExact(model.EffectiveDate, "dd/MM/yyyy",
                                                              CultureInfo.InvariantCulture);
                        if (effDate > expDate)
                        {
                            throw new CustomException("Member " + model.ITEM_NO + " effective date later than the policy expiry date.");
                        }
                    }

                    if (!string.IsNullOrEmpty(additionDate) && !string.IsNullOrEmpty(model.EffectiveDate))
                    {
                        DateTime expAdditionDate = DateTime.ParseExact(model.EffectiveDate, "dd/MM/yyyy",
                                                             CultureInfo.InvariantCulture);
                        DateTime addDate = DateTime.ParseExact(additionDate, "dd/MM/yyyy",
                                                              CultureInfo.InvariantCulture);
                        if (expAdditionDate < addDate)
                        {
                            throw new CustomException("Member " + model.ITEM_NO + " effective date is earlier that the addition date.");
                        }
                    }
                    // Passes the requested effective date, which replaces the base row's date on
                    // the copied row.
                    ItemSaveInAlteration(BaseDocObj, OldDocObj, Convert.ToInt32(model.ITEM_NO), command, isItemDelete, model.EffectiveDate);
                }
            };
            objTraHandler.ExecuteTransaction(objTransactionBody);
        }

        /// <summary>
        /// Returns the first matching item's EFFECTIVE_DATE as DD_MM_YYYY text, or an empty string
        /// when that column is NULL. The condition is expected to match a row, because Rows[0] is
        /// read without a row-count check.
        /// </summary>
        public string GetCoveredMemberAdditionDate(string whereCondition, OracleCommand command)
        {
            string additionDate = string.Empty;
            string queryStatement = "select to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') from GLAS_DOC_INSURED_ITEMS_T " + whereCondition;
            DataTable result = DB.ExecuteQuery(queryStatement, command);
            if (result.Rows[0][0] != DBNull.Value)
            {
                additionDate = result.Rows[0][0].ToString();
            }
            return additionDate;
        }



		/// <summary>
		/// Guards ItemSaveInAlteration against copying an item the target header already holds. Any
		/// count above zero throws, so a retried add fails instead of creating a second row.
		/// </summary>
		public void ValidateAddToAlteration(DocumentHeaderModel model, int itemNo, OracleCommand command)
		{
			string cond = "select count(*) from GLAS_DOC_INSURED_ITEMS_T " + model.GetWhereCond + " and ITEM_NO=" + itemNo.ToString() + "";
			int cnt = DB.ExecuteQuery(cond, command).Rows[0][0].ToString().ToInt32();
			if (cnt > 0)
			{
				throw new CustomException("This insured person is already added to the Alteration.");
			}


		}



        /// <summary>
        /// Returns the next free item number: the highest ITEM_NO plus one, or 1 when there are no
        /// items. With items 1, 2 and 7 present the result is 8.
        /// </summary>
        public int GetMaxItemNo(DocumentHeaderModel DocObj,OracleCommand command)
		{
			int count = 1;



            string tab = "GLAS_DOC_INSURED_ITEMS_T ";

            // Credit-shield products keep their members in the monthly items table, so that table
            // is numbered instead.
            if (DocObj.IsCreditSheildProduct)
                tab = "GLAS_DOC_INS_ITEMS_MONTHLY_T ";


			// The condition leaves out the endorsement, so numbering runs across every endorsement
			// of the document and a new item never reuses a number from an earlier endorsement.
			string cond = " select " + DBSyntax.NVL + "(max(ITEM_NO),0)+1 from "+ tab + DocObj.GetWhereCondWihoutEndorsement;
			DataTable res = DB.ExecuteQuery(cond, command);
		 
			count = Convert.ToInt32(res.Rows[0][0].ToString());
		 

			return count;
		}

        /// <summary>
        /// Loads the record-type "O" header by document reference without a command, so the lookups
        /// run outside any caller transaction.
        /// </summary>
        public DocumentHeaderModel GetDocObj(int Org, int BranchId, string RefNo)
        {
            return GetDocObj(Org, BranchId, RefNo, "O", null);
        }

        /// <summary>
        /// Loads the record-type "O" header of endorsement 0 by MASTER_REF_NO instead of the
        /// document reference.
        /// </summary>
        public DocumentHeaderModel GetDocObjFromMasterRefNo(int Org, int BranchId, string RefNo, OracleCommand transaction = null)
        {
            return GetDocObj(Org, BranchId, RefNo, "O", transaction, true);
        }

        /// <summary>
        /// Loads a header row by org, branch, reference and record type, fills a
        /// DocumentHeaderModel, then attaches reporting dimensions from four further lookups. It
        /// throws "Document Not Found" when no header matches; if several match, the first row is
        /// used.
        /// </summary>
        public DocumentHeaderModel GetDocObj(int Org, int BranchId, string RefNo, string RecordType, OracleCommand transaction = null, bool MasterRef = false, int applicationId=0)
		{

            // Reference numbers arrive with "/" and "+" spelled out as words, so "ABCslash12plus3"
            // is restored to "ABC/12+3". Quotes are then doubled before the value is spliced into
            // the SQL.
            RefNo = RefNo.Replace("slash", "/").Replace("plus", "+").Replace("'", "''");
			StringBuilder bldr = new StringBuilder("select  ");
            bldr.Append(" ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE ");
            bldr.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,ENDORSEMENT_NO,PPS_PARTY_CODE,GDH_DOC_REFERENCE_NO,ADVANCE_AMOUNT,PERIOD_TYPE,DOCUMENT_DAYS," + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM  ");
			bldr.Append(" ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_ISSUE_DATE ");
			bldr.Append(" ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE ");
			bldr.Append(" ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE ");
			bldr.Append(" ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE,CLASS_LOAD_BASIS,COST_CENTER_CODE,CONVERT_TAG,PAYMENT_MODE ");
			bldr.Append(" ,OCCUPATIONAL_CLASS,MASTER_REF_NO,BASE_DOC_NO,ALTERATION_TYPE,CURRENCY_CODE," + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG,DISCOUNT_AMOUNT_NO_WAKALA ");
			// NVL gives ORG_BRANCH_ID and IS_BRANCH_WISE_DISCOUNT fixed values when they are NULL,
			// so the location dimension and the discount tag are never empty.
			bldr.Append(" , NVL(ORG_BRANCH_ID,'KHO') ORG_BRANCH_ID, nvl(IS_BRANCH_WISE_DISCOUNT,'N') IS_BRANCH_WISE_DISCOUNT ");
			bldr.Append(" from TK_DOC_HEADER_T  ");
			bldr.Append(" where ORG_ID='").Append(Org).Append("'  ");
			bldr.Append(" and BRANCH_ID='").Append(BranchId).Append("'  ");
			// In the master-reference lookup, ENDORSEMENT_NO=0 narrows the many endorsements that
			// share one master reference down to the first one.
			if (!MasterRef)
				bldr.Append(" and GDH_DOC_REFERENCE_NO='").Append(RefNo).Append("'  ");
			else
			{
				bldr.Append(" and MASTER_REF_NO='").Append(RefNo).Append("'  ");
				bldr.Append(" and ENDORSEMENT_NO=0  ");
			}

            bldr.Append(" and RECORD_TYPE='").Append(RecordType).Append("' ");

            // An applicationId of 0 means "any application". Only a non-zero value adds a filter.
            if (applicationId != 0)
            {
                bldr.Append(" and APPLICATION_ID='").Append(applicationId).Append("' ");
            }

			DataTable dt = DB.ExecuteQuery(bldr.ToString(),transaction);
			DocumentHeaderModel model = new DocumentHeaderModel();
			if (dt.Rows.Count > 0)
			{
				DataRow dr = dt.Rows[0];
                model = new DocumentHeaderModel()
                {
                    OrgId = Convert.ToInt32(dr["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(dr["BRANCH_ID"].ToString()),
                    MainProductCode = dr["PRODUCT_CODE"].ToString(),
                    SubProductCode = dr["SUB_PRODUCT_CODE"].ToString(),
                    InsuType = dr["TAKAFUL_TYPE"].ToString(),
                    DocType = dr["DOCUMENT_TYPE"].ToString(),
                    DocNo = dr["DOCUMENT_NO"].ToString(),
                    RecordType = dr["RECORD_TYPE"].ToString(),
                    Year = dr["DOCUMENT_YEAR"].ToString(),
                    IssueCount = dr["ISSUE_COUNT"].ToString(),
                    ApplicationId = dr["APPLICATION_ID"].ToString(),
                    AppId = Convert.ToInt32(dr["APPLICATION_ID"].ToString()),
                    EndorsementNo = dr["ENDORSEMENT_NO"].ToString(),
                    PartyCode = dr["PPS_PARTY_CODE"].ToString(),
                    RefNo = dr["GDH_DOC_REFERENCE_NO"].ToString(),
                    IssueDate = dr["GDH_ISSUE_DATE"].ToString(),
                    CommDate = dr["GDH_COMM_DATE"].ToString(),
                    ExpiryDate = dr["GDH_EXPIRY_DATE"].ToString(),
                    AlterationDate = dr["ALTERATION_DATE"].ToString(),
                    PeriodType = dr["PERIOD_TYPE"].ToString(),
                    OccupationalClassBasedOn = dr["CLASS_LOAD_BASIS"].ToString(),
                    OccupationalClass = dr["OCCUPATIONAL_CLASS"].ToString(),
                    MasterRefNo = dr["MASTER_REF_NO"].ToString(),
                    BranchWiseDiscountTag = dr["IS_BRANCH_WISE_DISCOUNT"].ToString(),
                    GrossPremium = Convert.ToDouble(dr["GDH_GROSS_PREMIUM"].ToString())
                };

                // The optional columns are copied only when they are non-null and non-empty, so
                // the model keeps its own defaults otherwise.
                if (dr["ADVANCE_AMOUNT"] != DBNull.Value && !string.IsNullOrEmpty(dr["ADVANCE_AMOUNT"].ToString()))
                    model.AdvanceAmount = Convert.ToDouble(dr["ADVANCE_AMOUNT"].ToString());

                if (dr["DISCOUNT_AMOUNT_NO_WAKALA"] != DBNull.Value && !string.IsNullOrEmpty(dr["DISCOUNT_AMOUNT_NO_WAKALA"].ToString()))
					model.DiscountWithNoWakala = Convert.ToDouble(dr["DISCOUNT_AMOUNT_NO_WAKALA"].ToString());

				if (dr["BASE_DOC_NO"] != DBNull.Value && !string.IsNullOrEmpty(dr["BASE_DOC_NO"].ToString()))
					model.BaseDocNo = dr["BASE_DOC_NO"].ToString();

				if (dr["ALTERATION_TYPE"] != DBNull.Value && !string.IsNullOrEmpty(dr["ALTERATION_TYPE"].ToString()))
					model.AlterationType = dr["ALTERATION_TYPE"].ToString();

				if (dr["COST_CENTER_CODE"] != DBNull.Value && !string.IsNullOrEmpty(dr["COST_CENTER_CODE"].ToString()))
					model.CostCenterCode = dr["COST_CENTER_CODE"].ToString();

				if (dr["CONVERT_TAG"] != DBNull.Value && !string.IsNullOrEmpty(dr["CONVERT_TAG"].ToString()))
					model.ConvertTag = dr["CONVERT_TAG"].ToString();

			
				if (dr["PAYMENT_MODE"] != DBNull.Value && !string.IsNullOrEmpty(dr["PAYMENT_MODE"].ToString()))
					model.PaymentMode = dr["PAYMENT_MODE"].ToString();

				if (dr["CURRENCY_CODE"] != DBNull.Value && !string.IsNullOrEmpty(dr["CURRENCY_CODE"].ToString()))
					model.CurrencyCode = dr["CURRENCY_CODE"].ToString();


				if (dr["POSTING_TAG"] != DBNull.Value && !string.IsNullOrEmpty(dr["POSTING_TAG"].ToString()))
					model.PostingTag = dr["POSTING_TAG"].ToString();

				if (dr["DOCUMENT_DAYS"] != DBNull.Value && !string.IsNullOrEmpty(dr["DOCUMENT_DAYS"].ToString()))
					model.DocumentDays = Convert.ToDouble(dr["DOCUMENT_DAYS"].ToString());


				// PeriodType and PaymentMode fall back to "A" when they are empty after loading.
				if (string.IsNullOrEmpty(model.PeriodType)) model.PeriodType = "A";
				if (string.IsNullOrEmpty(model.PaymentMode)) model.PaymentMode = "A";


				// Dimensions come from the header itself (master reference, issue count,
				// endorsement, location) and from the agent, branch and application lookups below.
				// A lookup that finds nothing leaves its dimension unset.
				DimensionDataModel dimensions = new DimensionDataModel();

				dimensions.POLICY_NO = model.MasterRefNo;
				dimensions.POLICY_YEAR = model.IssueCount;
				dimensions.ENDORSEMENT_NO = model.EndorsementNo;
                dimensions.LOCATION = dr["ORG_BRANCH_ID"].ToString(); 


                // Reads the sub-product's credit-shield flag, with NVL defaulting it to 'N'. If no
                // setup row exists, CreditSheildTag keeps its default. GetMaxItemNo uses this tag
                // to choose its table.
                string query = "select nvl(CREDIT_SHIELD,'N') CREDIT_SHIELD from GLAS_SUB_PRODUCT_SETUP_T where ORG_ID = '" + model.OrgId.ToString() + "' and MAIN_PRODUCT_CODE= '" + model.MainProductCode + "' and SUB_PRODUCT_CODE= '" + model.SubProductCode + "'  ";

                DataTable dtJason = DB.ExecuteQuery(query, transaction);

                if (dtJason.Rows.Count > 0)
                {
                    model.CreditSheildTag = dtJason.Rows[0][0].ToString();
                }
				// Only agent rows with AGENCY_TYPE 'P' are read, and the first row supplies both
				// the agent and the channel.
				string query1 = "select AGENT_CODE,CHANNEL_ID from GLAS_DOC_AGENT_T " + model.GetWhereCond + " and AGENCY_TYPE='P' ";
				DataTable res1 = DB.ExecuteQuery(query1, transaction);
				if (res1.Rows.Count > 0)
				{
					dimensions.AGENT = res1.Rows[0][0].ToString();
					dimensions.CHANNEL = res1.Rows[0][1].ToString();
				}

				// BU depends only on the branch, not on the org.
				string query3 = "select BU from TK_BRANCH_SETUP_T where BRANCH_ID=" + model.BranchId.ToString() + "";
				DataTable res3 = DB.ExecuteQuery(query3, transaction);
				if (res3.Rows.Count > 0)
					dimensions.BU = res3.Rows[0][0].ToString();

                // LOB is mapped from the header's org and application id.
                string query2 = "select LOB from SM_APPLICATION_LOB_MAP_T where ORG_ID='" + model.OrgId.ToString() + "' and APPLICATION_ID=" + model.ApplicationId + "";
				DataTable res2 = DB.ExecuteQuery(query2, transaction);
				if (res2.Rows.Count > 0)
					dimensions.LOB = res2.Rows[0][0].ToString();
				model.Dimensions = dimensions;

			}
			else
			{
				throw new CustomException("Document Not Found");
			}



			return model;
		}

        /// <summary>
        /// Deletes, in one transaction, the items listed in dt, where column 0 is the item number
        /// and column 1 the effective date. For delete-of-family alterations each listed member's
        /// whole family is deleted. With IsSelfDelete false, deleting an item whose relation
        /// matches the self relation throws.
        /// </summary>
        public void DeleteBulkItems(DocumentHeaderModel model, DataTable dt, Boolean AppendRecords, int appId, bool IsSelfDelete = true)
        {
            // Runs before the transaction opens, so missing header values fail without any
            // database work.
            DocHeaderUtility.CheckForMandatoryValues(model);
            int itemCnt = 1;
            TransactionHandler objTraHandler = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = (OracleCommand command) =>
            {
                // Both headers are filtered by model.AppId. When AppId is 0 no application filter
                // is added.
                DocumentHeaderModel OldDocObj = new InsuredItemsUploadService().GetDocObj(Convert.ToInt32(model.OrgId), Convert.ToInt32(model.BranchId), model.RefNo, "O", command,false,model.AppId);
                DocumentHeaderModel BaseDocObj = new InsuredItemsUploadService().GetDocObj(Convert.ToInt32(model.OrgId), Convert.ToInt32(model.BranchId), model.RefNo, "P", command,false,model.AppId);
                DocHeaderUtility.CheckForPosted(OldDocObj, command);
                List<string> pk = DocHeaderUtility.GetPKCols();
                pk.Add("CREATED_BY");
                pk.Add("CREATION_DATE");
                // en-US parsing reads numeric dates month-first, so the upload's effective dates
                // must follow that order.
                CultureInfo culture = new CultureInfo("en-US");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Normalises the item number through an int; for example "012" becomes "12". A
                    // non-numeric cell throws before anything is deleted for that row.
                    string Item_no = Convert.ToInt32(dt.Rows[i][0], culture).ToString();
                    string effectiveDate = dt.Rows[i][1].ToString();
                    // The parsed date is the default deletion date. In the family branch it is
                    // replaced by the later of the addition date and the effective date.
                    DateTime date = Convert.ToDateTime(effectiveDate, culture);
                    string cancelRes = dt.Rows[i][2].ToString();
                    // Refuses the deletion when claim intimations exist for this member in the
                    // base header's policy period. Because it runs before any write for the row,
                    // the row fails cleanly.
                    ValidateItemClaims(BaseDocObj, Item_no, command);
                    string condItem = OldDocObj.GetWhereCond;
                    condItem += "AND ITEM_NO =" + Item_no;
                    string BaseCondItem = BaseDocObj.GetWhereCond + "AND ITEM_NO =" + Item_no;
                    // The member's base row supplies RELATION_CODE for the self check and
                    // PERSONAL_ID for the family lookup.
                    DataTable dataInfo = DocHeaderUtility.GetMemberInfo(BaseCondItem, command);
                    // When self deletion is not allowed, the member's relation code is compared
                    // with the org's self relation code, and an equal value aborts the whole
                    // transaction.
                    if (IsSelfDelete == false)
                    {
                        int? relationCode = dataInfo != null ? dataInfo.Rows[0]["RELATION_CODE"].ToString().ToInt32() : (int?)null;
                        int info = OldDocObj.OrgId;
                        int? selfRelationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(info.ToString(), command);
                        if (relationCode == selfRelationCode)
                        {
                            throw new CustomException("Deletion of self relation is not allowed in this alteration.");
                        }
                    }
                    else
                    {

                        // For family deletion, every base row sharing this member's PERSONAL_ID is
                        // deleted, each through the same supporting method.
                        if (OldDocObj.IsAlterationTypeDeleteOfFamily)
                        {
                            string personid = dataInfo != null ? dataInfo.Rows[0]["PERSONAL_ID"].ToString() : null;

                            // The family is matched on PERSONAL_ID case-insensitively, with quotes
                            // doubled; a missing personal id is matched as an empty string.
                            string cond = BaseDocObj.GetWhereCond + " and UPPER(PERSONAL_ID)  =UPPER('" + (personid ?? string.Empty).Replace("'", "''") + "') ";
                            DataTable selfAndDependants = DocHeaderUtility.GetSelfAndDependants(cond, command);

                            if (selfAndDependants.Rows.Count > 0)
                            {
                                DateTime additionDate;
                                foreach (DataRow selfDependantsRowInfo in selfAndDependants.Rows)
                                {
                                    string ItemNo = selfDependantsRowInfo["ITEM_NO"].ToString();
                                    // The target condition is built from the caller's model rather
                                    // than from OldDocObj.
                                    string condItem1 = model.GetWhereCond + "AND ITEM_NO =" + ItemNo;
                                    string memberDate = DocHeaderUtility.GetItemAdditionDate(BaseDocObj.GetWhereCond + " and ITEM_NO='" + Item_no + "'", command);

                                    // When both dates parse, the later one is used. For example,
                                    // an item added ten days after the requested effective date is
                                    // deleted as of its addition date. If either date fails to
                                    // parse, date keeps its previous value, which may come from an
                                    // earlier family member.
                                    if (DateTime.TryParse(memberDate, out additionDate))
                                    {
                                        if (DateTime.TryParse(effectiveDate, out DateTime effDate))
                                        {
                                            DateTime deletionDate = additionDate > effDate ? additionDate : effDate;
                                            date = deletionDate;
                                        }

                                    }
                                    DeleteBulkSupportingMethod(BaseDocObj, OldDocObj, condItem1, ItemNo, date, model, command);
                                }
                            }
                        }


                    }
                    // For other alteration types only the listed item is deleted, using the old
                    // header's condition and the parsed effective date.
                    if (!OldDocObj.IsAlterationTypeDeleteOfFamily)
                    {
                        DeleteBulkSupportingMethod(BaseDocObj, OldDocObj, condItem, Item_no, date, model, command);
                    }
                }
            };
            // All rows of dt share one transaction, so a failure on any row discards the deletions
            // made for the earlier rows.
            objTraHandler.ExecuteTransaction(objTransactionBody);
        }

        /// <summary>
        /// Re-creates one item in the old header as a deletion. It clears the old header's data and
        /// row for the item, copies the item fresh from the base header, checks the date, then sets
        /// status "D" and the deletion date on the copied row. The order matters: the delete must
        /// precede ItemSaveInAlteration, whose duplicate check would otherwise throw for an item
        /// already in the alteration.
        /// </summary>
        public void DeleteBulkSupportingMethod(DocumentHeaderModel BaseDocObj, DocumentHeaderModel OldDocObj, string condItem, string itemNo, DateTime dt_EffectiveDate, DocumentHeaderModel model, OracleCommand command)
        {

            // Clears the item's related data under condItem before the item row itself is removed.
            _InsuredCalculationService.DeleteItemData(condItem, command);

            string main_Query = "delete from GLAS_DOC_INSURED_ITEMS_T " + condItem;
            DB.ExecuteDML(main_Query, command);

            // The copy runs without the delete flag, so the row is written with status "E"; the
            // update at the end turns it into "D".
            ItemSaveInAlteration(BaseDocObj, OldDocObj, Convert.ToInt32(itemNo), command);


            // Runs a second time after the copy, with the same condition, before the date check
            // and the final update.
            _InsuredCalculationService.DeleteItemData(condItem, command);
            // The date is checked against the caller's model after the copy, so a rejected date
            // abandons the copied rows along with the rest of the transaction.
            _InsuredCalculationService.ValidateEffectiveDate(itemNo, dt_EffectiveDate, model);

            string itm_qry = "Update GLAS_DOC_INSURED_ITEMS_T set ";
            // The date is formatted as dd/MM/yyyy text and converted back with to_date using the
            // shared DD_MM_YYYY format, so the two layouts must match.
            itm_qry = itm_qry + " EFFECTIVE_DATE= to_date('" + dt_EffectiveDate.ToString("dd/MM/yyyy") + "','" + DateFormats.DD_MM_YYYY + "')";
            itm_qry += " ,ITEM_STATUS='D' ";
            itm_qry += condItem;
            DB.ExecuteDML(itm_qry, command);
        }

        /// <summary>
        /// Throws when claim intimations exist for the member within the policy period of the
        /// header they were made against. The message names the member by first name and CNIC
        /// number taken from the item row.
        /// </summary>
        public void ValidateItemClaims(DocumentHeaderModel model, string itemNo, OracleCommand command)
        {
            // The bind variable avoids splicing itemNo into this query; only the header condition
            // is concatenated.
            string query = "select First_name||' ('||cnic_no||')' as InsuredPerson from GLAS_DOC_INSURED_ITEMS_T " + model.GetWhereCond + " and item_no= :ITEM_NO";
            OracleParameter[] itemParameters = {
                    new OracleParameter("ITEM_NO", itemNo)
                    };
            string insObj = DB.ExecuteQuery(query, itemParameters, command).Rows[0][0].ToString();


            StringBuilder sb = new StringBuilder("select count(*) from TK_CLAIM_INTIMATION_T a ");
            // The join links each claim to the header with the same policy (via MASTER_REF_NO) and
            // endorsement, which supplies the commencement and expiry dates used in the period
            // check.
            sb.Append("inner join tk_doc_header_t b on a.org_id=b.org_id and a.branch_id=b.branch_id and a.application_id=b.application_id and a.sub_product_code=b.sub_product_code and a.policy_no=b.master_ref_no and a.endorsement_no=b.endorsement_no  ");
            sb.Append("where a.ORG_ID=:ORG_ID AND a.BRANCH_ID=:BRANCH_ID AND a.APPLICATION_ID=:APPLICATION_ID AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND a.POLICY_NO=:POLICY_NO AND a.INSURED_ID=:ITEM_NO ");
            // trunc drops the time of day, so a claim on the expiry date itself still counts as
            // inside the period.
            sb.Append("and trunc(a.event_date) between trunc(b.gdh_comm_date) and trunc(b.gdh_expiry_date) ");
            OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("APPLICATION_ID", model.ApplicationId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_NO", model.MasterRefNo),
                    new OracleParameter("ITEM_NO", itemNo)
                    };
            int cnt = DB.ExecuteQuery(sb.ToString(), parameters, command).Rows[0][0].ToString().ToInt32();
            // Any count above zero blocks the deletion.
            if (cnt > 0)
            {
                throw new CustomException("Can not delete this insured person. Claim Intimation(s) exist against this insured person "+ insObj);
            }
        }

        #region  GL data Upload
        /// <summary>
        /// Inserts one item row per uploaded sheet row under the given header, using the caller's
        /// command and no transaction of its own. Cells 1 to 17 are read by position and cell 0 is
        /// not used, so the sheet's column order must match exactly.
        /// </summary>
        public void GLInsuredPersonQuery(DocumentHeaderModel model, DataTable dt, OracleCommand command)
        {
            CultureInfo culture = new CultureInfo("en-US");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Text cells have their single quotes doubled because each value is spliced into
                // the insert as a quoted literal.
                string itemNo = dt.Rows[i][1].ToString();
                string itemType = dt.Rows[i][2].ToString().Replace("'", "''");
                string memberName = dt.Rows[i][3].ToString().Replace("'", "''");
                string fatherName = dt.Rows[i][4].ToString().Replace("'", "''");
                string gender = dt.Rows[i][5].ToString().Replace("'", "''");
                string gCode = dt.Rows[i][6].ToString().Replace("'", "''");
                string dateOfBirth = dt.Rows[i][7].ToString();
                // Dates are parsed as en-US, month-first for numeric input. An empty or unreadable
                // date throws a FormatException and stops the remaining rows.
                DateTime dtDateOfBirth = Convert.ToDateTime(dateOfBirth, culture);
                string joiningDate = dt.Rows[i][8].ToString();
                DateTime dtJoiningDate = Convert.ToDateTime(joiningDate, culture);
                string effectiveDate = dt.Rows[i][9].ToString();
                DateTime dtEffectiveDate = Convert.ToDateTime(effectiveDate, culture);
                string designation = dt.Rows[i][10].ToString().Replace("'", "''");
                string category = dt.Rows[i][11].ToString().Replace("'", "''");
                string salary = dt.Rows[i][12].ToString().Replace("'", "''");
                string sumInsured = dt.Rows[i][13].ToString().Replace("'", "''");
                string brCode = dt.Rows[i][14].ToString().Replace("'", "''");
                string personalId = dt.Rows[i][15].ToString().Replace("'", "''");
                string remarks = dt.Rows[i][16].ToString().Replace("'", "''");
                string smkType = dt.Rows[i][17].ToString().Replace("'", "''");
                // An empty smoker type defaults to "N".
                if (string.IsNullOrEmpty(smkType))
                {
                    smkType = "N";
                }

                // The stored item number is the sheet's number plus one, so a sheet value of 4 is
                // written as 5. A non-numeric value throws here.
                itemNo = (int.Parse(itemNo) + 1).ToString();
                StringBuilder query = new StringBuilder("insert into GLAS_DOC_INSURED_ITEMS_T (");
                query.Append("ORG_ID");
                query.Append(",BRANCH_ID");
                query.Append(",PRODUCT_CODE");
                query.Append(",SUB_PRODUCT_CODE");
                query.Append(",TAKAFUL_TYPE");
                query.Append(",DOCUMENT_TYPE");
                query.Append(",DOCUMENT_NO");
                query.Append(",RECORD_TYPE");
                query.Append(",DOCUMENT_YEAR");
                query.Append(",ISSUE_COUNT");
                query.Append(",ENDORSEMENT_NO");
                query.Append(",APPLICATION_ID");
                query.Append(",ITEM_NO");
                query.Append(",ITEM_TYPE");
                query.Append(",FIRST_NAME");
                query.Append(",FATHER_NAME");
                query.Append(",GENDER");
                query.Append(",NATIONALITY_CODE");
                query.Append(",DATE_OF_BIRTH");
                query.Append(",JOINING_DATE");
                query.Append(",EFFECTIVE_DATE");
                query.Append(",DESIGNATION_CODE");
                query.Append(",CATEGORY_CODE");
                query.Append(",SALARY");
                query.Append(",SUM_INSURED");
                query.Append(",ITEM_BRANCH_ID");
                query.Append(",PERSONAL_ID");
                query.Append(",REMARKS");
                query.Append(",CREATED_BY");
                query.Append(",CREATION_DATE, SMOKER_TYPE");
                query.Append(") values ( ");
                query.Append(" '").Append(model.OrgId).Append("'");
                query.Append(" ,'").Append(model.BranchId).Append("'");
                query.Append(" ,'").Append(model.MainProductCode).Append("'");
                query.Append(" ,'").Append(model.SubProductCode).Append("'");
                query.Append(" ,'").Append(model.InsuType).Append("'");
                query.Append(" ,'").Append(model.DocType).Append("'");
                query.Append(" ,'").Append(model.DocNo).Append("'");
                query.Append(" ,'").Append(model.RecordType).Append("'");
                query.Append(" ,'").Append(model.Year).Append("'");
                query.Append(" ,'").Append(model.IssueCount).Append("'");
                query.Append(" ,'").Append(model.EndorsementNo).Append("'");
                query.Append(" ,'").Append(model.ApplicationId).Append("'");
                query.Append(" ,'").Append(itemNo).Append("'");
                query.Append(" ,'").Append(itemType).Append("'");
                query.Append(" ,'").Append(memberName).Append("'");
                query.Append(" ,'").Append(fatherName).Append("'");
                query.Append(" ,'").Append(gender).Append("'");
                query.Append(" ,'").Append(gCode).Append("'");
                // Dates are written as dd/MMM/yyyy text literals with an abbreviated month name,
                // which Oracle has to convert on insert.
                query.Append(" ,'").Append(dtDateOfBirth.ToString("dd/MMM/yyyy")).Append("'");
                query.Append(" ,'").Append(dtJoiningDate.ToString("dd/MMM/yyyy")).Append("'");
                query.Append(" ,'").Append(dtEffectiveDate.ToString("dd/MMM/yyyy")).Append("'");
                query.Append(" ,'").Append(designation).Append("'");
                query.Append(" ,'").Append(category).Append("'");
                query.Append(" ,'").Append(salary).Append("'");
                query.Append(" ,'").Append(sumInsured).Append("'");
                query.Append(" ,'").Append(brCode).Append("'");
                query.Append(" ,'").Append(personalId).Append("'");
                query.Append(" ,'").Append(remarks).Append("'");
                // CREATED_BY is the current user, and CREATION_DATE comes from the database's
                // system-date syntax rather than from the client clock.
                query.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                query.Append(", ").Append(DBSyntax.GetSysdateSyntax());
                query.Append(",'").Append(smkType);
                query.Append("') ");
                // Each row is inserted separately, so a failure leaves the earlier rows written on
                // the caller's command.
                DB.ExecuteDML(query.ToString(), command);
            }
        }
        #endregion

        #region GH data Upload
        /// <summary>
        /// Validates and inserts one item row per uploaded health sheet row under the given header,
        /// reading cells 0 to 16 by position. Rows with relation code "8" must also carry bank,
        /// account, branch and salary details, and only those rows write the extra bank, salary,
        /// designation, branch, email and contact columns.
        /// </summary>
        public void GHInsuredPersonQuery(DocumentHeaderModel model, DataTable dt, OracleCommand command)
        {
            CultureInfo culture = new CultureInfo("en-US");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string itemNo = "0";
                string planCode = dt.Rows[i][0].ToString().Replace("'", "''");
                string relCode = dt.Rows[i][1].ToString().Replace("'", "''");
                string empNo = dt.Rows[i][2].ToString().Replace("'", "''");
                string memberName = dt.Rows[i][3].ToString().Replace("'", "''");
                string cnicNo = dt.Rows[i][4].ToString().Replace("'", "''");
                string issueDate = dt.Rows[i][5].ToString();
                // The emptiness checks come before each conversion because Convert.ToDateTime
                // throws a FormatException on an empty string, which would replace these messages.
                if (string.IsNullOrEmpty(issueDate))
                {
                    throw new CustomException("CNIC Issue Date is missing in Row " + dt.Rows[i]);
                }
                DateTime dtIssueDate = Convert.ToDateTime(issueDate, culture);
                string expiryDate = dt.Rows[i][6].ToString();
                if (string.IsNullOrEmpty(expiryDate))
                {
                    throw new CustomException("CNIC expiry Date is missing in Row " + dt.Rows[i]);
                }
                DateTime dtExpiryDate = Convert.ToDateTime(expiryDate, culture);
                string bankCode = dt.Rows[i][7].ToString().Replace("'", "''");
                string accNo = dt.Rows[i][8].ToString().Replace("'", "''");
                string gender = dt.Rows[i][9].ToString().Replace("'", "''");
                string gCode = dt.Rows[i][10].ToString().Replace("'", "''");
                string dateOfBirth = dt.Rows[i][11].ToString();
                if (string.IsNullOrEmpty(dateOfBirth))
                {
                    throw new CustomException("DOB is missing in Row " + dt.Rows[i]);
                }
                DateTime dtDateOfBirth = Convert.ToDateTime(dateOfBirth, culture);
                string salCode = dt.Rows[i][12].ToString().Replace("'", "''");
                string salary = dt.Rows[i][13].ToString().Replace("'", "''");
                string brCode = dt.Rows[i][14].ToString().Replace("'", "''");
                string emlAdd = dt.Rows[i][15].ToString().Replace("'", "''");
                string contact = dt.Rows[i][16].ToString().Replace("'", "''");

                // The required-field checks run after the date conversions, so an unreadable date
                // is reported before a missing plan code or name.
                if (string.IsNullOrEmpty(planCode))
                {
                    throw new CustomException("Plan Code is missing in Row " + dt.Rows[i]);
                }
                if (string.IsNullOrEmpty(relCode))
                {
                    throw new CustomException("Relation Code is missing in Row " + dt.Rows[i]);
                }
                if (string.IsNullOrEmpty(empNo))
                {
                    throw new CustomException("Employee No. is missing in Row " + dt.Rows[i]);
                }
                if (string.IsNullOrEmpty(memberName))
                {
                    throw new CustomException("Insured Name is missing in Row " + dt.Rows[i]);
                }
                if (string.IsNullOrEmpty(cnicNo))
                {
                    throw new CustomException("CNIC is missing in Row " + dt.Rows[i]);
                }
                if (string.IsNullOrEmpty(gCode))
                {
                    throw new CustomException("Nationality is missing in Row " + dt.Rows[i]);
                }
                // Relation code "8" requires bank name, account number, branch and salary; other
                // relation codes skip these checks.
                if (relCode == "8")
                {
                    if (string.IsNullOrEmpty(bankCode))
                    {
                        throw new CustomException("Bank Name is missing in Row " + dt.Rows[i]);
                    }
                    if (string.IsNullOrEmpty(accNo))
                    {
                        throw new CustomException("Account No. is missing in Row " + dt.Rows[i]);
                    }
                    if (string.IsNullOrEmpty(brCode))
                    {
                        throw new CustomException("Branch is missing in Row " + dt.Rows[i]);
                    }
                    if (string.IsNullOrEmpty(salary))
                    {
                        throw new CustomException("Salary is missing in Row " + dt.Rows[i]);
                    }
                }
                itemNo = (int.Parse(itemNo) + 1).ToString();
                StringBuilder query = new StringBuilder("insert into GLAS_DOC_INSURED_ITEMS_T (");
                query.Append("ORG_ID");
                query.Append(",BRANCH_ID");
                query.Append(",PRODUCT_CODE");
                query.Append(",SUB_PRODUCT_CODE");
                query.Append(",TAKAFUL_TYPE");
                query.Append(",DOCUMENT_TYPE");
                query.Append(",DOCUMENT_NO");
                query.Append(",RECORD_TYPE");
                query.Append(",DOCUMENT_YEAR");
                query.Append(",ISSUE_COUNT");
                query.Append(",ENDORSEMENT_NO");
                query.Append(",APPLICATION_ID");
                query.Append(",ITEM_NO");
                query.Append(",PLAN_CODE");
                query.Append(",RELATION_CODE");
                query.Append(",PERSONAL_ID");
                query.Append(",FIRST_NAME");
                query.Append(",CNIC_NO");
                query.Append(",CNIC_ISSUE_DATE");
                query.Append(",CNIC_EXPIRY_DATE");
                query.Append(",GENDER");
                query.Append(",NATIONALITY_CODE");
                query.Append(",DATE_OF_BIRTH");
                // The column list and the value list both grow under the same "8" test, so they
                // always stay aligned. Cell 12 is written to DESIGNATION_CODE and cell 13 to
                // SALARY.
                if (relCode == "8")
                {
                    query.Append(",BANK_NAME");
                    query.Append(",ACCOUNT_NO");
                    query.Append(",DESIGNATION_CODE");
                    query.Append(",SALARY");
                    query.Append(",ITEM_BRANCH_ID");
                    query.Append(",EMPLOYEE_EMAIL_ADDRESS");
                    query.Append(",EMPLOYEE_CONTACT");
                }
                query.Append(",CREATED_BY");
                query.Append(",CREATION_DATE");
                query.Append(") values ( ");
                query.Append(" '").Append(model.OrgId).Append("'");
                query.Append(" ,'").Append(model.BranchId).Append("'");
                query.Append(" ,'").Append(model.MainProductCode).Append("'");
                query.Append(" ,'").Append(model.SubProductCode).Append("'");
                query.Append(" ,'").Append(model.InsuType).Append("'");
                query.Append(" ,'").Append(model.DocType).Append("'");
                query.Append(" ,'").Append(model.DocNo).Append("'");
                query.Append(" ,'").Append(model.RecordType).Append("'");
                query.Append(" ,'").Append(model.Year).Append("'");
                query.Append(" ,'").Append(model.IssueCount).Append("'");
                query.Append(" ,'").Append(model.EndorsementNo).Append("'");
                query.Append(" ,'").Append(model.ApplicationId).Append("'");
                query.Append(" ,'").Append(itemNo).Append("'");
                query.Append(" ,'").Append(planCode).Append("'");
                query.Append(" ,'").Append(relCode).Append("'");
                query.Append(" ,'").Append(empNo).Append("'");
                query.Append(" ,'").Append(memberName).Append("'");
                query.Append(" ,'").Append(cnicNo).Append("'");
                query.Append(" ,'").Append(dtIssueDate.ToString("dd/MMM/yyyy")).Append("'");
                query.Append(" ,'").Append(dtExpiryDate.ToString("dd/MMM/yyyy")).Append("'");
                query.Append(" ,'").Append(gender).Append("'");
                query.Append(" ,'").Append(gCode).Append("'");
                query.Append(" ,'").Append(dtDateOfBirth.ToString("dd/MMM/yyyy")).Append("'");
                // These seven values must follow the same order as the seven optional column names
                // added above.
                if (relCode == "8")
                {
                    query.Append(" ,'").Append(bankCode).Append("'");
                    query.Append(" ,'").Append(accNo).Append("'");
                    query.Append(" ,'").Append(salCode).Append("'");
                    query.Append(" ,'").Append(salary).Append("'");
                    query.Append(" ,'").Append(brCode).Append("'");
                    query.Append(" ,'").Append(emlAdd).Append("'");
                    query.Append(" ,'").Append(contact).Append("'");
                }
                query.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                query.Append(", ").Append(DBSyntax.GetSysdateSyntax());
                query.Append(") ");
                // Each row is executed as soon as it passes validation, so a later bad row leaves
                // the earlier inserts on the caller's command.
                DB.ExecuteDML(query.ToString(), command);
            }
        }
        #endregion
    }
}
