namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Value ids of the yes/no answers stored in questionnaire ANSWER columns (PostingServiceILAS reads
    /// '300' as yes and '301' as no).
    /// </summary>
    public enum AnswerEnums
    {
        Yes = 300,
        No = 301
    }
}
