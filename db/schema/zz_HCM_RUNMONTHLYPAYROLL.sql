-- HCM.RunMonthlyPayroll(PayRollCalanderID, PayPeriodsDatesID, ElementSetID, RunBy, p_ORG_ID): runs the
-- payroll of a period for all its employees with an element set.
-- Caller RunPayrollService.RunPayroll (api/Payroll/RunPayroll, RunPayrollController), which first logs
-- the 'Payroll Run' row of RunPayrollHistory and afterwards marks the period run itself. The work is
-- that of HCM.RunQuickPay for every employee (empid 0): pay values, tax and PF attributes,
-- ProcessedFlag 1, PayrollRunStatus 1; HCM.RollBackMonthlyPayroll undoes it.
create or replace procedure hcm.runmonthlypayroll(
    p_payrollcalanderid numeric,
    p_payperiodsdatesid numeric,
    p_elementsetid      numeric,
    p_runby             numeric,
    p_org_id            numeric)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
begin
    call hcm.runquickpay(p_payrollcalanderid, p_payperiodsdatesid, p_elementsetid, 0, p_runby, p_org_id);
end
$$;
