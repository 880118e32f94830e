namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Record types of IL_DOC_HEADER_T; the stored RECORD_TYPE is the first letter of the name
    /// ('O' for the original record).
    /// </summary>
    public enum DocumentRecordTypeILAS
    {
        ORIGINAL
    }
}
