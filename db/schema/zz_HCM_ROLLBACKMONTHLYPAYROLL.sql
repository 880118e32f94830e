-- HCM.RollBackMonthlyPayroll(PayRollCalanderID, PayPeriodsDatesID, RollBackBy, p_ORG_ID): undoes
-- the payroll run of a period, so its entries can be changed and the payroll run again.
-- Caller RollbackRunPayrollService.RollbackRunPayroll, which first writes the 'Payroll Rollback'
-- row of RunPayrollHistory; its period list (GetOpenPayrolls) shows periods with
-- PayrollRunStatus 1 and Status 'Open'. RollBackBy is the SM_USERS_T user id.
-- The period's entries lose what the run computed (PayValue and the run's ATTRIBUTE1, ATTRIBUTE2,
-- ATTRIBUTE13, ATTRIBUTE15) and get ProcessedFlag 0; the period gets PayrollRunStatus 0.
-- The entered values (ElementValue, OverwriteValue, EndDate, comments) stay. A closed period is
-- refused.
create or replace procedure hcm.rollbackmonthlypayroll(
    p_payrollcalanderid numeric,
    p_payperiodsdatesid numeric,
    p_rollbackby        numeric,
    p_org_id            numeric)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_status varchar;
begin
    select t.status into v_status from paytimeperiodsdates t
    where t.org_id::text = p_org_id::text and t.payrollcalanderid::text = p_payrollcalanderid::text
      and t.payperiodsdatesid::text = p_payperiodsdatesid::text;
    if not found then
        raise exception 'Pay period % not found for payroll calendar %', p_payperiodsdatesid, p_payrollcalanderid;
    end if;
    if v_status = 'Close' then
        raise exception 'Period is closed, payroll can not be rolled back';
    end if;

    update elemententriesdetail
       set payvalue = null, attribute1 = null, attribute2 = null, attribute13 = null, attribute15 = null,
           processedflag = 0,
           last_updated_by = p_rollbackby::text, last_update_date = localtimestamp(0)
     where org_id::text = p_org_id::text and payrollcalanderid::text = p_payrollcalanderid::text
       and payperiodsdatesid::text = p_payperiodsdatesid::text;

    update paytimeperiodsdates
       set payrollrunstatus = 0
     where org_id::text = p_org_id::text and payrollcalanderid::text = p_payrollcalanderid::text
       and payperiodsdatesid::text = p_payperiodsdatesid::text;
end
$$;
