/*
 * Builds group-life summaries and customer illustration lists from database queries. GroupLifeData
 * gets the documents from DocHeaderUtilityILAS and calls GetInsuredPersons once per document. It
 * then counts insured members by gender, smoker status and age band, both for each document and
 * across all documents. GetCustomerIllustrations checks the request, calls
 * GetCustomerIllustrationforUser, which maps the rows of GetIllustrationsData into models, and
 * wraps the result in a status envelope. Both queries are built as SQL text, with every value
 * passed through SqlValue.
 */
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        #region GroupLifeData

        /// <summary>
        /// Returns one model whose TotalNoOfPolicies and three count dictionaries cover all
        /// documents. Each document's own member list and counts are built in the first loop, but
        /// only the aggregate model is returned here.
        /// </summary>
        public GLPolicyDataModelForInsured GroupLifeData(DocumentHeaderModel model,
        CustomerApiInputDataModel input)
        {
            // The result is enumerated directly, so the loops below rely on this call returning a
            // list; an empty list gives TotalNoOfPolicies 0 and all-zero counts.
            List<DocumentHeaderModel> documents = DocHeaderUtilityILAS.GetGroupLifeDocuments(model, null, false);
            GLPolicyDataModelForInsured GLPolicyModel = new GLPolicyDataModelForInsured();
            var Documents = new List<GLPolicyDocDataModelForOwner>();
            GroupLifeOwnerInfoDataModel GroupLifeOwnerInfoModel = new GroupLifeOwnerInfoDataModel();

            GLPolicyDocDataModelForOwner OwnerDoc;
            GroupLifeOwnerInfoDataModel ownerInfo;
            DataTable insuredPersonsDt;
            List<GLPolicyInsuredPersonsDataModel> insuredPersonsModelList;
            GLPolicyInsuredPersonsDataModel insuredPersonsModel;
            foreach (var doc in documents)
            {
                OwnerDoc = new GLPolicyDocDataModelForOwner();
                ownerInfo = new GroupLifeOwnerInfoDataModel();
                ownerInfo.DOCREFERENCENO = doc.RefNo;
                ownerInfo.MASTERREFNO = doc.MasterRefNo;
                ownerInfo.ClientCode = doc.ClientCode;
                ownerInfo.ClientDesc = doc.ClientDesc;
                ownerInfo.ClientShortDesc = doc.ClientShortDesc;
                ownerInfo.BaseDocNo = doc.BaseDocNo;
                ownerInfo.CommDate = doc.CommDate;
                ownerInfo.EXPIRYDATE = doc.ExpiryDate;
                // Each document costs one database round trip, so n documents run n queries.
                insuredPersonsDt = GetInsuredPersons(doc);
                insuredPersonsModelList = new List<GLPolicyInsuredPersonsDataModel>();
                // The per-document count dictionaries are only created when rows exist; a document
                // without insured rows keeps whatever default its model gives them.
                if (insuredPersonsDt != null && insuredPersonsDt.Rows.Count > 0)
                {
                    foreach (DataRow dr in insuredPersonsDt.Rows)
                    {
                        // SQL NULL in SALARY, AGE or SUM_INSURED becomes 0 and in CNIC an empty
                        // string. A NULL age therefore lands in the "0-17" band below.
                        insuredPersonsModel = new GLPolicyInsuredPersonsDataModel()
                        {
                            FIRSTNAME = dr["FIRST_NAME"].ToString(),
                            SALARY = dr["SALARY"] != DBNull.Value ? Convert.ToInt32(dr["SALARY"]) : 0,

                            Gender = dr["GENDER"].ToString(),
                            Age = dr["AGE"] != DBNull.Value ? Convert.ToInt32(dr["AGE"]) : 0,
                            SMOKERTYPE = dr["SMOKER_TYPE"].ToString(),
                            SUMINSURED = dr["SUM_INSURED"] != DBNull.Value ? Convert.ToDouble(dr["SUM_INSURED"]) : 0,
                            CNIC = dr["CNIC"] != DBNull.Value ? dr["CNIC"].ToString() : string.Empty,
                        };

                        insuredPersonsModelList.Add(insuredPersonsModel);
                    }
                    // The keys match the text produced by the SQL CASE expressions, so members
                    // whose GENDER or SMOKER_TYPE came back as '-' are counted in neither pair.
                    ownerInfo.InsuredPersons = insuredPersonsModelList.ToArray();
                    //group persons for gender 
                    ownerInfo.InsuredPersonsByGender = new Dictionary<string, int>();
                    // Example: genders Male, Female and '-' give Male 1 and Female 1; the sum is
                    // 2, not the 3 members.
                    ownerInfo.InsuredPersonsByGender.Add("Male", insuredPersonsModelList.Where(p => p.Gender == "Male").Count());
                    ownerInfo.InsuredPersonsByGender.Add("Female", insuredPersonsModelList.Where(p => p.Gender == "Female").Count());
                    //group persons for Smoker
                    ownerInfo.InsuredPersonsBySmoker = new Dictionary<string, int>();
                    ownerInfo.InsuredPersonsBySmoker.Add("Yes", insuredPersonsModelList.Where(p => p.SMOKERTYPE == "YES").Count());
                    ownerInfo.InsuredPersonsBySmoker.Add("No", insuredPersonsModelList.Where(p => p.SMOKERTYPE == "NO").Count());
                    //grouppersons For Age
                    ownerInfo.InsuredPersonsByAge = new Dictionary<string, int>();
                    // The bands are inclusive and do not overlap. Ages 17, 18, 25 and 55 give
                    // "0-17" 1, "18-20" 1, "21-25" 1 and "Above 50" 1. A negative age matches no
                    // band.
                    ownerInfo.InsuredPersonsByAge.Add("0-17", insuredPersonsModelList.Where(p => p.Age >= 0 && p.Age <= 17).Count());
                    ownerInfo.InsuredPersonsByAge.Add("18-20", insuredPersonsModelList.Where(p => p.Age >= 18 && p.Age <= 20).Count());
                    ownerInfo.InsuredPersonsByAge.Add("21-25", insuredPersonsModelList.Where(p => p.Age >= 21 && p.Age <= 25).Count());
                    ownerInfo.InsuredPersonsByAge.Add("26-30", insuredPersonsModelList.Where(p => p.Age >= 26 && p.Age <= 30).Count());
                    ownerInfo.InsuredPersonsByAge.Add("31-40", insuredPersonsModelList.Where(p => p.Age >= 31 && p.Age <= 40).Count());
                    ownerInfo.InsuredPersonsByAge.Add("41-50", insuredPersonsModelList.Where(p => p.Age >= 41 && p.Age <= 50).Count());
                    ownerInfo.InsuredPersonsByAge.Add("Above 50", insuredPersonsModelList.Where(p => p.Age > 50).Count());
                }
                else
                {
                    // An empty array, never null, so the flattening loop below can always
                    // enumerate InsuredPersons.
                    ownerInfo.InsuredPersons = new GLPolicyInsuredPersonsDataModel[0];
                }

                OwnerDoc.OwnerInfos = ownerInfo;

                Documents.Add(OwnerDoc);
            }
            // Counts every document returned, including those with no insured members.
            GLPolicyModel.TotalNoOfPolicies = Documents.Count();
            var multiplePolicyinsuredspersons = new List<GLPolicyInsuredPersonsDataModel>();
            // Merges members from all documents into one list, so a person listed on two documents
            // is counted twice.
            foreach (var doc in Documents)
            {
                foreach (var insuredpersons in doc.OwnerInfos.InsuredPersons)
                {
                    multiplePolicyinsuredspersons.Add(insuredpersons);
                }
            }
            //group persons for gender 
            GLPolicyModel.InsuredPersonsByGender = new Dictionary<string, int>();
            // These are the same rules and bands as the per-document counts, applied to the merged
            // list.
            GLPolicyModel.InsuredPersonsByGender.Add("Male", multiplePolicyinsuredspersons.Where(p => p.Gender == "Male").Count());
            GLPolicyModel.InsuredPersonsByGender.Add("Female", multiplePolicyinsuredspersons.Where(p => p.Gender == "Female").Count());
            //group persons for Smoker
            GLPolicyModel.InsuredPersonsBySmoker = new Dictionary<string, int>();
            GLPolicyModel.InsuredPersonsBySmoker.Add("Yes", multiplePolicyinsuredspersons.Where(p => p.SMOKERTYPE == "YES").Count());
            GLPolicyModel.InsuredPersonsBySmoker.Add("No", multiplePolicyinsuredspersons.Where(p => p.SMOKERTYPE == "NO").Count());
            //grouppersons For Age
            GLPolicyModel.InsuredPersonsByAge = new Dictionary<string, int>();
            GLPolicyModel.InsuredPersonsByAge.Add("0-17", multiplePolicyinsuredspersons.Where(p => p.Age >= 0 && p.Age <= 17).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("18-20", multiplePolicyinsuredspersons.Where(p => p.Age >= 18 && p.Age <= 20).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("21-25", multiplePolicyinsuredspersons.Where(p => p.Age >= 21 && p.Age <= 25).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("26-30", multiplePolicyinsuredspersons.Where(p => p.Age >= 26 && p.Age <= 30).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("31-40", multiplePolicyinsuredspersons.Where(p => p.Age >= 31 && p.Age <= 40).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("41-50", multiplePolicyinsuredspersons.Where(p => p.Age >= 41 && p.Age <= 50).Count());
            GLPolicyModel.InsuredPersonsByAge.Add("Above 50", multiplePolicyinsuredspersons.Where(p => p.Age > 50).Count());
            return GLPolicyModel;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null value returns null, and string concatenation turns that into an
        /// empty literal ''.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per insured member of the given document. The row's columns are the
        /// names that GroupLifeData reads.
        /// </summary>
        private DataTable GetInsuredPersons(DocumentHeaderModel doc)
        {
            // The CASE expressions turn the one-letter codes M/F and Y/N into the Male/Female and
            // YES/NO text the counters compare against; any other code becomes '-'. COALESCE gives
            // SUM_INSURED 0 and CNIC an empty string when the column is NULL.
            string qry = "select FIRST_NAME,case " +
            " when GENDER='M' then 'Male'" +
            " when GENDER='F' then 'Female' else '-' " +
            " end as GENDER,SALARY,COALESCE(SUM_INSURED, 0) as SUM_INSURED,AGE,COALESCE(CNIC_NO, '') as CNIC , " +
            " case " +
            " when SMOKER_TYPE='Y' then 'YES' " +
            " when SMOKER_TYPE='N' then 'NO' " +
            " else '-' end as SMOKER_TYPE from GLAS_DOC_INSURED_ITEMS_T " +
            "";
            // All twelve identity columns of the document header must match. Every value is
            // compared as a quoted string, numeric ones included.
            qry += " WHERE ORG_ID='" + SqlValue(doc.OrgId) + "' and BRANCH_ID='" + SqlValue(doc.BranchId) + "' and PRODUCT_CODE='" + SqlValue(doc.MainProductCode) + "' " +
            "and SUB_PRODUCT_CODE='" + SqlValue(doc.SubProductCode) + "' and TAKAFUL_TYPE='" + SqlValue(doc.InsuType) + "' and DOCUMENT_TYPE='" + SqlValue(doc.DocType) + "' " +
            "and DOCUMENT_NO='" + SqlValue(doc.DocNo) + "' and RECORD_TYPE='" + SqlValue(doc.RecordType) + "' and DOCUMENT_YEAR='" + SqlValue(doc.DocumentYear) + "' " +
            "and ISSUE_COUNT='" + SqlValue(doc.IssueCount) + "' and APPLICATION_ID='" + SqlValue(doc.ApplicationId) + "' and ENDORSEMENT_NO='" + SqlValue(doc.EndorsementNo) + "'";
            return DB.ExecuteQuery(qry);
        }

        #endregion GroupLifeData

        #region GetCustomerIllustrations

        /// <summary>
        /// Always returns a CustomerApiOutputDataModel. status_code is "000" on success, "001" when
        /// data is null, and "002" for any exception, with message holding the error text.
        /// </summary>
        public object GetCustomerIllustrations(CustomerApiInputDataModel input)
        {
            var output = new CustomerApiOutputDataModel
            {
                message = "success",
                status_code = "000",
                status = "success",
            };

            try
            {
                // A null input usually means the request body could not be bound from JSON. The
                // message is returned to the caller through the CustomException handler.
                if (input == null)
                    throw new CustomException("Not a valid json Input");

                // Passes when at least one identifier is present. A CustomerId of 0 counts as
                // absent.
                if (string.IsNullOrEmpty(input.CustomerCNIC) && string.IsNullOrEmpty(input.CustomerMobileNumber) && input.CustomerId == 0)
                    throw new CustomException("Please enter either CustomerMobileNumber or CustomerCNIC or CustomerId");

                if (string.IsNullOrEmpty(input.SearchType))
                    throw new CustomException("SearchType not found");

                var result = new IllustrationHeaderDataModel();
                // The comparison ignores case. Any other SearchType skips the lookup and returns
                // the default success envelope with no data.
                if (input.SearchType.ToLower() == "illustration")
                { 
                    var illustrations = GetCustomerIllustrationforUser(result, input);
                    output.data = illustrations;

                    // The rows are assigned before this check, so data is the array returned by
                    // GetCustomerIllustrationforUser.
                    if (output.data == null)
                    {
                        output.status_code = "001";
                        output.status = "Records not Found";
                        output.message = "Records not Found";
                    }

                }
            }
            catch (CustomException ex)
            {
                // CustomException messages are written for callers and are returned as they are.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.message = ex.Message;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged in full, while the caller gets the text from
                // PelnoLor.GetGeneralErrorMessage in place of the raw message.
                LogHelper.WriteError(ex);
                output.status_code = "002";
                output.message = PelnoLor.GetGeneralErrorMessage(ex);
            }
            return output;
        }

        /// <summary>
        /// Returns the illustration header rows whose CNIC_NO equals input.CustomerCNIC, with
        /// display columns added.
        /// </summary>
        public DataTable GetIllustrationsData(CustomerApiInputDataModel input)
        {
            var query = new StringBuilder();
            // Illustrations without a matching sub-product or agent row are dropped, because those
            // tables are joined through the WHERE clause; the partner branch and main-product
            // description are outer joins and may be null. Oracle's || treats NULL as empty text,
            // so a missing main product yields a DESCRIPTION starting with " - ".
            query.Append(@"SELECT
    a.*,
    gen_paramdtl.DESCRIPTION || ' - ' || b.DESCRIPTION AS DESCRIPTION,
    a.NAME1 || ' ' || a.MIDDLE_NAME1 || ' ' || a.LAST_NAME1 AS fullName,
    to_char(a.CREATION_DATE, 'dd-Mon-yyyy') AS CREATION_DATE_DISPLAY,
    PB.PARTNER_BRANCH_NAME,
    agt.AGENT_NAME 
FROM
    TK_ILLUSTRATIONHD_POS a 
LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON
    a.ORG_ID = PB.ORG_ID
    AND a.PARTNER_ID = PB.PARTNER_ID
    AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID,
    GLAS_SUB_PRODUCT_SETUP_T b 
LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON
    gen_paramhd.ORG_ID = b.ORG_ID
    AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID
    AND gen_paramhd.SETUP_NAME = 'MAIN PRODUCT' 
LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON
    gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID
    AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID
    AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID
    AND gen_paramdtl.ABBREVIATION = to_char(b.MAIN_PRODUCT_CODE),
    AM_AGENT_T agt 
WHERE
 a.ORG_ID = b.ORG_ID
 AND a.APPLICATION_ID = b.APPLICATION_ID
 AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
 AND a.ORG_ID = agt.ORG_ID
 AND a.AGENT_ID = agt.AGENT_ID
 AND a.CNIC_NO='").Append(SqlValue(input.CustomerCNIC)).Append(@"'");
            return DB.ExecuteQuery(query.ToString());
        }

        /// <summary>
        /// Maps each row to one model, reading the a.* header columns along with the computed
        /// DESCRIPTION, fullName and CREATION_DATE_DISPLAY. Returns an empty array when no rows
        /// match.
        /// </summary>
        public CustomerIllsutrationInfoDataModel[] GetCustomerIllustrationforUser(IllustrationHeaderDataModel model,CustomerApiInputDataModel input)
        {
            var CustomerIllsutration = new List<CustomerIllsutrationInfoDataModel>();

            DataTable resultDataTable = GetIllustrationsData(input);

            if (resultDataTable.Rows.Count > 0)
            {
                foreach (DataRow row in resultDataTable.Rows)
                {
                    var CustomerIllsutrationInfo = new CustomerIllsutrationInfoDataModel();
                    CustomerIllsutrationInfo.IllustrationReferenceNo = row["DOC_REFERENCE_NO"].ToString();
                    CustomerIllsutrationInfo.VersionNo = row["ISSUE_COUNT"].ToString().ToInt32();
                    CustomerIllsutrationInfo.MainProductCode = row["MAIN_PRODUCT_CODE"].ToString().ToInt32();
                    CustomerIllsutrationInfo.SubProductCode = row["SUB_PRODUCT_CODE"].ToString().ToInt32();
                    // DESCRIPTION is the combined "main product - sub product" text built in the
                    // query.
                    CustomerIllsutrationInfo.SubProduct = row["DESCRIPTION"].ToString();
                    CustomerIllsutrationInfo.CustomerName = row["fullName"].ToString();
                    CustomerIllsutrationInfo.CNICNo = row["CNIC_NO"].ToString();
                    CustomerIllsutrationInfo.AgentName = row["AGENT_NAME"].ToString();
                    CustomerIllsutrationInfo.BasicSumCovered = row["SUM_COVERED"].ToString().ToDouble();
                    CustomerIllsutrationInfo.GrossContribution = row["TOTAL_CONTRIBUTION_MODAL"].ToString().ToDouble();
                    CustomerIllsutrationInfo.CreatedBy = row["CREATED_BY"].ToString();
                    CustomerIllsutrationInfo.CreationDate = row["CREATION_DATE_DISPLAY"].ToString();
                    CustomerIllsutrationInfo.PartnerBranchName = row["PARTNER_BRANCH_NAME"].ToString();
                    CustomerIllsutrationInfo.PolicyTerm = row["POLICY_TERM"].ToString().ToDouble();
                    CustomerIllsutrationInfo.ContributionTerm = row["PAYMENT_TERM"].ToString().ToDouble();
                    CustomerIllsutrationInfo.BasicContribution = row["BASIC_CONTRIBUTION_MODAL"].ToString().ToDouble();
                    CustomerIllsutrationInfo.PaymentMode = row["PAYMENT_MODE"].ToString();
                    CustomerIllsutrationInfo.CoverMultiple = row["COVER_MULTIPLE"].ToString().ToDouble();
                    CustomerIllsutrationInfo.ContributionIndexation = row["CONTRIBUTION_INDEX"].ToString().ToDouble();
                    CustomerIllsutrationInfo.FaceValueIndexation = row["SUM_COVERED_INDEX"].ToString().ToDouble();
                    // DOB, gender and name come from the first insured's columns (DOB1, GENDER1,
                    // NAME1), while CustomerName uses the joined full name.
                    CustomerIllsutrationInfo.DOB = row["DOB1"].ToString();
                    CustomerIllsutrationInfo.Gender = row["GENDER1"].ToString();
                    CustomerIllsutrationInfo.MobileNo = row["MOBILE_NO"].ToString();
                    CustomerIllsutrationInfo.Name = row["NAME1"].ToString();
                    CustomerIllsutrationInfo.Title = row["TITLE"].ToString();

                    CustomerIllsutration.Add(CustomerIllsutrationInfo);
                }
            }

            // Rows keep the order the query returned, and the query has no ORDER BY.
            return CustomerIllsutration.ToArray();

        }

        #endregion GetCustomerIllustrations
    }
}
