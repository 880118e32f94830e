<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeaveHierarchy.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.LeaveHierarchy" Title="Leave Hierarchy" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Hierarchy</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LM_HIERARCHY_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildLeaveHierarchy") %>" />
        <input type="hidden" name="snofield" value="HIERARCHY_ID" />
        <input type="hidden" name="ExtraClause" data-template="where HIERARCHY_ID={HIERARCHY_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="HIERARCHY_ID" data-column />
            <label>For <select name="HIERARCHY_MODE" data-column><option value="Leave_Hierarchy">Leave requests</option><option value="Loan_Hierarchy">Loan requests</option></select></label>
            <label>Leave type (for loans: Loan) <select name="LEAVE_TYPE" data-column data-source="api/LeaveCount/GetLeaveTypes" data-method="post" data-value="LEAVETYPE_ID" data-text="NAME"></select></label>
            <label>Sequence <input type="number" name="HIERARCHY_SEQUENCE" data-column /></label>
            <label>Hierarchy type <select name="HIERARCHY_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"Hierarchy Type"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Supervisor levels <input type="number" name="H_LEVEL" data-column /></label>
            <label>Position <select name="POSITION" data-column data-source="api/LeaveCount/GetPositions" data-method="post" data-value="POSITIONID" data-text="POSITIONNAME"></select></label>
            <label>Employee <select name="EMPLOYEE_NAME" data-column data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/HierarchyType/GetGridData" data-method="post" data-columns="HIERARCHY_ID,LEAVETYPE,HIERARCHY_SEQUENCE,HIERARCHY_TYPE_DESC,H_LEVEL,POSITION_NAME,EMPLOYEE_FULLNAME"></table>
    </div>
</asp:Content>
