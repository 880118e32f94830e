/*
 * Loads the rows of an uploaded DataTable into Oracle tables through the caller's command, with
 * one method for each kind of upload. The monthly insured-items path first resolves a document
 * header from JSON posting values. It can clear the document's existing items, then checks each
 * row (required fields, duplicate CNIC, branch, age limit, effective date) before inserting it
 * with an item number. The two parameter-setup paths write rows into GEN_PARAM_SETUP_DTL_T under
 * an organization, application and setup key. Each deletes that key's rows first unless records
 * are appended, then numbers new rows upward from the current highest CODE read through
 * GetMaxSetupCode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
       
        /// <summary>
        /// All reads and writes go through the supplied command. AppendRecords false replaces the
        /// document's items and true adds to them. OrgId is not read; the organization comes from
        /// the posting JSON instead.
        /// </summary>
        public void UploadInsuredItemsMonthly(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel postingDataModel = JsonConvert.DeserializeObject<PostingDataModel>(ExtraUploadValues);
            Dictionary<string, string> dd = new Dictionary<string, string>();
            int i = 0;
            // Pairs COLS and VALS by position into the keys dictionary. Dictionary.Add throws on a
            // repeated column name, and a VALS list shorter than COLS throws an index error.
            foreach (var col in postingDataModel.COLS)
            {
                dd.Add(col, postingDataModel.VALS[i]);
                i = i + 1;
            }
            postingDataModel.keys = dd;
            // Loads the header for the posting's organization, branch and reference number; its
            // GetWhereCond clause scopes every later delete and query in this method.
            DocumentHeaderModel documentHeaderModel = new InsuredItemsUploadService().GetDocObj(postingDataModel.ORG_ID, postingDataModel.BRANCH_ID, postingDataModel.REF_NO, "O", command);
            InsuredCalculationService insuredCalculationService = new InsuredCalculationService();
            string wherecond = documentHeaderModel.GetWhereCond;
            if (!AppendRecords)
            {
                // Replace mode clears the item data and the monthly item rows with the same where
                // clause. This runs before the highest item number is read, so numbering reflects
                // the emptied tables.
                insuredCalculationService.DeleteItemData(wherecond, command);
                //Mothly
                StringBuilder Sqldelmonthly = new StringBuilder("delete from GLAS_DOC_INS_ITEMS_MONTHLY_T ").Append(wherecond);
                DB.ExecuteDML(Sqldelmonthly.ToString(), command);
            }
            int itemno = new InsuredItemsUploadService().GetMaxItemNo(documentHeaderModel, command);

            // Without an open policy month the upload stops before any row is processed. The month
            // found is stored on the header as MonthId before the header is passed to the product
            // lookup and the inserts.
            int? OpenPolicyMonth = DocHeaderUtility.GetOpenPolicyMonth(documentHeaderModel, command);
            if (!OpenPolicyMonth.IsValidNumber())
            {
                throw new CustomException("No Open Policy Month found. Please open Policy Month.");

            }
            documentHeaderModel.MonthId = OpenPolicyMonth.ToString() ?? "";
            ProductSetupDataModel setupDataModel = ProductSetupService.GetProductInfo(documentHeaderModel, command);

            var AgeBasis = setupDataModel.AGE_BASIS;
            var AgeBasisValue = setupDataModel.CALCULATION_AGE_TYPE;
            // Every date cell is parsed with en-US culture, so 03/04/1990 is read month first as 4
            // March 1990 and later written dd/MM/yyyy as 04/03/1990.
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
            // Starts from the CNICs GetAlreadyEnteredCNIC returns for this header and grows with
            // each accepted row, so a CNIC that is repeated or already in the list stops the
            // upload.
            var alreadyList = insuredCalculationService.GetAlreadyEnteredCNIC(documentHeaderModel, command);
            for (int row1 = 0; row1 < dt.Rows.Count; row1++)
            {
                // Counted before any check, so a row skipped later for a blank first name still
                // advances the counter.
                RowCounter++;

                DataRow row = dt.Rows[row1];
                var tempDOB = row["Date of Birth"].ToString();
                // An empty cell leaves the date at DateTime's default of 01/01/0001. Later the
                // text variable, not the DateTime, decides whether the date is copied to the
                // person.
                DateTime birthDate = new DateTime();
                if (!string.IsNullOrEmpty(tempDOB)) 
                {
                    birthDate = Convert.ToDateTime(tempDOB, provider);
                }
                var tempJoinDate = row["Joining Date"].ToString();
                DateTime joiningDate = new DateTime();
                if (!string.IsNullOrEmpty(tempJoinDate))
                    joiningDate = Convert.ToDateTime(tempJoinDate, provider);

                var tempEffectiveDate = row["Effective Date"].ToString();
                DateTime EffectiveDate = new DateTime();
                if (!string.IsNullOrEmpty(tempEffectiveDate))
                {
                    EffectiveDate = Convert.ToDateTime(tempEffectiveDate, provider);
                }
                DateTime retirementDate = new DateTime();
                var tempRetirementDOB = row["Retirement Date"].ToString();
                if (tempRetirementDOB != "")
                {
                    retirementDate = Convert.ToDateTime(tempRetirementDOB, provider);
                }
                var temprCnicIssueDate = row["CNIC Issue Date"].ToString();
                DateTime cnicissueDate = new DateTime();
                if (!string.IsNullOrEmpty(temprCnicIssueDate))
                    cnicissueDate = Convert.ToDateTime(temprCnicIssueDate, provider);
                var temrCnicExDate = row["CNIC Expiry Date"].ToString();

                DateTime cnicexpiryDate = new DateTime();
                if (!string.IsNullOrEmpty(temrCnicExDate))
                    cnicexpiryDate = Convert.ToDateTime(temrCnicExDate, provider);

                // Smoker type and CNIC are checked before the blank-first-name skip below, so a
                // row missing either one stops the whole upload even if its first name is blank.
                var SmokerType = row["Smoker Type"].ToString();
                if (string.IsNullOrEmpty(SmokerType))
                {
                    throw new CustomException("Can not insert null in smoker type for " + row["First Name"].ToString());
                }
                var CNIC = row["CNIC No"].ToString();
                if (string.IsNullOrEmpty(CNIC))
                {
                    throw new CustomException("Can not insert null in CNIC for " + row["First Name"].ToString());
                }
                // "NA" marks a CNIC with no monthly item yet. Any other value is parsed as the
                // existing item number, which the row reuses instead of taking itemno.
                var alreadyEntered_Item = insuredCalculationService.getAlreadyEnteredItemMonthly(CNIC, documentHeaderModel, command);
                int currentItemNumber = itemno;
                if (alreadyEntered_Item != "NA")
                    currentItemNumber = Convert.ToInt32(alreadyEntered_Item);

                // Nationality code is left-padded with zeros to three characters, so 7 becomes
                // 007. PersonalId is read from the column named "Perosnal Id", and the sheet
                // header must carry that exact name.
                InsuredPersonDataModel person = new InsuredPersonDataModel
                {
                    ITEM_NO = currentItemNumber,
                    FirstName = row["First Name"].ToString(),
                    LastName = row["Last Name"].ToString(),
                    FatherName = row["Father Name"].ToString(),
                    Gender = row["Gender"].ToString(),
                    NationalityCode = row["Nationality Code"].ToString().PadLeft(3, '0'),
                    DesignationCode = row["Designation Code"].ToString(),
                    CategoryCode = row["Category Code"].ToString(),
                    ItemBranchId = row["Item Branch"].ToString(),
                    Salary = row["Salary"].ToString(),
                    SumCovered = row["Sum Covered"].ToString(),
                    PersonalId = row["Perosnal Id"].ToString(),
                    SmokerType = row["Smoker Type"].ToString(),
                    EmailAddress = row["Employee Email Address"].ToString(),
                    ContactNo = row["Employee Contact"].ToString(),
                    CNICNo = row["CNIC No"].ToString(),
                    OccupationalClass = row["Occupational Class"].ToString(),
                    UWMandatoryFlag = row["UW Mandatory"].ToString()
                };

                if (string.IsNullOrEmpty(person.FirstName))
                {
                    continue;
                }
                // CNICNo always holds text here, because the empty-CNIC check above has already
                // thrown for a blank value.
                if (!string.IsNullOrEmpty(person.CNICNo))
                {
                    if (alreadyList.Contains(person.CNICNo))
                        throw new CustomException("Duplicate CNIC No. " + person.CNICNo + " found in the same month.");
                    else
                        alreadyList.Add(person.CNICNo);
                }
                if (string.IsNullOrEmpty( person.ItemBranchId))
                {
                    throw new CustomException("Branch Code Not be Null");
                }
                // A new document measures age at the commencement date. An alteration that adds
                // insured persons measures a new CNIC at its effective date. Any other alteration,
                // or a CNIC already on file, takes the age from the current monthly record under
                // the original where clause.
                if (!string.IsNullOrEmpty(tempDOB))
                {
                    // CommDate is parsed as dd/MM/yyyy, and Value throws if that parse gives no
                    // date.
                    DateTime commDate = documentHeaderModel.CommDate.ToDateTime("dd/MM/yyyy").Value;
                    person.DateOfBirth = birthDate.ToString("dd/MM/yyyy");
                    if (documentHeaderModel.IsAlteration)
                    {
                        if (documentHeaderModel.IsAlterationTypeAdditionOfInsuredPerson && alreadyEntered_Item=="NA")
                            person.ITEM_AGE = (int)insuredCalculationService.GetItemAge(birthDate, EffectiveDate,
                                AgeBasis, AgeBasisValue);
                        else
                            person.ITEM_AGE = (int)insuredCalculationService.GetItemAgeFromCurrentRecordMonthly(person.ITEM_NO+"",
                             documentHeaderModel.GetOriginalWhereCond);

                    }

                    else
                        person.ITEM_AGE = (int)insuredCalculationService.GetItemAge(birthDate, commDate, AgeBasis,
                            AgeBasisValue);
                }
                else
                {
                    // With no date of birth, the same age rules run on the default birth date, and
                    // DateOfBirth is stored as 01/01/0001.
                    DateTime commDate2 = documentHeaderModel.CommDate.ToDateTime("dd/MM/yyyy").Value;
                    person.DateOfBirth = birthDate.ToString("dd/MM/yyyy");
                    if (documentHeaderModel.IsAlteration)
                    {
                        if (documentHeaderModel.IsAlterationTypeAdditionOfInsuredPerson && alreadyEntered_Item == "NA")
                            person.ITEM_AGE = (int)insuredCalculationService.GetItemAge(birthDate, EffectiveDate, AgeBasis, AgeBasisValue);
                        else
                            person.ITEM_AGE = (int)insuredCalculationService.GetItemAgeFromCurrentRecordMonthly(person.ITEM_NO + "",
                            documentHeaderModel.GetOriginalWhereCond);

                    }

                    else
                        person.ITEM_AGE = (int)insuredCalculationService.GetItemAge(birthDate, commDate2, AgeBasis,
                            AgeBasisValue);
                }
                ///ADD CONDITION ITEM_AGE MONTHLY
                int MaxAgeLimit = 0;
                // The limit is re-read from the header for every row. NVL turns a missing limit
                // into 0, and when no header row is found MaxAgeLimit also stays 0.
                StringBuilder strMax = new StringBuilder("select " + DBSyntax.NVL + "(MAX_AGE_LIMIT, 0) MAX_AGE_LIMIT from TK_DOC_HEADER_T  ").Append(documentHeaderModel.GetWhereCond);
                DataTable dtt = DB.ExecuteQuery(strMax.ToString(), command);
                if (dtt.Rows.Count > 0)
                {
                    DataRow maxAgeRecord = dtt.Rows[0];
                    MaxAgeLimit = Convert.ToInt32(maxAgeRecord["MAX_AGE_LIMIT"].ToString());
                }
                // The limit applies to new documents and to alterations that add insured persons;
                // other alterations skip it. With a limit of 60, age 61 fails on a new document
                // but passes a non-addition alteration. A limit of 0 rejects any positive age in
                // the checked cases.
                if (person.ITEM_AGE > MaxAgeLimit && !documentHeaderModel.IsAlteration)
                {
                    throw new CustomException("Member Age Greater Than Limit");
                }
                else if (person.ITEM_AGE > MaxAgeLimit && documentHeaderModel.IsAlteration && documentHeaderModel.IsAlterationTypeAdditionOfInsuredPerson)
                {
                    throw new CustomException("Member Age Greater Than Limit");
                }


                if (tempJoinDate != "") person.JoiningDate = joiningDate.ToString("dd/MM/yyyy");
                // The effective date is checked against the item number before it is stored. The
                // other optional dates are only formatted dd/MM/yyyy when their cell was not
                // empty.
                if (tempEffectiveDate != "")
                {
                    insuredCalculationService.ValidateEffectiveDate(person.ITEM_NO+"", EffectiveDate, documentHeaderModel);
                    person.EffectiveDate = EffectiveDate.ToString("dd/MM/yyyy");

                }
                if (tempRetirementDOB != "") person.RetirementDate = retirementDate.ToString("dd/MM/yyyy");
                if (temprCnicIssueDate != "") person.CNICIssueDate = cnicissueDate.ToString("dd/MM/yyyy");
                if (temrCnicExDate != "") person.CNICExpiryDate = cnicexpiryDate.ToString("dd/MM/yyyy");
                // Only new CNICs advance itemno. Starting at 10, rows for a new CNIC, an existing
                // CNIC stored as item 4, and another new CNIC get 10, 4 and 11.
                DocHeaderUtility.InserInsuredtItemMonthly(documentHeaderModel, person, command);
                if (alreadyEntered_Item == "NA") itemno++;

            }

        }
            
        public void UploadTakafulRatesSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
	
			    // Both ids stay "0" when ExtraUploadValues is null, empty or "0".
			    string applicationId = "0";
                string setupId = "0";
			    if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0" )
			    {
				    // The value is a comma-separated list. Position 0 is the application id and
				    // position 2 the setup id; position 1 is not read. A list with fewer than
				    // three items throws an index error.
				    string[] vals = ExtraUploadValues.Split(',');
                    applicationId = vals[0];
                    setupId = vals[2];
			    }

                // Deleting needs both replace mode and an application id other than "0", so a call
                // without ids never clears rows and only adds to them.
                if (!AppendRecords && applicationId != "0")
                {
                    OracleParameter[] whereParam = new OracleParameter[3];
                    whereParam[0] = new OracleParameter("ORG_ID", OrgId);
                    whereParam[1] = new OracleParameter("APPLICATION_ID", applicationId);
                    whereParam[2] = new OracleParameter("SETUP_ID", setupId);

                    DB.DeleteRecord("GEN_PARAM_SETUP_DTL_T", whereParam, command);
                }

                StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CODE),0)) FROM GEN_PARAM_SETUP_DTL_T WHERE ORG_ID= :ORG_ID and APPLICATION_ID = :APPLICATION_ID and SETUP_ID = :SETUP_ID");
                // Each row takes the next code after the current maximum. With a current maximum
                // of 5, the first row is inserted with code 6. After a delete the maximum is 0, so
                // codes start at 1.
                int code = GetMaxSetupCode(sb.ToString(), OrgId, applicationId, setupId, command);
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    // Column 0 is not read; column 1 is the number of years and column 2 the rate,
                    // both stored as trimmed text.
                    string noofyears = dt.Rows[row][1].ToString().Trim();
                    string rate = dt.Rows[row][2].ToString().Trim();

                    List<OracleParameter> param = new List<OracleParameter>();
                    param.Add(new OracleParameter("ORG_ID", OrgId));
                    param.Add(new OracleParameter("APPLICATION_ID", applicationId));
                    param.Add(new OracleParameter("SETUP_ID", setupId));
                    param.Add(new OracleParameter("CODE", code + 1));
                    param.Add(new OracleParameter("NO_OF_YEARS", noofyears));
                    param.Add(new OracleParameter("RATE", rate));
					param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                    string InsertQuery = DB.GetInsertQueryFromParam("GEN_PARAM_SETUP_DTL_T", param.ToArray());
					ExecuteQuery(InsertQuery.ToString(), param.ToArray(), command);

                    code = code + 1;
                }
                             

        }

        
        /// <summary>
        /// The organization, application and setup ids come from the file's first row. Columns 1
        /// and 2 of later rows are not read.
        /// </summary>
        public void UploadGenParamsDetail(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            string applicationId = "0";
            string setupId = "0";
            // An empty table throws here, since row 0 is read without a row-count check. The
            // file's organization must equal OrgId exactly after both are trimmed, and the match
            // is case-sensitive, so " ABC " matches "ABC" but "abc" does not.
            string fileOrgId = dt.Rows[0][0].ToString().Trim();
            if (!string.Equals(fileOrgId, (OrgId ?? "").Trim(), StringComparison.Ordinal))
            {
                throw new CustomException("Organization in the file does not match the current organization");
            }
            applicationId = dt.Rows[0][1].ToString().Trim();
            setupId = dt.Rows[0][2].ToString().Trim();  
            

            // The max-code query shares this clause, and its named parameters match those of the
            // delete.
            StringBuilder where = new StringBuilder(" where ORG_ID= :ORG_ID and APPLICATION_ID = :APPLICATION_ID and SETUP_ID = :SETUP_ID");

            if (!AppendRecords)
            {
                OracleParameter[] whereParam = new OracleParameter[3];
                whereParam[0] = new OracleParameter("ORG_ID", OrgId);
                whereParam[1] = new OracleParameter("APPLICATION_ID", applicationId);
                whereParam[2] = new OracleParameter("SETUP_ID", setupId);

                DB.DeleteRecord("GEN_PARAM_SETUP_DTL_T", whereParam, command);
            }
            StringBuilder sb =new StringBuilder("SELECT to_number("+DBSyntax.NVL+"(MAX(CODE),0)) FROM GEN_PARAM_SETUP_DTL_T ").Append(where); 
            int code = GetMaxSetupCode(sb.ToString(), OrgId, applicationId, setupId, command);
            string description =""; string code_short = ""; string Abbreviation = ""; string defaultTag = ""; string remarks = ""; string displayorder = ""; string activeflag = "";
           List<string> nonDupList = new List<string>();
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                // The code is advanced before it is used, so with a current maximum of 5 the rows
                // get 6, 7 and 8; no separate +1 is added at insert.
                code = code + 1;
                Abbreviation = dt.Rows[row][5].ToString().Trim(); 
           
                // Duplicate abbreviations are rejected only when appending, and only among this
                // file's rows. nonDupList never holds abbreviations already in the table, and in
                // replace mode repeats pass.
                if(nonDupList.Contains(Abbreviation) && AppendRecords == true)
                {
                    throw new CustomException("Abbreviation repeated");
                }
                nonDupList.Add(Abbreviation);
                // RowCounter holds the 1-based number of the row being inserted.
                RowCounter = row+1;
                // The other columns map in order: 3 description, 4 short code, 6 default tag, 7
                // remarks, 8 display order, 9 active flag.
                description = dt.Rows[row][3].ToString().Trim();
                code_short = dt.Rows[row][4].ToString().Trim();
               
                defaultTag = dt.Rows[row][6].ToString().Trim();
                remarks = dt.Rows[row][7].ToString().Trim();
                displayorder = dt.Rows[row][8].ToString().Trim();
                activeflag = dt.Rows[row][9].ToString().Trim();

                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", OrgId));
                param.Add(new OracleParameter("APPLICATION_ID", applicationId));
                param.Add(new OracleParameter("SETUP_ID", setupId));
                param.Add(new OracleParameter("CODE", code));
                param.Add(new OracleParameter("DESCRIPTION", description));
                param.Add(new OracleParameter("ACTIVE", activeflag));
                param.Add(new OracleParameter("ABBREVIATION", Abbreviation));
                param.Add(new OracleParameter("DEFAUL_TAG", defaultTag));
                param.Add(new OracleParameter("SHORT_CODE", code_short));

                param.Add(new OracleParameter("REMARKS", remarks));
                param.Add(new OracleParameter("DISPLAY_ORDER", displayorder));
                param.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
         

                string InsertQuery = DB.GetInsertQueryFromParam("GEN_PARAM_SETUP_DTL_T", param.ToArray());
                ExecuteQuery(InsertQuery.ToString(), param.ToArray(), command);
            }

        }

        /// <summary>
        /// Runs the max-code query on a separate command over the caller's connection, and the
        /// using block disposes it. BindByName makes the :ORG_ID, :APPLICATION_ID and :SETUP_ID
        /// placeholders match by name. Both callers wrap MAX in NVL, so when no rows match the
        /// scalar is 0 and int.Parse gets a number.
        /// </summary>
        private static int GetMaxSetupCode(string sql, string orgId, string applicationId, string setupId, OracleCommand command)
        {
            using (OracleCommand maxCommand = new OracleCommand(sql, command.Connection))
            {
                maxCommand.BindByName = true;
                maxCommand.Parameters.Add(new OracleParameter("ORG_ID", orgId));
                maxCommand.Parameters.Add(new OracleParameter("APPLICATION_ID", applicationId));
                maxCommand.Parameters.Add(new OracleParameter("SETUP_ID", setupId));
                return int.Parse(maxCommand.ExecuteScalar().ToString());
            }
        }
    }
       
}
