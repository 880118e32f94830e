<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CodeUnitTesting.aspx.cs" Inherits="FenleRex.WelneLix.CodeUnitTesting.CodeUnitTesting" Title="Code Unit Testing" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Code Unit Testing</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Test <select name="p1" data-source="api/CodeUnitTesting/GetUnitTestingLookUp" data-method="post" data-value="TEST_ID" data-text="TEST_NAME"></select></label>
        </fieldset>
        <button type="button" data-route="api/CodeUnitTesting/RunUnitTesting">Run test</button>
        <table data-source="api/CodeUnitTesting/GetUnitTestingLookUp" data-method="post" data-columns="TEST_ID,TEST_NAME,CLASS_NAME,MODULE_NAME,API_PATH,LAST_RUN_DATE,LAST_RUN_STATUS"></table>
    </div>
</asp:Content>
