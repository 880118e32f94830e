// Stand-in for DevExpress: not the vendor's code. The editors and containers the pages declare,
// built on the ordinary Web Forms controls so postbacks, Click and SelectedIndex work as usual.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class ASPxButton : Button { }

    public class ASPxTextBox : TextBox
    {
        public string NullText
        {
            get { return Attributes["placeholder"]; }
            set { Attributes["placeholder"] = value; }
        }
    }

    /// <summary>A date box: an HTML date input whose Date is read from the posted yyyy-MM-dd text.</summary>
    public class ASPxDateEdit : TextBox
    {
        public ASPxDateEdit() { EditFormatString = "yyyy-MM-dd"; }

        public string EditFormatString { get; set; }

        /// <summary>The chosen date, or DateTime.MinValue when the box is empty or unreadable.</summary>
        public DateTime Date
        {
            get
            {
                DateTime d;
                var text = (Text ?? string.Empty).Trim();
                if (text.Length == 0) return DateTime.MinValue;
                if (DateTime.TryParseExact(text, new[] { "yyyy-MM-dd", EditFormatString, "dd/MM/yyyy", "dd-MM-yyyy", "dd-MMM-yyyy" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
            }
            set { Text = value == DateTime.MinValue ? string.Empty : value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        public object Value
        {
            get { var d = Date; return d == DateTime.MinValue ? null : (object)d; }
            set { Date = value == null ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.CurrentCulture); }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Page != null) Page.VerifyRenderingInServerForm(this);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "date");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            var d = Date;
            writer.AddAttribute(HtmlTextWriterAttribute.Value, d == DateTime.MinValue ? string.Empty : d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(CssClass)) writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            if (!IsEnabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (AutoPostBack && Page != null) writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    public class ASPxComboBox : DropDownList
    {
        /// <summary>The selected item's value.</summary>
        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { SelectedValue = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>A panel shown when ShowOnPageLoad is true and hidden (display:none) otherwise.</summary>
    public class ASPxPopupControl : Panel
    {
        readonly PopupControlClientSideEvents clientSideEvents = new PopupControlClientSideEvents();

        public bool ShowOnPageLoad
        {
            get { return (bool)(ViewState["ShowOnPageLoad"] ?? false); }
            set { ViewState["ShowOnPageLoad"] = value; }
        }

        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"]; }
            set { ViewState["HeaderText"] = value; }
        }

        /// <summary>
        /// Modal, PopupElementID and ClientSideEvents are only stored in this stub, which renders
        /// no overlay and emits no client script for the Closing, Shown or PopUp handlers; the
        /// DevExpress popup dims the page when Modal is true and runs those handlers in the
        /// browser.
        /// </summary>
        public bool Modal { get; set; }
        public string PopupElementID { get; set; }
        public PopupControlClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ShowOnPageLoad) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(HeaderText))
            {
                writer.Write("<div class=\"dx-popup-header\">");
                writer.WriteEncodedText(HeaderText);
                writer.Write("</div>");
            }
            base.RenderContents(writer);
        }
    }

    public class PopupControlContentControl : Panel { }

    public class PopupControlClientSideEvents
    {
        public string Closing { get; set; }
        public string Shown { get; set; }
        public string PopUp { get; set; }
    }

    public class FileManagerSettingsUpload
    {
        public bool Enabled { get; set; }
    }
}
