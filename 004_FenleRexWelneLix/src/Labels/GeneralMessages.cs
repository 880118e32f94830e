namespace FenleRex.WelneLix.Labels
{
    /// <summary>
    /// Messages shared by many screens.
    /// </summary>
    public class GeneralMessages
    {
        public static string no_file_selected { get { return "No file selected. Please select a file to upload."; } }
    }
}
