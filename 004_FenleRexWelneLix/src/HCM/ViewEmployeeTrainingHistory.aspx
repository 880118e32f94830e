<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewEmployeeTrainingHistory.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ViewEmployeeTrainingHistory" Title="Employee Training History" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Employee Training History</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Employee <select name="EmployeeID" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <table data-source="api/HCMMobileApp/TrainingHistory?o={o}&EmployeeID={EmployeeID}"></table>
    </div>
</asp:Content>
