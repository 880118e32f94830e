/*
 * Keeps an illustration (quotation) document in one header table and several child tables (riders,
 * funds, FAP, loading, beneficiaries, medical detail, goal-seek log). Every table is keyed by the
 * same eight columns listed in GetPKCols. Saving detail runs inside one transaction: it validates,
 * replaces rider, fund and FAP rows by delete-then-insert, and then recomputes modal rider
 * contributions and the header total from the rows just written. Creating, revising or cloning
 * loads the source with GetDocObj, works out a new key, copies each table with INSERT…SELECT and
 * stamps reference numbers. Rollback deletes the current issue and reopens the one before it. Most
 * methods take the caller's OracleCommand, so they all run in that command's transaction and in
 * the order the callers choose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Services;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Static helpers plus a few virtual members (numbering, reference numbers, DB-service mapping,
    /// default country) that work on illustration keys and child rows. Almost all SQL is built as
    /// strings around the key values.
    /// </summary>
    public class IllustrationHeaderUtility
    {

        #region Properties

        /// <summary>
        /// Key passed to GetRefNo when CreateDocument assigns the new document's DOC_REFERENCE_NO.
        /// </summary>
        public static string RefNoKey = "ILL_REFERENCE";

        public static string MasterRefNoKey = "MASTER_REFERENCE";

        public static string DocNoKey = "ILLUSTRATION_NO";

        #endregion


        #region Common
        /// <summary>
        /// Linear search over the parallel COLS/VALS arrays with an exact, case-sensitive match. It
        /// returns the value of the first matching column, or null when no column matches. VALS
        /// must be at least as long as COLS.
        /// </summary>
        public static string GetColumnValue(PostingDataModel record, String str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }
        /// <summary>
        /// Builds a posting model holding the eight key columns of the header and hands it to
        /// NumberGenerationService together with the caller's command, so the number is drawn
        /// inside the same transaction. CreateDocument calls this only when the site is not in
        /// backlog mode.
        /// </summary>
        public virtual string GetNewDocNo(IllustrationHeaderDataModel model, OracleCommand command)
        {
            PostingDataModel _PostingModel = new PostingDataModel();
            FillPostingModel(_PostingModel, model);


            return NumberGenerationService.GetNewNumber(model, _PostingModel, command);
        }
        /// <summary>
        /// Replaces every occurrence of each column name in the expression with its value in single
        /// quotes, then trims. Example: COLS {"ORG_ID"}, VALS {"5"} turns "ORG_ID = 1" into "'5' =
        /// 1". Replacement is plain substring matching in COLS order.
        /// </summary>
        public static string ReplacePlaceHolders(PostingDataModel model, String ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
            {
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + model.VALS[i] + "'");
            }

            return ExpressionValue.Trim();
        }

        /// <summary>
        /// Replaces every rider row of the illustration. Existing rows are deleted first, then the
        /// JSON array in custom_field1 is validated and inserted rider by rider. An empty or null
        /// custom_field1 leaves the illustration with no riders. The delete has already run on the
        /// command when any later validation throws, so callers depend on the surrounding
        /// transaction.
        /// </summary>
        public static void SaveRiders(IllustrationHeaderDataModel model, OracleCommand command)
        {
            DeleteRiders(model, command);

            // Group codes already used by earlier riders in this save. Two riders that map to the
            // same non-empty group are rejected.
            List<string> addedGroupCodes = new List<string>();


            if (!string.IsNullOrEmpty(model.custom_field1))
            {

                // custom_field1 holds the rider list as a JSON array of
                // IllustrationRiderDataModel.
                IllustrationRiderDataModel[] riders = JsonConvert.DeserializeObject<IllustrationRiderDataModel[]>(model.custom_field1);
                // First pass: no rider may have a zero sum assured, and nothing is inserted before
                // this check passes. The message links a zero sum assured to the calculation not
                // having been run.
                foreach (IllustrationRiderDataModel rider in riders)
                {
                    if(rider.RiderSA == 0)
                    {
                        throw new DordaTia.Utils.CustomException("Please Click Run Calculation Process First.");
                    }
                }

                string[] riderCodes = model.custom_field1.Split(new[] { ',' });



                if (riderCodes != null && riderCodes.Length > 0)
                {
                    
                    // Second pass validates and inserts one rider at a time. An error on the third
                    // rider is thrown after the first two rows were already inserted on the
                    // command.
                    foreach (IllustrationRiderDataModel rider in riders)
                    {

                        // Rider term is required for every rider. Payment term and contribution
                        // are required only when the rider is chargeable.
                        if (rider.RiderTerm == 0)
                            throw new DordaTia.Utils.CustomException("Rider Term can not be Zero/Empty For Selected Rider");

                        if (rider.PaymentTerm == 0 && rider.Chargable)
                            throw new DordaTia.Utils.CustomException("Payment Term can not be Zero/Empty For Selected Rider");

                        if (rider.RiderContribution == 0 && rider.Chargable)
                            throw new DordaTia.Utils.CustomException("Contribution Cannot be Zero For Selected Rider");



                        // Looks up the rider's group in the product benefit map. The result is an
                        // empty string when the benefit has no mapping row.
                        string GroupCode = GetGroupCode(model, rider.RiderCode.ToString()+"", command);

                        // Empty group codes never trigger the duplicate error, so any number of
                        // unmapped riders may be saved. Example: riders A→"G1" and B→"G1" throw on
                        // B, while A→"" and B→"" both pass.
                        if (GroupCode != null && GroupCode != "" && addedGroupCodes.Contains(GroupCode))
                            throw new DordaTia.Utils.CustomException("Duplicate Group Code Found");

                        addedGroupCodes.Add(GroupCode);

                        InsertRider(model, rider, command);
                    }
                }
            }
        }
        /// <summary>
        /// Returns GROUP_CODE from the first matching row of the sub-product benefit map for the
        /// illustration's org and products. Returns an empty string when no row matches. Quotes in
        /// the benefit code are doubled before it is put into the SQL.
        /// </summary>
        public static string GetGroupCode(IllustrationHeaderDataModel model, string benefitcode, OracleCommand command)
        {
            string GroupCode = string.Empty;
            string query = "select GROUP_CODE FROM GLAS_SUB_PROD_BENEFIT_MAP_T WHERE ORG_ID='" + model.OrgId.ToString() + "' AND MAIN_PRODUCT_CODE ='" + model.MainProductCode.ToString() + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode.ToString() + "' AND BENEFIT_CODE='" + (benefitcode ?? "").Replace("'", "''") + "'";
            var dtNICResult = DB.ExecuteQuery(query, command);
            if (dtNICResult.Rows.Count > 0)
            {
                GroupCode = dtNICResult.Rows[0][0].ToString();
            }
            return GroupCode;

        }
        /// <summary>
        /// Replaces the illustration's FAP (per-year amount) rows. It reads the sub-product's
        /// min/max ad-hoc contribution limits, deletes the old rows, parses custom_field4 as
        /// comma-separated "year-amount" pairs, checks each amount against the limits and inserts
        /// one row per pair.
        /// </summary>
        public static void SaveFAP(IllustrationHeaderDataModel model, OracleCommand command)
        {
            string Sysdate = DBSyntax.GetSysdateSyntax();

            // Both limits default to 0. A null maximum therefore turns the upper check off, and a
            // null minimum only rejects negative amounts.
            double maxAmount = 0;
            double minAmount = 0;

            DeleteFAP(model, command);

            String queryV = "select MAX_CONTRIBUTION_ADHOC,MIN_CONTRIBUTION_ADHOC from  GLAS_SUB_PRODUCT_SETUP_T where org_id="+model.OrgId.ToString()+" AND MAIN_PRODUCT_CODE ='" + model.MainProductCode.ToString() + "' and SUB_PRODUCT_CODE='" + model.SubProductCode.ToString() + "'" ;
            var FapRulesData = DB.ExecuteQuery(queryV, command);
            if (FapRulesData.Rows.Count > 0)
            {
                DataRow row = FapRulesData.Rows[0];
                if (row["MAX_CONTRIBUTION_ADHOC"] != DBNull.Value)
                {
                    maxAmount = System.Convert.ToDouble(row["MAX_CONTRIBUTION_ADHOC"].ToString());
                }
                if (row["MIN_CONTRIBUTION_ADHOC"] != DBNull.Value)
                {
                    minAmount = System.Convert.ToDouble(row["MIN_CONTRIBUTION_ADHOC"].ToString());
                }

            }
            var builder = new StringBuilder(" ");

            string cols = string.Join(",", IllustrationHeaderUtility.GetPKCols());
            string pkVals = GetPKValsForInsert(model);
            if (!string.IsNullOrEmpty(model.custom_field4))
            {
                string[] FAPs = model.custom_field4.Split(new[] { ',' });
                if (FAPs != null && FAPs.Length > 0)
                {
                    // SERIAL_NO is the entry's position in the split list plus one, and skipped
                    // empty entries still count. So "1-500,,2-700" gives serials 1 and 3.
                    for (int i = 0; i < FAPs.Length; i++)
                    {
                        String FAPString = FAPs[i];
                        if(!string.IsNullOrEmpty(FAPString))
                        {
                            // Example: "2-15000" gives year "2" and amount "15000". An entry
                            // without a hyphen throws when index 1 is read.
                            String year = FAPString.Split('-')[0];
                            String amount = FAPString.Split('-')[1];

                            // Example with min 1000 and max 0: amount 500 throws, while 50000 is
                            // accepted because a zero maximum skips the upper check.
                            if(System.Convert.ToDouble(amount) < minAmount)
                            {
                                throw new CustomException(string.Format("FAP Amount {0} cannot be Less than Min Adhoc Contribution {1}", amount, minAmount));
   
                            }
                            if (maxAmount != 0 && System.Convert.ToDouble(amount) > maxAmount)
                            {
                                throw new CustomException(string.Format("FAP Amount {0} cannot be Greater than Max Adhoc Contribution {1}", amount, maxAmount));
                            }
                            // The insert uses the same column order as
                            // GetPKCols/GetPKValsForInsert, so key columns and key values line up
                            // by position.
                            builder = new StringBuilder("insert into TK_ILL_POS_FAP (");
                            builder.Append(cols);
                            builder.Append(",SERIAL_NO");
                            builder.Append(",FAP_YEAR");
                            builder.Append(",FAP_AMOUNT");
                            builder.Append(",CREATION_DATE");
                            builder.Append(",CREATED_BY");
                            builder.Append(") values (");
                            builder.Append(pkVals);
                            builder.Append(", '").Append(i + 1).Append("'");
                            builder.Append(", '").Append(year.Replace("'", "''")).Append("'");
                            builder.Append(", '").Append(amount.Replace("'", "''")).Append("'");
                            builder.Append(", ").Append(Sysdate);
                            builder.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                            builder.Append(")");
                            DB.ExecuteDML(builder.ToString(), command);
                        }
                    }
                }

            }


        }

        /// <summary>
        /// Saves the detail grids of an illustration in one transaction run by TransactionHandler.
        /// Riders, funds and FAP are written first. Totals come last because
        /// UpdateTotalContributionOnHeader reads back the rider rows just inserted and sums them.
        /// </summary>
        public static void SaveDetail(IllustrationHeaderDataModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                ProductSetupDataModel Product = ProductSetupService.GetProductInfo(model, command);

                // Funds are mandatory unless the product is term based. SaveFunds repeats a
                // similar check on the share total.
                if(string.IsNullOrEmpty(model.custom_field2) && !Product.IsTermBased) throw new CustomException("Funds are Required");

                SaveRiders(model, command);
                SaveFunds(model, command);
                SaveFAP(model, command);

                UpdateTotalContributionOnHeader(model, command);

            });
            handler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Removes all rider rows matching the eight-part key from GetWhereParams. SaveRiders calls
        /// it before re-inserting.
        /// </summary>
        public static void DeleteRiders(IllustrationHeaderDataModel model, OracleCommand command)
        {
            DB.DeleteRecord("TK_ILL_POS_RIDERS", model.GetWhereParams, command);
        }
        /// <summary>
        /// Removes all FAP rows of the illustration, ahead of SaveFAP's inserts.
        /// </summary>
        public static void DeleteFAP(IllustrationHeaderDataModel model, OracleCommand command)
        {
            DB.DeleteRecord("TK_ILL_POS_FAP", model.GetWhereParams, command);
        }
        /// <summary>
        /// Removes all fund rows of the illustration, ahead of SaveFunds' inserts.
        /// </summary>
        public static void DeleteFunds(IllustrationHeaderDataModel model, OracleCommand command)
        {
            DB.DeleteRecord("TK_ILL_POS_FUNDS", model.GetWhereParams, command);
        }
        /// <summary>
        /// Replaces fund allocations from custom_field2, read as comma-separated "fundCode-share"
        /// pairs. Entries whose share is "0" or empty are skipped. The total of inserted shares
        /// must equal 100 unless the product is term based. Example: "101-60,102-40,103-0" inserts
        /// two rows with serials 1 and 2 and a total of 100. A null custom_field2 inserts nothing,
        /// and the total of 0 then throws for non-term products.
        /// </summary>
        public static void SaveFunds(IllustrationHeaderDataModel model, OracleCommand command)
        {

            string Sysdate = DBSyntax.GetSysdateSyntax();
           
                var builder = new StringBuilder(" ");

            ProductSetupDataModel Product = ProductSetupService.GetProductInfo(model, command);

            DeleteFunds(model, command);
                string cols = string.Join(",", IllustrationHeaderUtility.GetPKCols());
                string pkVals = GetPKValsForInsert(model);

                string[] funds = (model.custom_field2 ?? "").Split(new[] { ',' });
                if (funds != null && funds.Length > 0)
                {
                    double TotalShare = 0;
                    for (int i = 0; i < funds.Length; i++)
                    {
                        String fund = funds[i];
                        if (!string.IsNullOrEmpty(fund))
                        {
                            String fundCode = fund.Split('-')[0];
                            String fundShare = fund.Split('-')[1];
                        // Only the literal strings "0" and "" are skipped. A share written as
                        // "0.0" is still inserted and adds nothing to the total.
                        if (fundShare == "0" || fundShare == "") continue;

                                builder = new StringBuilder("insert into TK_ILL_POS_FUNDS (");
                                builder.Append(cols);
                                builder.Append(",FUND_CODE");
                                builder.Append(",FUND_SHARE");
                                builder.Append(",SERIAL_NO");
                                builder.Append(",CREATION_DATE");
                                builder.Append(",CREATED_BY");
                                builder.Append(") values (");
                                builder.Append(pkVals);
                                builder.Append(", '").Append(fundCode.Replace("'", "''")).Append("'");
                                builder.Append(", '").Append(fundShare.Replace("'", "''")).Append("'");
                                // The serial is the position in the input list, so skipped entries
                                // leave gaps in SERIAL_NO.
                                builder.Append(", '").Append(i + 1).Append("'");
                                builder.Append(", ").Append(Sysdate);
                                builder.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                                builder.Append(")");
                            TotalShare += System.Convert.ToDouble(fundShare);
                                DB.ExecuteDML(builder.ToString(), command);

                        }
                    }
                // The total is checked only after all inserts have run on the command.
                if (TotalShare != 100 && !Product.IsProductTermBased) throw new CustomException("Total Fund Share must be equal to 100");

            }
            
           
        }
        /// <summary>
        /// Fills a posting model with the header's key columns and values, then builds its key
        /// dictionary. The column order here differs from GetPKCols (DOCUMENT_NO comes fifth), so
        /// consumers must look values up by name, for example with GetColumnValue.
        /// </summary>
        public static void FillPostingModel(PostingDataModel model, IllustrationHeaderDataModel DocObj)
        {
            string[] COLS = { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE"
                                        , "DOCUMENT_NO", "DOCUMENT_YEAR", "APPLICATION_ID", "ISSUE_COUNT"
                                     };

            String[] VALS = new String[COLS.Length];
            VALS[0] = DocObj.OrgId.ToString()??"";
            VALS[1] = DocObj.BranchId.ToString() ?? "";
            VALS[2] = DocObj.MainProductCode.ToString() ?? "";
            VALS[3] = DocObj.SubProductCode.ToString() ?? "";
            VALS[4] = DocObj.DocNo;
            VALS[5] = DocObj.DocYear;
            VALS[6] = DocObj.ApplicationId;
            VALS[7] = DocObj.IssueCount;

            model.COLS = COLS;
            model.VALS = VALS;

            FillKeys(model);

        }


        /// <summary>
        /// Turns COLS/VALS into a name→value dictionary and adds DOC_REFERENCE_NO and
        /// GDH_DOC_REFERENCE_NO, both set to REF_NO. Dictionary.Add throws on a repeated key, so
        /// COLS must hold unique names and must not already contain either reference column. VALS
        /// must be as long as COLS.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();

            int i = 0;
            foreach (string s in model.COLS)
            {
                keys.Add(s, model.VALS[i]);
                i++;
            }

            keys.Add("DOC_REFERENCE_NO", model.REF_NO);
            keys.Add("GDH_DOC_REFERENCE_NO", model.REF_NO);
            model.keys = keys;

        }

        /// <summary>
        /// Builds the same key posting model as GetNewDocNo. It asks NumberGenerationService for a
        /// reference number of the kind chosen by key, such as RefNoKey.
        /// </summary>
        public virtual string GetRefNo(IllustrationHeaderDataModel model, String key, OracleCommand command)
        {
            PostingDataModel _PostingModel = new PostingDataModel();
            FillPostingModel(_PostingModel, model);


            return NumberGenerationService.GetNewRefNo(model, _PostingModel, key);
        }
        /// <summary>
        /// Rebuilds an illustration key from a generic save record using DBService.GetColumnValue.
        /// Convert.ToInt32 turns a null value into 0 and throws on non-numeric text.
        /// </summary>
        public virtual IllustrationHeaderDataModel GetDocObjForDBService(SaveDataModel record)
        {
            DBService dbService = new DBService();

            IllustrationHeaderDataModel DocObj = new IllustrationHeaderDataModel();
            DocObj.OrgId = System.Convert.ToInt32(dbService.GetColumnValue(record, "ORG_ID"));
            
            DocObj.BranchId = System.Convert.ToInt32(dbService.GetColumnValue(record, "BRANCH_ID"));
            DocObj.DocYear = dbService.GetColumnValue(record, "DOCUMENT_YEAR");
            DocObj.SubProductCode = System.Convert.ToInt32(dbService.GetColumnValue(record, "SUB_PRODUCT_CODE"));
            DocObj.MainProductCode = System.Convert.ToInt32(dbService.GetColumnValue(record, "MAIN_PRODUCT_CODE"));
            DocObj.ApplicationId = dbService.GetColumnValue(record, "APPLICATION_ID");
            DocObj.IssueCount = dbService.GetColumnValue(record, "ISSUE_COUNT");

            DocObj.DocNo = dbService.GetColumnValue(record, "DOCUMENT_NO");
            return DocObj;
        }
        /// <summary>
        /// Rebuilds the illustration key from posted form fields. A missing numeric field becomes
        /// 0, and a missing text field stays null.
        /// </summary>
        public static IllustrationHeaderDataModel GetDocObjForReport(HttpRequest Request)
        {

            IllustrationHeaderDataModel DocObj = new IllustrationHeaderDataModel();
            DocObj.OrgId = System.Convert.ToInt32(Request.Form["ORG_ID"]);
            DocObj.BranchId = System.Convert.ToInt32(Request.Form["BRANCH_ID"]);
            DocObj.DocYear = Request.Form["DOCUMENT_YEAR"];
            DocObj.SubProductCode =System.Convert.ToInt32 (Request.Form["SUB_PRODUCT_CODE"]);
            DocObj.MainProductCode = System.Convert.ToInt32(Request.Form["MAIN_PRODUCT_CODE"]);
            DocObj.ApplicationId = Request.Form["APPLICATION_ID"];
            DocObj.IssueCount = Request.Form["ISSUE_COUNT"];

            DocObj.DocNo = Request.Form["DOCUMENT_NO"];
            return DocObj;
        }
        /// <summary>
        /// Parses a reference key, a comma list in the order GetReferenceKey produces: org, branch,
        /// main product, sub product, year, issue count, application id, doc no. Example:
        /// "1,2,10,20,24,1,7,105". Fewer than eight parts throws an index error.
        /// </summary>
        public static IllustrationHeaderDataModel GetDocObjFromReferenceKey(String key)
        {
            string[] values = key.Split(',');

            IllustrationHeaderDataModel DocObj = new IllustrationHeaderDataModel();
            DocObj.OrgId = System.Convert.ToInt32(values[0]);
            DocObj.BranchId = System.Convert.ToInt32(values[1]);
            DocObj.MainProductCode = System.Convert.ToInt32(values[2]);
            DocObj.SubProductCode = System.Convert.ToInt32(values[3]);
            DocObj.DocYear = values[4];
            DocObj.IssueCount = values[5];
            DocObj.ApplicationId = values[6];
            DocObj.DocNo = values[7];

            return DocObj;
        }

        /// <summary>
        /// Reloads the stored riders, recomputes each modal contribution for the document's payment
        /// mode and writes modal and annual contribution back by benefit code. When PaymentMode is
        /// empty, the stored modal value is kept.
        /// </summary>
        public static void UpdateRiders(IllustrationHeaderDataModel doc, OracleCommand command)
        {

            doc.Riders = GetRiders(doc, command);

            foreach (IllustrationRiderDataModel rider in doc.Riders)
            {
                if (!string.IsNullOrEmpty(doc.PaymentMode))
                {
                    // Read together, the three branches mean this: for a non-annual mode the modal
                    // amount is always recomputed from the annual contribution; for an annual mode
                    // it is recomputed only when it differs from the annual amount.
                    if (rider.RiderContributionModal == rider.RiderContribution && !doc.IsPaymentModeAnnual)
                        rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");
                    else if (rider.RiderContributionModal != rider.RiderContribution && doc.IsPaymentModeAnnual)
                        rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");
                    else if (!doc.IsPaymentModeAnnual)
                        rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");

                }
                // One update per rider, matched on the illustration key plus BENEFIT_CODE.
                var builder = new StringBuilder(" update TK_ILL_POS_RIDERS ");
                builder.Append(" set MODE_CONTRIBUTION='").Append(rider.RiderContributionModal).Append("' ");
                builder.Append(" ,CONTRIBUTION='").Append(rider.RiderContribution).Append("' ");

                builder.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                builder.Append(" and BENEFIT_CODE ='").Append(rider.RiderCode).Append("' ");


                DB.ExecuteDML(builder.ToString(), doc.GetWhereParams, command);
            }
        }
        /// <summary>
        /// Sums LOADING_CONTRIBUTION_MODAL over the illustration's loading rows. NVL makes the
        /// aggregate 0 instead of null when there are no rows.
        /// </summary>
        private static double GetLoadingContributionTotal(IllustrationHeaderDataModel model, OracleCommand command)
        {
            var builder = new StringBuilder("select ");
            builder.Append(DBSyntax.NVL).Append("(sum(LOADING_CONTRIBUTION_MODAL),0) ");

            builder.Append("from TK_ILL_POS_LOADING ");
            builder.Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable results = DB.ExecuteQuery(builder.ToString(), model.GetWhereParams, command);
            if (results.Rows.Count > 0)
                return System.Convert.ToDouble(results.Rows[0][0].ToString());
            else
                return 0;
        }
        /// <summary>
        /// Sums MODE_CONTRIBUTION over the illustration's rider rows and returns 0 when the sum is
        /// null or no row comes back.
        /// </summary>
        private static double GetRiderContributionTotal(IllustrationHeaderDataModel model, OracleCommand command)
        {
            var builder = new StringBuilder("select ");
            builder.Append(DBSyntax.NVL).Append("(sum(MODE_CONTRIBUTION),0) ");

            builder.Append("from TK_ILL_POS_RIDERS ");
            builder.Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable results = DB.ExecuteQuery(builder.ToString(), model.GetWhereParams, command);
            if (results.Rows.Count > 0)
            {
                DataRow row = results.Rows[0];
                if (row[0] != DBNull.Value)
                    return System.Convert.ToDouble(results.Rows[0][0].ToString());

            }
            return 0;
        }

        /// <summary>
        /// Sets the header's TOTAL_CONTRIBUTION_MODAL to the basic modal contribution (null treated
        /// as 0, computed in SQL) plus the rider and loading totals, which are computed here and
        /// appended as literals. Example: basic 1200, riders 300, loading 50 gives 1550. It also
        /// stamps the updating user and time.
        /// </summary>
        private static void UpdateTotalContributionModal(IllustrationHeaderDataModel model, OracleCommand command)
        {
            double RiderContributionTotal = GetRiderContributionTotal(model, command);
            double LoadingContributionTotal = GetLoadingContributionTotal(model, command);
             var builder = new StringBuilder("update TK_ILLUSTRATIONHD_POS  ");
            builder.Append("set TOTAL_CONTRIBUTION_MODAL=").Append(DBSyntax.NVL).Append("(BASIC_CONTRIBUTION_MODAL,0)");
            builder.Append("+").Append(RiderContributionTotal).Append("");
            builder.Append("+").Append(LoadingContributionTotal);
            builder.Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("'");
            builder.Append(", LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            builder.Append( DB.GetWhereFromParam(model.GetWhereParams));

            DB.ExecuteDML(builder.ToString(), model.GetWhereParams, command);
        }

        /// <summary>
        /// UpdateRiders must run first so the rider total summed afterwards reflects the recomputed
        /// modal amounts.
        /// </summary>
        public static void UpdateTotalContributionOnHeader(IllustrationHeaderDataModel model, OracleCommand command)
        {
            UpdateRiders(model, command);
            UpdateTotalContributionModal(model, command);

        }

        /// <summary>
        /// The basic benefit is also stored as a row in TK_ILL_POS_RIDERS. This writes the
        /// proposal's basic modal and annual contribution and modal sum covered into that row,
        /// found through the proposal's illustration key and BasicBenefitCode.
        /// </summary>
        public static void UpdateBasicBenefit(DocumentHeaderModelILAS model, OracleCommand command)
        {

            IllustrationHeaderDataModel Illustration = model.GetIllustration(command);
            var builder = new StringBuilder(" update TK_ILL_POS_RIDERS ");
            builder.Append(" set MODE_CONTRIBUTION='").Append(model.BasicContributionModal).Append("' ");
            builder.Append(" ,CONTRIBUTION='").Append(model.BasicContributionAnnual).Append("' ");
            builder.Append(" ,SUM_ASSURED='").Append(model.SumCoveredModal).Append("' ");
            builder.Append(DB.GetWhereFromParam(Illustration.GetWhereParams));
            builder.Append(" and BENEFIT_CODE ='").Append(model.BasicBenefitCode).Append("' ");

            DB.ExecuteDML(builder.ToString(), Illustration.GetWhereParams, command);
        }

        /// <summary>
        /// Builds a rider model for the basic benefit. When CreationDate is empty, the full
        /// illustration is first reloaded from its reference key, since that field is only set once
        /// the header has been read from the database. The policy year is fixed at 1. For
        /// non-term-based products it fetches the gross and reinsurance rates and sets the net
        /// modal contribution to round(SumCoveredModal × net rate, DECIMALS_NIV). Example: 100000 ×
        /// 0.0025 = 250. Term-based products get only the code and term. IgnoreException is passed
        /// only to the gross rate lookup.
        /// </summary>
        public static IllustrationRiderDataModel GetBasicBenefit(IllustrationHeaderDataModel Illustration, OracleCommand command,bool IgnoreException =false )
        {

            

            IllustrationRiderDataModel benefit = new IllustrationRiderDataModel();

           
            
            if(string.IsNullOrEmpty(Illustration.CreationDate)) Illustration = GetDocObj(Illustration.ReferenceKey, command);
            benefit.RiderCode = Illustration.BasicBenefitCode;


            IllustrationCalculationDataModel Plan = new IllustrationCalculationDataModel();
            Plan.OrgId =Illustration.OrgId;
            Plan.MainProductCode = Illustration.MainProductCode;
            Plan.SubProductCode = Illustration.SubProductCode;
            Plan.Age = Illustration.Age1;
            Plan.Gender = Illustration.Gender1;
            // Rating date is the proposal entry date when present, otherwise the creation date.
            Plan.IssueDate = string.IsNullOrEmpty(Illustration.IllustrationEntryDate) ? Illustration.CreationDate : Illustration.IllustrationEntryDate;
            Plan.PolicyTerm = Illustration.PolicyTerm;
            Plan.PaymentTerm = Illustration.PaymentTerm;
            Plan.SmokerTag = Illustration.SmokerTag;
            Plan.RiderCode = benefit.RiderCode;
            Plan.EntryAge = Illustration.Age1;
            benefit.RiderTerm = 1;
            //for Basic Benefit, Policy Year will be 1 always, please set in Benefit, as its be used on GetBenefitRate
            Plan.PolicyYear = benefit.RiderTerm;

            ProductSetupDataModel SetupValues = ProductSetupService.GetProductInfo(Illustration, command);


            if (!SetupValues.IsProductTermBased)
            {
                benefit.RiderRate = RatingService.GetRiderRate(Plan, benefit, command, IgnoreException);
                benefit.RiderNetRate = RatingService.GetRIRate(Plan, benefit, command);

                benefit.RiderNetContributionModal = RoundingExtensions.Round((Illustration.SumCoveredModal * benefit.RiderNetRate), ProjectGlobalValues.DECIMALS_NIV);
            }

            return benefit;
        }
        /// <summary>
        /// Reads all rider rows of the illustration into models, then enriches each one from
        /// product setup with SetRiderValuesFromProduct. SUM_ASSURED fills both RiderSA and
        /// RiderFaceValue. The query has no ORDER BY, so the list order is whatever the database
        /// returns.
        /// </summary>
        public static List<IllustrationRiderDataModel> GetRiders(IllustrationHeaderDataModel model, OracleCommand transaction)
        {
            List<IllustrationRiderDataModel> riders = new List<IllustrationRiderDataModel>();


            var builder = new StringBuilder(" select ");
            builder.Append(" BENEFIT_CODE,SUM_ASSURED, CONTRIBUTION, RIDER_TERM, PAYMENT_TERM, SA_PERCENT, MONTHLY_AMOUNT ");
            builder.Append(" ,RIDER_RATE,RIDER_NET_RATE,MODE_CONTRIBUTION,MODE_NET_CONTRIBUTION,ANNUAL_LOADING_CONTRIBUTION,MODE_LOADING_CONTRIBUTION ");
            builder.Append(" from TK_ILL_POS_RIDERS ").Append(model.GetWhereCond);
            DataTable results = DB.ExecuteQuery(builder.ToString(), transaction);
            foreach (DataRow dr in results.Rows)
            {
                IllustrationRiderDataModel rider = new IllustrationRiderDataModel();
                rider.RiderCode = dr["BENEFIT_CODE"].ToString().ToInt32();
                rider.RiderSA = dr["SUM_ASSURED"].ToString().ToDouble();
                rider.RiderFaceValue = dr["SUM_ASSURED"].ToString().ToDouble();
                rider.RiderContribution = dr["CONTRIBUTION"].ToString().ToDouble();
                rider.RiderTerm = dr["RIDER_TERM"].ToString().ToInt32();
                rider.PaymentTerm = dr["PAYMENT_TERM"].ToString().ToInt32();
                rider.SAPercent = dr["SA_PERCENT"].ToString().ToDouble();
                rider.MonthlyAmount = dr["MONTHLY_AMOUNT"].ToString().ToString().ToDouble();

                rider.RiderRate = dr["RIDER_RATE"].ToString().ToDouble();
                rider.RiderNetRate = dr["RIDER_NET_RATE"].ToString().ToDouble();
                rider.RiderContributionModal = dr["MODE_CONTRIBUTION"].ToString().ToDouble();
                rider.RiderNetContributionModal = dr["MODE_NET_CONTRIBUTION"].ToString().ToDouble();
                rider.TotalModeLoadingContribution = dr["MODE_LOADING_CONTRIBUTION"].ToString().ToDouble();
                rider.TotalAnnualLoadingContribution = dr["ANNUAL_LOADING_CONTRIBUTION"].ToString().ToDouble();

                DocHeaderUtilityILAS.SetRiderValuesFromProduct(model.OrgId, model.ApplicationId, model.SubProductCode, rider, transaction);
                riders.Add(rider);
            }
            return riders;
        }

        /// <summary>
        /// Reads fund allocations joined to FUND_SETUP_T for the description. The inner join on org
        /// and fund code drops any fund row without a matching setup row.
        /// </summary>
        public static List<IllustrationFundsDataModel> GetFunds(IllustrationHeaderDataModel model, OracleCommand transaction)
        {
            List<IllustrationFundsDataModel> funds = new List<IllustrationFundsDataModel>();


            var builder = " select a.FUND_CODE, FUND_SHARE, FUND_DESC from TK_ILL_POS_FUNDS a, FUND_SETUP_T b " + model.GetWhereCondWithAlias("a") + " and a.ORG_ID=b.ORG_ID and a.FUND_CODE = b.FUND_CODE";
            DataTable results = DB.ExecuteQuery((builder), transaction);
            foreach (DataRow dr in results.Rows)
            {
                IllustrationFundsDataModel rider = new IllustrationFundsDataModel();
                rider.FundCode = System.Convert.ToInt32(dr["FUND_CODE"].ToString());
                rider.FundDesc = dr["FUND_DESC"].ToString();
                rider.FundShare = System.Convert.ToDouble(dr["FUND_SHARE"].ToString());

                funds.Add(rider);
            }
            return funds;
        }


        /// <summary>
        /// Reads the illustration's FAP rows (serial, year, amount), with no guaranteed order.
        /// </summary>
        public static List<IllustrationFAPDataModel> GetFAP(IllustrationHeaderDataModel model, OracleCommand transaction)
        {
            List<IllustrationFAPDataModel> FAP = new List<IllustrationFAPDataModel>();

            var builder = " select SERIAL_NO,FAP_YEAR,FAP_AMOUNT from TK_ILL_POS_FAP " + model.GetWhereCond;
            DataTable results = DB.ExecuteQuery(builder, transaction);
            foreach (DataRow dr in results.Rows)
            {
                IllustrationFAPDataModel fap = new IllustrationFAPDataModel();
                fap.SerialNo = System.Convert.ToInt32(dr["SERIAL_NO"].ToString());
                fap.Year = System.Convert.ToInt32(dr["FAP_YEAR"].ToString());
                fap.Amount = System.Convert.ToDouble(dr["FAP_AMOUNT"].ToString());
                
                FAP.Add(fap);
            }
            return FAP;
        }
        /// <summary>
        /// Builds the new key as quoted literals in GetPKCols order, for use in an INSERT VALUES
        /// list or a SELECT list. Text parts have quotes doubled, and null becomes ''. Example: org
        /// 1, branch 2, main 10, sub 20, year "24", issue "1", app "7", doc "105" gives
        /// "'1','2','10','20','24','1','7','105' ".
        /// </summary>
        public static String GetPKValsForInsert(IllustrationHeaderDataModel NewDocObj)
        {
            return new StringBuilder("'").Append(NewDocObj.OrgId.ToString()).Append("'")
                .Append(",'").Append(NewDocObj.BranchId.ToString()).Append("'")
                .Append(",'").Append(NewDocObj.MainProductCode.ToString()).Append("'")
                .Append(",'").Append(NewDocObj.SubProductCode.ToString()).Append("'")
                .Append(",'").Append((NewDocObj.DocYear ?? "").Replace("'", "''")).Append("'")
                  .Append(",'").Append((NewDocObj.IssueCount ?? "").Replace("'", "''")).Append("'")
                  .Append(",'").Append((NewDocObj.ApplicationId ?? "").Replace("'", "''")).Append("'")
                .Append(",'").Append((NewDocObj.DocNo ?? "").Replace("'", "''")).Append("' ").ToString();
        }


        public static String GetReferenceKey(IllustrationHeaderDataModel model)

        {
            // Removing every quote and trimming gives "1,2,10,20,24,1,7,105", which
            // GetDocObjFromReferenceKey parses back. Doubled quotes inside a value are removed
            // too, so such a value does not survive the round trip.
            return GetPKValsForInsert(model).Replace("'", "").Trim();
        }


        /// <summary>
        /// Loads a full illustration by reference key. The key is parsed only to build the WHERE
        /// clause, and the header is then rebuilt entirely from the row. Dates come back as
        /// DD_MM_YYYY strings. Optional columns are assigned only when non-null and non-empty, so
        /// model defaults remain otherwise. Basic benefit code, funds, riders and FAP are then
        /// loaded with the same command. Throws "Document Not Found" when no header row exists.
        /// </summary>
        public static IllustrationHeaderDataModel GetDocObj(String ReferenceKey, OracleCommand transaction = null)
        {
            CommonParamsService commonParamsService = new CommonParamsService();
            // Application id used to look up the client title description among the general
            // parameters.
            int GenralParamAppId = System.Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));

            IllustrationHeaderDataModel DocObj = GetDocObjFromReferenceKey(ReferenceKey);

            var builder = new StringBuilder("select  ");
            builder.Append(" ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,DOCUMENT_NO ");
            builder.Append(" ,DOCUMENT_YEAR,ISSUE_COUNT,APPLICATION_ID,DOC_REFERENCE_NO,CONTRIBUTION_INDEX,CNIC_NO, NAME1,MIDDLE_NAME1,LAST_NAME1, GENDER1,AGE1, POLICY_TERM, SUM_COVERED_MODAL,BASIC_CONTRIBUTION_MODAL, BASIC_CONTRIBUTION, PAYMENT_TERM, " + DBSyntax.NVL + "(NO_OF_PERSONS,0) NO_OF_PERSONS  ");
            builder.Append(" ,to_char(ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE ");
            builder.Append(" ,to_char(DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1, TITLE, CALCULATION_TYPE, MOBILE_NO, TAXSTATUS, TOTAL_CONTRIBUTION_MODAL, ");
            builder.Append(" CHANNEL_ID, MODEL_ID, AGENT_ID, PARTNER_ID, PARTNER_BRANCH_ID, REVISED_FROM_PROPOSAL, SUM_COVERED_INDEX, CONVERTED_DOC_NO, ROUND(COVER_MULTIPLE) AS COVER_MULTIPLE ");
            builder.Append(" ,to_char(CNIC_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE ");
            builder.Append(" ,to_char(COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMM_DATE ");
            builder.Append(" ,to_char(EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') EXPIRY_DATE ");
            builder.Append(" ,to_char(CNIC_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE ");
            builder.Append(" ,to_char(PROPOSAL_ENTRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') PROPOSAL_ENTRY_DATE ");
            builder.Append(" ,to_char(CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE ");
            builder.Append(" , ").Append(DBSyntax.NVL).Append("(MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION ");
            builder.Append(" , ").Append(DBSyntax.NVL).Append("(ANNUAL_LOADING_CONTRIBUTION,0) ANNUAL_LOADING_CONTRIBUTION ");
            builder.Append(" , PAYMENT_MODE, " + DBSyntax.NVL + "(SMOKER_TAG,'N') SMOKER_TAG, OCCUPATION, REVISED_TAG ");
            builder.Append(" from TK_ILLUSTRATIONHD_POS  ");
            builder.Append(DocObj.GetWhereCond);
            DataTable results = DB.ExecuteQuery(builder.ToString(), transaction);

            if (results.Rows.Count > 0)
            {
                DataRow row = results.Rows[0];

                // Several values are set under two names (DocNo/DocumentNo, DocYear/DocumentYear,
                // Gender/Gender1, AGE/Age1). AppId parses APPLICATION_ID as an integer, so that
                // column must hold digits. NVL in the query keeps persons, loading amounts and
                // smoker tag from being null; required numeric columns such as AGE1 or POLICY_TERM
                // throw when null.
                DocObj = new IllustrationHeaderDataModel() { OrgId = System.Convert.ToInt32(row["ORG_ID"].ToString()), BranchId = System.Convert.ToInt32(row["BRANCH_ID"].ToString()), MainProductCode = System.Convert.ToInt32(row["MAIN_PRODUCT_CODE"].ToString()), SubProductCode = System.Convert.ToInt32(row["SUB_PRODUCT_CODE"].ToString()), DocNo = row["DOCUMENT_NO"].ToString(), DocumentNo = row["DOCUMENT_NO"].ToString(), DocYear = row["DOCUMENT_YEAR"].ToString(), DocumentYear = row["DOCUMENT_YEAR"].ToString(), IssueCount = row["ISSUE_COUNT"].ToString(), ApplicationId = row["APPLICATION_ID"].ToString(), AppId = System.Convert.ToInt32(row["APPLICATION_ID"].ToString()), RefNo = row["DOC_REFERENCE_NO"].ToString(), IssueDate = row["ISSUE_DATE"].ToString(), CommDate = row["COMM_DATE"].ToString(), ExpiryDate = row["EXPIRY_DATE"].ToString(), CNICNo = row["CNIC_NO"].ToString(), Name1 = row["NAME1"].ToString(), MiddleName1 = row["MIDDLE_NAME1"].ToString(), LastName1 = row["LAST_NAME1"].ToString(), Gender = row["GENDER1"].ToString(), CNIC_ISSUE_DATE = row["CNIC_ISSUE_DATE"].ToString(), CNIC_EXPIRY_DATE = row["CNIC_EXPIRY_DATE"].ToString(), AGE = row["AGE1"].ToString(), Age1 = System.Convert.ToInt32(row["AGE1"].ToString()), Gender1 = row["GENDER1"].ToString(), DOB = row["DOB1"].ToString(), PolicyTerm = System.Convert.ToInt32(row["POLICY_TERM"].ToString()), PaymentTerm = System.Convert.ToInt32(row["PAYMENT_TERM"].ToString()), SumCoveredModal = System.Convert.ToDouble(row["SUM_COVERED_MODAL"].ToString()), BasicContributionModal = System.Convert.ToDouble(row["BASIC_CONTRIBUTION_MODAL"].ToString()), BasicContributionAnnual = System.Convert.ToDouble(row["BASIC_CONTRIBUTION"].ToString()), LoadingContributionModalMainPlan = row["MODE_LOADING_CONTRIBUTION"].ToString().ToDouble(), LoadingContributionAnnualMainPlan = row["ANNUAL_LOADING_CONTRIBUTION"].ToString().ToDouble(), TitleCode = row["TITLE"].ToString(), NoOfPersons = System.Convert.ToInt32(row["NO_OF_PERSONS"].ToString()), PaymentMode = row["PAYMENT_MODE"].ToString(), SmokerTag = row["SMOKER_TAG"].ToString(), Occupation = row["OCCUPATION"].ToString(), RevisedTag = row["REVISED_TAG"].ToString() };

                DocObj.TitleDesc = commonParamsService.GetGeneralParameterDesc(DocObj.OrgId, GenralParamAppId, "CLIENT TITLE", DocObj.TitleCode);

                if (row["PROPOSAL_ENTRY_DATE"] != DBNull.Value && !string.IsNullOrEmpty(row["PROPOSAL_ENTRY_DATE"].ToString()))
                    DocObj.IllustrationEntryDate = row["PROPOSAL_ENTRY_DATE"].ToString();

                if (row["CREATION_DATE"] != DBNull.Value && !string.IsNullOrEmpty(row["CREATION_DATE"].ToString()))
                    DocObj.CreationDate = row["CREATION_DATE"].ToString();

                if (row["CONTRIBUTION_INDEX"] != DBNull.Value && !string.IsNullOrEmpty(row["CONTRIBUTION_INDEX"].ToString()))
                    DocObj.ContributionIndexation = System.Convert.ToDouble(row["CONTRIBUTION_INDEX"].ToString());

                if (row["SUM_COVERED_INDEX"] != DBNull.Value && !string.IsNullOrEmpty(row["SUM_COVERED_INDEX"].ToString()))
                    DocObj.SumCoveredIndexation = System.Convert.ToDouble(row["SUM_COVERED_INDEX"].ToString());


                if (row["CALCULATION_TYPE"] != DBNull.Value && !string.IsNullOrEmpty(row["CALCULATION_TYPE"].ToString()))
                    DocObj.CalculationType = row["CALCULATION_TYPE"].ToString();

                if (row["MOBILE_NO"] != DBNull.Value && !string.IsNullOrEmpty(row["MOBILE_NO"].ToString()))
                    DocObj.MobileNo = row["MOBILE_NO"].ToString();

                if (row["TAXSTATUS"] != DBNull.Value && !string.IsNullOrEmpty(row["TAXSTATUS"].ToString()))
                    DocObj.TaxStatus = row["TAXSTATUS"].ToString();

                if (row["CHANNEL_ID"] != DBNull.Value && !string.IsNullOrEmpty(row["CHANNEL_ID"].ToString()))
                    DocObj.ChannelId = System.Convert.ToInt32(row["CHANNEL_ID"].ToString());

                if (row["MODEL_ID"] != DBNull.Value && !string.IsNullOrEmpty(row["MODEL_ID"].ToString()))
                    DocObj.ModelId = System.Convert.ToInt32(row["MODEL_ID"].ToString());

                if (row["AGENT_ID"] != DBNull.Value && !string.IsNullOrEmpty(row["AGENT_ID"].ToString()))
                    DocObj.AgentId = System.Convert.ToInt32(row["AGENT_ID"].ToString());

                if (row["PARTNER_ID"] != DBNull.Value && !string.IsNullOrEmpty(row["PARTNER_ID"].ToString()))
                    DocObj.PartnerId = System.Convert.ToInt32(row["PARTNER_ID"].ToString());


                if (row["PARTNER_BRANCH_ID"] != DBNull.Value && !string.IsNullOrEmpty(row["PARTNER_BRANCH_ID"].ToString()))
                    DocObj.PartnerBranchId = System.Convert.ToInt32(row["PARTNER_BRANCH_ID"].ToString());

                if (row["COVER_MULTIPLE"] != DBNull.Value && !string.IsNullOrEmpty(row["COVER_MULTIPLE"].ToString()))
                    DocObj.CoverMultiple = System.Convert.ToInt32(row["COVER_MULTIPLE"].ToString());

                if (row["REVISED_FROM_PROPOSAL"] != DBNull.Value && !string.IsNullOrEmpty(row["REVISED_FROM_PROPOSAL"].ToString()))
                    DocObj.RevisedFromProposal = row["REVISED_FROM_PROPOSAL"].ToString();


                if (row["CONVERTED_DOC_NO"] != DBNull.Value && !string.IsNullOrEmpty(row["CONVERTED_DOC_NO"].ToString()))
                    DocObj.ConvertedDocNo = row["CONVERTED_DOC_NO"].ToString();

                if (row["TOTAL_CONTRIBUTION_MODAL"] != DBNull.Value && !string.IsNullOrEmpty(row["TOTAL_CONTRIBUTION_MODAL"].ToString()))
                    DocObj.TotalContributionModal = System.Convert.ToDouble(row["TOTAL_CONTRIBUTION_MODAL"].ToString());

                // Throws when the product has no basic-benefit mapping, so GetDocObj fails for
                // such products.
                DocObj.BasicBenefitCode = GetBasicBenefitCode(DocObj, transaction);

                DocObj.Funds = GetFunds(DocObj, transaction);
                DocObj.Riders = GetRiders(DocObj, transaction);
                DocObj.FAP = GetFAP(DocObj, transaction);
            }
            else
            {
                throw new CustomException("Document Not Found");
            }
            return DocObj;

        }

        /// <summary>
        /// Convenience overload that takes org and products from the illustration.
        /// </summary>
        public static int GetBasicBenefitCode(IllustrationHeaderDataModel model, OracleCommand command)
        {
            return GetBasicBenefitCode(model.OrgId, model.MainProductCode, model.SubProductCode, command);
        }
        /// <summary>
        /// Returns BENEFIT_CODE of the first benefit-map row with MAPPING_TYPE "B" for the org and
        /// products, using bound parameters. Throws when the product has no such row.
        /// </summary>
        public static int GetBasicBenefitCode(int OrgId, int MainProductCode, int SubProductCode, OracleCommand command = null)
        {
            OracleParameter[] _params ={
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("MAIN_PRODUCT_CODE",MainProductCode) ,
                                        new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                                        new OracleParameter("MAPPING_TYPE", "B")
                                        };

            var builder = new StringBuilder(" select BENEFIT_CODE from GLAS_SUB_PROD_BENEFIT_MAP_T  ");
            builder.Append(DB.GetWhereFromParam(_params));
            DataTable results = DB.ExecuteQuery(builder.ToString(), _params, command);

            if (results.Rows.Count == 0)
                throw new CustomException("Main Plan Benefit (Type=Basic) Not Found in Product Setup > Benefit Mapping");

            return System.Convert.ToInt32(results.Rows[0][0].ToString());

        }

        /// <summary>
        /// Returns the year-1 FAP amount of the illustration with the given reference number in
        /// that org and branch. The WHERE filter on b.FAP_YEAR removes headers without a year-1 FAP
        /// row, so the result is 0 when no such row exists.
        /// </summary>
        public static double GetFirstYearTOPUP(int OrgID, int BranchID,string IllustrationRefNo, OracleCommand command)
        {

            double FistYearTOPUP = 0;

            var builder = new StringBuilder("select ").Append(DBSyntax.NVL).Append(@"(b.FAP_AMOUNT,0),a.DOC_REFERENCE_NO  from TK_ILLUSTRATIONHD_POS a left outer join TK_ILL_POS_FAP b on
                                            a.ORG_ID = b.ORG_ID AND a.BRANCH_ID = b.BRANCH_ID
                                            AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                                            AND a.DOCUMENT_NO = b.DOCUMENT_NO AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                                            AND a.APPLICATION_ID = b.APPLICATION_ID AND a.ISSUE_COUNT = b.ISSUE_COUNT 
                                            WHERE a.ORG_ID ='").Append(OrgID).Append(@"' and a.BRANCH_ID = '").Append(BranchID).Append(@"'  
                                            and a.DOC_REFERENCE_NO ='").Append((IllustrationRefNo ?? "").Replace("'", "''")).Append("' and b.FAP_YEAR =1 ");

            if (DB.ExecuteQuery(builder.ToString(), command).Rows.Count>0)
            {
               FistYearTOPUP = System.Convert.ToDouble( DB.ExecuteQuery(builder.ToString(), command).Rows[0][0].ToString());
            }
            return FistYearTOPUP;
        }


        #endregion


        #region Create 

        /// <summary>
        /// Transactional entry point for convert, copy, revise and clone. It loads the source by
        /// REF_NO_KEY, passes it to the inner overload through PostingDocIllustration and
        /// optionally tags the new header for projection. Any exception is logged and rethrown as
        /// CustomException with a prefix chosen in the order ConvertToPolicy, CopyProposal,
        /// ReviseQuotation. Example: revising "R1" when the source is missing gives "Unable to
        /// Revise Ref No. R1, Document Not Found". Only the message of the first exception is kept.
        /// </summary>
        public IllustrationHeaderDataModel CreateDocument(PostingDataModel model)
        {
            IllustrationHeaderDataModel NewDoc = null;
            try
            {
                TransactionHandler handler = new TransactionHandler();
                TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
                {

                    IllustrationHeaderDataModel _DocObj = GetDocObj(model.REF_NO_KEY, command);

                    model.PostingDocIllustration = _DocObj;
                    NewDoc = CreateDocument(model, command);


                    if (model.PROJECTION == "Y")
                    {
                        string query = "update TK_ILLUSTRATIONHD_POS set PROJECTION_TAG='Y' " + DB.GetWhereFromParam(NewDoc.GetWhereParams);
                        DB.ExecuteDML(query.ToString(), NewDoc.GetWhereParams, command);
                    }

                    

                });
                handler.ExecuteTransaction(body);
            }
            catch (Exception e)
            {
                LogHelper.WriteError(e);

                string extra = "Unable to Create Document, ";

                if (model.ConvertToPolicy)
                    extra = "Unable to Convert Ref No. " + model.REF_NO + ", ";
                else if (model.CopyProposal)
                    extra = "Unable to Copy Proposal Ref No. " + model.REF_NO + ", ";
                else if (model.ReviseQuotation)
                    extra = "Unable to Revise Ref No. " + model.REF_NO + ", ";
                throw new CustomException(extra+ e.Message);
            }


            return NewDoc;
        }
        /// <summary>
        /// Key column order shared by every insert and copy. It must stay in step with
        /// GetPKValsForInsert, because columns and values are joined by position.
        /// </summary>
        public static List<String> GetPKCols()
        {
            string[] Data = { "ORG_ID", "BRANCH_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "DOCUMENT_YEAR", "ISSUE_COUNT", "APPLICATION_ID", "DOCUMENT_NO" };

            return Data.ToList();
        }
        /// <summary>
        /// Columns left out of the copied column list. Key columns get new values, and
        /// CREATED_BY/CREATION_DATE are re-stamped by CopyRecord. Posting, conversion, alteration
        /// and revision columns are not carried to the new document. For alterations,
        /// CHARGES_AMOUNT is also left out and ADVANCE_AMOUNT is copied. GetMainCols compares
        /// upper-cased names, so entries must be upper case.
        /// </summary>
        public static List<String> GetIgnoredColumns(PostingDataModel model)
        {

            List<String> cols = new List<string>();


            List<String> pks = GetPKCols();

            foreach (String pk in pks)
            {
                cols.Add(pk);
            }
            cols.Add("CREATED_BY");
            cols.Add("CREATION_DATE");
            cols.Add("POSTING_TAG");
            cols.Add("POST_USER");
            cols.Add("POST_DATE");
            cols.Add("CONVERTED_DOC_NO");
            cols.Add("ALTERATION_DATE");
            cols.Add("ALTERATION_TYPE");
            cols.Add("ADVANCE_AMOUNT");

            cols.Add("REVISED_TAG");
            cols.Add("REVISED_FROM_PROPOSAL");



            if (model.IsAlteration)
            {
                cols.Add("CHARGES_AMOUNT");

                cols.Remove("ADVANCE_AMOUNT");
            }

            return cols;
        }

        /// <summary>
        /// Overload with no extra condition that passes the posting model so its conversion and
        /// column-swap settings apply.
        /// </summary>
        public static void CopyRecordInternal(String TableName, PostingDataModel model, List<String> IgnoredCols, IllustrationHeaderDataModel OldDocObj, IllustrationHeaderDataModel NewDocObj, OracleCommand command)
        {
            CopyRecordInternal(TableName, (String)null, IgnoredCols, OldDocObj, NewDocObj, command, model);
        }
        /// <summary>
        /// Copies the rows of one table from the old key to the new key. SpecialCond is appended
        /// verbatim after the old key's WHERE clause, so it must start with its own " and ".
        /// Without a model, no conversion or swapping is applied.
        /// </summary>
        public static void CopyRecordInternal(String TableName, String SpecialCond, List<String> IgnoredCols, IllustrationHeaderDataModel OldDocObj, IllustrationHeaderDataModel NewDocObj, OracleCommand command, PostingDataModel model = null)
        {

            String WhereCond = OldDocObj.GetWhereCond;

            if (!string.IsNullOrEmpty(SpecialCond))
                WhereCond += SpecialCond;

            string cols = string.Join(",", IllustrationHeaderUtility.GetPKCols());


            string pkVals = GetPKValsForInsert(NewDocObj);

            string mainCols = GetMainCols(TableName, IgnoredCols, command);

            if (model != null)
                CopyRecord(TableName, TableName, mainCols, cols, pkVals, WhereCond, command, model.ConvertToPolicy, model);
            else
                CopyRecord(TableName, TableName, mainCols, cols, pkVals, WhereCond, command, false, null);
        }
        /// <summary>
        /// Runs one INSERT…SELECT. The new key values are written as literals, the listed columns
        /// are copied, and the current user and sysdate are stamped. With swapping, each
        /// SwappingCols[i] substring in the SELECT list is replaced by WithSwappingCols[i] while
        /// the target column list stays as is, so the value is read from a different column or
        /// expression. Example: MainCols "A,B" with "B"→"C" selects A,C into A,B. SwappingCols must
        /// be at least as long as WithSwappingCols.
        /// </summary>
        public static void CopyRecord(String FromTableName, String ToTableName, String MainCols, String PKCols, String PKVals, String WhereCond, OracleCommand command, bool ConvertToPolicy = false, PostingDataModel model = null)
        {
            String ValMainCols = MainCols;

            StringBuilder builder = new StringBuilder(" Insert into ").Append(ToTableName).Append(" (").Append(PKCols).Append(",").Append(MainCols).
                                        Append(",CREATED_BY,CREATION_DATE) select ").Append(PKVals).Append(",").Append(MainCols).Append(",'").Append(UserGlobals.GetUserName()).Append("',").Append((DBSyntax.GetSysdateSyntax()) + " from ").Append(FromTableName).Append(" ").Append(WhereCond);

            if (ConvertToPolicy || (model!=null && model.WithSwappingCols!=null && model.WithSwappingCols.Length != 0))
            {
                for (int i = 0; i < model.WithSwappingCols.Length; i++)
                {
                    ValMainCols = ValMainCols.Replace(model.SwappingCols[i], model.WithSwappingCols[i]);
                }
                builder = new StringBuilder(" Insert into ").Append(ToTableName).Append(" (").Append(PKCols).Append(",").Append(MainCols).
                                       Append(",CREATED_BY,CREATION_DATE) select ").Append(PKVals).Append(",").Append(ValMainCols).Append( ",'").Append(UserGlobals.GetUserName()).Append("',").Append((DBSyntax.GetSysdateSyntax()) + " from ").Append(FromTableName).Append(" ").Append(WhereCond);



            }

            DB.ExecuteDML(builder.ToString(), command);
        }
        /// <summary>
        /// Reads a table's column names from an always-false query (where 1=2), which returns the
        /// schema with no rows. It then joins the columns not in IgnoredCols, keeping the
        /// database's column order.
        /// </summary>
        public static String GetMainCols(String TableName, List<String> IgnoredCols, OracleCommand command)
        {
            string sql = new StringBuilder(" select * from ").Append(TableName).Append(" where 1=2 ").ToString();


            DataTable d1 = DB.ExecuteQuery(sql, command);
            string colNames = "";

            foreach (DataColumn d in d1.Columns)
            {
                if (IgnoredCols.Contains(d.ColumnName.ToUpper()))
                    continue;

                if (colNames.Length > 0) colNames += ",";
                colNames += d.ColumnName;
            }
            return colNames;

        }

        /// <summary>
        /// Revising is the normal creation path with ReviseQuotation set. The inner overload then
        /// keeps the document number and raises the issue count.
        /// </summary>
        public IllustrationHeaderDataModel ReviseIllustration(PostingDataModel model)
        {
            model.ReviseQuotation = true;
            return CreateDocument(model);
        }


        /// <summary>
        /// Next issue number for the same document, matched on the key without ISSUE_COUNT: the
        /// highest existing issue plus one, or 1 when there is none. Example: issues 1, 2, 3 give
        /// 4.
        /// </summary>
        public static int GetMaxIssueCount(IllustrationHeaderDataModel OldDocObj, OracleCommand command)
        {
            string Sql = "select " + DBSyntax.NVL + "(max(ISSUE_COUNT),0)+1 from TK_ILLUSTRATIONHD_POS " + DB.GetWhereFromParam(OldDocObj.GetWhereParamsWihoutIssueCount);

            return System.Convert.ToInt32(DB.ExecuteQuery(Sql.ToString(), OldDocObj.GetWhereParamsWihoutIssueCount, command).Rows[0][0].ToString());
        }


        /// <summary>
        /// Creates the new document inside the caller's transaction. The source is loaded twice:
        /// _DocObj stays untouched as the copy source, and NewDocObj is changed into the target
        /// key. FillPostingModel writes the source key into model, so by default the new issue
        /// count equals the source's. Revise uses max+1, clone resets it to 1, and a revise with
        /// NewSubProductCode also moves the sub product. Outside a revise, a new document number is
        /// taken: the manual one in backlog mode, where it is required, otherwise a generated one.
        /// The header is copied first, then each child table.
        /// </summary>
        public IllustrationHeaderDataModel CreateDocument(PostingDataModel model, OracleCommand command)
        {

            IllustrationHeaderDataModel _DocObj = GetDocObj(model.PostingDocIllustration.ReferenceKey, command);
            FillPostingModel(model, _DocObj);
            IllustrationHeaderDataModel NewDocObj = GetDocObj(model.PostingDocIllustration.ReferenceKey, command);

            // Issue date is the database sysdate text up to the first space, lower-cased, which
            // drops any time part.
            NewDocObj.IssueDate = DBSyntax.GetSysdate(command).Split(' ')[0].ToLower();

            NewDocObj.IssueCount = GetColumnValue(model, "ISSUE_COUNT"); 
            if (model.ReviseQuotation)
                NewDocObj.IssueCount =     GetMaxIssueCount(_DocObj, command)+"";

            if (model.CloneDocument)
                NewDocObj.IssueCount = "1";

            if (model.ReviseQuotation && model.NewSubProductCode != 0)
                NewDocObj.SubProductCode = model.NewSubProductCode;

            if (!model.ReviseQuotation)
            {
                if (new SiteMasterDataModel().BackLogEntry == "Y")
                {
                    if (string.IsNullOrEmpty(model.ManualDocNo))
                        throw new CustomException("Manual Document no. Not Found");

                    NewDocObj.DocNo = model.ManualDocNo;
                }
                else
                    NewDocObj.DocNo = GetNewDocNo(NewDocObj, command);
            }

            NewDocObj.RefNo = GetRefNo(NewDocObj, RefNoKey, command);


            List<String> IgnoredCols = GetIgnoredColumns(model);


            CopyRecordInternal("TK_ILLUSTRATIONHD_POS", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILLUSTRATIONDTL_POS", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_RIDERS", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_FAP", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_BENEFICIARY_T", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_BNF_ATT_T", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_FUNDS", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("TK_ILL_POS_LOADING", model, IgnoredCols, _DocObj, NewDocObj, command);
            CopyRecordInternal("IL_POS_MED_DTL_T", model, IgnoredCols, _DocObj, NewDocObj, command);

            if (model.CloneDocument)
            {
                // Clones also carry the monthly detail rows.
                CopyRecordInternal("TK_ILLUSTRATIONDTL_MONTHLY_T", model, IgnoredCols, _DocObj, NewDocObj, command);

                ProductSetupDataModel SetupValues = ProductSetupService.GetProductInfo(_DocObj, command);
                // For a clone of an auto-calculated document (type "A") whose product allows
                // automatic or reverse calculation, the source must have a goal-seek log row. The
                // check runs after the tables were copied on the command.
                if (_DocObj.CalculationType == "A" && (SetupValues.AUTO_CALCULATION_TAG == "Y" || SetupValues.ALLOW_REVERSE_CALC == "Y"))
                {
                    string Seeksql = " select 'y' from GOAL_SEEK_LOG_T " + DB.GetWhereFromParam(_DocObj.GetWhereParams);
                    DataTable dtSeek = DB.ExecuteQuery(Seeksql, _DocObj.GetWhereParams, command);
                    if (dtSeek.Rows.Count == 0)
                        throw new CustomException("Not a Valid Document, Please choose another document");
                }
            }

            // Clears any goal-seek rows already held by the new key before copying, so the target
            // ends up with exactly the source's rows.
            DB.DeleteRecord("GOAL_SEEK_LOG_T", NewDocObj.GetWhereParams, command);
            CopyRecordInternal("GOAL_SEEK_LOG_T", model, IgnoredCols, _DocObj, NewDocObj, command);


            // Sets the new header's reference number and points BASE_DOC_NO at the source's
            // REF_NO. The revision and conversion columns were excluded from the copy, so they
            // start empty on the new header.
            String sql = "update TK_ILLUSTRATIONHD_POS set ";
            sql += " DOC_REFERENCE_NO='" + NewDocObj.RefNo + "' ";
            sql += ", BASE_DOC_NO='" + model.REF_NO + "',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
            sql += "  "+NewDocObj.GetWhereCond;
            DB.ExecuteDML(sql, command);

            if (model.ReviseQuotation)
            {
                // A revision marks the source issue as revised.
                sql = "update TK_ILLUSTRATIONHD_POS set REVISED_TAG='Y',LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + _DocObj.GetWhereCond;
                DB.ExecuteDML(sql, command);
            }

            LogHelper.WriteToLog("** New Document Created with Ref. No " + NewDocObj.RefNo, false);
            return NewDocObj;
        }



        #region Edit Functions

        /// <summary>
        /// Deletes one rider row, identified by benefit code within the illustration key.
        /// </summary>
        public static void DeletetRider(IllustrationHeaderDataModel Illustration, IllustrationRiderDataModel rider, OracleCommand command)
        {

            var builder = new StringBuilder(" delete from TK_ILL_POS_RIDERS ");
            builder.Append(DB.GetWhereFromParam(Illustration.GetWhereParams));
            builder.Append(" and BENEFIT_CODE='" + rider.RiderCode + "' ");


            DB.ExecuteDML(builder.ToString(), Illustration.GetWhereParams, command);
        }
        /// <summary>
        /// Deletes every rider row of the illustration through a built DELETE statement instead of
        /// DB.DeleteRecord.
        /// </summary>
        public static void DeleteAllRiders(IllustrationHeaderDataModel Illustration, OracleCommand command)
        {
            var builder = new StringBuilder(" delete from TK_ILL_POS_RIDERS ");
            builder.Append(DB.GetWhereFromParam(Illustration.GetWhereParams));
            DB.ExecuteDML(builder.ToString(), Illustration.GetWhereParams, command);
        }

        /// <summary>
        /// Inserts one rider row. Every value, including numbers, is written as a quoted literal
        /// using default string formatting, and the value order must match the column order built
        /// above. Loading amounts and decision code are not set here; UpdateRider writes them.
        /// </summary>
        public static void InsertRider(IllustrationHeaderDataModel Illustration, IllustrationRiderDataModel rider, OracleCommand command)
        {

            string Sysdate = DBSyntax.GetSysdateSyntax();

            string cols = string.Join(",", IllustrationHeaderUtility.GetPKCols());
            string pkVals = GetPKValsForInsert(Illustration);

            var builder = new StringBuilder("insert into TK_ILL_POS_RIDERS (");
            builder.Append(cols);
            builder.Append(",BENEFIT_CODE");
            builder.Append(",SUM_ASSURED");
            builder.Append(",CONTRIBUTION");
            builder.Append(",RIDER_TERM");
            builder.Append(",PAYMENT_TERM");
            builder.Append(",SA_PERCENT");
            builder.Append(",MONTHLY_AMOUNT");

            builder.Append(",RIDER_RATE");
            builder.Append(",RIDER_NET_RATE");
            builder.Append(",MODE_CONTRIBUTION");
            builder.Append(",MODE_NET_CONTRIBUTION");
            builder.Append(",NET_CONTRIBUTION");


            builder.Append(",CREATION_DATE");
            builder.Append(",CREATED_BY");
            builder.Append(") values (");
            builder.Append(pkVals);
            builder.Append(", '").Append(rider.RiderCode).Append("'");
            builder.Append(", '").Append(rider.RiderSA).Append("'");
            builder.Append(", '").Append(rider.RiderContribution).Append("'");
            builder.Append(", '").Append(rider.RiderTerm).Append("'");
            builder.Append(", '").Append(rider.PaymentTerm).Append("'");
            builder.Append(", '").Append(rider.SAPercent).Append("'");
            builder.Append(", '").Append(rider.MonthlyAmount).Append("'");

            builder.Append(", '").Append(rider.RiderRate).Append("'");
            builder.Append(", '").Append(rider.RiderNetRate).Append("'");
            builder.Append(", '").Append(rider.RiderContributionModal).Append("'");
            builder.Append(", '").Append(rider.RiderNetContributionModal).Append("'");
            builder.Append(", '").Append(rider.RiderNetContribution).Append("'");



            builder.Append(", ").Append(Sysdate);
            builder.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
            builder.Append(")");
            DB.ExecuteDML(builder.ToString(), command);
        }
        /// <summary>
        /// Overwrites a rider's loading amounts, decision code, sum assured and contributions.
        /// Rates are written only when non-zero, so a zero in the model keeps the stored rate.
        /// Numeric values are unquoted and the decision code is quoted.
        /// </summary>
        public static void UpdateRider(IllustrationHeaderDataModel Illustration, IllustrationRiderDataModel rider, OracleCommand command)
        {

            var builder = new StringBuilder("update TK_ILL_POS_RIDERS  ");
            builder.Append("set ANNUAL_LOADING_CONTRIBUTION=").Append(rider.TotalAnnualLoadingContribution).Append(" ");
            builder.Append(", MODE_LOADING_CONTRIBUTION=").Append(rider.TotalModeLoadingContribution).Append(" ");
            builder.Append(", DECISION_CODE='").Append(rider.DecisionCode).Append("' ");

            builder.Append(", SUM_ASSURED=").Append(rider.RiderSA).Append(" ");
            builder.Append(", CONTRIBUTION=").Append(rider.RiderContribution).Append(" ");
            builder.Append(", MODE_CONTRIBUTION=").Append(rider.RiderContributionModal);
            builder.Append(", MODE_NET_CONTRIBUTION=").Append(rider.RiderNetContributionModal).Append(" ");
            if (rider.RiderRate != 0)
                builder.Append(", RIDER_RATE=").Append(rider.RiderRate).Append(" ");
            if (rider.RiderNetRate != 0)
                builder.Append(", RIDER_NET_RATE=").Append(rider.RiderNetRate).Append(" ");



            builder.Append( Illustration.GetWhereCond).Append(" and BENEFIT_CODE=").Append(rider.RiderCode);


            DB.ExecuteDML(builder.ToString(), command);
        }

        /// <summary>
        /// Deletes every row of the illustration from all its tables, children before the header.
        /// It covers the tables CreateDocument copies plus the monthly detail.
        /// </summary>
        public static void DeleteIllustration(IllustrationHeaderDataModel Illustration, OracleCommand command)
        {

            DB.DeleteRecord("IL_POS_MED_DTL_T", Illustration.GetWhereParams, command);
            DB.DeleteRecord("GOAL_SEEK_LOG_T", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_LOADING", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_FUNDS", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_FAP", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_RIDERS", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_BNF_ATT_T", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_POS_BENEFICIARY_T", Illustration.GetWhereParams, command);

            DB.DeleteRecord("TK_ILLUSTRATIONDTL_MONTHLY_T", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILLUSTRATIONDTL_POS", Illustration.GetWhereParams, command);
            DB.DeleteRecord("TK_ILLUSTRATIONHD_POS", Illustration.GetWhereParams, command);

        }


        /// <summary>
        /// Undoes the latest issue. It deletes all rows of the current issue and reopens the
        /// previous one (issue count minus one) by clearing REVISED_TAG and carrying over
        /// CONVERTED_DOC_NO. It then reloads the previous issue and points the linked proposal back
        /// at it. Example: rolling back issue 3 reopens issue 2. Rolling back issue 1 targets issue
        /// 0, and the reload then throws "Document Not Found".
        /// </summary>
        public static IllustrationHeaderDataModel RollbackIllustrationDocument(PostingDataModel model, OracleCommand command)
        {

            IllustrationHeaderDataModel OldIllustration = GetDocObj(model.PostingDocIllustration.ReferenceKey, command);
            FillPostingModel(model, OldIllustration);

            DeleteIllustration(OldIllustration, command);

            String ConvertedDocNo = OldIllustration.ConvertedDocNo;

            OldIllustration.IssueCount = (System.Convert.ToInt32(OldIllustration.IssueCount) - 1) + "";

            var builder = new StringBuilder("update TK_ILLUSTRATIONHD_POS set ");
            builder.Append(" REVISED_TAG=null ");
            builder.Append(" ,CONVERTED_DOC_NO='" + ConvertedDocNo + "' ");
            builder.Append(",LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "  ").Append(OldIllustration.GetWhereCond);

            DB.ExecuteDML(builder.ToString(), command);

            OldIllustration = GetDocObj(OldIllustration.ReferenceKey, command);

            // Keeps the deleted issue's converted document number in memory when the reloaded row
            // has none.
            if (string.IsNullOrEmpty(OldIllustration.ConvertedDocNo))
                OldIllustration.ConvertedDocNo = ConvertedDocNo;

            string BaseDocNo = OldIllustration.RefNo;



            //Set Revise Tag In Policy

            DocumentHeaderModelILAS ProposalModel = OldIllustration.GetProposal(command);

            // Clears the proposal's revise tag and sets its base document number and key to the
            // reopened illustration, matched with the proposal's own key parameters.
            builder = new StringBuilder("update IL_DOC_HEADER_T set IL_REVISE_TAG=null, BASE_DOC_NO='").Append(BaseDocNo).Append("',BASE_DOC_NO_KEY='").Append(OldIllustration.ReferenceKey).Append("',LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax()).Append(" ").Append(DB.GetWhereFromParam(ProposalModel.GetWhereParams));

            DB.ExecuteDML(builder.ToString(), ProposalModel.GetWhereParams, command);

            return OldIllustration;
        }
        #endregion




        #endregion

        /// <summary>
        /// Returns the branch's DEFAULT_COUNTRY using bound parameters, or an empty string when the
        /// branch has no setup row.
        /// </summary>
        public virtual String GetDefaultCountry(String OrgId, String BranchId, OracleCommand command)
        {
            string CountryCode = "";

            OracleParameter[] _params ={
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("BRANCH_ID", BranchId) };

            var builder = new StringBuilder("select DEFAULT_COUNTRY from TK_BRANCH_SETUP_T ").Append(DB.GetWhereFromParam(_params));
            DataTable results = DB.ExecuteQuery(builder.ToString(), _params, command);
            if (results.Rows.Count > 0)
            {
                CountryCode = results.Rows[0]["DEFAULT_COUNTRY"].ToString();
            }
            return CountryCode;
        }
    }
}
