/*
 * Holds static integer settings for the trading portal, an app id and several limit and flag
 * values, as public mutable fields readable and changeable at run time.
 */
namespace FenleRex.WelneLix.CalvoVio.OtherRestrictions
{
    public class TradingPortal
    {

        public static int AppId = 2;
        public static int OrdersLimitFound = 8;
        public static int IsOfflinePortfolio = 8;
        public static int TickersSearchLimitFound = 21;
        public static int TickersLimitFound = 1;
        public static int PortfoliosLimitFound = 1;
    }
}
