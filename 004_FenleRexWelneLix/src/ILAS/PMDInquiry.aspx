<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PMDInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.PMDInquiry" Title="PMD Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">PMD Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type / Branch Id / Main Product Code <input type="text" name="p1" /></label>
            <label>Branch Id / Master Ref No / App Id / Sub Product Code <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code / Master Ref No <input type="text" name="p3" /></label>
            <label>App Id <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type <input type="text" name="p5" /></label>
            <label>Submit Tag <input type="text" name="p6" /></label>
            <label>Base Doc Number <input type="text" name="p7" /></label>
            <label>Ref No <input type="text" name="p8" /></label>
            <label>Name1 <input type="text" name="p9" /></label>
            <label>Cnic <input type="text" name="p10" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Is From Decision Update <input type="text" name="p14" /></label>
            <label>Partner Id / Alteration Type <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Status <input type="text" name="p17" /></label>
            <label>From Date Submit <input type="text" name="p18" /></label>
            <label>To Date Submit <input type="text" name="p19" /></label>
            <label>Reference Key <input type="text" name="p20" /></label>
            <label>Doc No <input type="text" name="p21" /></label>
            <label>From Date <input type="text" name="p22" /></label>
            <label>To Date <input type="text" name="p23" /></label>
            <label>Master Ref No <input type="text" name="p24" /></label>
        </fieldset>
        <button type="button" data-route="api/PMDInquiry/GetPolicyPR" data-target="#detail">Get Policy PR</button>
        <button type="button" data-route="api/PMDInquiry/GetLookUpSettlement" data-target="#detail">Get Look Up Settlement</button>
        <button type="button" data-route="api/PMDInquiry/GetClaimLookUp" data-target="#detail">Get Claim Look Up</button>
        <button type="button" data-route="api/DocHistory/GetDocHistory" data-target="#detail">Get Doc History</button>
        <button type="button" data-route="api/DocHistory/GetStatusHistory" data-target="#detail">Get Status History</button>
        <button type="button" data-route="api/DocHistory/GetFundHistory" data-target="#detail">Get Fund History</button>
        <button type="button" data-route="api/DocHistory/GetFaceValueHistory" data-target="#detail">Get Face Value History</button>
        <button type="button" data-route="api/DocHistory/GetGainLossHistory" data-target="#detail">Get Gain Loss History</button>
        <button type="button" data-route="api/DocHistory/GetSupervisorApprovalHistory" data-target="#detail">Get Supervisor Approval History</button>
        <button type="button" data-route="api/DocHistory/GetAssigneeInfoHistory" data-target="#detail">Get Assignee Info History</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/PMDInquiry/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
