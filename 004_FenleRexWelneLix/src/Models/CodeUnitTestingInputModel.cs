/*
 * Groups two CodeUnitTestingDataModel values, input and input_valid, into one request; both are
 * null until a caller sets them.
 */
using FenleRex.WelneLix.Models;
namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// CodeUnitTestingInput Class
    /// </summary>
    public class CodeUnitTestingInputModel
    {
        public CodeUnitTestingDataModel input { get; set; }
        public CodeUnitTestingDataModel input_valid { get; set; }
    }
}
