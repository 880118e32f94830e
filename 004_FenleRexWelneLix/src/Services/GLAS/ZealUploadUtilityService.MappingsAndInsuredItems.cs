/*
 * Loads spreadsheet rows, handed over as a DataTable, into product setup tables and policy
 * document tables: sub product charges, payment mode loadings, cover and fund mappings, insured
 * persons, group health benefit contributions and branch-wise discounts. Each upload method reads
 * sheet columns by position or by header name, builds an OracleParameter list and inserts a row
 * for each accepted sheet row. Every statement goes through the caller's OracleCommand, so they
 * all share its connection. ExtraUploadValues carries the context: a comma-separated code list for
 * the setup uploads, or a JSON PostingDataModel whose COLS and VALS identify the target document
 * for the others. When AppendRecords is false, the cover, insured item, benefit and discount
 * uploads first delete that context's existing rows, so the sheet replaces them. PreviousAgeTo
 * serves UploadBenefitContribution by deriving each band's lower age from bands already stored.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using static Newtonsoft.Json.JsonConvert;
using static FenleRex.DordaTia.Utils.DB;
using static FenleRex.DordaTia.Utils.ConversionExtensions;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Inserts a GLAS_SUB_PRODUCT_CHARGES_T row for each sheet row of the sub product named in
        /// ExtraUploadValues, and nothing is deleted first. Sheet columns are read by position:
        /// charge code, rate, flat amount, default tag, frequency, mandatory tag and chargeable
        /// tag. Each value is passed as trimmed text.
        /// </summary>
        public void UploadChargesMappingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string MainTakafulTypeCode = string.Empty;
            string SubTakafulTypeCode = string.Empty;


            // ExtraUploadValues is split on commas: index 0 is the main product code and index 2
            // the sub product code, so "P1,X,SP7" yields P1 and SP7. An empty value or "0" leaves
            // both codes empty. A list with fewer than three entries throws
            // IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] Out = ExtraUploadValues.Split(',');
                MainProductCode = Out[0];
                SubProductCode = Out[2];
            }

            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CHARGE_CODE),0)) FROM GLAS_SUB_PRODUCT_CHARGES_T where ORG_ID= :ORG_ID and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            OracleParameter[] ChargeParams = { new OracleParameter("ORG_ID", OrgId),
                                               new OracleParameter("SUB_PRODUCT_CODE", SubProductCode) };
            DataTable dtm = DB.ExecuteQuery(sb.ToString(), ChargeParams, command);
            int ChargeCode = int.Parse(dtm.Rows[0][0].ToString());

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                ChargeCode++;
                // RowCounter is a shared class member. It is set to the 1-based sheet row before
                // that row's insert, so after a failure it holds the row being processed.
                RowCounter = i + 1;
                // A DBNull cell becomes an empty string through ToString. Trim removes the
                // spreadsheet padding.
                string ChargeCodetemp = dt.Rows[i][0].ToString().Trim();
                string ChargeRate = dt.Rows[i][1].ToString().Trim();
                string ChargeFlatAmm = dt.Rows[i][2].ToString().Trim();
                string DefaultTag = dt.Rows[i][3].ToString().Trim();
                string FrequencyCode = dt.Rows[i][4].ToString().Trim();
                string MandatoryTag = dt.Rows[i][5].ToString().Trim();
                string ChargeableTag = dt.Rows[i][6].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();

                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                Params.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                Params.Add(new OracleParameter("CHARGE_CODE", ChargeCodetemp));
                Params.Add(new OracleParameter("CHARGE_RATE", ChargeRate));
                Params.Add(new OracleParameter("CHARGE_FLAT_AMT", ChargeFlatAmm));
                Params.Add(new OracleParameter("DEFAULT_TAG", DefaultTag));
                Params.Add(new OracleParameter("FREQUENCY_CODE", FrequencyCode));
                Params.Add(new OracleParameter("MANDATORY_TAG", MandatoryTag));
                Params.Add(new OracleParameter("CHARGEABLE_TAG", ChargeableTag));
                // CREATED_BY and CREATION_DATE are stamped per row from the current user and the
                // local clock.
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The same parameter array both builds the INSERT text and is bound to it.
                // Parameter names and values must therefore stay in step with the target table's
                // columns.
                string sql = GetInsertQueryFromParam("GLAS_SUB_PRODUCT_CHARGES_T", Params.ToArray());
                ExecuteQuery(sql.ToString(), Params.ToArray(), command);
            }
        }

        /// <summary>
        /// Inserts payment mode loadings for the sub product at index 2 of ExtraUploadValues. Sheet
        /// columns 0 to 2 hold the payment mode, loading rate and flat amount. Existing rows are
        /// kept, because nothing is deleted before the inserts.
        /// </summary>
        public void UploadPaymentModeSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string SubProductCode = string.Empty;

            // Uses the same comma rule as the charges upload, but only the third value is read
            // here.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] Out = ExtraUploadValues.Split(',');
                SubProductCode = Out[2];
            }

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string PaymentMode = dt.Rows[i][0].ToString().Trim();
                string LoadingRate = dt.Rows[i][1].ToString().Trim();
                string FlatAmount = dt.Rows[i][2].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();

                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                Params.Add(new OracleParameter("PAYMENT_MODE", PaymentMode));
                Params.Add(new OracleParameter("LOADING_RATE", LoadingRate));
                Params.Add(new OracleParameter("FLAT_AMOUNT", FlatAmount));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string sql = GetInsertQueryFromParam("GLAS_SUB_PROD_P_MODE_LOAD_T", Params.ToArray());
                ExecuteQuery(sql.ToString(), Params.ToArray(), command);
            }
        }

        /// <summary>
        /// Maps covers to the sub product in TK_SUB_PRODUCT_COVER_T, with an age range and a
        /// default tag for each sheet row.
        /// </summary>
        public void UploadCoverMapSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string MainTakafulTypeCode = string.Empty;
            string SubTakafulTypeCode = string.Empty;


            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] Out = ExtraUploadValues.Split(',');
                SubProductCode = Out[2];
            }

            // Without AppendRecords, DB.DeleteRecord runs on the cover table with the org and sub
            // product before any insert, so the sheet becomes the whole mapping. This delete runs
            // even when the sheet has no rows.
            if (!AppendRecords)
            {
                OracleParameter[] Params = { new OracleParameter("ORG_ID", OrgId),
                                             new OracleParameter("SUB_PRODUCT_CODE", SubProductCode) };

                DB.DeleteRecord("TK_SUB_PRODUCT_COVER_T", Params, command);
            }

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                // Columns are read by position: cover code, age from, age to and default tag. The
                // age bounds are passed as text, with no range check here.
                string CoverCode = dt.Rows[i][0].ToString().Trim();
                string AgeFrom = dt.Rows[i][1].ToString().Trim();
                string AgeTo = dt.Rows[i][2].ToString().Trim();
                string DefaultTag = dt.Rows[i][3].ToString().Trim();


                List<OracleParameter> Params = new List<OracleParameter>();

                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                Params.Add(new OracleParameter("COVER_CODE", CoverCode));
                Params.Add(new OracleParameter("AGE_FROM", AgeFrom));
                Params.Add(new OracleParameter("AGE_TO", AgeTo));
                Params.Add(new OracleParameter("DEFAULT_TAG", DefaultTag));
               
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string sql = GetInsertQueryFromParam("TK_SUB_PRODUCT_COVER_T", Params.ToArray());
                ExecuteQuery(sql.ToString(), Params.ToArray(), command);
            }
        }

        /// <summary>
        /// Records a fund share and an effective start date for each sheet row, against the product
        /// pair at indexes 0 and 2 of ExtraUploadValues. Earlier rows are kept.
        /// </summary>
        public void UploadFundMappingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string MainTakafulTypeCode = string.Empty;
            string SubTakafulTypeCode = string.Empty;


            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] Out = ExtraUploadValues.Split(',');
                MainProductCode = Out[0];
                SubProductCode = Out[2];
            }

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string FundCode = dt.Rows[i][0].ToString().Trim();
                string FundShare = dt.Rows[i][1].ToString().Trim();
                string Date = dt.Rows[i][2].ToString().Trim();

                List<OracleParameter> Params = new List<OracleParameter>();

                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                Params.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                Params.Add(new OracleParameter("FUND_CODE", FundCode));
                Params.Add(new OracleParameter("FUND_SHARE", FundShare));
                // The sheet date is parsed with the day-first dd/MM/yyyy pattern through the
                // ConversionExtensions ToDateTime helper.
                Params.Add(new OracleParameter("EFFECTIVE_START_DATE", Date.ToDateTime("dd/MM/yyyy")));

                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string sql = GetInsertQueryFromParam("GLAS_SUB_PRODUCT_FUND_T", Params.ToArray());
                ExecuteQuery(sql.ToString(), Params.ToArray(), command);
            }
        }

        /// <summary>
        /// Adds insured persons from a header-named sheet to an existing document, which is
        /// identified by the JSON in ExtraUploadValues. Each row is validated, numbered, given an
        /// age and checked against the document's age limit. It is then handed to
        /// DocHeaderUtility.InsertItem.
        /// </summary>
        public void UploadInsuredItems(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel PostingObj = DeserializeObject<PostingDataModel>(ExtraUploadValues);
            Dictionary<string, string> PostParam = new Dictionary<string, string>();
            int i = 0;
            // COLS and VALS are parallel arrays zipped into the keys dictionary. A repeated column
            // name makes Dictionary.Add throw, and a VALS array shorter than COLS throws
            // IndexOutOfRangeException.
            foreach (string col in PostingObj.COLS)
            {
                PostParam.Add(col, PostingObj.VALS[i]);
                i++;
            }
            PostingObj.keys = PostParam;

            InsuredItemsUploadService srv = new InsuredItemsUploadService();

            // The header is loaded with record type "O". Its GetWhereCond clause then scopes the
            // deletes and lookups below.
            DocumentHeaderModel record = srv.GetDocObj(PostingObj.ORG_ID, PostingObj.BRANCH_ID, PostingObj.REF_NO, "O", command);
            InsuredCalculationService InsuredCalculationServiceObj = new InsuredCalculationService();

            string WhereCond = record.GetWhereCond;
            // Without AppendRecords, the item-level data is cleared through DeleteItemData first.
            // The GLAS_DOC_INSURED_ITEMS_T rows are deleted after that, and both steps use the
            // document's where clause.
            if (!AppendRecords)
            {
                InsuredCalculationServiceObj.DeleteItemData(WhereCond, command);
                StringBuilder _Deletesql = new StringBuilder("delete from GLAS_DOC_INSURED_ITEMS_T ").Append(WhereCond);
                DB.ExecuteDML(_Deletesql.ToString(), command);
            }

            // New items are numbered upward from the document's current highest item number, one
            // number per sheet row.
            int itemNo = srv.GetMaxItemNo(record, command);

            ProductSetupDataModel productObj = ProductSetupService.GetProductInfo(record, command);

            string AgeBase = productObj.AGE_BASIS;
            string CalculationAgeType = productObj.CALCULATION_AGE_TYPE;
            // Dates are parsed with en-US rules, so a slash-separated date is read month first.
            // They are later written back as dd/MM/yyyy strings, which moves the day and month
            // into the opposite positions.
            var culture = new System.Globalization.CultureInfo("en-US");

            // Holds the CNICs already on the document. Accepted rows from this sheet are added to
            // the list, so duplicates are caught both against stored items and within the upload
            // itself.
            List<string> alreadyUploadedCNICNos = InsuredCalculationServiceObj.GetAlreadyEnteredCNIC(record, command);



            for (i = 0; i < dt.Rows.Count; i++)
            {
                // itemNo advances before any check, so a row that is later skipped still uses up a
                // number.
                itemNo++;
                // RowCounter advances by one from whatever value it held when this method began.
                RowCounter = RowCounter + 1;
                System.Data.DataRow dr = dt.Rows[i];
                // Columns are looked up by header text, so the sheet headings must match these
                // names exactly, spelling included. An empty date cell leaves the value at
                // DateTime's default, which is year 1.
                string dob = dr["Date of Birth"].ToString();
                DateTime dobParsed = new DateTime();
                if (!string.IsNullOrEmpty(dob))
                {
                    dobParsed = Convert.ToDateTime(dob, culture);
                }
                string joinDateStr = dr["Joining Date"].ToString();
                DateTime joinDate = new DateTime();
                if(!string.IsNullOrEmpty(joinDateStr))
                    joinDate = Convert.ToDateTime(joinDateStr, culture);
                string effectiveDateStr = dr["Effective Date"]?.ToString();
                DateTime effectiveDate = new DateTime();
                if (!string.IsNullOrEmpty(effectiveDateStr))
                {
                    effectiveDate = Convert.ToDateTime(effectiveDateStr, culture);
                }
                DateTime retirementDate = new DateTime();
                string retiremtDate = dr["Retirement Date"]?.ToString();
                if (!string.IsNullOrEmpty(retiremtDate))
                {
                    retirementDate = Convert.ToDateTime(retiremtDate, culture);
                }
                string cnicIssueDateStr = dr["CNIC Issue Date"]?.ToString();
                DateTime cnicIssueDate = new DateTime();
                if (!string.IsNullOrEmpty(cnicIssueDateStr))
                {
                    cnicIssueDate = Convert.ToDateTime(cnicIssueDateStr, culture);
                }
                string cnicExpiryDateStr = dr["CNIC Expiry Date"].ToString();
                DateTime cnicExpiryDate = new DateTime();
                if (!string.IsNullOrEmpty(cnicExpiryDateStr))
                {
                    cnicExpiryDate = Convert.ToDateTime(cnicExpiryDateStr, culture);
                }

                // Smoker type and CNIC are mandatory, and the error names the row by its first
                // name. These checks run before the blank-first-name skip, so a blank row with no
                // smoker type stops the whole upload.
                if (dr["Smoker Type"]?.ToString() == "" || dr["Smoker Type"]?.ToString() == null) {
                    throw new CustomException("Can not insert null in smoker type for " + dr["First Name"].ToString());
                }
                var CNICVal = dr["CNIC No"].ToString();
                if (string.IsNullOrEmpty(CNICVal))
                {
                    throw new CustomException("Can not insert null in CNIC for " + dr["First Name"].ToString());
                }


                // The nationality code is left-padded with zeros to three characters, so "92"
                // becomes "092". ITEM_NO starts as the next sequence number and may be replaced
                // further down.
                InsuredPersonDataModel InsuredObj = new InsuredPersonDataModel()
                {
                    ITEM_NO = itemNo,
                    FirstName = dr["First Name"].ToString(),
                    LastName = dr["Last Name"].ToString(),
                    FatherName = dr["Father Name"].ToString(),
                    Gender = dr["Gender"].ToString(),
                    NationalityCode = dr["Nationality Code"].ToString().PadLeft(3, '0'),
                    DesignationCode = dr["Designation Code"].ToString(),
                    CategoryCode = dr["Category Code"].ToString(),
                    ItemBranchId = dr["Item Branch"].ToString(),
                    Salary = dr["Salary"].ToString(),
                    PersonalId = dr["Perosnal Id"].ToString(),
                    SmokerType= dr["Smoker Type"].ToString(),
                    EmailAddress= dr["Employee Email Address"].ToString(),
                    ContactNo= dr["Employee Contact"].ToString(),
                    CNICNo =dr["CNIC No"].ToString(),
                    OccupationalClass = dr["Occupational Class"].ToString(),
                    UWMandatoryFlag= dr["UW Mandatory"].ToString(),

                };

                // A row without a first name is passed over without an error and without an
                // insert.
                if (string.IsNullOrEmpty(InsuredObj.FirstName))
                {
                    continue;
                }

                // For FINANCIAL and ALT_NF alterations, the row must name an existing item through
                // Item No, and that number replaces the generated one. For every other case, a
                // non-empty CNIC must be new to both the document and the earlier rows.
                if (record.AlterationType == "FINANCIAL" || record.AlterationType == "ALT_NF")
                {
                    var ItemNo = dr["Item No"].ToString();
                    if (!string.IsNullOrEmpty(ItemNo))
                    {
                        if (InsuredCalculationServiceObj.isAlreadyEnteredItem(ItemNo, record, command))
                        {
                            InsuredObj.ITEM_NO = Convert.ToInt32(ItemNo);
                        }
                        else
                        {
                            throw new CustomException("Cert id not found");
                        }
                    }
                    else
                    {
                        throw new CustomException("Cert id can't be null");
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(InsuredObj.CNICNo))
                    {
                        if (alreadyUploadedCNICNos.Contains(InsuredObj.CNICNo))
                            throw new CustomException("Duplicate CNIC No. " + InsuredObj.CNICNo + " found ");
                        alreadyUploadedCNICNos.Add(InsuredObj.CNICNo);
                    }
                   
                }

                // Item Branch is required for every row that is kept.
                if (string.IsNullOrEmpty(InsuredObj.ItemBranchId))
                {
                    throw new CustomException("Branch Code Not be Null");
                }

               

                // The age source depends on the document. For an alteration that adds persons, it
                // is the age at the row's Effective Date. For other alterations, it is read from
                // the item's current record. Otherwise it is the age at the commencement date,
                // parsed as dd/MM/yyyy. The product's AGE_BASIS and CALCULATION_AGE_TYPE steer the
                // calculation.
                if (!string.IsNullOrEmpty(dob))
                {
                    DateTime annversaryDate = record.CommDate.ToDateTime("dd/MM/yyyy").Value;
                    InsuredObj.DateOfBirth = dobParsed.ToString("dd/MM/yyyy");
                    if (record.IsAlteration)
                    {
                        if (record.IsAlterationTypeAdditionOfInsuredPerson)
                            InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAge(dobParsed, effectiveDate, AgeBase, CalculationAgeType);
                        else
                            InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAgeFromCurrentRecord((InsuredObj.ITEM_NO.ToString()), record.GetOriginalWhereCond);
                    }
                    else
                        InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAge(dobParsed, annversaryDate, AgeBase, CalculationAgeType);

                }
                else
                {
                    // When Date of Birth is blank, the same age logic runs with dobParsed still at
                    // its default value. That formatted default is stored as the date of birth.
                    DateTime annversaryDate = record.CommDate.ToDateTime("dd/MM/yyyy").Value;
                    InsuredObj.DateOfBirth = dobParsed.ToString("dd/MM/yyyy");
                    if (record.IsAlteration)
                    {
                        if (record.IsAlterationTypeAdditionOfInsuredPerson)
                            InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAge(dobParsed, effectiveDate, AgeBase, CalculationAgeType);
                        else
                            InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAgeFromCurrentRecord((InsuredObj.ITEM_NO.ToString()), record.GetOriginalWhereCond);
                    }
                    else
                        InsuredObj.ITEM_AGE = (int)InsuredCalculationServiceObj.GetItemAge(dobParsed, annversaryDate, AgeBase, CalculationAgeType);
                }

                // The plan limit is read from TK_DOC_HEADER_T once for each row. NVL turns a
                // missing limit into 0, and an empty result also leaves 0. In either case any age
                // above 0 fails the checks below.
                int PlanMaxValue = 0;
                StringBuilder PlanMaxValuesql = new StringBuilder("select " + DBSyntax.NVL + "(MAX_AGE_LIMIT, 0) MAX_AGE_LIMIT from TK_DOC_HEADER_T  ").Append(record.GetWhereCond);
                DataTable PlanDt = DB.ExecuteQuery(PlanMaxValuesql.ToString(), command);
                if (PlanDt.Rows.Count > 0)
                {
                    System.Data.DataRow PlanRow = PlanDt.Rows[0];
                    PlanMaxValue = Convert.ToInt32(PlanRow["MAX_AGE_LIMIT"].ToString());
                }

                // The limit applies to new documents and to alterations that add persons. Other
                // alterations keep existing members at any age. For example, with a limit of 60,
                // an age of 61 on a new document throws.
                if (InsuredObj.ITEM_AGE > PlanMaxValue && !record.IsAlteration)
                {
                    throw new CustomException("Member Age Greater Than Limit");
                }

                if (InsuredObj.ITEM_AGE > PlanMaxValue && record.IsAlteration && record.IsAlterationTypeAdditionOfInsuredPerson)
                {
                    throw new CustomException("Member Age Greater Than Limit");
                }



                // Optional dates are set only when their cell was non-empty. Otherwise the model
                // field is left untouched.
                if (joinDateStr != "") InsuredObj.JoiningDate = joinDate.ToString("dd/MM/yyyy");
                if (effectiveDateStr != "")
                {
                    // Validation uses the final item number, so it runs after any Item No
                    // substitution above.
                    InsuredCalculationServiceObj.ValidateEffectiveDate(InsuredObj.ITEM_NO.ToString(), effectiveDate, record);
                    InsuredObj.EffectiveDate = effectiveDate.ToString("dd/MM/yyyy");
                }
                if (retiremtDate != "") InsuredObj.RetirementDate = retirementDate.ToString("dd/MM/yyyy");
                if (cnicIssueDateStr != "") InsuredObj.CNICIssueDate = cnicIssueDate.ToString("dd/MM/yyyy");
                if (cnicExpiryDateStr != "") InsuredObj.CNICExpiryDate = cnicExpiryDate.ToString("dd/MM/yyyy");

                // Any exception while reading Status or converting Item No is caught and ignored,
                // and the row keeps its current status and number. A Status of "E" makes the row
                // reuse its sheet Item No.
                try
                {
                    if (dr["Status"] != System.DBNull.Value) InsuredObj.ItemStatus = dr["Status"].ToString();
                    if (InsuredObj.ItemStatus == "E")
                    {
                        InsuredObj.ITEM_NO = Convert.ToInt32(dr["Item No"].ToString());
                    }
                }

                catch (Exception)
                {

                }
                // Each accepted row is inserted at once. If a later row throws, the earlier
                // inserts remain on the shared command's connection for the caller to handle.
                DocHeaderUtility.InsertItem(record, InsuredObj, command);

            }
        }


        /// <summary>
        /// Returns the lower bound for a new age band: the highest stored AGE_TO below AgeTo for
        /// the same plan, benefit, gender and relation, plus one. For example, stored bands ending
        /// at 17 and 40 with AgeTo 60 give 41. With AgeTo 17 nothing lies below it, NVL yields 0,
        /// and the result is 0.
        /// </summary>
        public int PreviousAgeTo(DocumentHeaderModel record, string Gender, string Relation, string AgeTo, OracleCommand command)
        {

            string sql = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GHAS_BENEFIT_CONTRIBUTION_T   ";

            // The document clause comes first and the plan conditions follow with AND, so that
            // clause must open the WHERE.
            sql = sql + record.GetWhereCond;
            sql = sql + " AND PLAN_CODE= :PLAN_CODE  ";
            sql = sql + " AND GH_BENEFIT_CODE= :GH_BENEFIT_CODE  ";
            sql = sql + " AND GENDER= :GENDER  ";
            sql = sql + " AND RELATION= :RELATION  ";
            sql = sql + " and AGE_TO < :AGE_TO";

            OracleParameter[] Params = { new OracleParameter("PLAN_CODE", record.PlanCode),
                                         new OracleParameter("GH_BENEFIT_CODE", record.GHBenefitCode),
                                         new OracleParameter("GENDER", Gender),
                                         new OracleParameter("RELATION", Relation),
                                         new OracleParameter("AGE_TO", AgeTo) };

            DataTable dt = DB.ExecuteQuery(sql, Params, command);


            if (dt.Rows.Count > 0)
            {

                // A stored maximum of 0 is treated like having no band, so the method returns 0
                // rather than 1.
                if (dt.Rows[0]["AGE_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
                }



            }

            else return 0;


        }


        /// <summary>
        /// Loads group health contribution bands for one plan and benefit of a document built from
        /// the JSON keys. For each row it computes the wakala, gross and commission amounts and
        /// links the band to the one below it.
        /// </summary>
        public void UploadBenefitContribution(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel PostingObj = DeserializeObject<PostingDataModel>(ExtraUploadValues);

            DocumentHeaderModel Docrecord = new DocumentHeaderModel();

            Dictionary<string, string> PostParam = new Dictionary<string, string>();
            int c = 0;
            foreach (string col in PostingObj.COLS)
            {
                PostParam.Add(col, PostingObj.VALS[c]);
                c++;
            }
            PostingObj.keys = PostParam;



            // Each key read here must appear in COLS, or the dictionary indexer throws
            // KeyNotFoundException. ORG_ID and BRANCH_ID must also be integers.
            Docrecord.OrgId = Convert.ToInt32(PostingObj.keys["ORG_ID"]);
            Docrecord.BranchId = Convert.ToInt32(PostingObj.keys["BRANCH_ID"]);
            Docrecord.MainProductCode = PostingObj.keys["PRODUCT_CODE"];
            Docrecord.SubProductCode = PostingObj.keys["SUB_PRODUCT_CODE"];
            Docrecord.InsuType = PostingObj.keys["TAKAFUL_TYPE"];

            Docrecord.DocType = PostingObj.keys["DOCUMENT_TYPE"];
            Docrecord.DocNo = PostingObj.keys["DOCUMENT_NO"];
            Docrecord.RecordType = PostingObj.keys["RECORD_TYPE"];
            Docrecord.Year = PostingObj.keys["DOCUMENT_YEAR"];
            Docrecord.IssueCount = PostingObj.keys["ISSUE_COUNT"];
            Docrecord.EndorsementNo = PostingObj.keys["ENDORSEMENT_NO"];
            Docrecord.ApplicationId = PostingObj.keys["APPLICATION_ID"];
            Docrecord.PlanCode = PostingObj.keys["PLAN_CODE"];
            Docrecord.GHBenefitCode = PostingObj.keys["GH_BENEFIT_CODE"];

            // Plan and benefit binds are added to the document clause, so the delete and the max
            // lookup touch only this benefit's bands.
            string WhereCondAndBenefitCode = Docrecord.GetWhereCond + " and PLAN_CODE= :PLAN_CODE AND GH_BENEFIT_CODE= :GH_BENEFIT_CODE";

            // Without AppendRecords, the benefit's existing bands are removed first. After that,
            // PreviousAgeTo and the DETAIL_CODE sequence see only rows from this sheet.
            if (!AppendRecords)
            {
                OracleParameter[] DeleteParams = { new OracleParameter("PLAN_CODE", Docrecord.PlanCode),
                                                   new OracleParameter("GH_BENEFIT_CODE", Docrecord.GHBenefitCode) };
                StringBuilder _Deletesql = new StringBuilder("delete from GHAS_BENEFIT_CONTRIBUTION_T ").Append(WhereCondAndBenefitCode);
                DB.ExecuteQuery(_Deletesql.ToString(), DeleteParams, command);
            }


            OracleParameter[] MaxParams = { new OracleParameter("PLAN_CODE", Docrecord.PlanCode),
                                            new OracleParameter("GH_BENEFIT_CODE", Docrecord.GHBenefitCode) };
            // DETAIL_CODE continues from the current maximum for the plan and benefit, or from 0
            // when there is none. If existing codes run up to 5, the first sheet row gets 6.
            StringBuilder sqlMax = new StringBuilder("select NVL(MAX(DETAIL_CODE),0)AS MAX_ID from GHAS_BENEFIT_CONTRIBUTION_T ").Append(WhereCondAndBenefitCode);
            DataTable dtMax = DB.ExecuteQuery(sqlMax.ToString(), MaxParams, command);
            int DetailCode = Convert.ToInt32(dtMax.Rows[0][0].ToString());


            string AgeFrom = "";
            string AgeTo = "";
            string Gender = "";
            string Relation = "";
            double BenContribution = 0, WakalaAmount, CommissionAmount = 0, GrossContributionAmount;



            for (var i = 0; i < dt.Rows.Count; i++)
            {
                DetailCode++;
                // Each of the four positional columns must be non-null: age to, gender, relation
                // and benefit contribution. The message names the missing field.
                if (dt.Rows[i][0] == DBNull.Value) throw new CustomException("Age To not found");
                AgeTo = dt.Rows[i][0].ToString().Trim();

                if (dt.Rows[i][1] == DBNull.Value) throw new CustomException("Gender not found");
                Gender = dt.Rows[i][1].ToString().Trim();


                if (dt.Rows[i][2] == DBNull.Value) throw new CustomException("Relation not found");
                Relation = dt.Rows[i][2].ToString().Trim();

                if (dt.Rows[i][3] == DBNull.Value) throw new CustomException("Benefit Contribution not found");
                BenContribution = dt.Rows[i][3].ToString().Trim().ToDouble(); ;
                // Gross is the contribution plus wakala, and commission is computed on the gross.
                // For example, a contribution of 1000 with wakala of 200 gives a gross of 1200,
                // which is passed to GetCommissionAmount.
                WakalaAmount = GetWakalaAmount(Docrecord, BenContribution, command);
                GrossContributionAmount = WakalaAmount + BenContribution;
                CommissionAmount = GetCommissionAmount(Docrecord, GrossContributionAmount, command);

                // Earlier rows were inserted on the same command, so the bands chain together.
                // Rows ending at 17 and then 40 for the same gender and relation get lower bounds
                // of 0 and 18.
                AgeFrom = PreviousAgeTo(Docrecord, Gender, Relation, AgeTo, command).ToString();





                // The document's where parameters start the list, so the inserted row carries the
                // document's key values. The plan code, benefit code and band values follow.
                List<OracleParameter> Params = Docrecord.GetWhereParamsList;
                Params.Add(new OracleParameter("PLAN_CODE", Docrecord.PlanCode));
                Params.Add(new OracleParameter("GH_BENEFIT_CODE", Docrecord.GHBenefitCode));

                Params.Add(new OracleParameter("DETAIL_CODE", DetailCode));
                Params.Add(new OracleParameter("AGE_FROM", AgeFrom));
                Params.Add(new OracleParameter("AGE_TO", AgeTo));
                Params.Add(new OracleParameter("GENDER", Gender));
                Params.Add(new OracleParameter("RELATION", Relation));
                Params.Add(new OracleParameter("BEN_CONTRIBUTION", BenContribution));
                Params.Add(new OracleParameter("WAKALA_AMOUNT", WakalaAmount));
                Params.Add(new OracleParameter("COMMISSION_AMOUNT", CommissionAmount));
                Params.Add(new OracleParameter("GROSS_CONTRIBUTION_AMOUNT", GrossContributionAmount));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string sql = DB.GetInsertQueryFromParam("GHAS_BENEFIT_CONTRIBUTION_T", Params.ToArray());

                ExecuteQuery(sql, Params.ToArray(), command);


            }



        }


        /// <summary>
        /// Stores per-branch special discount percentages and amounts against the document
        /// described by the JSON keys. It uses the same key mapping as the benefit upload, but
        /// without plan or benefit codes.
        /// </summary>
        public void UploadBranchWiseDiscount(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            PostingDataModel PostingObj = DeserializeObject<PostingDataModel>(ExtraUploadValues);

            DocumentHeaderModel Docrecord = new DocumentHeaderModel();

            Dictionary<string, string> PostParam = new Dictionary<string, string>();
            int c = 0;
            foreach (string col in PostingObj.COLS)
            {
                PostParam.Add(col, PostingObj.VALS[c]);
                c++;
            }
            PostingObj.keys = PostParam;

            Docrecord.OrgId = Convert.ToInt32(PostingObj.keys["ORG_ID"]);
            Docrecord.BranchId = Convert.ToInt32(PostingObj.keys["BRANCH_ID"]);
            Docrecord.MainProductCode = PostingObj.keys["PRODUCT_CODE"];
            Docrecord.SubProductCode = PostingObj.keys["SUB_PRODUCT_CODE"];
            Docrecord.InsuType = PostingObj.keys["TAKAFUL_TYPE"];
            Docrecord.DocType = PostingObj.keys["DOCUMENT_TYPE"];
            Docrecord.DocNo = PostingObj.keys["DOCUMENT_NO"];
            Docrecord.RecordType = PostingObj.keys["RECORD_TYPE"];
            Docrecord.Year = PostingObj.keys["DOCUMENT_YEAR"];
            Docrecord.IssueCount = PostingObj.keys["ISSUE_COUNT"];
            Docrecord.EndorsementNo = PostingObj.keys["ENDORSEMENT_NO"];
            Docrecord.ApplicationId = PostingObj.keys["APPLICATION_ID"];
            string WhereCond = Docrecord.GetWhereCond;

            if (!AppendRecords)
            {
                // The delete uses only the document clause, so all of the document's branch
                // discounts are replaced.
                StringBuilder _Deletesql = new StringBuilder("delete from BRANCH_WISE_DISCOUNT_T ").Append(WhereCond);
                DB.ExecuteDML(_Deletesql.ToString(), command);
            }


            string BranchCode = string.Empty, SpecialDiscount = string.Empty, SpeciaDiscountAmount = string.Empty;




            for (var i = 0; i < dt.Rows.Count; i++)
            {

                // Branch code, discount percent and discount amount are required by position and
                // stored as trimmed text. A null cell stops the upload with a message naming the
                // field.
                if (dt.Rows[i][0] == DBNull.Value) throw new CustomException("Branch Code not found");
                BranchCode = dt.Rows[i][0].ToString().Trim();

                if (dt.Rows[i][1] == DBNull.Value) throw new CustomException("Discount % not found");
                SpecialDiscount = dt.Rows[i][1].ToString().Trim();


                if (dt.Rows[i][2] == DBNull.Value) throw new CustomException("Discount amount not found");
                SpeciaDiscountAmount = dt.Rows[i][2].ToString().Trim();

                // The document's where parameters head each insert's list, followed by the branch
                // values and the audit stamps.
                List<OracleParameter> Params = Docrecord.GetWhereParamsList;
                Params.Add(new OracleParameter("BRANCH_CODE", BranchCode));
                Params.Add(new OracleParameter("SPECIAL_DISCOUNT", SpecialDiscount));
                Params.Add(new OracleParameter("SPECIAL_DISCOUNT_AMOUNT", SpeciaDiscountAmount));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string sql = DB.GetInsertQueryFromParam("BRANCH_WISE_DISCOUNT_T", Params.ToArray());
                ExecuteQuery(sql, Params.ToArray(), command);
            }



        }

    }
}
