/*
 * Holds three string keys for a code unit-testing request: a reference key, a record type and a
 * document type.
 */
namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// CodeUnitTesting Class
    /// </summary>
    public class CodeUnitTestingDataModel
    {
        public string ReferenceKey { get; set; }
        public string RecordType { get; set; }
        public string DocType { get; set; }
    }
}
