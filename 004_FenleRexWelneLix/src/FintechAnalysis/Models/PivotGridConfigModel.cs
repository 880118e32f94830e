/*
 * Describes one pivot grid column: its name, .NET type and length, a filter column name, the pivot
 * area it goes to, and a drop-drill flag that starts false.
 */
using DevExpress.Web;
using DevExpress.XtraPivotGrid;
using System;
using System.Web;

namespace FenleRex.WelneLix.FintechAnalysis.Models
{
    public class PivotGridConfigModel
    {
        public string ColumnName { get; set; }
        public Type DataType { get; set; }
        public int Length { get; set; }
        public bool IsDropDrillField { get; set; } = false;
        public string FilterColumnName { get; set; }
        public PivotArea AssignedPivotArea { get; set; }
    }
}
