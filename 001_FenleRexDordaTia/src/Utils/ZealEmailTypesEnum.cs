/*
 * Email type codes with explicit values 1 through 14, one per name, so a stored integer keeps its
 * meaning even if the names are reordered.
 */
namespace FenleRex.DordaTia.Utils
{
    public enum ZealEmailTypesEnum
    {
        ZEAL_SHARIAH = 1, INFO = 2, TICKER_VERIFY = 3,PROJECTS=4,PORTFOLIO_EMAIL_MARKETING=5,EMAIL_TYPE_BIRTHDAY=6,CS = 7,
        OTP = 8, HTML = 9, TEXT = 10, HREmail = 11, Notification = 12, ProjectManager = 13, tms_uw_link_email = 14
    }
}
