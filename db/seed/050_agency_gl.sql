-- Agency management, group life, general ledger and their dashboards.
-- Application ids (decided): 20 Agency Management (AGENCY_MANAGEMENT_APP_ID), 8 General Ledger
-- (ZEAL_FINANCIAL_APP_ID), 11 Group Life (GLAS_APP_ID). Dashboards sit under the application whose data they show,
-- the individual-life and claim ones under 8.
select pg_temp.seed_app(20, 'Agency Management', 'AM');
select pg_temp.seed_app(8, 'General Ledger', 'GL');
select pg_temp.seed_app(11, 'Group Life', 'GLAS');
update sm_application_config_t set config_value = '20' where config_name = 'AGENCY_MANAGEMENT_APP_ID';
update sm_application_config_t set config_value = '8' where config_name = 'ZEAL_FINANCIAL_APP_ID';
update sm_application_config_t set config_value = '11' where config_name = 'GLAS_APP_ID';

-- menus
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Admin Portal', 'AgencyManagment/AgentAdminPortal.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Authority Setup', 'AgencyManagment/AgentAuthoritySetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Change Hierarchy Process', 'AgencyManagment/AgentChangeHierarchyProcess.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Change Hierarchy Process Inquiry', 'AgencyManagment/AgentChangeHierarchyProcessInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Commission Transfer Inquiry', 'AgencyManagment/AgentCommissionTransferInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Commission Transfer Setup', 'AgencyManagment/AgentCommissionTransferSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Compensation Setup', 'AgencyManagment/AgentCompensationSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Level Change', 'AgencyManagment/AgentLevelChange.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Level Change Process', 'AgencyManagment/AgentLevelChangeProcess.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Level Change Process Inquiry', 'AgencyManagment/AgentLevelChangeProcessInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Persistency Bonus Inquiry', 'AgencyManagment/AgentLv1PersistencyBonusInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Persistency Bonus Setup', 'AgencyManagment/AgentLv1PersistencyBonusSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Production Bonus Inquiry', 'AgencyManagment/AgentLv1ProductionBonusInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Production Bonus Setup', 'AgencyManagment/AgentLv1ProductionBonusSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Salary Validation Inquiry', 'AgencyManagment/AgentLv1SalaryValidationInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Lv1 Salary Validation Setup', 'AgencyManagment/AgentLv1SalaryValidationSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Member Ship Transfer Inquiry', 'AgencyManagment/AgentMemberShipTransferInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Member Ship Transfer Setup', 'AgencyManagment/AgentMemberShipTransferSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Reinstate Reason Setup', 'AgencyManagment/AgentReinstateReasonSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Reinstation Setup', 'AgencyManagment/AgentReinstationSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Setup', 'AgencyManagment/AgentSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Agent Termination Setup', 'AgencyManagment/AgentTerminationSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Channel Setup', 'AgencyManagment/ChannelSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Compensation Setup', 'AgencyManagment/CompensationSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Compensation Type Setup', 'AgencyManagment/CompensationTypeSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Designation', 'AgencyManagment/Designation.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Hierarchy Change Reason', 'AgencyManagment/HierarchyChangeReason.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'KPIType Setup', 'AgencyManagment/KPITypeSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Partner Setup', 'AgencyManagment/PartnerSetup.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Persistancy Calculation Inquiry', 'AgencyManagment/PersistancyCalculationInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Persistancy Calculation Process', 'AgencyManagment/PersistancyCalculationProcess.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Policy Look Up', 'AgencyManagment/PolicyLookUp.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Production Comission Inquiry', 'AgencyManagment/ProductionComissionInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Production Comission Process', 'AgencyManagment/ProductionComissionProcess.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Surplus Process Entry', 'AgencyManagment/SurplusProcessEntry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Surplus Process Inquiry', 'AgencyManagment/SurplusProcessInquiry.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Terminaton Reason', 'AgencyManagment/TerminatonReason.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Transfer Reason', 'AgencyManagment/TransferReason.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Travel Policy Verification', 'AgencyManagment/TravelPolicyVerification.aspx');
select pg_temp.seed_menu(20, 'Agency Management', 'Vehicle Registration', 'AgencyManagment/VehicleRegistration.aspx');
select pg_temp.seed_menu(20, 'Agency Reports', 'Agency Report', 'AgencyManagment/Report/AMReportParameter/AMReportParameter.aspx');
select pg_temp.seed_menu(20, 'Agency Dashboards', 'Agent Dashboard', 'FintechAnalysis/DashboardViewers/AMAgentViewer.aspx');
select pg_temp.seed_menu(20, 'Agency Dashboards', 'Products Dashboard', 'FintechAnalysis/DashboardViewers/AMProductsViewer.aspx');
select pg_temp.seed_menu(20, 'Agency Dashboards', 'Region Dashboard', 'FintechAnalysis/DashboardViewers/AMRegionViewer.aspx');
select pg_temp.seed_menu(8, 'General Ledger', 'Knock Off', 'GLAPP/KnockOff.aspx');
select pg_temp.seed_menu(8, 'General Ledger', 'Voucher Entry', 'GLAPP/VoucherEntry.aspx');
select pg_temp.seed_menu(8, 'General Ledger', 'Voucher Entry New', 'GLAPP/VoucherEntryNew.aspx');
select pg_temp.seed_menu(8, 'General Ledger', 'Voucher Entry Report', 'GLAPP/VoucherEntryReport.aspx');
select pg_temp.seed_menu(8, 'General Ledger', 'Voucher Inquiry', 'GLAPP/VoucherInquiry.aspx');
select pg_temp.seed_menu(8, 'Analysis', 'Takaful Variable Setup', 'Analysis/TakafulVariableSetup.aspx');
select pg_temp.seed_menu(8, 'Fintech Analysis', 'Executive Dashboard', 'FintechAnalysis/DashboardViewers/ExecutiveDashboardViewer.aspx');
select pg_temp.seed_menu(8, 'Fintech Analysis', 'IL Business Dashboard', 'FintechAnalysis/DashboardViewers/ILBussinessViewer.aspx');
select pg_temp.seed_menu(8, 'Fintech Analysis', 'IL Claims Dashboard', 'FintechAnalysis/DashboardViewers/ILClaimsDataViewer.aspx');
select pg_temp.seed_menu(8, 'Fintech Analysis', 'Claim Register Pivot', 'FintechAnalysis/PivotGrids/ClaimRegisterPivotGrid.aspx');
select pg_temp.seed_menu(8, 'Fintech Analysis', 'IL Spreadsheet', 'FintechAnalysis/SpreadsheetViewers/ILSpreadSheetViewer.aspx');
select pg_temp.seed_menu(11, 'Group Life Analysis', 'Group Life Pivot', 'FintechAnalysis/PivotGrids/GroupLifePivotGrid.aspx');

-- Agent numbering (DBServiceChildAgentSetup): AGENT_ID is the next number per organisation, AGENT_CODE reads AGT-00001.
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'AGENT_CODE', '10');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values (1, 'AGENT_CODE', '1', 'ORG_ID', 'C', 'Organisation');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'AGENT_REFERENCE', 1, 1, 'F', 'AGT-'),
    (1, 'AGENT_REFERENCE', 2, 2, 'DB', 'lpad(AGENT_ID, 5, ''0'')');

-- General ledger: a journal voucher type and the voucher numbering (VoucherHeaderUtility.GetNewDocNo: the month, then
-- the next number per organisation, branch, voucher type and fiscal year).
insert into gl_voucher_type_t (org_id, voucher_type, voucher_description, active, auto_tag, voucher_payment_type) values (1, 'JV', 'Journal Voucher', 'Y', 'N', 'J');
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'VOUCHER_NO', '4');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values
    (1, 'VOUCHER_NO', '1', 'ORG_ID', 'C', 'Organisation'),
    (1, 'VOUCHER_NO', '2', 'BRANCH_ID', 'C', 'Branch'),
    (1, 'VOUCHER_NO', '3', 'VOUCHER_TYPE', 'C', 'Voucher type'),
    (1, 'VOUCHER_NO', '4', 'FISCAL_YEAR', 'C', 'Fiscal year');
-- The voucher lines' lists join the currency and the cost centre (VoucherEntryService.LoadVoucherDetail).
insert into currency_setup_t (currency_code, currency_name) values ('PKR', 'Pakistani Rupee');
insert into tk_cost_center_setup_t (org_id, cost_center_code, cost_center_description, active, auto_tag) values (1, '01', 'Head Office', 'Y', 'N');

-- Required fields of the agent setup form (DBService.CheckMandatoryValues, container AgentSetup).
insert into sm_mandatory_fields_t (org_id, container_id, field_id, field_label, table_name, visible) values
    (1, 'AgentSetup', 'AGENT_NAME', 'Agent Name', 'AM_AGENT_T', 'Y');

-- Group life documents (DBServiceChildDocumentEntry): the document number per organisation, branch, product,
-- document type, year and application, and the reference numbers built from them.
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'POLICY_NO', '6');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values
    (1, 'POLICY_NO', '1', 'ORG_ID', 'C', 'Organisation'),
    (1, 'POLICY_NO', '2', 'BRANCH_ID', 'C', 'Branch'),
    (1, 'POLICY_NO', '3', 'PRODUCT_CODE', 'C', 'Product'),
    (1, 'POLICY_NO', '4', 'SUB_PRODUCT_CODE', 'C', 'Sub product'),
    (1, 'POLICY_NO', '5', 'DOCUMENT_TYPE', 'C', 'Document type'),
    (1, 'POLICY_NO', '6', 'DOCUMENT_YEAR', 'C', 'Year'),
    (1, 'POLICY_NO', '7', 'APPLICATION_ID', 'C', 'Application');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'POLICY_REFERENCE', 1, 1, 'F', 'GL-'),
    (1, 'POLICY_REFERENCE', 2, 2, 'S', 'DOCUMENT_TYPE'),
    (1, 'POLICY_REFERENCE', 3, 3, 'F', '-'),
    (1, 'POLICY_REFERENCE', 4, 4, 'S', 'SUB_PRODUCT_CODE'),
    (1, 'POLICY_REFERENCE', 5, 5, 'F', '-'),
    (1, 'POLICY_REFERENCE', 6, 6, 'S', 'DOCUMENT_YEAR'),
    (1, 'POLICY_REFERENCE', 7, 7, 'F', '-'),
    (1, 'POLICY_REFERENCE', 8, 8, 'S', 'DOCUMENT_NO'),
    (1, 'MASTER_REFERENCE', 1, 1, 'F', 'GLM-'),
    (1, 'MASTER_REFERENCE', 2, 2, 'S', 'SUB_PRODUCT_CODE'),
    (1, 'MASTER_REFERENCE', 3, 3, 'F', '-'),
    (1, 'MASTER_REFERENCE', 4, 4, 'S', 'DOCUMENT_YEAR'),
    (1, 'MASTER_REFERENCE', 5, 5, 'F', '-'),
    (1, 'MASTER_REFERENCE', 6, 6, 'S', 'DOCUMENT_NO');

-- Setups the surplus process reads under the general parameters application (12): PAYMENT MODE
-- (SurplusProcessService.GetLookUp joins it); skipped when another file made it already.
select pg_temp.seed_param(12, 'PAYMENT MODE', 'A=Annual|S=Semi Annual|Q=Quarterly|M=Monthly');
