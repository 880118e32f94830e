/*
 * Recalculates underwriting contributions for a document's insured items and checks item data
 * before it is saved, all as string-built SQL run through DB on a caller-supplied OracleCommand,
 * so several calls can share one transaction. ReCalculateItems drives the main path: it prices
 * each submitted item benefit from the document's benefit rates, writes the results, rolls benefit
 * rows up into item rows and item rows into the document header, and then rebuilds installments.
 * The other methods validate effective dates and CNIC uniqueness, look up earlier entries, and
 * derive a sum assured from salary or category tables. Every query is scoped by a where condition
 * taken from DocumentHeaderModel, so the model must describe the document being changed.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;

using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// The cond argument is a where clause for the document. It is appended after table names
        /// and then followed by " and ...", so it must begin with its own WHERE keyword. The items
        /// table is updated first and the header second, because the header statement sums the item
        /// columns that the first statement has just written.
        /// </summary>
        public void UpdateItemsContributionUW(String cond, OracleCommand command)
        {
            // Correlates an underwriting benefit row (ib) with the row being updated (ii) on every
            // document-key column. ITEM_NO is left out here so the header rollup below can reuse
            // the same join at document level.
            String matchCond = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE  and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            // Decision filters wrap DECISION_CODE in NVL with 'N', so a null decision never
            // matches any list. This first list includes 'declined', which lets a declined
            // decision still be copied to the item.
            string whereClause = matchCond + " and ib.ITEM_NO = ii.ITEM_NO  and " + DBSyntax.NVL + "(DECISION_CODE,'N') in('standard', 'sub-standard','declined' ) ";
            // This list drops 'declined', so the money columns ignore declined benefits. A
            // declined-only item matches no row, and its scalar subqueries and SUMs yield NULL.
            string whereClause2 = matchCond + " and ib.ITEM_NO = ii.ITEM_NO  and " + DBSyntax.NVL + "(DECISION_CODE,'N') in('standard', 'sub-standard' ) ";

            // This is the widest list and is used only for ITEM_STATUS. It also counts 'postpone',
            // so any benefit with a recorded decision marks the item.
            string whereClause4 = matchCond + " and ib.ITEM_NO = ii.ITEM_NO  and " + DBSyntax.NVL + "(DECISION_CODE,'N') in('standard', 'sub-standard' ,'postpone','declined') ";

            string sqlQuery = "update GLAS_DOC_INSURED_ITEMS_T  ii set  ";

            // DECISION_CODE, BASIC_CONTRIBUTION, APPROVED_UW_SA and RETAKAFUL_SA are read from the
            // item's benefit whose BENEFIT_TYPE is 'B' in glas_doc_benefit_t for the same
            // document. These four subqueries are not aggregated.
            sqlQuery += "DECISION_CODE = (select DECISION_CODE from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause + " and benefit_code in (select benefit_code from glas_doc_benefit_t  " + cond + " and BENEFIT_TYPE = 'B')) ";
            sqlQuery += ",BASIC_CONTRIBUTION = (select TOTAL_GROSS_CONTRIBUTION from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + " and benefit_code in (select benefit_code from glas_doc_benefit_t  " + cond + " and BENEFIT_TYPE = 'B')) ";
            sqlQuery += ",APPROVED_UW_SA = (select SUM_ASSURED from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + " and benefit_code in (select benefit_code from glas_doc_benefit_t  " + cond + " and BENEFIT_TYPE = 'B')) ";
            sqlQuery += ",RETAKAFUL_SA = (select QUOTA_SHARE_SA from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + " and benefit_code in (select benefit_code from glas_doc_benefit_t  " + cond + " and BENEFIT_TYPE = 'B')) ";
            // The gross, net and retakaful contribution totals sum every accepted benefit of the
            // item, not only the 'B' benefit. NVL with 0 keeps a null benefit amount from nulling
            // the whole sum.
            sqlQuery += ",GROSS_CONTRIBUTION = (select sum(" + DBSyntax.NVL + "(TOTAL_GROSS_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + "   )";
            sqlQuery += ",net_contribution  = (select sum(" + DBSyntax.NVL + "(TOTAL_NET_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + "  )";
            // WAKALA_FEE is derived as gross minus net over the same rows. For example, a gross of
            // 1562.5 and a net of 1250 store 312.5.
            sqlQuery += ",WAKALA_FEE  = (select sum(" + DBSyntax.NVL + "(TOTAL_GROSS_CONTRIBUTION,0))-sum(" + DBSyntax.NVL + "(TOTAL_NET_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + "  )";
            sqlQuery += ",Retakaful_contribution = (select sum(" + DBSyntax.NVL + "(QUOTA_SHARE_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause2 + " )";
            // ITEM_STATUS becomes 'U' when any benefit has a decision in the widest list.
            // Otherwise the subquery returns NULL and NVL keeps the current status. Audit columns
            // take the current user name, escaped for the literal, and the database sysdate.
            sqlQuery += ",ITEM_STATUS  =" + DBSyntax.NVL + "( (select distinct 'U' from GLAS_DOC_INSURED_BENEFIT_UW_T ib where " + whereClause4 + " ),ITEM_STATUS),LAST_UPDATED_BY='" + EscapeSqlLiteral(FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()) + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax();

            // Appending cond limits the update to the items of this document.
            sqlQuery += cond;



            FenleRex.DordaTia.Utils.DB.ExecuteDML(sqlQuery, command);

            // whereClause2 is rebuilt for the header. It joins the header (ii) to its items (ib)
            // without ITEM_NO and keeps only items whose own decision is standard or sub-standard.
            whereClause2 = matchCond + " and " + DBSyntax.NVL + "(DECISION_CODE,'N') in('standard', 'sub-standard') ";

            sqlQuery = "update TK_DOC_HEADER_T  ii set  ";
            // Header money totals are rounded to 0 decimals after summing the item values, which
            // can carry 2 to 4 decimals. GDH_GROSS_PREMIUM and GROSS_CONTRIBUTION receive the same
            // figure. The sum-assured totals are not rounded.
            sqlQuery += "GDH_GROSS_PREMIUM  = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",GDH_SUM_INSURED = (select sum(" + DBSyntax.NVL + "(APPROVED_UW_SA,0)) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",BASIC_CONTRIBUTION =(select ROUND(sum(" + DBSyntax.NVL + "(BASIC_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",GROSS_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",NET_CONTRIBUTION = (select ROUND(sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",WAKALA_FEE = (select ROUND(sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0))- sum(" + DBSyntax.NVL + "(NET_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",RETAKAFUL_SA = (select sum(" + DBSyntax.NVL + "(RETAKAFUL_SA,0)) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";
            sqlQuery += ",Retakaful_contribution = (select ROUND(sum(" + DBSyntax.NVL + "(Retakaful_contribution,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where " + whereClause2 + "  )";

            sqlQuery += cond;

            FenleRex.DordaTia.Utils.DB.ExecuteDML(sqlQuery, command);
        }



        /// <summary>
        /// Both bounds are inclusive, so an effective date equal to the commencement or expiry date
        /// passes. Document dates are parsed as dd/MM/yyyy strings, and the exception message
        /// reports all three dates in that format.
        /// </summary>
        public void ValidateEffectiveDate(string ItemNo, DateTime dt_itemEffectiveDate, DocumentHeaderModel DocObj)
        {
            DateTime dt_CommDate = DocObj.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime dt_ExpiryDate = DocObj.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;

            if (dt_itemEffectiveDate < dt_CommDate || dt_itemEffectiveDate > dt_ExpiryDate)
                throw new CustomException("Unable to Process Item No. " + ItemNo + ", Effective Date (" + dt_itemEffectiveDate.ToString("dd/MM/yyyy") + ") must be Within Document Period (" + dt_CommDate.ToString("dd/MM/yyyy") + " - " + dt_ExpiryDate.ToString("dd/MM/yyyy") + ") ");
        }

        /// <summary>
        /// Finds the employee's own row by PERSONAL_ID and the self relation code, limited to
        /// record types 'O' and 'P' in this document. It then requires the dependent's effective
        /// date to be no earlier than that row's CREATION_DATE.
        /// </summary>
        public void ValidateDependentEffectiveDate(string itemNo, int selfRelationCode, string employeeNo, DateTime dt_itemEffectiveDate, DocumentHeaderModel DocObj, OracleCommand command = null)
        {
            // CREATION_DATE is formatted with to_char using DateFormats.DD_MM_YYYY and parsed back
            // with the same pattern, so any time of day is dropped and the comparison is by
            // calendar day.
            StringBuilder sbQuery = new StringBuilder("select to_char(CREATION_DATE, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE_FORMAT from GLAS_DOC_INSURED_ITEMS_T ").Append(DocObj.GetWhereCondWihoutRecordType);
            sbQuery.Append(string.Format(" and RECORD_TYPE IN ('O','P') AND PERSONAL_ID='{0}' and RELATION_CODE='{1}' ", EscapeSqlLiteral(employeeNo), selfRelationCode));
            DataTable dtCreationDate = DB.ExecuteQuery(sbQuery.ToString(), command);
            // If no employee row is found, the check is skipped and nothing is thrown. If several
            // rows match, only the first row returned is used.
            if (dtCreationDate.Rows.Count > 0)
            {
                DateTime dt_creationDate = DateTime.ParseExact(dtCreationDate.Rows[0][0].ToString(), DateFormats.DD_MM_YYYY, System.Globalization.CultureInfo.InvariantCulture);
                int comparisonResult = DateTime.Compare(dt_itemEffectiveDate, dt_creationDate);
                // Only a strictly earlier date fails. An effective date on the same day as the
                // entry date is accepted.
                if (comparisonResult < 0)
                    throw new CustomException("Unable to Process Item No. " + itemNo + ", Effective Date (" + dt_itemEffectiveDate.ToString("dd/MM/yyyy") + ") must be later than the Employee's entry date " + dt_creationDate.ToString("dd/MM/yyyy") + " ");
            }

        }

        /// <summary>
        /// Uses the same lookup and comparison as ValidateDependentEffectiveDate, but compares
        /// against the employee row's EFFECTIVE_DATE instead of CREATION_DATE. The column alias is
        /// reused, so the row is still read by position.
        /// </summary>
        public void ValidateDependentAndEmployeeEffectiveDate(string itemNo, int selfRelationCode, string employeeNo, DateTime dt_itemEffectiveDate, DocumentHeaderModel DocObj, OracleCommand command = null)
        {
            StringBuilder sbQuery = new StringBuilder("select to_char(EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE_FORMAT from GLAS_DOC_INSURED_ITEMS_T ").Append(DocObj.GetWhereCondWihoutRecordType);
            sbQuery.Append(string.Format(" and RECORD_TYPE IN ('O','P') AND PERSONAL_ID='{0}' and RELATION_CODE='{1}' ", EscapeSqlLiteral(employeeNo), selfRelationCode));
            DataTable dtCreationDate = DB.ExecuteQuery(sbQuery.ToString(), command);
            if (dtCreationDate.Rows.Count > 0)
            {
                DateTime dt_creationDate = DateTime.ParseExact(dtCreationDate.Rows[0][0].ToString(), DateFormats.DD_MM_YYYY, System.Globalization.CultureInfo.InvariantCulture);
                int comparisonResult = DateTime.Compare(dt_itemEffectiveDate, dt_creationDate);
                if (comparisonResult < 0)
                    throw new CustomException("Unable to Process Item No. " + itemNo + ", Effective Date (" + dt_itemEffectiveDate.ToString("dd/MM/yyyy") + ") must be later than the Employee's effective date " + dt_creationDate.ToString("dd/MM/yyyy") + " ");
            }

        }


        /// <summary>
        /// Checks the CNIC against every item of the document, because no item is excluded.
        /// </summary>
        public void CheckForDuplicateCNIC(string CNICNo, DocumentHeaderModel DocObj, OracleCommand command)
        {
            CheckForDuplicateCNIC(null, CNICNo, DocObj, command);
        }

        /// <summary>
        /// A null or empty CNIC is never checked. Passing the ItemNo of the item being edited
        /// leaves that item out of the lookup, so re-saving an item with its own CNIC does not
        /// throw.
        /// </summary>
        public void CheckForDuplicateCNIC(string ItemNo, string CNICNo, DocumentHeaderModel DocObj, OracleCommand command)
        {
            if (!string.IsNullOrEmpty(CNICNo))
            {
                List<String> matchCNIC = GetAlreadyEnteredCNIC(ItemNo, DocObj, command);
                if (matchCNIC.Contains(CNICNo))
                {
                    throw new CustomException("Duplicate CNIC No. " + CNICNo + " found ");
                }
            }

        }

        /// <summary>
        /// Returns the CNICs of all items, with no item excluded.
        /// </summary>
        public List<String> GetAlreadyEnteredCNIC(DocumentHeaderModel DocObj, OracleCommand command)
        {
            return GetAlreadyEnteredCNIC(null, DocObj, command);
        }

        /// <summary>
        /// Collects distinct, non-null CNIC values. Credit shield products read the monthly items
        /// table, limited to the document's MonthId. Other products read the standard items table.
        /// </summary>
        public List<String> GetAlreadyEnteredCNIC(string ItemNo, DocumentHeaderModel DocObj, OracleCommand command)
        {
            List<String> list = new List<string>();
            string tableName = "GLAS_DOC_INSURED_ITEMS_T ";
            string param = " ";

            if (DocObj.IsCreditSheildProduct)
            {
                tableName = "GLAS_DOC_INS_ITEMS_MONTHLY_T ";
                param = " AND MONTH_ID = " + DocObj.MonthId;
            }
            string sqlQuery = "select CNIC_NO from  " + tableName + DocObj.GetWhereCond + param;
            if (!string.IsNullOrEmpty(ItemNo))
                sqlQuery += " and ITEM_NO <> '" + EscapeSqlLiteral(ItemNo) + "'";
            DataTable dtc = DB.ExecuteQuery(sqlQuery, command);
            foreach (DataRow dr in dtc.Rows)
            {
                // DBNull rows are skipped, and the Contains check keeps the list free of
                // duplicates across both queries.
                if (dr[0] !=DBNull.Value && !list.Contains(dr[0].ToString()))
                    list.Add(dr[0].ToString());
            }

            // For an alteration, CNICs from the original document's rows, selected through
            // GetOriginalWhereCond, are merged in, so a CNIC already on the original document also
            // counts as entered.
            if (DocObj.IsAlteration)
            {
                sqlQuery = "select CNIC_NO from " + tableName + DocObj.GetOriginalWhereCond + param;
                dtc = DB.ExecuteQuery(sqlQuery, command);
                foreach (DataRow dr in dtc.Rows)
                {
                    if (dr[0] != DBNull.Value && !list.Contains(dr[0].ToString()))
                        list.Add(dr[0].ToString());

                }
            }
            return list;

        }

        /// <summary>
        /// Returns true when the original document has any row for ItemNo. With a null or empty
        /// ItemNo, the filter is not added, and any row at all on the original document gives true.
        /// </summary>
        public Boolean isAlreadyEnteredItem( string ItemNo, DocumentHeaderModel DocObj, OracleCommand command)
        {
            string sqlQuery = "select CNIC_NO from GLAS_DOC_INSURED_ITEMS_T " + DocObj.GetOriginalWhereCond;
            if (!string.IsNullOrEmpty(ItemNo))
                sqlQuery += " and ITEM_NO = '" + EscapeSqlLiteral(ItemNo) + "'";
            DataTable dtc = DB.ExecuteQuery(sqlQuery, command);
            if (dtc.Rows.Count > 0) {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Returns the ITEM_NO of the first distinct row for this CNIC on the original document in
        /// the monthly table, or "NA" when there is none. An empty CNIC drops the filter, so the
        /// first item of the document is returned.
        /// </summary>
        public string getAlreadyEnteredItemMonthly(string CNIC, DocumentHeaderModel DocObj, OracleCommand command)
        {

            string sqlQuery = "select distinct ITEM_NO from GLAS_DOC_INS_ITEMS_MONTHLY_T " + DocObj.GetOriginalWhereCond;
            if (!string.IsNullOrEmpty(CNIC))
                sqlQuery += " and CNIC_NO = '" + EscapeSqlLiteral(CNIC) + "'";
            DataTable dt = DB.ExecuteQuery(sqlQuery, command);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            else
            {
                return "NA";
            }

        }

        /// <summary>
        /// Derives a sum assured from the first salary-band row whose MIN_SALARY to MAX_SALARY
        /// range contains the salary. With no matching row, the result is 0.
        /// </summary>
        public double GetSAFromSalarySlab(DocumentHeaderModel model, string BenefitCode, double salary, double BasicSA, OracleCommand command)
        {
            double SA = 0;
            string cond = model.GetWhereCond;
            // The salary is concatenated into the SQL with double.ToString(), so its text depends
            // on the current culture.
            string sqlQuery = "select RATE_TYPE,RATE_VALUE,MIN_RATE,MAX_RATE from GLAS_DOC_BENEFIT_SALARY_T " + cond;
            sqlQuery += " and BENEFIT_CODE='" + EscapeSqlLiteral(BenefitCode) + "' ";
            sqlQuery += " and " + salary.ToString() + "between MIN_SALARY and MAX_SALARY ";
            DataTable dtSalary = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sqlQuery, command);
            if (dtSalary.Rows.Count > 0)
            {
                string rateType = dtSalary.Rows[0][0].ToString();
                double rateValue = 0;
                // A null RATE_VALUE, MIN_RATE or MAX_RATE reads as 0. A zero min or max means that
                // bound is not applied.
                if (dtSalary.Rows[0][1] != DBNull.Value)
                    rateValue = Convert.ToDouble(dtSalary.Rows[0][1].ToString());
                double minRate = 0;
                if (dtSalary.Rows[0][2] != DBNull.Value)
                    minRate = Convert.ToDouble(dtSalary.Rows[0][2].ToString());
                double maxRate = 0;
                if (dtSalary.Rows[0][3] != DBNull.Value)
                    maxRate = Convert.ToDouble(dtSalary.Rows[0][3].ToString());
                // "SA" takes RATE_VALUE as a fixed amount. "F" multiplies salary by RATE_VALUE,
                // for example 50000 × 24 = 1,200,000, which a MAX_RATE of 1,000,000 caps to
                // 1,000,000. "PB" takes RATE_VALUE percent of BasicSA, rounded to a whole number,
                // so 50 percent of 1,000,000 gives 500,000. Any other rate type returns 0.
                if (rateType == "SA")
                    SA = rateValue;
                else if (rateType == "F")
                {
                    SA = salary * rateValue;
                    // Because of else-if, a value raised to the minimum is never also tested
                    // against the maximum. The "SA" type is not clamped at all.
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
                else if (rateType == "PB")
                {
                    SA = RoundingExtensions.Round((BasicSA * rateValue) / 100, 0);
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
            }
            return SA;
        }

        /// <summary>
        /// Works like GetSAFromSalarySlab, but the band row must also belong to a category defined
        /// in GLAS_CLIENT_CATEGORY_T for this org, client party code and CategoryCode. RATE_TYPE is
        /// selected twice, and only the first four columns are read.
        /// </summary>
        public double GetSAFromCategoryAndSalary(string BenefitCode, string CategoryCode, double salary, DocumentHeaderModel model, double BasicSA, OracleCommand command)
        {
            double SA = 0;
            string cond = model.GetWhereCond;
            string sqlQuery = "select RATE_TYPE,RATE_VALUE,MIN_RATE,MAX_RATE, RATE_TYPE from GLAS_DOC_BENEFIT_CAT_SALARY_T " + cond;
            sqlQuery += " and BENEFIT_CODE='" + EscapeSqlLiteral(BenefitCode) + "' and CATEGORY_CODE in (";
            sqlQuery += " select CATEGORY_CODE from GLAS_CLIENT_CATEGORY_T where ORG_ID='" + model.OrgId.ToString() + "' and CLIENT_CODE='" + EscapeSqlLiteral(model.PartyCode) + "' and CATEGORY_CODE='" + EscapeSqlLiteral(CategoryCode) + "'  ";
            sqlQuery += ") ";
            sqlQuery += " and " + salary.ToString() + "between MIN_SALARY and MAX_SALARY ";
            DataTable dtSalary = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sqlQuery, command);
            if (dtSalary.Rows.Count > 0)
            {
                string rateType = dtSalary.Rows[0][0].ToString();
                double rateValue = 0;
                if (dtSalary.Rows[0][1] != DBNull.Value)
                    rateValue = Convert.ToDouble(dtSalary.Rows[0][1].ToString());
                double minRate = 0;
                if (dtSalary.Rows[0][2] != DBNull.Value)
                    minRate = Convert.ToDouble(dtSalary.Rows[0][2].ToString());
                double maxRate = 0;
                if (dtSalary.Rows[0][3] != DBNull.Value)
                    maxRate = Convert.ToDouble(dtSalary.Rows[0][3].ToString());
                if (rateType == "SA")
                    SA = rateValue;
                else if (rateType == "F")
                {
                    SA = salary * rateValue;
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
                else if (rateType == "PB")
                {
                    SA = RoundingExtensions.Round((BasicSA * rateValue) / 100, 0);
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
            }
            return SA;
        }

        /// <summary>
        /// Returns the last benefit whose code equals BenefitCodeToMatch, or null if none does. A
        /// non-numeric code makes Convert.ToInt32 throw, unless the array is empty.
        /// </summary>
        public BenefitDataModel GetMatchedDocBenefit(BenefitDataModel[] DocBenefits, string BenefitCodeToMatch)
        {
            BenefitDataModel docBenefit = null;
            foreach (BenefitDataModel item in DocBenefits)
            {
                if (item.BENEFIT_CODE == Convert.ToInt32(BenefitCodeToMatch))
                {
                    docBenefit = item;
                }
            }
            return docBenefit;

        }

        /// <summary>
        /// Same lookup as GetMatchedDocBenefit, applied to item benefit rows: the last match or
        /// null.
        /// </summary>
        public InsuredPersonDataModel GetMatchedItemBenefit(InsuredPersonDataModel[] ItemBenefits, string BenefitCodeToMatch)
        {
            InsuredPersonDataModel docBenefit = null;
            foreach (InsuredPersonDataModel item in ItemBenefits)
            {
                if (item.BENEFIT_CODE == Convert.ToInt32(BenefitCodeToMatch))
                {
                    docBenefit = item;
                }
            }
            return docBenefit;

        }

        /// <summary>
        /// Runs the command-taking overload inside TransactionHandler.ExecuteTransaction, which
        /// supplies the OracleCommand to the body, so every write below goes through that one
        /// command.
        /// </summary>
        public void ReCalculateItems(int Org, int BranchId, String RefNo, String Issue_Count, String Occupation_Class, InsuredPersonDataModel[] Benefits)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                ReCalculateItems(Org, BranchId, RefNo, Issue_Count, Occupation_Class, Benefits, command);
            };
            transHandler.ExecuteTransaction(transactionBody);

        }

        public void ReCalculateItems(int Org, int BranchId, String RefNo, String Issue_Count, String Occupation_Class, InsuredPersonDataModel[] Benefits, OracleCommand command)
        {

            // The document is loaded by org, branch and RefNo. Issue_Count is accepted but never
            // read here. Posting is checked before anything is written.
            DocumentHeaderModel DocObj = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo);
            String cond = DocObj.GetWhereCond;

            DateTime dt_CommDate = DocObj.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime dt_ExpiryDate = DocObj.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;

            DocHeaderUtility.CheckForPosted(DocObj, command);


            // Document benefit rates are loaded once for the given occupation class and reused for
            // every item and for the installment loop below.
            BenefitDataModel[] DocBenefits = GetDocBenefits(DocObj, cond, Occupation_Class, command);

            foreach (InsuredPersonDataModel item in Benefits)

            {
                // cond1 targets this item in the current document. condDoc targets the same item
                // in the other endorsements, with record types 'O' or 'D'. Both are passed to
                // UpdateBenefitContributionUW.
                string cond1 = DocObj.GetWhereCond;
                cond1 = cond1 + " and ITEM_NO='" + item.ITEM_NO.ToString() + "' ";

                string condDoc = DocObj.GetWhereCondWihoutRecordTypeAndEndorsement + " and endorsement_no <> " + DocObj.EndorsementNo;
                condDoc = condDoc + " and ITEM_NO='" + item.ITEM_NO.ToString() + "' and record_type in ('O','D') ";
                // Only an empty string is rejected here. A null EffectiveDate passes this check.
                if (item.EffectiveDate == "") {
                    throw new CustomException("Effective Date cannot be empty. ");
                }

                DateTime dt_itemEffectiveDate = item.EffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                // Both day counts include both end dates. For example, an item effective 01/07
                // with a 31/12 expiry has 184 days, and a document running 01/01 to 31/12 has 365
                // days.
                double remainingDaysItem = (dt_ExpiryDate - dt_itemEffectiveDate).TotalDays + 1;
                double remainingDaysDoc = (dt_ExpiryDate - dt_CommDate).TotalDays+1;
                LogHelper.WriteToLog("Document Total Days: " + remainingDaysDoc + " Item Days: " + remainingDaysItem + " Period Type: " + DocObj.PeriodType);

                double net_rate = 0;
                double gross_rate = 0;
                double net_contribution = 0;
                double gross_contribution = 0;
                double surpulsRate = 0;

                // Every item's BENEFIT_CODE must exist in DocBenefits. A missing code leaves
                // mdl_CurrentBenefit null, and the next line throws. LOADING_PERCENT is the
                // default wakala percentage.
                BenefitDataModel mdl_CurrentBenefit = GetMatchedDocBenefit(DocBenefits, item.BENEFIT_CODE.ToString());
                double wakalaRate = mdl_CurrentBenefit.LOADING_PERCENT;

                double changedSA = item.CHANGED_SA;

                double gross_contribution_new = 0;
                double gross_dedlresrate_premium = 0;
                double net_dedlresrate_premium = 0;
                // The age flags compare the item age with the benefit's AGE_FROM and AGE_TO. They
                // are used only on the sub-standard path.
                bool aboveAgeLimit = item.ITEM_AGE > mdl_CurrentBenefit.AGE_TO;
                bool belowAgeLimit = item.ITEM_AGE < mdl_CurrentBenefit.AGE_FROM;

                // Rates are applied per 1000 of sum assured. For example, an SA of 500,000 at a
                // net rate of 2.5 gives 1250. Decisions other than standard and sub-standard leave
                // every rate and amount at 0, and those zeros are still written.
                if (item.DECISION_CODE == "standard")
                {
                    net_rate = mdl_CurrentBenefit.NET_RATE;
                    gross_rate = mdl_CurrentBenefit.GROSS_RATE;
                    net_contribution = RoundingExtensions.Round((changedSA * net_rate / 1000), 4);
                    gross_contribution = RoundingExtensions.Round((changedSA * gross_rate / 1000), 4);
                    // Credit shield takes precedence and keeps a twelfth of each amount.
                    // Otherwise, an alteration item starting after commencement is prorated: 1250
                    // × 184 / 365.25 = 629.71.
                    if (DocObj.IsCreditSheildProduct)
                    {
                        net_contribution = RoundingExtensions.Round(net_contribution / 12, 2);
                        gross_contribution = RoundingExtensions.Round(gross_contribution / 12, 2);
                    }
                    else if (DocObj.IsAlteration && remainingDaysItem < remainingDaysDoc)
                    {
                        net_contribution = RoundingExtensions.Round(net_contribution * remainingDaysItem / 365.25, 2);
                        gross_contribution = RoundingExtensions.Round(gross_contribution * remainingDaysItem / 365.25, 2);
                    }
                }
                else if (item.DECISION_CODE == "sub-standard")
                {
                    // The underwriting net rate is looked up by age, benefit, treaty, smoker type,
                    // gender and SA. A positive class-wise loading then raises it by that
                    // percentage, so 3.0 with 10 becomes 3.3.
                    double uwNetRate = GetNetRate(item.ITEM_AGE, item.BENEFIT_CODE.ToString(), mdl_CurrentBenefit.TREATY_DETAIL_CODE, DocObj, item.SMOKER_TYPE, item.Gender, changedSA, command);
                    double classWiseLoadingValue = mdl_CurrentBenefit.ClassWiseLoading;
                    if (classWiseLoadingValue > 0)
                    {
                        uwNetRate = uwNetRate + (uwNetRate * classWiseLoadingValue / 100);
                    }
                    // Outside the benefit's age range, the net rate comes from underwriting, and
                    // gross is grossed up from net by the wakala percentage. For example, 1250 /
                    // (1 − 20/100) = 1562.5, and the stored gross rate is 1562.5 / 500000 × 1000 =
                    // 3.125. A positive item overage wakala rate replaces the benefit's rate.
                    if (aboveAgeLimit || belowAgeLimit)
                    {
                        net_rate = uwNetRate;
                        if (item.ITEM_OVERAGE_WAKALA_RATE > 0 )
                        {
                            wakalaRate = item.ITEM_OVERAGE_WAKALA_RATE;
                        }
                        net_contribution = RoundingExtensions.Round((changedSA * net_rate / 1000), 4);
                        gross_contribution = (net_contribution / (1 - (wakalaRate) / 100));
                        gross_rate = RoundingExtensions.Round(((gross_contribution / changedSA) * 1000), 4);


                    }
                    else
                    {
                        net_rate = mdl_CurrentBenefit.NET_RATE;
                        gross_rate = mdl_CurrentBenefit.GROSS_RATE;
                        net_contribution = RoundingExtensions.Round((changedSA * net_rate / 1000), 4);
                        gross_contribution = RoundingExtensions.Round((changedSA * gross_rate / 1000), 4);
                    }
                  

                    InsuredPersonDataModel itemInCategory = item;
                    // The loading works on the underwriting net rate. For example, 3.3 × 50/100 =
                    // 1.65 per 1000, which gives 825 on 500,000, grossed up at 20 percent to
                    // 1031.25, with a surplus rate of 2.0625. The two rates are fixed before the
                    // time adjustment below, so they stay undivided.
                    gross_dedlresrate_premium = uwNetRate * (itemInCategory.UW_LOADING_RATE / 100);
                    net_dedlresrate_premium = RoundingExtensions.Round((changedSA * gross_dedlresrate_premium / 1000), 4);
                    gross_contribution_new = net_dedlresrate_premium / (1 - (wakalaRate  / 100));
                    surpulsRate = RoundingExtensions.Round(((gross_contribution_new / changedSA) * 1000), 4);



                    // The same twelfth-or-proration rule as the standard path is applied to all
                    // four amounts, including the loading amounts.
                    if (DocObj.IsCreditSheildProduct)
                    {
                        net_contribution = RoundingExtensions.Round(net_contribution / 12, 2);
                        gross_contribution = RoundingExtensions.Round(gross_contribution / 12, 2);
                        net_dedlresrate_premium = RoundingExtensions.Round(net_dedlresrate_premium / 12, 2);
                        gross_contribution_new = RoundingExtensions.Round(gross_contribution_new / 12, 2);
                    }
                    else if (DocObj.IsAlteration && remainingDaysItem < remainingDaysDoc)
                    {
                        net_contribution = RoundingExtensions.Round(net_contribution * remainingDaysItem / 365.25, 2);
                        gross_contribution = RoundingExtensions.Round(gross_contribution * remainingDaysItem / 365.25, 2);
                        net_dedlresrate_premium = RoundingExtensions.Round(net_dedlresrate_premium * remainingDaysItem / 365.25, 2);
                        gross_contribution_new = RoundingExtensions.Round(gross_contribution_new * remainingDaysItem / 365.25, 2);
                    }
                }
                // Writes this item benefit's rates and amounts to the underwriting benefit rows
                // that the rollup below aggregates.
                UpdateBenefitContributionUW(mdl_CurrentBenefit, item, changedSA, net_rate, net_contribution, gross_dedlresrate_premium, net_dedlresrate_premium, gross_rate, gross_contribution, surpulsRate, gross_contribution_new, cond1, condDoc, command);
            }
            // These steps must run in order: items and header are rolled up first, then the gross
            // total is fetched once and shared by the wakala, charges and item installment calls.
            UpdateItemsContributionUW(cond, command);

            double grossTotal = GetGrossContribution(DocObj, command);

            UpdateWakalaFees(DocObj, command, grossTotal);

            UpdateCharges(DocObj, command, grossTotal);

            UpdateSpecialDiscount(DocObj, command);

            // Existing installments are deleted before regeneration, so rerunning the
            // recalculation does not stack duplicate installments.
            DeleteAllInstallmentsData(DocObj, command);

            DataTable dtitems = GetUpdatedItemsUW(DocObj, command);
            string Policy_Item = "N";
            int itemNo = 0;
            // Installments are built for every returned item and every document benefit. Rows with
            // POLICY_ITEM 'Y' use the gross total, and all other rows go through the addition-item
            // path.
            foreach (DataRow row in dtitems.Rows)
            {
                itemNo = Convert.ToInt32(row["ITEM_NO"].ToString());
                Policy_Item = row["POLICY_ITEM"].ToString();

                foreach (BenefitDataModel item in DocBenefits)
                {
                    if (Policy_Item == "Y")
                    {
                        CreateItemBenefitInstallmentsuw(DocObj, itemNo, item.BENEFIT_CODE, grossTotal,0, command);
                    }
                    else
                    {
                        CreateBenefitInstallmentsforAdditionItemsUW(DocObj, itemNo, item.BENEFIT_CODE, command);
                    }
                }
            }
            // Item-wise, branch-wise and document installments are inserted last, after all item
            // benefit installments exist.
            insertItemwiseInstallments(DocObj, command);
            insertItemBranchwiseInstallments(DocObj, command);
            insertDocumentInstallments(DocObj, command);

        }
        /// <summary>
        /// Works like GetSAFromCategoryAndSalary but reads GLAS_DOC_BENEFIT_CAT_T with no
        /// salary-band filter. Salary therefore matters only for rate type "F", and the first
        /// category row found is used.
        /// </summary>
        public double GetSAFromCategory(string BenefitCode, double salary, string CategoryCode, DocumentHeaderModel model, double BasicSA, OracleCommand command)
        {
            double SA = 0;
            string cond = model.GetWhereCond;
            string sqlQuery = "select RATE_TYPE,RATE_VALUE,MIN_RATE,MAX_RATE from GLAS_DOC_BENEFIT_CAT_T " + cond;
            sqlQuery += " and BENEFIT_CODE='" + EscapeSqlLiteral(BenefitCode) + "' and CATEGORY_CODE in (";
            sqlQuery += " select CATEGORY_CODE from GLAS_CLIENT_CATEGORY_T where ORG_ID='" + model.OrgId.ToString() + "' and CLIENT_CODE='" + EscapeSqlLiteral(model.PartyCode) + "' and CATEGORY_CODE='" + EscapeSqlLiteral(CategoryCode) + "' ";
            sqlQuery += ") ";
            DataTable dtSalary = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sqlQuery, command);
            if (dtSalary.Rows.Count > 0)
            {
                string rateType = dtSalary.Rows[0][0].ToString();
                double rateValue = 0;
                if (dtSalary.Rows[0][1] != DBNull.Value)
                    rateValue = Convert.ToDouble(dtSalary.Rows[0][1].ToString());
                double minRate = 0;
                if (dtSalary.Rows[0][2] != DBNull.Value)
                    minRate = Convert.ToDouble(dtSalary.Rows[0][2].ToString());
                double maxRate = 0;
                if (dtSalary.Rows[0][3] != DBNull.Value)
                    maxRate = Convert.ToDouble(dtSalary.Rows[0][3].ToString());
                if (rateType == "SA")
                    SA = rateValue;
                else if (rateType == "F")
                {
                    SA = salary * rateValue;
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
                else if (rateType == "PB")
                {
                    SA = RoundingExtensions.Round((BasicSA * rateValue) / 100, 0);
                    if (minRate != 0 && SA < minRate)
                        SA = minRate;
                    else if (maxRate != 0 && SA > maxRate)
                        SA = maxRate;
                }
            }
            return SA;
        }
    }
}
