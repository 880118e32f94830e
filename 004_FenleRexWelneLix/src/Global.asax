<%@ Application Codebehind="Global.asax.cs" Inherits="FenleRex.WelneLix.Global" Language="C#" %>
