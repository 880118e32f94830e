/*
 * Hooks into the DBService save and update lifecycle for a document header record, doing all
 * database work through the caller's OracleCommand or new commands on its connection. Before an
 * insert it checks that the accounting period is open, assigns fiscal year, document number and
 * reference numbers, and writes them back into the record. After an insert it copies the
 * sub-product's default charges, benefits, exclusions and conditions into document tables, builds
 * twelve monthly rows for credit-shield products, and for one application ID also copies plan
 * setup. Before an update it blocks no-wakala discounts when a loading percent exists, and for
 * alterations with changed items it deletes or marks insured items. After an update it rebuilds
 * the monthly rows when the commencement date differs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json.Linq;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDocumentEntry : DBService
    {
        /// <summary>
        /// Each step feeds the next through dhm: the issue date selects the period, the period
        /// gives the fiscal year, and the year and document number are set on dhm before the
        /// reference numbers are requested from it.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

            #region GetRefNo

            DocumentHeaderModel dhm = DocHeaderUtility.GetDocObjForDBService(record);
            dhm.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
            // A new document always starts with issue count 1 and endorsement 0; these values go
            // into the record and stay on dhm for the numbering calls below.
            dhm.IssueCount = "1";
            dhm.EndorsementNo = "0";

            dhm.ApplicationId = GetColumnValue(record, "APPLICATION_ID");


            // GDH_ISSUE_DATE takes priority; ISSUE_DATE is read only when it is empty or missing.
            if (String.IsNullOrEmpty(dhm.IssueDate))
                dhm.IssueDate = GetColumnValue(record, "ISSUE_DATE");
            // Convert.ToInt32 on a null string gives 0 and throws FormatException on non-numeric
            // text, so APPLICATION_ID must be numeric or absent.
            var periodRecord = PeriodSetupService.GetPeriodInfoTakaful(dhm.OrgId, dhm.BranchId, Convert.ToInt32(dhm.ApplicationId), dhm.IssueDate, command);
            // The open-period check comes before any document or reference number is generated.
            PeriodSetupService.CheckForPeriodOpenTakaful(periodRecord);

            // Year must be set here because GetNewDocNo and GetRefNo receive the whole dhm.
            dhm.Year = periodRecord.FISCAL_YEAR;
            dhm.DocNo = DocHeaderUtility.GetNewDocNo(dhm, command);
            dhm.RefNo = DocHeaderUtility.GetRefNo(dhm, DocHeaderUtility.RefNoKey, command);


            SetColumnValue(record, "ISSUE_COUNT", dhm.IssueCount);
            SetColumnValue(record, "ENDORSEMENT_NO", dhm.EndorsementNo);
            SetColumnValue(record, "GDH_DOC_REFERENCE_NO", dhm.RefNo);
            SetColumnValue(record, "DOCUMENT_NO", dhm.DocNo);
            SetColumnValue(record, "DOCUMENT_YEAR", dhm.Year);
            // The master reference number comes from the same dhm as the reference number but uses
            // MasterRefNoKey.
            SetColumnValue(record, "MASTER_REF_NO", DocHeaderUtility.GetRefNo(dhm, DocHeaderUtility.MasterRefNoKey, command));
            SetColumnValue(record, "COST_CENTER_CODE", DocHeaderUtility.GetCostCenterFromProduct(dhm, command));


            record.Message = "Ref No. " + dhm.RefNo + " Created Successfully";

            #endregion
        }

        /// <summary>
        /// Runs once the header row exists; every child row starts from the key parameters in
        /// dhm.GetWhereParamsList and then gets that row's own columns appended.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {

            DocumentHeaderModel dhm = DocHeaderUtility.GetDocObjForDBService(record);

            string orgId = GetColumnValue(record, "ORG_ID");
            string productCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            int appId = GetColumnValue(record, "APPLICATION_ID").ToInt32();

            // The inner join drops sub-product charges that have no TK_CHARGES_SETUP_T row, and
            // NVL turns a missing POLICY_TAG into 'N'.
            string query = "Select a.CHARGE_CODE, a.CHARGE_RATE, a.CHARGE_FLAT_AMT, "
                            + DBSyntax.NVL + "(b.POLICY_TAG, 'N') POLICY_TAG "
                            + "from GLAS_SUB_PRODUCT_CHARGES_T a "
                            + " INNER JOIN TK_CHARGES_SETUP_T b on a.ORG_ID = b.ORG_ID "
                            + "AND A.CHARGE_CODE = b.CHARGE_CODE "
                            + "where a.ORG_ID =:orgId AND a.SUB_PRODUCT_CODE=:productCode AND a.DEFAULT_TAG='Y'";

            DataTable dt = ExecuteParamQuery(query, command, new OracleParameter("orgId", orgId), new OracleParameter("productCode", productCode));

            foreach (DataRow dr in dt.Rows)
            {
                // A charge is copied only on a non-alteration document and only when its tag
                // equals StatusFlagTypes.Yes; for example, a charge whose setup POLICY_TAG is null
                // reads as 'N' and is skipped.
                if (!dhm.IsAlteration && dr["POLICY_TAG"].ToString() == FenleRex.BelvaVia.Utils.StatusFlagTypes.Yes)
                {
                    List<OracleParameter> pms = dhm.GetWhereParamsList;
                    pms.Add(new OracleParameter("CHARGE_CODE", dr["CHARGE_CODE"].ToString()));
                    pms.Add(new OracleParameter("CHARGE_RATE", dr["CHARGE_RATE"].ToString()));
                    // Values are bound as strings from DataRow.ToString(), so a DBNull flat amount
                    // is bound as an empty string.
                    pms.Add(new OracleParameter("CHARGES_AMOUNT", dr["CHARGE_FLAT_AMT"].ToString()));
                    pms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    pms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    DB.InsertRecord("GLAS_DOC_CHARGES_T", pms.ToArray(), command);
                }
            }

            // Unlike charges, every default benefit row is copied whether or not the document is
            // an alteration.
            query = "Select BENEFIT_CODE, MAPPING_TYPE "
                    + " from GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID =:orgId AND SUB_PRODUCT_CODE=:productCode AND DEFAULT_TAG='Y'";

            dt = ExecuteParamQuery(query, command, new OracleParameter("orgId", orgId), new OracleParameter("productCode", productCode));

            foreach (DataRow dr in dt.Rows)
            {
                List<OracleParameter> pms = dhm.GetWhereParamsList;
                pms.Add(new OracleParameter("BENEFIT_CODE", dr["BENEFIT_CODE"].ToString()));
                pms.Add(new OracleParameter("BENEFIT_TYPE", dr["MAPPING_TYPE"].ToString()));
                // Every copied benefit row gets the same fixed SUM_INSURED_BASIS value.
                pms.Add(new OracleParameter("SUM_INSURED_BASIS", "2"));
                pms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                pms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("GLAS_DOC_BENEFIT_T", pms.ToArray(), command);
            }

            // This mapping table keys the product by SUB_PRODUCT_ID, which is bound to the
            // SUB_PRODUCT_CODE value read above.
            query = "Select EX_CODE "
                    + " from TK_SUB_PRODUCT_EXCLUSION_MAP_T where ORG_ID =:orgId AND SUB_PRODUCT_ID=:productCode AND  DEFAULT_TAG='" + StatusFlagTypes.Yes + "'";

            dt = ExecuteParamQuery(query, command, new OracleParameter("orgId", orgId), new OracleParameter("productCode", productCode));

            foreach (DataRow dr in dt.Rows)
            {
                List<OracleParameter> pms = dhm.GetWhereParamsList;
                pms.Add(new OracleParameter("EX_CODE", dr["EX_CODE"].ToString()));
                pms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                pms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("GLAS_DOC_EXCULUSION_MAP_T", pms.ToArray(), command);
            }

            query = "Select CN_CODE "
                    + " from TK_SUB_PRODUCT_CONDITION_MAP_T where ORG_ID =:orgId AND SUB_PRODUCT_ID=:productCode AND  DEFAULT_TAG='" + StatusFlagTypes.Yes + "'";

            dt = ExecuteParamQuery(query, command, new OracleParameter("orgId", orgId), new OracleParameter("productCode", productCode));

            foreach (DataRow dr in dt.Rows)
            {
                List<OracleParameter> pms = dhm.GetWhereParamsList;
                pms.Add(new OracleParameter("CN_CODE", dr["CN_CODE"].ToString()));
                pms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                pms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("GLAS_DOC_CONDITIONS_MAP_T", pms.ToArray(), command);
            }


            // SavePolicyMonths returns without writing anything unless the product carries a
            // credit-shield tag.
            SavePolicyMonths(record, command);

            //ihas
            if (appId == ProjectGlobalValues.IHASAppId)
                InsertIHData(record, command);

        }


        /// <summary>
        /// Order is validation, then alteration item cleanup, then the posted check, then the
        /// cost-center refresh on the record.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

            DocumentHeaderModel dhm = DocHeaderUtility.GetDocObjForDBService(record);
            dhm.IssueDate = GetColumnValue(record, "GDH_ISSUE_DATE");
            dhm.AlterationType = GetColumnValue(record, "ALTERATION_TYPE");

            // Stays 0 when no expense-margin row exists for the document or its LOADING_PERCENT is
            // null.
            double wakalaPerc = 0;
            string wakalaQuery = "select " + DBSyntax.NVL + "(LOADING_PERCENT,0) LOADING_PERCENT from GLAS_DOC_EXPENSE_MARGIN_T " + dhm.GetWhereCond;
            DataTable dtWakala = DB.ExecuteQuery(wakalaQuery, command);
            if (dtWakala.Rows.Count > 0)
            {
                DataRow drWakala = dtWakala.Rows[0];
                if (drWakala["LOADING_PERCENT"] != DBNull.Value)
                    wakalaPerc = Convert.ToDouble(drWakala["LOADING_PERCENT"].ToString());
            }

            double discNoWk = 0,
                discAmtNoWk = 0;

            if (!String.IsNullOrEmpty(GetColumnValue(record, "DISCOUNT_PCT_NO_WAKALA"))) {
                discNoWk = Convert.ToDouble(GetColumnValue(record, "DISCOUNT_PCT_NO_WAKALA"));
            }

            if (!String.IsNullOrEmpty(GetColumnValue(record, "DISCOUNT_AMOUNT_NO_WAKALA"))) {
                discAmtNoWk = Convert.ToDouble(GetColumnValue(record, "DISCOUNT_AMOUNT_NO_WAKALA"));

            }

            // For example, LOADING_PERCENT 5 with DISCOUNT_PCT_NO_WAKALA 2 throws, while
            // LOADING_PERCENT 0 with any discount passes.
            if (wakalaPerc > 0 && (discNoWk > 0 || discAmtNoWk > 0)) {
                throw new CustomException("Discount With No Wakala Is Not Applicable For Wakala Percentage Greather Then Zero");
            }


            // Item cleanup below runs only when custom_field1 equals StatusFlagTypes.Yes and the
            // document is an alteration.
            bool isItemChanged = record.custom_field1 == StatusFlagTypes.Yes;
            var insuredService = new InsuredCalculationService();

            if (dhm.IsAlteration & isItemChanged)
            {

                // These alteration types remove every insured item of the document along with its
                // child data.
                if (dhm.IsAlterationTypeAdditionOfInsuredPerson ||
                    dhm.IsAlterationTypeUpdateOfInsuredPerson ||
                    dhm.IsAlterationTypeDeleteOfFamily ||
                    dhm.IsAlterationTypeFinancial ||
                    dhm.IsAlterationTypeNonFinancialBenefitChange
                )
                {
                    string query = dhm.GetWhereCond;

                    // Child data goes first, then monthly rows for credit-shield products, and the
                    // item rows last.
                    insuredService.DeleteItemData(query, command);

                    if (dhm.IsCreditSheildProduct)
                    {
                        string delQuery = "delete from GLAS_DOC_INS_ITEMS_MONTHLY_T " + query;
                        DB.ExecuteDML(delQuery, command);
                    }

                    string delQuery2 = "delete from GLAS_DOC_INSURED_ITEMS_T " + query;
                    DB.ExecuteDML(delQuery2, command);
                }

                else if (dhm.IsAlterationTypeUnderwritingDecision)
                {

                    // Only items that have a decision code are removed for an
                    // underwriting-decision alteration.
                    string query = dhm.GetWhereCond;
                    query += " and decision_code is not null";

                    string selectQuery = "select item_no from GLAS_DOC_INSURED_ITEMS_T " + query;

                    DataTable itemsToDelete = DB.ExecuteQuery(selectQuery, command);
                    // Child data is deleted one item at a time by appending that item's item_no to
                    // the document filter.
                    foreach (DataRow deleteRow in itemsToDelete.Rows)
                    {
                        string childTablesDeleteQuery = dhm.GetWhereCond;
                        childTablesDeleteQuery += " and item_no = " + deleteRow[0].ToString();

                        insuredService.DeleteItemData(childTablesDeleteQuery, command);
                    }


                    // The item rows are deleted with the same decision_code filter used to select
                    // them.
                    string delQuery2 = "delete from GLAS_DOC_INSURED_ITEMS_T " + query;
                    DB.ExecuteDML(delQuery2, command);
                }
                else if (dhm.IsAlterationTypeInception ||
                        dhm.IsAlterationTypeProrata ||
                        dhm.IsAlterationTypeProrataNonRefundable
                )
                {

                    // These types keep the item rows and set ITEM_STATUS to 'D' on every item of
                    // the document.
                    string query = dhm.GetWhereCond;

                    dhm.AlterationDate = GetColumnValue(record, "ALTERATION_DATE");
                    dhm.ExpiryDate = GetColumnValue(record, "GDH_EXPIRY_DATE");

                    StringBuilder Qry4ItemStatus = new StringBuilder(" update  GLAS_DOC_INSURED_ITEMS_T set ITEM_STATUS ='D' ")
                   .Append(query);

                    // For an inception alteration the first statement is used unchanged, so
                    // EFFECTIVE_DATE is not touched.
                    if (!dhm.IsAlterationTypeInception)
                    {
                        // A prorata alteration without an effective date fails before any item is
                        // updated.
                        if (string.IsNullOrEmpty(dhm.AlterationDate))
                        {
                            throw new CustomException("Alteration Effective Date not found.");
                        }

                        DateTime AlterationDate = (dhm.AlterationDate.ToDateTime("dd/MM/yyyy")).Value;

                        AlterationDate = (dhm.AlterationDate.ToDateTime("dd/MM/yyyy")).Value;

                        // Non-refundable prorata uses the expiry date as the effective date
                        // instead; with alteration date A and expiry date E, EFFECTIVE_DATE
                        // becomes E.
                        if (dhm.IsAlterationTypeProrataNonRefundable)
                        {
                            AlterationDate = (dhm.ExpiryDate.ToDateTime("dd/MM/yyyy")).Value;
                        }

                        // The date is written back as dd/MM/yyyy text and parsed by to_date with
                        // DateFormats.DD_MM_YYYY, so the two formats must agree.
                        Qry4ItemStatus = new StringBuilder(" update  GLAS_DOC_INSURED_ITEMS_T set ITEM_STATUS ='D',EFFECTIVE_DATE= to_date('")
                        .Append((AlterationDate).ToString("dd/MM/yyyy")).Append("','" + DateFormats.DD_MM_YYYY + "') ").Append(query);
                    }

                    DB.ExecuteDML(Qry4ItemStatus.ToString(), command);
                }

            }
            // The posted check runs after the alteration statements above have already been issued
            // on this command.
            DocHeaderUtility.CheckForPosted(dhm, command);



            SetColumnValue(record, "COST_CENTER_CODE", DocHeaderUtility.GetCostCenterFromProduct(dhm, command));
        }
        /// <summary>
        /// Compares GDH_COMM_DATE with custom_field2 as plain strings, so any textual difference,
        /// including different formatting of the same date, rebuilds the months.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            string dbCommDate = GetColumnValue(record, "GDH_COMM_DATE");
            string recCommDate = record.custom_field2;
            if (dbCommDate != recCommDate)
            {
                SavePolicyMonths(record, command);
            }
        }

        /// <summary>
        /// Deletes all monthly rows for the document key and inserts twelve fresh ones, so the
        /// method can be called repeatedly for the same document.
        /// </summary>
        public void SavePolicyMonths(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModel dhm = DocHeaderUtility.GetDocObjForDBService(record);
            var commonParamsService = new CommonParamsGLASService();
            string creditSheildTag = commonParamsService.GetProductCreditShieldTag(dhm, command);

            #region MONTH-SETUP

            // A null, empty or StatusFlagTypes.No tag skips the work; any other value goes on.
            if (creditSheildTag == StatusFlagTypes.No || String.IsNullOrEmpty(creditSheildTag))
                return;


            string insrt1 = "delete from TK_DOC_HEADER_MONTH_T where ORG_ID=:orgId"
                + " AND BRANCH_ID=:branchId"
                + " AND PRODUCT_CODE=:mainProdCode AND SUB_PRODUCT_CODE=:subProdCode"
                + " AND TAKAFUL_TYPE=:insuType"
                + " AND DOCUMENT_TYPE=:docType AND DOCUMENT_NO=:docNo"
                + " AND DOCUMENT_YEAR=:docYear AND ISSUE_COUNT=:issueCount"
                + " AND ENDORSEMENT_NO=:endorsementNo AND APPLICATION_ID=:applicationId";

            // The delete binds by name the same eleven key parameters the inserts use, so it
            // removes exactly the rows this document will get.
            ExecuteParamDML(insrt1, command, GetMonthKeyParams(dhm).ToArray());

            string commDate = GetColumnValue(record, "GDH_COMM_DATE");


            // With commencement date D, month 1 spans D to ADD_MONTHS(D,1)-1, and month 12 spans
            // ADD_MONTHS(D,11) to ADD_MONTHS(D,12)-1.
            for (int i = 0; i < 12; i++)
            {
                string firstMonth = "N";

                if (i == 0)
                {
                    firstMonth = "Y";
                }
                int monthNo = i + 1;

                StringBuilder insrt = new StringBuilder("insert into TK_DOC_HEADER_MONTH_T");
                insrt.Append("(ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,MONTH_ID,MONTH_START,MONTH_END,STATUS,CREATION_DATE,CREATED_BY,LAST_UPDATE_DATE,LAST_UPDATED_BY) VALUES(");
                insrt.Append(":orgId,:branchId,:mainProdCode,:subProdCode,:insuType");
                insrt.Append(",:docType,:docNo,:recordType,:docYear");
                insrt.Append(",:issueCount,:endorsementNo,:applicationId");


                // MONTH_ID is written as the literal 1 to 12.
                insrt.Append(",").Append(monthNo).Append(",");

                insrt.Append("ADD_MONTHS(TO_DATE(:commDate,'" + DateFormats.DD_MM_YYYY + "')," + i + ")" + ",");
                // In Oracle date arithmetic the trailing -1 subtracts one day, so each month ends
                // the day before the next one starts.
                insrt.Append("ADD_MONTHS(TO_DATE(:commDate,'" + DateFormats.DD_MM_YYYY + "')," + (monthNo) + ")" + "-1");
                insrt.Append(",'C'");

                // Creation and update times come from the database clock, not DateTime.Now.
                insrt.Append(",").Append(DBSyntax.GetSysdateSyntax());
                insrt.Append(",:userName");

                insrt.Append(",").Append(DBSyntax.GetSysdateSyntax());
                insrt.Append(",:userName");
                insrt.Append(")");

                // A fresh key list is built on every pass; the one commDate parameter fills both
                // :commDate placeholders because the command binds by name.
                List<OracleParameter> insertParams = GetMonthKeyParams(dhm);
                insertParams.Add(new OracleParameter("recordType", dhm.RecordType));
                insertParams.Add(new OracleParameter("commDate", commDate));
                insertParams.Add(new OracleParameter("userName", UserGlobals.GetUserName()));

                ExecuteParamDML(insrt.ToString(), command, insertParams.ToArray());
            }




            #endregion

        }
        /// <summary>
        /// Copies the product's plan, benefit, sub-benefit, age-limit, exclusion, condition and
        /// contribution setup into document tables with INSERT ... SELECT, putting the document's
        /// key values in front of each copied row.
        /// </summary>
        public void InsertIHData(SaveDataModel record, OracleCommand command)
        {
            string createdBy = UserGlobals.GetUserName();
            string sysDate = DBSyntax.GetSysdateSyntax();

            String orgId = GetColumnValue(record, "ORG_ID");
            String mainProdCode = GetColumnValue(record, "PRODUCT_CODE");
            String subProdCode = GetColumnValue(record, "SUB_PRODUCT_CODE");

            #region IH GHASNew Data
            DocumentHeaderModel dhm = DocHeaderUtility.GetDocObjForDBService(record);

            // The key column list and the key value expressions must stay aligned one-to-one in
            // every statement below.
            string pkInsert = DocHeaderUtility.GetPKColsForInsert();
            string pkVals = DocHeaderUtility.GetPKValsForInsert(dhm);

            // MAIN_PRODUCT_CODE in the product tables is matched against the record's PRODUCT_CODE
            // column.
            string whereCluase = " WHERE ORG_ID=:orgId AND MAIN_PRODUCT_CODE=:mainProdCode AND SUB_PRODUCT_CODE=:subProdCode ";

            StringBuilder strBld = new StringBuilder(@"insert into GHAS_DOC_PLANS_T(" + pkInsert + @",PLAN_CODE,PLAN_DESCRIPTION,ACTIVE,PLAN_LIMIT,PLAN_SUMMARY,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            // Audit columns are filled with the current user name and the database sysdate on both
            // the created and updated fields.
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,PLAN_DESCRIPTION,ACTIVE,PLAN_LIMIT,PLAN_SUMMARY,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_PLANS_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));


            strBld = new StringBuilder(@"insert into GHAS_DOC_BENEFIT_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,BENEFIT_LIMIT,BENEFIT_TYPE,WAKALA_PERCENTAGE,COMMISSION_PERCENTAGE,PERIL_LIMIT,LIMIT_TYPE,DEDUCTABLE_PERCENTAGE,BEN_PAYMENT_BASIS,ADDITION_CHARGE_BASIS,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            // The product tables' IH_BENEFIT_CODE is stored in the document tables'
            // GH_BENEFIT_CODE column.
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,BENEFIT_LIMIT,BENEFIT_TYPE,WAKALA_PERCENTAGE,COMMISSION_PERCENTAGE,PERIL_LIMIT,LIMIT_TYPE,DEDUCTABLE_PERCENTAGE,BEN_PAYMENT_BASIS,ADDITION_CHARGE_BASIS,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_BENEFIT_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            strBld = new StringBuilder(@"insert into GHAS_DOC_SUB_BENEFIT_MAP_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,SUB_BEN_CODE,SUB_BEN_LIMIT,ROOM_TYPE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,SUB_BEN_CODE,SUB_BEN_LIMIT,ROOM_TYPE,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_SUB_BENEFIT_MAP_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            strBld = new StringBuilder(@"insert into GHAS_DOC_BEN_AGE_LIMIT_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,DETAIL_CODE,RELATION,GENDER,MAX_AGE,MIN_AGE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,DETAIL_CODE,RELATION,GENDER,MAX_AGE,MIN_AGE,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_BEN_AGE_LIMIT_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            strBld = new StringBuilder(@"insert into GHAS_DOC_BEN_EXCLUSION_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,EXCLUSION_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,EXCLUSION_CODE,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_BEN_EXCLUSION_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            strBld = new StringBuilder(@"insert into GHAS_DOC_BEN_CONDITION_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,COND_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,COND_CODE,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_BEN_CONDITION_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            #endregion

            #region IH_GHWC Data
            // Contribution, wakala, commission and gross amounts are copied as stored on the
            // product, without recalculation.
            strBld = new StringBuilder(@"insert into GHAS_BENEFIT_CONTRIBUTION_T(" + pkInsert + @",PLAN_CODE,GH_BENEFIT_CODE,DETAIL_CODE,AGE_FROM,AGE_TO,GENDER,RELATION,BEN_CONTRIBUTION,WAKALA_AMOUNT,COMMISSION_AMOUNT,GROSS_CONTRIBUTION_AMOUNT,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE) ");
            strBld.Append(@"SELECT " + pkVals + @",PLAN_CODE,IH_BENEFIT_CODE,DETAIL_CODE,AGE_FROM,AGE_TO,GENDER,RELATION,BEN_CONTRIBUTION,WAKALA_AMOUNT,COMMISSION_AMOUNT,GROSS_CONTRIBUTION_AMOUNT,'" + createdBy + @"'," + sysDate + ",'" + createdBy + @"'," + sysDate + " from GHAS_PROD_BEN_CONTR_T ");
            strBld.Append(whereCluase);

            ExecuteParamDML(strBld.ToString(), command, GetProductWhereParams(orgId, mainProdCode, subProdCode));

            #endregion

        }

        /// <summary>
        /// The eleven names match the bind variables of the month delete and insert, so a new key
        /// column must be added to both statements and here.
        /// </summary>
        private static List<OracleParameter> GetMonthKeyParams(DocumentHeaderModel dhm)
        {
            return new List<OracleParameter>
            {
                new OracleParameter("orgId", dhm.OrgId),
                new OracleParameter("branchId", dhm.BranchId),
                new OracleParameter("mainProdCode", dhm.MainProductCode),
                new OracleParameter("subProdCode", dhm.SubProductCode),
                new OracleParameter("insuType", dhm.InsuType),
                new OracleParameter("docType", dhm.DocType),
                new OracleParameter("docNo", dhm.DocNo),
                new OracleParameter("docYear", dhm.Year),
                new OracleParameter("issueCount", dhm.IssueCount),
                new OracleParameter("endorsementNo", dhm.EndorsementNo),
                new OracleParameter("applicationId", dhm.ApplicationId)
            };
        }

        /// <summary>
        /// Matches the three bind variables of the shared product WHERE clause in InsertIHData.
        /// </summary>
        private static OracleParameter[] GetProductWhereParams(string orgId, string mainProdCode, string subProdCode)
        {
            return new OracleParameter[]
            {
                new OracleParameter("orgId", orgId),
                new OracleParameter("mainProdCode", mainProdCode),
                new OracleParameter("subProdCode", subProdCode)
            };
        }

        /// <summary>
        /// Runs a SELECT on a new command over the caller's connection; BindByName makes ODP.NET
        /// match parameters by name rather than by position.
        /// </summary>
        private static DataTable ExecuteParamQuery(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            using (OracleCommand paramCommand = command.Connection.CreateCommand())
            {
                paramCommand.BindByName = true;
                paramCommand.CommandText = query;
                paramCommand.Parameters.AddRange(parameters);

                DataTable dt = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(paramCommand))
                {
                    adapter.Fill(dt);
                }
                return dt;
            }
        }

        /// <summary>
        /// Same approach as ExecuteParamQuery for DML; the affected-row count is discarded.
        /// </summary>
        private static void ExecuteParamDML(string query, OracleCommand command, params OracleParameter[] parameters)
        {
            using (OracleCommand paramCommand = command.Connection.CreateCommand())
            {
                paramCommand.BindByName = true;
                paramCommand.CommandText = query;
                paramCommand.Parameters.AddRange(parameters);
                paramCommand.ExecuteNonQuery();
            }
        }
    }
}
