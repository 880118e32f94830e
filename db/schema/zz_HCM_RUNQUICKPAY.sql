-- HCM.RunQuickPay(PayRollCalanderID, periodID, ElementSetID, empid, RunBy, OrgId): runs the
-- payroll of one period for one employee (empid) or for all its employees (empid 0).
-- Callers: EmployeeElementsService.RunQuickPay (api/ElementEntries/.../RunQuickPay) and the final
-- settlement run (EmployeeSetupController.RunFinalSettlementProcess); both pass the element set
-- id in the third argument and read nothing back. RunBy is the SM_USERS_T user id.
-- It computes the entries (ElementEntriesDetail) of the period for the elements of the element
-- set (ElementSetDetail; a set without details, or 0, means every element):
--   entitled amount ATTRIBUTE1 = OverwriteValue, else ElementValue (the month's full amount);
--   PayValue = the entitled amount, for gross earnings (PayElements.Classification 1,
--     GrossElement 1) prorated by the employee's attendance days (the OverwriteValue /
--     ElementValue of the 'Attendance' element) over the days of the period when an attendance
--     entry exists; rounded to whole units;
--   income tax elements ('Income Tax', 'Tax on Bonus', 'Tax on Incentive'): ATTRIBUTE13 = the tax
--     deducted (PayValue), ATTRIBUTE2 = the employee's earnings of the period (taxable income);
--   provident fund elements ('PF Employee/Employer Contribution'): ATTRIBUTE15 = the element's
--     PayValues from the calendar's first period up to this one (the PF balance, "ITD");
--   ProcessedFlag 1, ElementSetID, LAST_UPDATED_BY = RunBy.
-- These are the values the salary slip, payroll and tax registers and the salary reports read.
-- A run for all employees also marks the period run (PayrollRunStatus 1), which the rollback
-- screen lists and the entry screens check.
create or replace procedure hcm.runquickpay(
    p_payrollcalanderid numeric,
    p_periodid          numeric,
    p_elementsetid      numeric,
    p_empid             numeric,
    p_runby             numeric,
    p_orgid             numeric)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    per    record;
    v_org  text := p_orgid::text;
    v_cal  text := p_payrollcalanderid::text;
    v_per  text := p_periodid::text;
    v_emp  text := nullif(p_empid, 0)::text;
    v_set  numeric := nullif(p_elementsetid, 0);
    v_days numeric;
    v_all  boolean;
begin
    select * into per from paytimeperiodsdates t
    where t.org_id::text = v_org and t.payrollcalanderid::text = v_cal and t.payperiodsdatesid::text = v_per;
    if not found then
        raise exception 'Pay period % not found for payroll calendar %', p_periodid, p_payrollcalanderid;
    end if;
    v_days := greatest(per.enddate::date - per.startdate::date + 1, 1);
    v_all := v_set is null
             or not exists (select 1 from elementsetdetail s where s.org_id::text = v_org and s.elementsetid::text = v_set::text);

    -- pay values
    update elemententriesdetail d
       set attribute1 = x.entitled,
           payvalue = x.pay,
           processedflag = 1,
           last_updated_by = p_runby::text,
           last_update_date = localtimestamp(0)
      from (
        select d2.elemententriesdetailid::text as id,
               coalesce(nullif(d2.overwritevalue::text, '')::numeric, nullif(d2.elementvalue::text, '')::numeric, 0) as entitled,
               round(case
                   when pe.classification::text = '1' and pe.grosselement::text = '1' and att.days is not null
                   then coalesce(nullif(d2.overwritevalue::text, '')::numeric, nullif(d2.elementvalue::text, '')::numeric, 0) * att.days / v_days
                   else coalesce(nullif(d2.overwritevalue::text, '')::numeric, nullif(d2.elementvalue::text, '')::numeric, 0)
               end) as pay
        from elemententriesdetail d2
        join payelements pe on pe.org_id::text = d2.org_id::text and pe.elementid::text = d2.elementid::text
        left join lateral (
            select coalesce(nullif(a.overwritevalue::text, '')::numeric, nullif(a.elementvalue::text, '')::numeric) as days
            from elemententriesdetail a
            join payelements ap on ap.org_id::text = a.org_id::text and ap.elementid::text = a.elementid::text
            where a.org_id::text = d2.org_id::text and a.payrollcalanderid::text = d2.payrollcalanderid::text
              and a.payperiodsdatesid::text = d2.payperiodsdatesid::text and a.employeeid::text = d2.employeeid::text
              and (lower(ap.elementname) = 'attendance' or lower(ap.reportingname) = 'attendance')
            limit 1) att on true
        where d2.org_id::text = v_org and d2.payrollcalanderid::text = v_cal and d2.payperiodsdatesid::text = v_per
          and (v_emp is null or d2.employeeid::text = v_emp)
          and (v_all or d2.elementid::text in (select s.elementid::text from elementsetdetail s
                                                where s.org_id::text = v_org and s.elementsetid::text = v_set::text))
      ) x
     where d.elemententriesdetailid::text = x.id;

    if v_set is not null then
        update elemententriesdetail d set elementsetid = v_set
         where d.org_id::text = v_org and d.payrollcalanderid::text = v_cal and d.payperiodsdatesid::text = v_per
           and (v_emp is null or d.employeeid::text = v_emp)
           and (v_all or d.elementid::text in (select s.elementid::text from elementsetdetail s
                                                where s.org_id::text = v_org and s.elementsetid::text = v_set::text));
    end if;

    -- tax deducted and the taxable earnings of the period
    update elemententriesdetail d
       set attribute13 = d.payvalue,
           attribute2 = (select coalesce(sum(nullif(e.payvalue::text, '')::numeric), 0)
                         from elemententriesdetail e
                         join payelements ep on ep.org_id::text = e.org_id::text and ep.elementid::text = e.elementid::text
                         where e.org_id::text = d.org_id::text and e.payrollcalanderid::text = d.payrollcalanderid::text
                           and e.payperiodsdatesid::text = d.payperiodsdatesid::text and e.employeeid::text = d.employeeid::text
                           and ep.classification::text = '1')
      from payelements pe
     where pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
       and lower(pe.reportingname) in ('income tax', 'tax on bonus', 'tax on incentive')
       and d.org_id::text = v_org and d.payrollcalanderid::text = v_cal and d.payperiodsdatesid::text = v_per
       and (v_emp is null or d.employeeid::text = v_emp);

    -- provident fund balance to date
    update elemententriesdetail d
       set attribute15 = (select coalesce(sum(nullif(e.payvalue::text, '')::numeric), 0)
                          from elemententriesdetail e
                          join paytimeperiodsdates ep on ep.org_id::text = e.org_id::text
                                                     and ep.payrollcalanderid::text = e.payrollcalanderid::text
                                                     and ep.payperiodsdatesid::text = e.payperiodsdatesid::text
                          where e.org_id::text = d.org_id::text and e.payrollcalanderid::text = d.payrollcalanderid::text
                            and e.employeeid::text = d.employeeid::text and e.elementid::text = d.elementid::text
                            and ep.startdate <= per.startdate)
      from payelements pe
     where pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
       and lower(pe.reportingname) in ('pf employee contribution', 'pf employer contribution')
       and d.org_id::text = v_org and d.payrollcalanderid::text = v_cal and d.payperiodsdatesid::text = v_per
       and (v_emp is null or d.employeeid::text = v_emp);

    if v_emp is null then
        update paytimeperiodsdates t set payrollrunstatus = 1
         where t.org_id::text = v_org and t.payrollcalanderid::text = v_cal and t.payperiodsdatesid::text = v_per;
        if v_set is not null then
            update paytimeperiodsdates t set elementsetid = v_set
             where t.org_id::text = v_org and t.payrollcalanderid::text = v_cal and t.payperiodsdatesid::text = v_per
               and t.elementsetid is null;
        end if;
    end if;
end
$$;
