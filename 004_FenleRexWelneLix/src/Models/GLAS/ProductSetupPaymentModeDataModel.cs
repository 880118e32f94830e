/*
 * Minimum and maximum contribution for a payment mode, plus its loading rate. The limits are
 * virtual, so a subclass can supply them.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class ProductSetupPaymentModeDataModel
    {

        public virtual double MAX_CONTRIBUTION { get; set; }

        public virtual double MIN_CONTRIBUTION { get; set; }

        public double LOADING_RATE { get; set; }

    }
}
