// Stand-in for Microsoft.Reporting.WebForms.ReportViewer of Microsoft.ReportViewer.WebForms: a Web Forms
// control that shows its LocalReport plainly (see LocalReport and HtmlWriter) when the page renders. The
// report is read at render time, so sub-report handlers attached after the data (as the pages do) still fire.
// Nothing is kept across postbacks: the pages fill the report on their first load.
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Microsoft.Reporting.WebForms
{
    [ToolboxData("<{0}:ReportViewer runat=\"server\"></{0}:ReportViewer>")]
    public class ReportViewer : WebControl
    {
        private readonly LocalReport localReport = new LocalReport();

        public ReportViewer() : base(HtmlTextWriterTag.Div)
        {
            ProcessingMode = ProcessingMode.Local;
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalReport LocalReport
        {
            get { return localReport; }
        }

        public ProcessingMode ProcessingMode { get; set; }

        /// <summary>Kept for the pages; the plain tables always take the room they need.</summary>
        public bool SizeToReportContent { get; set; }

        /// <summary>Kept for the pages; there is no session state to keep alive.</summary>
        public bool KeepSessionAlive { get; set; }

        /// <summary>Kept for the pages; the report is always written into the page itself.</summary>
        public bool AsyncRendering { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (localReport.HasContent)
                writer.Write(HtmlWriter.Write(localReport.Process()));
        }
    }
}
