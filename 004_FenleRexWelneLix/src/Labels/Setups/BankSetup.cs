namespace FenleRex.WelneLix.Labels.Setups
{
    /// <summary>
    /// Messages of the bank setup screen.
    /// </summary>
    public class BankSetup
    {
        public static string bank_name_already_message { get { return "A bank with this name already exists."; } }
        public static string abbr_already_message { get { return "A bank with this abbreviation already exists."; } }
    }
}
