/*
 * Bundles a DevExpress grid view control with its source DataTable, a load flag and the summary
 * type used for group rows.
 */
using DevExpress.Data;
using DevExpress.Web;
using DevExpress.XtraPivotGrid;
using System.Data;
using System.Web;

namespace FenleRex.WelneLix.FintechAnalysis.Models
{
    public class GridConfigModel
    {
        public ASPxGridView GridViewName { get; set; }
        public DataTable SourceDataTable { get; set; }
        public bool IsLoad { get; set; }
        public SummaryItemType GroupSummaryType { get; set; }


    }
}
