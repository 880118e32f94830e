// Stand-in for DevExpress: not the vendor's code. Some files of the project import these DevExpress
// namespaces without using anything from them; each namespace holds one empty marker type here so
// that those using directives compile. Nothing in them is called.
namespace DevExpress.Data.Filtering { public static class FilteringStandIn { } }
namespace DevExpress.Data.Linq.Helpers { public static class LinqHelpersStandIn { } }
namespace DevExpress.Data.NetCompatibility.Extensions { public static class NetCompatibilityStandIn { } }
namespace DevExpress.Office.Utils { public static class OfficeUtilsStandIn { } }
namespace DevExpress.Printing.Core { public static class PrintingCoreStandIn { } }
namespace DevExpress.Printing.ExportHelpers { public static class ExportHelpersStandIn { } }
namespace DevExpress.Web.Mvc { public static class WebMvcStandIn { } }
namespace DevExpress.Xpo { public static class XpoStandIn { } }
namespace DevExpress.Xpo.DB
{
    public static class XpoDbStandIn { }
    /// <summary>Imported with "using static"; has no members.</summary>
    public static class DataStoreLongrunnersWatch { }
}
namespace DevExpress.Xpo.Logger { public static class XpoLoggerStandIn { } }
namespace DevExpress.XtraGrid { public static class XtraGridStandIn { } }
namespace DevExpress.XtraPrinting.BarCode { public static class BarCodeStandIn { } }
namespace DevExpress.XtraPrinting.BarCode.Native { public static class BarCodeNativeStandIn { } }
namespace DevExpress.XtraPrinting.DataNodes { public static class DataNodesStandIn { } }
namespace DevExpress.XtraPrinting.Drawing { public static class PrintingDrawingStandIn { } }
namespace DevExpress.XtraPrinting.Native { public static class PrintingNativeStandIn { } }
namespace DevExpress.XtraReports.Parameters { public static class ReportParametersStandIn { } }
namespace DevExpress.XtraReports.UI { public static class XtraReportsUIStandIn { } }
