namespace FenleRex.WelneLix.Labels.Setups
{
    /// <summary>
    /// Messages of the tax setup screens.
    /// </summary>
    public class TaxtSetup
    {
        public static string Tax_Name_Exists { get { return "A tax with this name already exists."; } }
        public static string Jurisdiction_Name_Exists { get { return "A jurisdiction with this name already exists."; } }
    }
}
