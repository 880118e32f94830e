/*
 * Input for a calculation run: organisation, application, branch, reference, issue count,
 * occupational class, mode, holder and process type.
 */
using System;

namespace FenleRex.WelneLix.Models.GLAS
{
    public class RunCalculationDataModel
    {
        public int Org { get; set; }

        public int ApplicationId { get; set; }

        public int BranchId { get; set; }

        public string RefNo { get; set; }

        public string Issue_Count { get; set; }

        public string Occupational_Class { get; set; }

        public string CalcMode { get; set; }

        public string PolicyHolder { get; set; }

        public string ProcessType { get; set; }
    }
}
