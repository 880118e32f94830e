<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnitTesting.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.UnitTesting" Title="Unit Testing (Day End, Units)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Unit Testing (Day End, Units)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type / Branch Id / Reference Key <input type="text" name="p1" /></label>
            <label>Branch Id / App Id <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code / Accounting Type <input type="text" name="p3" /></label>
            <label>App Id / Posting Date <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type <input type="text" name="p5" /></label>
            <label>Submit Tag <input type="text" name="p6" /></label>
            <label>Base Doc Number <input type="text" name="p7" /></label>
            <label>Ref No <input type="text" name="p8" /></label>
            <label>Name1 <input type="text" name="p9" /></label>
            <label>Cnic <input type="text" name="p10" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Is From Decision Update / from Separate Topup Allocation / Allocation Id / Current Due Date / Suspense Amount / top Up Suspense Amount <input type="text" name="p14" /></label>
            <label>Partner Id / command / Sub Serial No <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Status / Accounting Type <input type="text" name="p17" /></label>
            <label>From Date Submit / Accounting Type <input type="text" name="p18" /></label>
            <label>To Date Submit / Posting Date <input type="text" name="p19" /></label>
            <label>Reference Key <input type="text" name="p20" /></label>
            <label>Doc No <input type="text" name="p21" /></label>
            <label>From Date <input type="text" name="p22" /></label>
            <label>To Date <input type="text" name="p23" /></label>
            <label>Decision Code <input type="text" name="p24" /></label>
        </fieldset>
        <button type="button" data-route="api/UnitTesting/ProcessUnits">Process Units</button>
        <button type="button" data-route="api/UnitTesting/RunProcessDayEnd">Run Process Day End</button>
        <button type="button" data-route="api/UnitTesting/CloneProposal">Clone Proposal</button>
        <button type="button" data-route="api/UnitTesting/ClonePolicy">Clone Policy</button>
        <button type="button" data-route="api/UnitTesting/RunProcessDayEndDoc">Run Process Day End Doc</button>
        <button type="button" data-route="api/UnitTesting/ClearCache">Clear Cache</button>
        <button type="button" data-route="api/UnitTesting/GetSavedRiders" data-target="#detail">Get Saved Riders</button>
        <button type="button" data-route="api/UnitTesting/GetSavedLoadings" data-target="#detail">Get Saved Loadings</button>
        <button type="button" data-route="api/UnitTesting/ProcessReversal">Process Reversal</button>
        <button type="button" data-route="api/UnitTesting/RefreshData">Refresh Data</button>
        <button type="button" data-route="api/UnitTesting/RefreshDocCommissionsTillPolicyYear">Refresh Doc Commissions Till Policy Year</button>
        <button type="button" data-route="api/UnitTesting/RunAllocationOnExisting">Run Allocation On Existing</button>
        <button type="button" data-route="api/UnitTesting/UpdateSuspenseAmt">Update Suspense Amt</button>
        <button type="button" data-route="api/UnitTesting/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/UnitTesting/UpdateTopupSuspenseAmount">Update Topup Suspense Amount</button>
        <button type="button" data-route="api/UnitTesting/GetSuspenseTopupAmount" data-target="#detail">Get Suspense Topup Amount</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnitTesting/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
