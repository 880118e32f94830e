namespace FenleRex.WelneLix.CalvoVio
{
    /// <summary>
    /// Table names for SQL built in code; each value is the table's name as the rest of the
    /// code's SQL writes it.
    /// </summary>
    public class DBTables
    {
        public const string GLAS_CLIENT_SETUP_T = "GLAS_CLIENT_SETUP_T";
        public const string DOCUMENT_TYPE_SETUP_T = "DOCUMENT_TYPE_SETUP_T";
    }
}
