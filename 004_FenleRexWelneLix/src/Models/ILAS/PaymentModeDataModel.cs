
/*
 * Interprets a one-letter payment mode code, and optionally a period type code, to report which
 * mode is set. It also turns the mode into per-year figures: installments per year, months per
 * installment, and an installment number expressed in years. Codes are compared exactly and
 * case-sensitively, so only A, M, Q, F and H are recognised as modes.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class PaymentModeDataModel
    {
        /// <summary>
        /// These are set only by the constructors. The one-argument constructor leaves the period
        /// type null, which the methods below treat differently.
        /// </summary>
        private string _PaymentMode { get; set; }
        private string _PeriodType { get; set; }
        public PaymentModeDataModel(string PaymentMode)
        {
            this._PaymentMode = PaymentMode;
        }
        public PaymentModeDataModel(string PaymentMode, string PeriodType)
        {
            this._PaymentMode = PaymentMode;
            this._PeriodType = PeriodType;
        }

        public bool IsPeriodTypeAnnual
        {
            get
            {
                return !string.IsNullOrEmpty(_PeriodType) && this._PeriodType == "A";
            }
        }
        public bool IsPaymentModeAnnual
        {
            get
            {
                return !string.IsNullOrEmpty(_PaymentMode) && this._PaymentMode == "A";
            }
        }
        public bool IsPaymentModeMonthly
        {
            get
            {
                return !string.IsNullOrEmpty(_PaymentMode) && this._PaymentMode == "M";
            }
        }
        public bool IsPaymentModeQuarterly
        {
            get
            {
                return !string.IsNullOrEmpty(_PaymentMode) && this._PaymentMode == "Q";
            }
        }
        public bool IsPaymentModeFull
        {
            get
            {
                return !string.IsNullOrEmpty(_PaymentMode) && this._PaymentMode == "F";
            }
        }
        public bool IsPaymentModeHalfYearly
        {
            get
            {
                return !string.IsNullOrEmpty(_PaymentMode) && this._PaymentMode == "H";
            }
        }
        /// <summary>
        /// Divides by installments per year only when the period type is A. With a null or other
        /// period type, or an annual or full mode, the installment number comes back unchanged. For
        /// example, mode M with period A and installment 18 gives 1.5, while the same mode built
        /// without a period type gives 18.
        /// </summary>
        public double GetNextYearVal(int InstallmentNo)
        {
            var nextYearVal = System.Convert.ToDouble(InstallmentNo) / 1;
            if (this.IsPaymentModeAnnual || this.IsPaymentModeFull || this.IsPeriodTypeAnnual == false)
                nextYearVal = System.Convert.ToDouble(InstallmentNo) / 1;
            else if (this.IsPaymentModeHalfYearly)
                nextYearVal = System.Convert.ToDouble(InstallmentNo) / 2;
            else if (this.IsPaymentModeQuarterly)
                nextYearVal = System.Convert.ToDouble(InstallmentNo) / 4;
            else if (this.IsPaymentModeMonthly)
                nextYearVal = System.Convert.ToDouble(InstallmentNo) / 12;
            return nextYearVal;
        }
        /// <summary>
        /// A null or unrecognised mode falls through to 0, so a caller dividing by this value must
        /// handle that case.
        /// </summary>
        public int GetPaymentModeVal()
        {
            var paymentModeVal = 0;
            if (this.IsPaymentModeAnnual || this.IsPaymentModeFull)
                paymentModeVal = 1;
            else if (this.IsPaymentModeHalfYearly)
                paymentModeVal = 2;
            else if (this.IsPaymentModeQuarterly)
                paymentModeVal = 4;
            else if (this.IsPaymentModeMonthly)
                paymentModeVal = 12;
            return paymentModeVal;
        }
        /// <summary>
        /// Unlike GetNextYearVal, a null period type does not force 12 here. Mode Q alone gives 3,
        /// mode Q with period M gives 12, and unknown modes return 1.
        /// </summary>
        public int GetPaymentModeDivisorPerYear()
        {
            if (this.IsPaymentModeAnnual || this.IsPaymentModeFull || (string.IsNullOrEmpty(_PeriodType) == false && this.IsPeriodTypeAnnual == false))
                return 12;
            else if (this.IsPaymentModeHalfYearly)
                return 6;
            else if (this.IsPaymentModeQuarterly)
                return 3;
            else if (this.IsPaymentModeMonthly)
                return 1;
            else
                return 1;
        }
    }
}
