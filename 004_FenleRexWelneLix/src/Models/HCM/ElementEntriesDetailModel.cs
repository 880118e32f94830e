/*
 * Shapes element entries for payroll in two ways. ElementEntriesDetail is the fuller record:
 * nullable decimal values, a DateTime end date, fifteen free-text attributes, audit fields, a
 * processed flag and an arrear period. ElementEntriesDetailModel is a lighter form with an
 * organisation id, comments, a detail id and text dates. The two use different types for the same
 * values, so copying between them needs explicit conversion.
 */
using System;
using System.Web;

namespace FenleRex.WelneLix.Models.HCM
{
    /// <summary>
    /// Most value and audit fields are nullable, so a missing entry stays null instead of becoming
    /// zero. ProcessedFlag and the key ids are not nullable and default to false and 0.
    /// </summary>
    public class ElementEntriesDetail
    {
        public int ElementEntriesDetailID { get; set; }
        public int PayRollCalanderID { get; set; }
        public int PayPeriodsDatesID { get; set; }
        public int EmployeeID { get; set; }
        public int ElementID { get; set; }
        public int? PayValue { get; set; }
        public decimal? OverwriteValue { get; set; }
        public decimal? ElementValue { get; set; }
        public DateTime? EndDate { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }
        public string Attribute5 { get; set; }
        public string Attribute6 { get; set; }
        public string Attribute7 { get; set; }
        public string Attribute8 { get; set; }
        public string Attribute9 { get; set; }
        public string Attribute10 { get; set; }
        public string Attribute11 { get; set; }
        public string Attribute12 { get; set; }
        public string Attribute13 { get; set; }
        public string Attribute14 { get; set; }
        public string Attribute15 { get; set; }
        public int? AddBy { get; set; }
        public DateTime? AddDate { get; set; }
        public int? EditBy { get; set; }
        public DateTime? EditDate { get; set; }
        public int? ElementSetID { get; set; }
        public bool ProcessedFlag { get; set; }
        public int? ArrearPeriod { get; set; }
    }


    /// <summary>
    /// ElementValue is a whole number and OverwriteValue is a double here, while
    /// ElementEntriesDetail holds decimals. EndDate is text, so it has to be parsed to fill the
    /// DateTime field.
    /// </summary>
    public class ElementEntriesDetailModel
    {
        public int ORG_ID { get; set; }
        public int PayRollCalanderID { get; set; }
        public int PayPeriodsDatesID { get; set; }
        public int EmployeeID { get; set; }
        public int ElementID { get; set; }
        public string Comments { get; set; }
        public double? OverwriteValue { get; set; }
        public int? ElementValue { get; set; }
 


        public int ArrearPeriod { get; set; }
        public int DetailId { get; set; }
        public string EndDate { get; set; }
    }
}
