namespace FenleRex.WelneLix.Reports.GLDataExtractwithReTakaful {
    /// <summary>
    ///GLDataExtractwithReTakafulParam partial class.
    ///</summary>
    public partial class GLDataExtractwithReTakafulParam {
    }
}
