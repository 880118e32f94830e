/*
 * Holds one employee's row in a tax register. It carries income to date, projections, taxable
 * income, liability, adjustments, tax already deducted, and the remaining liability spread over
 * the remaining months.
 */
using System.Web;


namespace FenleRex.WelneLix.Models.HCM
{
    public class ViewTaxRegister
    {
        public string EmployeeNumber { get; set; }
        public string EmployeeName { get; set; }
        public string DOJ { get; set; }
        public string Email { get; set; }
        public string Location { get; set; }
        public string Grade { get; set; }

        /// <summary>
        /// Every amount is a nullable int, so a missing figure stays null instead of becoming 0,
        /// and any arithmetic on these must handle null.
        /// </summary>
        public int? ToDateIncome { get; set; }
        public int? MonthlyProjection { get; set; }
        public int? ProjectedMonth { get; set; }
        public int? ProjectedAmount { get; set; }
        
        public int? ExcessPF { get; set; }
        public int? VehicleTaxableAmount { get; set; }
        public int? TotalTaxableIncome { get; set; }
        public int? TotalTaxliability { get; set; }
        public int? TaxAdjustment { get; set; }
        public int? NetTaxliability { get; set; }
        public int? IncomeTaxDeductedAmount { get; set; }
        public int? TaxOnIncentiveDeductedAmount { get; set; }
        public int? RemainingTaxliability { get; set; }
        public int? RemainingMonths { get; set; }

        public int? TaxForTheMonth { get; set; }

    }
}
