/*
 * Groups enums that name non-financial activities and sub-activities. Parallel enums carry
 * database table names in their Description attributes, so code that reads a Description gets
 * either a display label or a table name, depending on which enum it uses.
 */
using System.ComponentModel;
using System.Web;

namespace FenleRex.WelneLix.Enums
{
    public class NonFinancialEnum
    {
        /// <summary>
        /// Has a single member. Its table name is held by
        /// NonFinancialActivitTableNameEnum.ILDocBeneficiary.
        /// </summary>
        public enum NonFinancialActivityEnum
        {
            [Description("Beneficiary")]
            Beneficiary
        }
        public enum NonFinancialActivitTableNameEnum
        {
            [Description("IL_DOC_BENEFICIARY_T")]
            ILDocBeneficiary
        }

        /// <summary>
        /// Descriptions match the member names, except SocialAccounts, whose label is "Social
        /// Accounts" with a space.
        /// </summary>
        public enum NonFinancialSubActivityEnum
        {
            [Description("Address")]
            Address,
            [Description("Contact")]
            Contact,
            [Description("Occupation")]
            Occupation,
            [Description("Social Accounts")]
            SocialAccounts,
            [Description("Bank")]
            Bank,
            [Description("Gender")]
            Gender,
            [Description("Age")]
            Age
        }
        /// <summary>
        /// Six table-name members. Each Description is an IL_DOC_ table name rather than a display
        /// label.
        /// </summary>
        public enum NonFinancialSubActivitTableNameEnum
        {
            [Description("IL_DOC_ADDRESS_T")]
            ILAddressTable,
            [Description("IL_DOC_CONTACT_T")]
            IlContactTable,
            [Description("IL_DOC_CLIENT_PROF_INFO_T")]
            IlOccupationTable,
            [Description("IL_DOC_CLIENT_SOCIAL_ACC_T")]
            IlSocialAccountsTable,
            [Description("IL_DOC_CLIENT_BANK_T")]
            IlBankTable,
            [Description("IL_DOC_CLIENT_PERS_INFO_T")]
            IlPersonalInfoTable
        }

    }


}
