<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CustomerApi.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.CustomerApi" Title="Customer API" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Customer API</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Customer CNIC <input type="text" name="CustomerCNIC" /></label>
            <label>Customer Policy No <input type="text" name="CustomerPolicyNo" /></label>
            <label>Customer Mobile Number <input type="text" name="CustomerMobileNumber" /></label>
            <label>Customer Id <input type="number" step="any" name="CustomerId" /></label>
            <label>Email <input type="text" name="Email" /></label>
            <label>Search Type <input type="text" name="SearchType" /></label>
            <label>Allocation Type <input type="text" name="AllocationType" /></label>
            <label>Date From <input type="text" name="DateFrom" /></label>
            <label>Date To <input type="text" name="DateTo" /></label>
            <label>PMDNo <input type="text" name="PMDNo" /></label>
            <label>Send Sms <select name="SendSms"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Serial No <input type="number" step="any" name="SerialNo" /></label>
            <label>Salutation Id <input type="text" name="SalutationId" /></label>
            <label>First Name <input type="text" name="FirstName" /></label>
            <label>Father Or Husband Name <input type="text" name="FatherOrHusbandName" /></label>
            <label>Mother Name <input type="text" name="MotherName" /></label>
            <label>Date Of Birth <input type="text" name="DateOfBirth" /></label>
            <label>Cnic <input type="text" name="Cnic" /></label>
            <label>Cnic Expiry Date <input type="text" name="CnicExpiryDate" /></label>
            <label>Marital Status <input type="text" name="MaritalStatus" /></label>
            <label>Religion <input type="text" name="Religion" /></label>
            <label>Nationality <input type="text" name="Nationality" /></label>
            <label>Gender <input type="text" name="Gender" /></label>
            <label>Agent Code <input type="text" name="AgentCode" /></label>
            <label>Agent CNIC <input type="text" name="AgentCNIC" /></label>
            <label>Agent Mobile <input type="text" name="AgentMobile" /></label>
        </fieldset>
        <button type="button" data-route="api/CustomerApi/Fetch" data-target="#detail">Fetch</button>
        <button type="button" data-route="api/CustomerApi/v2/Fetch" data-target="#detail">Fetch</button>
        <button type="button" data-route="api/CustomerApi/GetDataForGT" data-target="#detail">Get Data For GT</button>
        <button type="button" data-route="api/CustomerApi/AccountStatement" data-target="#detail">Account Statement</button>
        <button type="button" data-route="api/CustomerApi/v2/AccountStatement" data-target="#detail">Account Statement</button>
        <button type="button" data-route="api/CustomerApi/PMDDocuments" data-target="#detail">PMDDocuments</button>
        <button type="button" data-route="api/CustomerApi/v2/PMDDocuments" data-target="#detail">PMDDocuments</button>
        <button type="button" data-route="api/CustomerApi/v2/PMDDocuments/Download">Download</button>
        <button type="button" data-route="api/CustomerApi/v2/Requirement/Download">Download</button>
        <button type="button" data-route="api/CustomerApi/CreateAgent">Create Agent</button>
        <button type="button" data-route="api/CustomerApi/v2/CreateAgent">Create Agent</button>
        <button type="button" data-route="api/CustomerApi/GetAgentDetails" data-target="#detail">Get Agent Details</button>
        <button type="button" data-route="api/CustomerApi/v2/GetAgentDetails" data-target="#detail">Get Agent Details</button>
        <button type="button" data-route="api/CustomerApi/GetGroupLifeData" data-target="#detail">Get Group Life Data</button>
        <button type="button" data-route="api/CustomerApi/GetCustomerIllustrations" data-target="#detail">Get Customer Illustrations</button>
        <button type="button" data-clear>New</button>
        <table id="detail"></table>
    </div>
</asp:Content>
