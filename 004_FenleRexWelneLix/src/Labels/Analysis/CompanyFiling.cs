namespace FenleRex.WelneLix.Labels.Analysis
{
    /// <summary>
    /// Messages of the company filing screens.
    /// </summary>
    public class CompanyFiling
    {
        public static string no_file_selected { get { return "No file selected. Please select a file to upload."; } }
    }
}
