/*
 * Holds a point-of-sale home insurance quotation: the property, the occupants, the insured person,
 * payment and contact details, and a total amount. OrgId, ProductId and QuotationId identify the
 * quotation. The two where-members turn those three keys into either a literal SQL WHERE clause or
 * a set of Oracle bind parameters, so a query can select the matching row either way.
 * PMDInputDataModel carries only those same three keys.
 */
using FenleRex.WelneLix.Models.ILAS;
using System.Text;
using Oracle.ManagedDataAccess.Client;


namespace FenleRex.WelneLix.Models.GTAS
{
    /// <summary>
    /// Document Header Model for POS.
    /// </summary>
    public class DocumentHeaderModelPOS
    {
        public int OrgId { get; set; }
        public int ProductId { get; set; }
        public int QuotationId { get; set; }
        
        public string HouseNo { get; set; }
        public string PostalCode { get; set; }
        public string OwnHome { get; set; }
        public string CoverType { get; set; }
        public string CoverStartDate { get; set; }
        public int PropertyType { get; set; }
        public int NoOfBedRooms { get; set; }
        public int NoOfBathRooms { get; set; }
        public int NoOfOtherRooms { get; set; }
        public string BuildDate { get; set; }
        public string ExternalWallMade { get; set; }
        public string RoofMade { get; set; }
        public double RoofFlatPercent { get; set; }
        public string HomeFlooded { get; set; }
        public string LandSlipped { get; set; }
        public string ListedBuilding { get; set; }
        public int NoOfPersons18AndAbove { get; set; }
        public int NoOfPersonsBelow18 { get; set; }
        public int AtHomeTime { get; set; }
        public int BusinessDoneAtHome { get; set; }
        public string ClaimInLast5Years { get; set; }
        public int NoClaimPeriodBuilding { get; set; }
        public int NoClaimPeriodContent { get; set; }
        public int InsuredTitle { get; set; }
        public string InsuredFirstName { get; set; }
        public string InsuredLastName { get; set; }
        public string InsuredDOB { get; set; }
        public string EmploymentStatus { get; set; }
        public string IsJointPolicyHolder { get; set; }
        public string IsInterestedParty { get; set; }
        public string PaymentMode { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNo { get; set; }
        public string PromotionalCode { get; set; }
        public double TotalAmount { get; set; }

        
        
        /// <summary>
        /// Builds the clause fresh on each read and wraps each integer in single quotes. For OrgId
        /// 1, ProductId 5 and QuotationId 42 it yields " where  ORG_ID='1'  and PRODUCT_ID='5'  and
        /// QUOTATION_ID='42' ", starting with WHERE, so callers append it straight after a table
        /// name.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder sb = new StringBuilder(" where ");

                sb.Append(" ORG_ID='").Append(OrgId).Append("' ");
                sb.Append(" and PRODUCT_ID='").Append(ProductId).Append("' ");
                sb.Append(" and QUOTATION_ID='").Append(QuotationId).Append("' ");

                return sb.ToString();

            }
        }

        /// <summary>
        /// Returns a new array on each read, with each parameter named after its column. Under
        /// positional binding the order ORG_ID, PRODUCT_ID, QUOTATION_ID must match the
        /// placeholders in the SQL.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {

                OracleParameter[] parameters = new OracleParameter[] {
                                        new OracleParameter("ORG_ID",OrgId),
                                        new OracleParameter("PRODUCT_ID",ProductId),
                                        new OracleParameter("QUOTATION_ID",QuotationId),
                                                 };
                return parameters;
            }

        }
    }

    /// <summary>
    /// Holds the same three keys that identify a DocumentHeaderModelPOS row, with none of its other
    /// fields.
    /// </summary>
    public class PMDInputDataModel
    {
        public int OrgId { get; set; }
        public int ProductId { get; set; }
        public int QuotationId { get; set; }
    }

}
