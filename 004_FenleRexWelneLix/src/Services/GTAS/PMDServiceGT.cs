/*
 * Turns a stored quotation into an issued policy inside one database transaction. It loads the
 * quotation, finds or adds the client, takes new document and reference numbers, then inserts the
 * document header, one benefit row for each default benefit of the sub-product, one insured item
 * and that item's detail row, and finally runs the premium calculation. Every read and write uses
 * the OracleCommand that TransactionHandler passes to the delegate, so they share one transaction.
 * The reference number set inside the delegate is what the method returns.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GTAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GTAS
{
    public class PMDServiceGT
    {
        /// <summary>
        /// Returns the RefNo of the new document header; the value is only read after
        /// ExecuteTransaction has run the body.
        /// </summary>
        public static string CreatePolicy(int OrgId, int ProductId, int QuotationId)
        {
            // Declared outside the delegate so the closure can fill it and the caller can read
            // RefNo once the transaction has run.
            DocumentHeaderModel productDoc = new DocumentHeaderModel();

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
            
                // Loads the quotation for the given org, product and quotation id through the
                // transaction's command; everything written below comes from this object or from
                // fixed values.
                DocumentHeaderModelPOS dm = DocHeaderUtilityPOS.GetDocObj(OrgId, ProductId, QuotationId, command);

                // Checked before any insert, so a quotation without a mobile number throws before
                // anything is written.
                if (string.IsNullOrEmpty(dm.MobileNo))
                    throw new CustomException("Please Enter Mobile No");

                var prodInfo = ProductSetupService.GetProductInfo(dm.OrgId, 0, dm.ProductId, command);
                productDoc.OrgId = dm.OrgId;
                // Branch, takaful type, document type and record type are fixed here rather than
                // taken from the quotation.
                productDoc.BranchId = 14;
                productDoc.MainProductCode = prodInfo.MAIN_PRODUCT_CODE.ToString();
                productDoc.SubProductCode = dm.ProductId.ToString();
                productDoc.InsuType = "D";
                productDoc.DocType = "P";
                productDoc.RecordType = "O";
                productDoc.IssueDate = DateTime.Now.ToString("dd/MM/yyyy");
                productDoc.CommDate = dm.CoverStartDate;
                // Expiry is the cover start plus one calendar year, so a start on 29 February
                // moves to 28 February. ToDateTime returns a nullable value; .Value throws
                // InvalidOperationException when the cover start cannot be parsed as dd/MM/yyyy.
                productDoc.ExpiryDate = ConversionExtensions.ToDateTime(dm.CoverStartDate, "dd/MM/yyyy").Value.AddYears(1).ToString("dd/MM/yyyy");
                // Returns the client's party code. It also becomes the folio code and the
                // RECEIVABLE_FROM value of the header.
                productDoc.PartyCode = DocHeaderUtilityILAS.CheckAndInsertClient(productDoc.OrgId, dm.InsuredFirstName, null, dm.InsuredLastName, dm.MobileNo, null, null, null, null, dm.InsuredDOB, dm.InsuredTitle.ToString() ?? "", command);
                productDoc.FolioCode = productDoc.PartyCode;
                productDoc.IssueCount = "1";
                productDoc.EndorsementNo = "0";
                productDoc.ApplicationId = ProjectGlobalValues.GeneralTakafulAppId.ToString();

                // Fixed at 365 whatever the actual length between commencement and expiry.
                productDoc.DocumentDays = 365;
                productDoc.PaymentMode = "A";
                // These strings are written by position into later inserts, and their names do not
                // match the columns they fill. For example, ContentDeduc goes to QUOTA_SHARE,
                // PREMIUMPERCENTAGE goes to SUM_INSURED_BASIS, and StaffNo goes to ITEM_NO.
                string CreatedBy = "5";
                string SalesChannel = "F";
                string BusinessType = "3";
                string PeriodType = "1";
                string CoverType = "2";
                string PropertyValue = "999999999";
                string RebuildCost = "500000";
                string ContentValue = "999999999";
                string ContentDeduc = "50";
                string StaffNo = "1";
                string SubDocNo = "1";
                string PREMIUMPERCENTAGE = "3";



                // Reads the branch currency; Rows[0] throws IndexOutOfRangeException if the branch
                // has no currency row.
                DataTable dt = new CommonParamsGLASService().GetBranchCurrency(new BaseDTO()
                {
                    OrgId = productDoc.OrgId,
                    BranchId = productDoc.BranchId
                });
                productDoc.CurrencyCode = dt.Rows[0]["CURRENCY_CODE"].ToString();
                productDoc.Year = DateTime.Now.Year.ToString();
                // The document number and both reference numbers are taken on the transaction's
                // command, so they are part of the same transaction as the inserts below.
                productDoc.DocNo = DocHeaderUtility.GetNewDocNo(productDoc, command);
                productDoc.RefNo = DocHeaderUtility.GetRefNo(productDoc, DocHeaderUtility.RefNoKey, command);
                productDoc.MasterRefNo = DocHeaderUtility.GetRefNo(productDoc, DocHeaderUtility.MasterRefNoKey, command);

                productDoc.CostCenterCode = DocHeaderUtility.GetCostCenterFromProduct(productDoc, command);


                // Sum insured is fixed, and gross and net premium are both the quotation total;
                // the calculation run at the end starts from these stored figures.
                productDoc.SumInsured = 1000000;
                productDoc.GrossPremium = dm.TotalAmount;
                productDoc.NetPremium = dm.TotalAmount;




                SaveDataModel sm = new SaveDataModel();
                // Columns and Values are parallel arrays, and value i goes into column i, so both
                // arrays must change together. There are 35 entries; for example, EXCHANGE_RATE
                // gets "1" and PRODUCER_CODE gets SubDocNo.
                sm.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
                                                    "DOCUMENT_NO","RECORD_TYPE", "DOCUMENT_YEAR", "GDH_DOC_REFERENCE_NO", "PPS_PARTY_CODE",
                        "PPS_FOLIO_CODE","GDH_ISSUE_DATE", "GDH_COMM_DATE", "GDH_EXPIRY_DATE", "GDH_SUM_INSURED","GDH_GROSS_PREMIUM",
                                                        "GDH_NET_PREMIUM", "GDH_POLICYCHARGES", "MASTER_REF_NO", "DOCUMENT_DAYS", "EXCHANGE_RATE", "COVER_TYPE", "PERIOD_TYPE",
                                                        "ORG_BRANCH_ID", "PAYMENT_MODE", "CURRENCY_CODE", "DATA_TYPE",
                        "COST_CENTER_CODE","ISSUE_COUNT","ENDORSEMENT_NO","APPLICATION_ID","BASE_DOC_NO", "RECEIVABLE_FROM", "PRODUCER_CODE" };
                // BASE_DOC_NO links the header to its quotation as org-product-quotation; org 3,
                // product 7 and quotation 42 give "3-7-42".
                sm.Values = new string[] { productDoc.OrgId.ToString() ?? "", productDoc.BranchId.ToString() ?? "", productDoc.MainProductCode, productDoc.SubProductCode, productDoc.InsuType, productDoc.DocType,
                        productDoc.DocNo, productDoc.RecordType, productDoc.Year, productDoc.RefNo, productDoc.PartyCode,productDoc.FolioCode,
                    productDoc.IssueDate, productDoc.CommDate, productDoc.ExpiryDate, productDoc.SumInsured.ToString() ?? "", productDoc.GrossPremium.ToString() ?? "", productDoc.NetPremium.ToString() ?? "", productDoc.PolicyCharges.ToString() ?? "",
                    productDoc.MasterRefNo, productDoc.DocumentDays.ToString(), "1", "WD", productDoc.PaymentMode, "KHO", productDoc.PaymentMode, productDoc.CurrencyCode, "1",
                        productDoc.CostCenterCode,productDoc.IssueCount,productDoc.EndorsementNo,productDoc.ApplicationId, dm.OrgId.ToString() + '-' + dm.ProductId.ToString() + '-' + dm.QuotationId.ToString(), productDoc.PartyCode,SubDocNo};
                // Lists the header columns whose values are dd/MM/yyyy strings, passed to
                // PrepareInsertQuery as date fields.
                sm.datefields = "GDH_ISSUE_DATE,GDH_COMM_DATE,GDH_EXPIRY_DATE";
                sm.TableName = "TK_DOC_HEADER_T";

                // The insert text is built first and then run on the transaction's command.
                string s = new DBService().PrepareInsertQuery(sm);
                var ins = DB.ExecuteDML(s, command);



                // Picks the sub-product's benefits marked DEFAULT_TAG='Y'. Org and sub-product
                // code are written into the text unquoted, so they are compared as numbers. If
                // nothing matches, no benefit rows are inserted.
                string sq = "Select BENEFIT_CODE, MAPPING_TYPE  from GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID =" + productDoc.OrgId.ToString() + " AND SUB_PRODUCT_CODE=" + productDoc.SubProductCode + " AND DEFAULT_TAG='Y'";
                DataTable tbl1 = DB.ExecuteQuery(sq, command);
                foreach (DataRow dr in tbl1.Rows)
                {

                    // A fresh SaveDataModel is used for each benefit, so no column list or
                    // datefields value carries over from the header insert.
                    sm = new SaveDataModel();
                    // There are 24 columns in step with the values below; only BENEFIT_TYPE and
                    // BENEFIT_CODE change per row, taken from MAPPING_TYPE and BENEFIT_CODE.
                    sm.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
                                                    "DOCUMENT_NO","RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "BENEFIT_TYPE",
                        "QUOTA_SHARE", "QUOTA_SHARE_LIMIT", "COMPANY_RETENTION", "TREATY_LIMIT", "NET_RATE", "LOADING_PERCENT", "GROSS_RATE",
                                                        "TREATY_TYPE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "SUM_INSURED_BASIS" };
                    sm.Values = new string[] { productDoc.OrgId.ToString() ?? "", productDoc.BranchId.ToString() ?? "", productDoc.MainProductCode, productDoc.SubProductCode, productDoc.InsuType, productDoc.DocType,
                    productDoc.DocNo, productDoc.RecordType, productDoc.Year, productDoc.IssueCount, productDoc.EndorsementNo, productDoc.ApplicationId, dr["MAPPING_TYPE"].ToString(), ContentDeduc,
                    ContentValue, RebuildCost, PropertyValue, CoverType, PeriodType, BusinessType, SalesChannel, CreatedBy,
                        dr["BENEFIT_CODE"].ToString(), PREMIUMPERCENTAGE };
                    sm.TableName = "GLAS_DOC_BENEFIT_T";

                    s = new DBService().PrepareInsertQuery(sm);
                    ins = DB.ExecuteDML(s, command);
                }


                // Adds exactly one insured item. Its ITEM_NO is StaffNo ("1"), the same number the
                // detail row below uses, and the quotation total goes into basic, gross and net
                // contribution.
                sm = new SaveDataModel();
                sm.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
                                                    "DOCUMENT_NO","RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "SUM_INSURED", "ITEM_TYPE", "UW_MANDATORY", "STARTTIMEAM","FIRST_NAME","ITEM_NO","DATE_OF_BIRTH",
                                                        "EFFECTIVE_DATE", "BASIC_CONTRIBUTION", "GROSS_CONTRIBUTION", "NET_CONTRIBUTION" };
                // By position, FIRST_NAME receives dm.HouseNo and ITEM_NO receives StaffNo;
                // EFFECTIVE_DATE is today's date.
                sm.Values = new string[] { productDoc.OrgId.ToString() ?? "", productDoc.BranchId.ToString() ?? "", productDoc.MainProductCode, productDoc.SubProductCode, productDoc.InsuType, productDoc.DocType,
                    	productDoc.DocNo, productDoc.RecordType, productDoc.Year, productDoc.IssueCount,productDoc.EndorsementNo,productDoc.ApplicationId, productDoc.SumInsured.ToString(), "N", "Y",
                        "A", dm.HouseNo, StaffNo, dm.InsuredDOB, DateTime.Now.ToString("dd/MM/yyyy"), dm.TotalAmount.ToString(), dm.TotalAmount.ToString(), dm.TotalAmount.ToString()};
                sm.datefields = "DATE_OF_BIRTH,EFFECTIVE_DATE";
                sm.TableName = "GLAS_DOC_INSURED_ITEMS_T";
                s = new DBService().PrepareInsertQuery(sm);
                ins = DB.ExecuteDML(s, command);





                // Copies the quotation's property and applicant answers into the detail row for
                // item "1". ITEM_NO and ITEM_CODE are both StaffNo.
                sm = new SaveDataModel();
                sm.Columns = new string[] { "ORG_ID", "BRANCH_ID", "PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE",
                                                    "DOCUMENT_NO","RECORD_TYPE", "DOCUMENT_YEAR", "ISSUE_COUNT", "ENDORSEMENT_NO", "APPLICATION_ID", "ITEM_NO", "ITEM_CODE", "HOUSE_NUMBER", "POSTAL_CODE", "OWN_HOME",
 "COVER_TYPE","COVER_START_DATE","PROPERTY_TYPE","NO_OF_BEDROOM","NO_OF_BATHROOM","NO_OF_OTHR_ROOM","BUILD_DATE","EXTERNAL_WALL_MADE","ROOF_MADE","ROOF_FLAT_PERCENT"
                                                    ,"HOME_FLOODED","LAND_SLIPPED","LISTED_BUILDING","NO_OF_PERSON_18_AND_ABOVE","NO_OF_PERSON_BELOW_18","AT_HOME_TIME","BUSINESS_DONE_AT_HOME","CLAIM_IN_LAST_5YEARS",
 "NO_CLAIM_PERIOD_BUILDING","NO_CLAIM_PERIOD_CONTENT","INSURED_TITLE","INSURED_FIRST_NAME","INSURED_SUR_NAME","INSURED_DOB","EMPLOYMENT_STATUS",
                                                        "IS_JOINT_POLICY_HOLDER","IS_INTERESTED_PARTY","PAYMENT_MODE","EMAIL_ADDRESS","MOBILE_NUMBER","PROMOTIONAL_CODE"};
                sm.Values = new string[] { productDoc.OrgId.ToString() ?? "", productDoc.BranchId.ToString() ?? "", productDoc.MainProductCode, productDoc.SubProductCode, productDoc.InsuType, productDoc.DocType,
productDoc.DocNo, productDoc.RecordType, productDoc.Year, productDoc.IssueCount,productDoc.EndorsementNo,productDoc.ApplicationId,StaffNo.ToString() ?? "", StaffNo.ToString() ?? "",dm.HouseNo,
dm.PostalCode, dm.OwnHome, dm.CoverType, dm.CoverStartDate, dm.PropertyType.ToString(), dm.NoOfBedRooms.ToString(), dm.NoOfBathRooms.ToString(),
dm.NoOfOtherRooms.ToString(), dm.BuildDate, dm.ExternalWallMade, dm.RoofMade, dm.RoofFlatPercent.ToString(), dm.HomeFlooded, dm.LandSlipped,
dm.ListedBuilding, dm.NoOfPersons18AndAbove.ToString(),dm.NoOfPersonsBelow18.ToString(),dm.AtHomeTime.ToString(),dm.BusinessDoneAtHome.ToString(),
dm.ClaimInLast5Years, dm.NoClaimPeriodBuilding.ToString(), dm.NoClaimPeriodContent.ToString(),dm.InsuredTitle.ToString(),dm.InsuredFirstName,dm.InsuredLastName,dm.InsuredDOB,
dm.EmploymentStatus, dm.IsJointPolicyHolder, dm.IsInterestedParty, dm.PaymentMode, dm.EmailAddress, dm.MobileNo, dm.PromotionalCode};
                // Cover start, build date and date of birth are the quotation's own strings and
                // are expected in the dd/MM/yyyy form used elsewhere in this method.
                sm.datefields = "COVER_START_DATE,BUILD_DATE,INSURED_DOB";
                sm.TableName = "GLAS_DOC_INSURED_ITEM_DTL_T";
                s = new DBService().PrepareInsertQuery(sm);
                ins = DB.ExecuteDML(s, command);

                // Runs last, after the header, benefits and item rows exist, and on the same
                // command, so it works on the rows written above. It identifies the document by
                // branch, RefNo and issue count.
                var rm = new RunCalculationDataModel()
                {
                    Org = dm.OrgId,
                    BranchId = productDoc.BranchId,
                    RefNo = productDoc.RefNo,
                    Issue_Count = productDoc.IssueCount,
                    ApplicationId = ConversionExtensions.ToInt32(productDoc.ApplicationId),
                    CalcMode = "N"
                };
                new InsuredCalculationService().CalculationProcess(rm, command);
             
            };
            // Runs the body with a command supplied by the handler; productDoc is filled only
            // while the body runs.
            transactionHandler.ExecuteTransaction(transactionBody);
            // Returns the reference number assigned inside the transaction body.
            return productDoc.RefNo;
        }
    }
}
