/*
 * Loads spreadsheet rows from an upload DataTable into group health tables, running every
 * statement through the caller's OracleCommand so all work shares one connection. Each public
 * method first turns the JSON in ExtraUploadValues into a key dictionary, pairing COLS with VALS
 * by position, and uses those keys, or a document header read from them, to scope its queries with
 * GetWhereCond. UploadGlobalBenefitContribution writes priced benefit contribution bands, using
 * GetWakalaAmount and GetCommissionAmount, which both read through QueryDocBenefitByPlan.
 * BulkAcceptanceProcess accepts insured items in underwriting and recalculates them, and
 * UploadGHInsuredItems validates and inserts insured persons; any exception stops the upload at
 * the current row.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using System.Globalization;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Transactions;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Inserts one GHAS_BENEFIT_CONTRIBUTION_T row per DataTable row, reading columns by
        /// position: 0 plan code, 1 benefit code, 2 age to, 3 gender, 4 relation, 5 benefit
        /// contribution. A null cell in any of these throws a CustomException and stops the rest of
        /// the upload. OrgId is not read; the organisation comes from the ORG_ID key instead.
        /// </summary>
        public void UploadGlobalBenefitContribution(string OrgId,string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            var cols = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            DocumentHeaderModel record = new DocumentHeaderModel();
            Dictionary<string, string> keys = new Dictionary<string, string>();
            int i = 0;
            // COLS and VALS are parallel arrays, so the value at index i belongs to column i. A
            // repeated column name makes Dictionary.Add throw, and a VALS array shorter than COLS
            // throws an index error.
            foreach (string k in cols.COLS)
            {
                keys.Add(k, cols.VALS[i]);
                i++;
            }
            cols.keys = keys;
            // Every key read below must be present in COLS, or the dictionary lookup throws
            // KeyNotFoundException; ORG_ID and BRANCH_ID must also parse as integers.
            record.OrgId = Convert.ToInt32(cols.keys["ORG_ID"]);
            record.BranchId = Convert.ToInt32(cols.keys["BRANCH_ID"]);
            record.MainProductCode = cols.keys["PRODUCT_CODE"];
            record.SubProductCode = cols.keys["SUB_PRODUCT_CODE"];
            record.InsuType = cols.keys["TAKAFUL_TYPE"];
            record.DocType = cols.keys["DOCUMENT_TYPE"];
            record.DocNo = cols.keys["DOCUMENT_NO"];
            record.RecordType = cols.keys["RECORD_TYPE"];
            record.Year = cols.keys["DOCUMENT_YEAR"];
            record.IssueCount = cols.keys["ISSUE_COUNT"];
            record.EndorsementNo = cols.keys["ENDORSEMENT_NO"];
            record.ApplicationId = cols.keys["APPLICATION_ID"];
            // The header filter is taken once and reused by the delete, the max query and, through
            // the record, the rate lookups, so all of them cover the same document.
            var whereCond = record.GetWhereCond;
            // In replace mode the document's existing bands are removed first, so the maximum read
            // next is 0 and numbering starts again at 1.
            if (!AppendRecords)
            {
                StringBuilder deleteQuery = new StringBuilder("delete from GHAS_BENEFIT_CONTRIBUTION_T ").Append(whereCond);
                DB.ExecuteDML(deleteQuery.ToString(), command);
            }
            // NVL turns the empty-table NULL into 0. New detail codes continue after the highest
            // existing one: with a maximum of 7, three uploaded rows get 8, 9 and 10.
            StringBuilder detailsQry = new StringBuilder("select NVL(MAX(DETAIL_CODE),0)AS MAX_ID from GHAS_BENEFIT_CONTRIBUTION_T ").Append(whereCond);
            int detailCode = Convert.ToInt32(DB.ExecuteQuery(detailsQry.ToString(), command).Rows[0][0].ToString());
            string benefitAgeTo = "";
            string benefitAgeFrom ="";
            string benefitGender = "";
            string benefitRelation = "";
            double benefitContribution =0;
            double wakalaAmount=0;
            double commissionAmount=0;
            double grossContributionAmount=0;

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // The code is incremented before the null checks, so a row that throws has already
                // used its number, but the throw ends the upload anyway.
                detailCode++;

                if (dt.Rows[j][(0)]== DBNull.Value)
                { throw new CustomException("Plan Code not found"); }
                // The same record object is reused for every row; PlanCode and GHBenefitCode are
                // overwritten here so the rate lookups below see the current row's plan and
                // benefit.
                record.PlanCode = dt.Rows[j][(0)].ToString().Trim();

                if (dt.Rows[j][(1)] == DBNull.Value)
                { throw new CustomException("Benefit Code not found"); }
                record.GHBenefitCode = dt.Rows[j][(1)].ToString().Trim();

                if (dt.Rows[j][(2)] == DBNull.Value)
                { throw new CustomException("Age To not found"); }
                benefitAgeTo = dt.Rows[j][(2)].ToString().Trim();
                if (dt.Rows[j][(3)] == DBNull.Value)
                { throw new CustomException("Gender not found"); }
                benefitGender = dt.Rows[j][(3)].ToString().Trim();

                if (dt.Rows[j][(4)] == DBNull.Value)
                { throw new CustomException("Relation not found"); }
                benefitRelation = dt.Rows[j][(4)].ToString().Trim();

                if (dt.Rows[j][(5)] == DBNull.Value)
                { throw new CustomException("Benefit Contribution not found"); }
                benefitContribution = dt.Rows[j][(5)].ToString().Trim().ToDouble();

                // Wakala is charged on the net benefit contribution, and commission is then
                // charged on the gross (contribution plus wakala). Example: contribution 1000 at
                // 10% wakala gives 100, gross 1100, and 5% commission on that gives 55.
                wakalaAmount = GetWakalaAmount(record, benefitContribution, command);

                grossContributionAmount = wakalaAmount + benefitContribution;

                commissionAmount = GetCommissionAmount(record, grossContributionAmount,command);

                // The lower age bound comes from PreviousAgeTo, given this row's gender, relation
                // and upper age. Rows earlier in this same upload have already been inserted
                // through the same command before this call.
                benefitAgeFrom = PreviousAgeTo(record, benefitGender, benefitRelation, benefitAgeTo, command).ToString();

                // The header key parameters come first, then one parameter per column. The insert
                // statement is built from the parameter names, so each name must match a column of
                // GHAS_BENEFIT_CONTRIBUTION_T.
                List<OracleParameter> paramList = record.GetWhereParamsList;

                paramList.Add(new OracleParameter("PLAN_CODE", record.PlanCode));
                paramList.Add(new OracleParameter("GH_BENEFIT_CODE", record.GHBenefitCode));
                paramList.Add(new OracleParameter("DETAIL_CODE", detailCode));
                paramList.Add(new OracleParameter("AGE_FROM", benefitAgeFrom));
                paramList.Add(new OracleParameter("AGE_TO", benefitAgeTo));
                paramList.Add(new OracleParameter("GENDER", benefitGender));
                paramList.Add(new OracleParameter("RELATION", benefitRelation));
                paramList.Add(new OracleParameter("BEN_CONTRIBUTION", benefitContribution));
                paramList.Add(new OracleParameter("WAKALA_AMOUNT", wakalaAmount));
                paramList.Add(new OracleParameter("COMMISSION_AMOUNT", commissionAmount));
                paramList.Add(new OracleParameter("GROSS_CONTRIBUTION_AMOUNT", grossContributionAmount));
                paramList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                paramList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                String insertQry = DB.GetInsertQueryFromParam("GHAS_BENEFIT_CONTRIBUTION_T", paramList.ToArray());
                ExecuteQuery(insertQry, paramList.ToArray(), command);
            }
        }

        /// <summary>
        /// Returns BenContribution times the document's WAKALA_PERCENTAGE for the record's current
        /// plan and benefit, divided by 100. If no benefit row matches, the rate stays 0 and so
        /// does the result; if several match, the first row returned is used.
        /// </summary>
        public double GetWakalaAmount(DocumentHeaderModel record,double BenContribution, OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select WAKALA_PERCENTAGE from GHAS_DOC_BENEFIT_T  ");
            qry.Append(record.GetWhereCond);
            // These placeholders are filled by QueryDocBenefitByPlan, which binds by name from
            // record.PlanCode and record.GHBenefitCode.
            qry.Append(" AND PLAN_CODE=:PLAN_CODE");
            qry.Append(" AND GH_BENEFIT_CODE=:GH_BENEFIT_CODE");
            DataTable dtDesc = QueryDocBenefitByPlan(qry.ToString(), record, command);
            double wakalaCost = 0;
            if (dtDesc.Rows.Count > 0)
                wakalaCost = Convert.ToDouble(dtDesc.Rows[0][0].ToString());
            double wakalaAmount = (BenContribution * wakalaCost) / 100;
            return wakalaAmount;
        }

        /// <summary>
        /// Same lookup as GetWakalaAmount but with COMMISSION_PERCENTAGE, applied to the gross
        /// contribution: 1100 at 5 gives 55. A missing benefit row gives 0.
        /// </summary>
        public double GetCommissionAmount(DocumentHeaderModel record, double grossContribution, OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select COMMISSION_PERCENTAGE from GHAS_DOC_BENEFIT_T  ");
            qry.Append(record.GetWhereCond);
            qry.Append(" AND PLAN_CODE=:PLAN_CODE");
            qry.Append(" AND GH_BENEFIT_CODE=:GH_BENEFIT_CODE");
            DataTable dtDesc = QueryDocBenefitByPlan(qry.ToString(), record, command);
            double CommissionPer = 0;
            if (dtDesc.Rows.Count > 0)
                CommissionPer = Convert.ToDouble(dtDesc.Rows[0][0].ToString());
            double commissionAmount = (grossContribution * CommissionPer) / 100;
            return commissionAmount;
        }

        /// <summary>
        /// Runs a select that uses the :PLAN_CODE and :GH_BENEFIT_CODE placeholders on the caller's
        /// connection and returns all matching rows. A separate command is created so the caller's
        /// command text and parameters stay untouched.
        /// </summary>
        private DataTable QueryDocBenefitByPlan(string sql, DocumentHeaderModel record, OracleCommand command)
        {
            using (OracleCommand cmd = new OracleCommand(sql, command.Connection))
            {
                // BindByName makes the parameters match placeholders by name instead of by order,
                // so the SQL can place them anywhere.
                cmd.BindByName = true;
                cmd.Parameters.Add(new OracleParameter("PLAN_CODE", record.PlanCode));
                cmd.Parameters.Add(new OracleParameter("GH_BENEFIT_CODE", record.GHBenefitCode));
                DataTable result = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
                {
                    adapter.Fill(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Accepts each uploaded certificate in underwriting at the standard decision. Columns are
        /// read by header name: Cert Id, Effective Date, Occupation Class, Age, Smoker Type and
        /// Gender. The document header is loaded once by REF_NO and then changed row by row, so
        /// values set for one row remain until the next row replaces them.
        /// </summary>
        public void BulkAcceptanceProcess(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command) //Underwriting Bulk upload
        {

            DocumentEntryService serviceObj = new DocumentEntryService();
            InsuredCalculationService insuredCalculationService = new InsuredCalculationService();
            var cols = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);

            DocumentHeaderModel record = new DocumentHeaderModel();

            Dictionary<string, string> keys = new Dictionary<string, string>();
            int i = 0;
            foreach (string k in cols.COLS)
            {
                keys.Add(k, cols.VALS[i]);
                i++;
            }
            cols.keys = keys;

            // The "O" argument and the trailing false and 0 are passed as they stand; the returned
            // header supplies the filter and keys for all later statements.
            DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(cols.ORG_ID, cols.BRANCH_ID, cols.REF_NO, "O", command, false, 0);

            foreach (DataRow row in dt.Rows)
            {
                List<InsuredPersonDataModel> entriesList = new List<InsuredPersonDataModel>();
                // The item number, effective date and occupation class are placed on the shared
                // header before the benefits query, because the query selects the benefits of that
                // item.
                docHeader.ItemNo = row["Cert Id"].ToString().ToInt32();
                docHeader.EffectiveDate = row["Effective Date"].ToString();
                docHeader.OccupationalClass = row["Occupation Class"].ToString();
                DataTable dtItemInsuBenefits = serviceObj.GetDocInsuredBenefitsUW(docHeader);
                // Each benefit of the item is updated through UpdateUWDocBenefit and also turned
                // into an entry for the recalculation below; BenefitCode is set on the header
                // first so the update targets this benefit.
                foreach (DataRow benefitRow in dtItemInsuBenefits.Rows)
                {
                    docHeader.BenefitCode = benefitRow["BENEFIT_CODE"].ToString();
                    serviceObj.UpdateUWDocBenefit(docHeader, command);

                    InsuredPersonDataModel insuredPersonModel = new InsuredPersonDataModel();
                    insuredPersonModel.ITEM_NO = docHeader.ItemNo;
                    insuredPersonModel.DECISION_CODE = "standard";
                    insuredPersonModel.BENEFIT_CODE = docHeader.BenefitCode.ToInt32();
                    // Blank rates and sums count as 0 instead of failing conversion; the same
                    // SUM_ASSURED value fills both the actual and changed sum assured. Example: a
                    // blank UW_LOADING_RATE gives 0, and "2.5" gives 2.5.
                    insuredPersonModel.UW_LOADING_RATE = String.IsNullOrEmpty(benefitRow["UW_LOADING_RATE"].ToString()) ? 0 : Convert.ToDouble(benefitRow["UW_LOADING_RATE"].ToString());
                    insuredPersonModel.ITEM_OVERAGE_WAKALA_RATE = string.IsNullOrEmpty(benefitRow["WAKALA_FEE"].ToString()) ? 0 : Convert.ToDouble(benefitRow["WAKALA_FEE"].ToString());
                    insuredPersonModel.ACTUAL_SA = string.IsNullOrEmpty(benefitRow["SUM_ASSURED"].ToString()) ? 0 : Convert.ToDouble(benefitRow["SUM_ASSURED"].ToString());
                    insuredPersonModel.CHANGED_SA = string.IsNullOrEmpty(benefitRow["SUM_ASSURED"].ToString()) ? 0 : Convert.ToDouble(benefitRow["SUM_ASSURED"].ToString());
                    insuredPersonModel.ITEM_AGE = row["Age"].ToString().ToInt32();
                    insuredPersonModel.SMOKER_TYPE = row["Smoker Type"].ToString();
                    insuredPersonModel.Gender = row["Gender"].ToString();
                    insuredPersonModel.EffectiveDate = row["Effective Date"].ToString();
                    insuredPersonModel.Observation = benefitRow["OBSERVATION"].ToString();
                    entriesList.Add(insuredPersonModel);
                }

                // The item is recalculated once, with all of its benefit entries together, before
                // its underwriting status is updated.
                insuredCalculationService.ReCalculateItems(docHeader.OrgId, docHeader.BranchId, docHeader.RefNo, docHeader.IssueCount, docHeader.OccupationalClass, entriesList.ToArray(), command);

                // Sets UW_STATUS to 'N' and stamps COMPLETION_DATE on the item's medical rows. The
                // item number is written into the SQL text instead of being bound.
                StringBuilder updMemQry = new StringBuilder("update GLAS_DOC_MED_DTL_T set UW_STATUS='N',COMPLETION_DATE=SYSDATE ").Append(docHeader.GetWhereCond).Append(string.Format(" and ITEM_NO={0}",
                            docHeader.ItemNo));
                DB.ExecuteDML(updMemQry.ToString(), command);

                // The same medical rows are then read back so each UW_CODE can have its child rows
                // set to 'W'; an item without medical rows skips that step.
                updMemQry = new StringBuilder("select * from GLAS_DOC_MED_DTL_T ").Append(docHeader.GetWhereCond).Append(string.Format(" and ITEM_NO={0}",
                             docHeader.ItemNo));
                DataTable dtMembers = DB.ExecuteQuery(updMemQry.ToString(), command);
                foreach (DataRow row1 in dtMembers.Rows)
                {
                    String UwCode = row1["UW_CODE"].ToString();

                    updMemQry = new StringBuilder("update GLAS_DOC_MED_DTL_CHLD_T set UW_STATUS='W' ").Append(docHeader.GetWhereCond).Append(string.Format(" and ITEM_NO={0}",
                                docHeader.ItemNo));
                    updMemQry.Append(" and UW_CODE=" + UwCode);
                    DB.ExecuteDML(updMemQry.ToString(), command);
                }
            }
        }

        /// <summary>
        /// Inserts one insured person per DataTable row whose First Name is filled; rows with an
        /// empty First Name are skipped and use no item number. Columns are read by header name,
        /// dates must be dd/MM/yyyy, and a missing Date of Birth or CNIC throws with the person's
        /// first name. The document header is found by REF_NO and APPLICATION_ID.
        /// </summary>
        public void UploadGHInsuredItems(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            DocumentEntryService serviceObj = new DocumentEntryService();

            var cols = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);

            Dictionary<string, string> keys = new Dictionary<string, string>();
            int i = 0;
            foreach (string k in cols.COLS)
            {
                keys.Add(k, cols.VALS[i]);
                i++;
            }
            cols.keys = keys;

            DocumentHeaderModel docHeader = new InsuredItemsUploadService().GetDocObj(cols.ORG_ID, cols.BRANCH_ID, cols.REF_NO, "O", command,false,cols.APPLICATION_ID);
            InsuredCalculationService insuredCalculationService = new InsuredCalculationService();
            var whereCondition = docHeader.GetWhereCond;
            // In replace mode the item-level data linked to the document goes through
            // DeleteItemData before the insured items themselves are deleted.
            if (!AppendRecords)
            {
                insuredCalculationService.DeleteItemData(whereCondition, command);

                StringBuilder sb = new StringBuilder("delete from GLAS_DOC_INSURED_ITEMS_T ").Append(whereCondition);
                DB.ExecuteDML(sb.ToString(), command);
            }

            // New item numbers continue from the document's current maximum: with a maximum of 12,
            // the next three named rows get 13, 14 and 15.
            int itemNo = new InsuredItemsUploadService().GetMaxItemNo(docHeader, command);
            ProductSetupDataModel productInfo = ProductSetupService.GetProductInfo(docHeader, command);
            string ageBasis = productInfo.AGE_BASIS;
            string calculationAgeType = productInfo.CALCULATION_AGE_TYPE;

            CultureInfo provider = new CultureInfo("en-US");
            // Starts with the CNICs already on the document. Each accepted CNIC is added to this
            // list, so a repeat inside the file is rejected as well as one already stored.
            List<string> insuredCNIC = insuredCalculationService.GetAlreadyEnteredCNIC(docHeader, command);
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                {
                    DataRow rowValue = dt.Rows[row];
                    if (!String.IsNullOrEmpty(rowValue["First Name"].ToString()))
                    {
                        itemNo++;
                        RowCounter++;
                        string[] format = { "dd/mm/yyyy" };
                        string DOBstr = rowValue["Date of Birth"].ToString();

                        IFormatProvider culture = System.Globalization.CultureInfo.InvariantCulture;

                        DateTime DateOfBirth = new DateTime();
                        if (!String.IsNullOrEmpty(DOBstr))
                        {
                            // ToDateTime returns a nullable date here; if the text does not parse
                            // to a value, .Value throws and the upload stops.
                            DateOfBirth = DOBstr.ToDateTime("dd/MM/yyyy").Value;
                        }
                        else
                        {
                            throw new CustomException("Can not insert null in Date of Birth for " + rowValue["First Name"].ToString());
                        }

                        string CNICIssueDateStr = rowValue["CNIC Issue Date"]?.ToString();

                        DateTime CNICIssueDate = new DateTime();
                        if (!String.IsNullOrEmpty(CNICIssueDateStr))
                        {
                            CNICIssueDate = CNICIssueDateStr.ToDateTime("dd/MM/yyyy").Value;
                        }

                        string CNICExpiryDateStr = rowValue["CNIC Expiry Date"].ToString();

                        DateTime CNICExpiryDate = new DateTime();
                        if (!String.IsNullOrEmpty(CNICExpiryDateStr))
                        {
                            CNICExpiryDate = CNICExpiryDateStr.ToDateTime("dd/MM/yyyy").Value;
                        }


                        string cnicNo = rowValue["CNIC"].ToString();
                        if (string.IsNullOrEmpty(cnicNo))
                        {
                            throw new CustomException("Can not insert null in CNIC for " + rowValue["First Name"].ToString());
                        }
                        // The relation code that means the employee is looked up for the
                        // organisation, and each row is compared with it to tell employees from
                        // dependants.
                        int SelfRelationCode = DocHeaderUtility.GetRelationCodeForSelfRelation(cols.ORG_ID.ToString(), command);
                        InsuredPersonDataModel obj = new InsuredPersonDataModel()
                        {
                            ITEM_NO = itemNo,
                            FirstName = rowValue["First Name"].ToString(),
                            Gender = rowValue["Gender"].ToString(),
                            NationalityCode = rowValue["Nationality"].ToString().PadLeft(3, '0'),
                            PlanCode = rowValue["Plan Code"].ToString(),
                            PersonalId = rowValue["Personal Id"].ToString(),
                            CNICNo = rowValue["CNIC"].ToString(),
                            CNICIssueDate = CNICIssueDateStr,
                            CNICExpiryDate = CNICExpiryDateStr,
                            Relation = rowValue["Relation Code"].ToString(),
                            DateOfBirth = DateOfBirth.ToString("dd/MM/yyyy"),
                            MaritalStatus = rowValue["Marital Status"].ToString(),
                            ItemBranchId = rowValue["Branch Id"].ToString()
                        };
                        String benEffectiveDateStr = rowValue["Effective Date"]?.ToString();
                        DateTime benEffectiveDate = new DateTime();
                        if (!String.IsNullOrEmpty(benEffectiveDateStr))
                        {
                            benEffectiveDate = benEffectiveDateStr.ToDateTime("dd/MM/yyyy").Value;
                            obj.EffectiveDate = benEffectiveDate.ToString("dd/mm/yyyy");
                        }
                        // When an effective date is given it is checked against the document, and
                        // a dependant's date is also checked against the employee with the same
                        // Personal Id.
                        if (benEffectiveDateStr != "")
                        {
                            insuredCalculationService.ValidateEffectiveDate(obj.ITEM_NO.ToString()??"", benEffectiveDate, docHeader);
                            if (obj.Relation != SelfRelationCode.ToString())
                            {
                                insuredCalculationService.ValidateDependentAndEmployeeEffectiveDate(obj.ITEM_NO.ToString(), SelfRelationCode, obj.PersonalId, benEffectiveDate, docHeader, command);
                            }

                            obj.EffectiveDate = benEffectiveDate.ToString("dd/MM/yyyy");
                        }

                        // Age is worked out from the date of birth string just stored in
                        // dd/MM/yyyy form.
                        obj.ITEM_AGE = DocHeaderUtility.CalculateAge(obj.DateOfBirth);

                        // The folio number depends on the relation and Personal Id, so an employee
                        // and their dependants can be grouped under one folio.
                        obj.FOLIO_NO = DocHeaderUtility.GetMaxFolioNo(docHeader, obj.Relation, obj.PersonalId, command);

                        // Bank, salary, designation, contact and joining date are read only for
                        // the employee row; dependant rows leave them unset.
                        if (obj.Relation == SelfRelationCode.ToString())
                        {
                            obj.BankName = rowValue["Bank Name"].ToString();
                            obj.AccountNumber = rowValue["Account No"].ToString();
                            obj.Salary = rowValue["Salary"].ToString();
                            obj.DesignationCode = rowValue["Designation"].ToString();
                            obj.ContactNo = rowValue["Contact"].ToString();
                            obj.EmailAddress = rowValue["Email Address"].ToString();
                            string joiningDateStr = rowValue["Joining Date"].ToString();
                            DateTime JoiningDate = new DateTime();
                            if (!String.IsNullOrEmpty(joiningDateStr))
                            {
                                JoiningDate = joiningDateStr.ToDateTime("dd/MM/yyyy").Value;
                                obj.JoiningDate = JoiningDate.ToString("dd/MM/yyyy");
                            }
                        }
                        if (!String.IsNullOrEmpty(obj.FirstName))
                        {
                            if (CNICExpiryDateStr != "") obj.CNICExpiryDate = CNICExpiryDate.ToString("dd/MM/yyyy");
                            try
                            {
                                // A Status of "E" makes the row use the item number given in the
                                // file instead of the next generated one.
                                if (rowValue["Status"] != DBNull.Value)
                                    obj.ItemStatus = rowValue["Status"].ToString();
                                if (obj.ItemStatus == "E")
                                {
                                    obj.ITEM_NO = Convert.ToInt32(rowValue["Item No"].ToString());
                                    
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            // For these alteration types the row must name an existing item
                            // through Item No, which then becomes the item number; a blank or
                            // unknown Item No throws. For other types, the CNIC duplicate check
                            // applies instead.
                            if (docHeader.AlterationType == "FINANCIAL" || docHeader.AlterationType == "ALT_NF")
                            {
                                String csertid = rowValue["Item No"].ToString();
                                if (!String.IsNullOrEmpty(csertid))
                                {
                                    if (insuredCalculationService.isAlreadyEnteredItem(csertid, docHeader, command))
                                    { obj.ITEM_NO = Convert.ToInt32(csertid); }
                                    else
                                    { throw new CustomException("Cert id not found"); }
                                }
                                else
                                { throw new CustomException("Cert id can't be null"); }
                               
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(obj.CNICNo))
                                {
                                    if (insuredCNIC.Contains(obj.CNICNo))
                                        throw new CustomException("Duplicate CNIC No. " + obj.CNICNo + " found ");
                                    else
                                        insuredCNIC.Add(obj.CNICNo);
                                }
                                
                            }
                            // For financial alterations the personal details are replaced with
                            // those stored on the policy for this item, so the file's values for
                            // these fields are not used; if no policy row is found, the file's
                            // values stay.
                            if (docHeader.IsAlterationTypeFinancial)
                            {
                                // The header's ItemNo is set first because the policy lookup
                                // selects by it.
                                docHeader.ItemNo = obj.ITEM_NO;
                                DataTable dt_Persons = serviceObj.GetDocInsuredPersonsFromPolicy(docHeader);
                                if (dt_Persons.Rows.Count > 0)
                                {
                                    DataRow row1 = dt_Persons.Rows[0];
                                    obj.FirstName = row1["FIRST_NAME"].ToString();
                                    obj.NationalityCode = row1["NATIONALITY_CODE"].ToString().PadLeft(3, '0');
                                    obj.PersonalId = row1["PERSONAL_ID"].ToString();
                                    obj.CNICNo = row1["CNIC_NO"].ToString();
                                    obj.CNICIssueDate = row1["CNIC_ISSUE_DATE"].ToString();
                                    obj.CNICExpiryDate = row1["CNIC_EXPIRY_DATE"].ToString();
                                    obj.BankName = row1["BANK_NAME"].ToString();
                                    obj.AccountNumber = row1["ACCOUNT_NO"].ToString();
                                    obj.ItemBranchId = row1["BRANCH_ID"].ToString();
                                    obj.Salary = row1["SALARY"].ToString();
                                    obj.DesignationCode = row1["DESIGNATION_CODE"].ToString();
                                    obj.ContactNo = row1["EMPLOYEE_CONTACT"].ToString();
                                    obj.EmailAddress = row1["EMPLOYEE_EMAIL_ADDRESS"].ToString();
                                    obj.JoiningDate = row1["JOINING_DATE"].ToString();
                                    
                                }
                            }
                            
                            // The checks run in this order and each one may throw, which stops the
                            // upload before this person is inserted; InsertItem runs only after
                            // all of them pass.
                            DocHeaderUtility.ValidateRelationGender(docHeader, obj, command);
                            DocHeaderUtility.ValidateSpouseSelfGender(docHeader, obj, command);
                            DocHeaderUtility.ValidateSpouseMaritalStatus(docHeader, obj, command);
                            DocHeaderUtility.ValidateDuplicateRelationEntries(docHeader, obj, command);
                            DocHeaderUtility.DependentToSelfValidation(docHeader, obj, command);
                            DocHeaderUtility.InsertItem(docHeader, obj, command);

                        }
                    }

                }
            }


        }
    }
}
