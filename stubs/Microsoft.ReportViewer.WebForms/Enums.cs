// Stand-in for Microsoft.Reporting.WebForms.ProcessingMode of Microsoft.ReportViewer.WebForms. Only Local
// processing is done here (and it is the only value the pages name).
namespace Microsoft.Reporting.WebForms
{
    public enum ProcessingMode
    {
        Local = 0
    }
}
