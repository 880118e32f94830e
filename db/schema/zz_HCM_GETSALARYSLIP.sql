-- HCM.GetSalarySlip(p_payperiodid, p_payrollid, p_employeeid, p_ORG_ID, then eleven cursors):
-- one employee's salary slip for one pay period of a payroll calendar, from the entries the
-- payroll run computed (ElementEntriesDetail.PayValue, ATTRIBUTE1 = entitled amount).
-- Caller SalarySlipService.getSalarySlip / GetSalarySlip (api SalarySlip), which reads the
-- cursors by position:
--  0 p_employee_information: EMPLOYEENUMBER, EMPLOYEENAME, DOJ, EMAIL, ORGANIZATION, GRADE,
--    POSITION, LOCATION (Employee and its latest assignment; the caller reads row 0)
--  1 p_gross_earning:   REPORTINGNAME, ENTITLED, PAYVALUE of gross earnings
--                       (PayElements.Classification 1, GrossElement 1), by processing priority
--  2 p_other_earning:   REPORTINGNAME, ENTITLED, PAYVALUE of the other earnings (class 1, not gross)
--  3 p_deductions:      REPORTINGNAME, ENTITLED, PAYVALUE of deductions (class 2)
--  4 p_information:     REPORTINGNAME, PAYVALUE, OVERWRITEVALUE of information elements (class 3,
--                       e.g. Attendance), as whole-number text (the caller adds a 'PF Balance' row
--                       holding formatted text to this table)
--  5..10 totals, one row with one column PAYVALUE: gross entitled, gross earnings, other
--    earnings, all earnings, deductions, net payable (all earnings - deductions).
create or replace procedure hcm.getsalaryslip(
    p_payperiodid numeric,
    p_payrollid   numeric,
    p_employeeid  numeric,
    p_org_id      numeric,
    inout p_employee_information refcursor,
    inout p_gross_earning        refcursor,
    inout p_other_earning        refcursor,
    inout p_deductions           refcursor,
    inout p_information          refcursor,
    inout p_gross_entitled_total refcursor,
    inout p_gross_earning_total  refcursor,
    inout p_other_earning_total  refcursor,
    inout p_all_earning_total    refcursor,
    inout p_deduction_total      refcursor,
    inout p_net_payable          refcursor)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
begin
    create temp table if not exists gss_lines (reportingname varchar, classification text, gross boolean,
        priority numeric, entitled numeric, payvalue numeric, shown varchar) on commit drop;
    delete from gss_lines;
    insert into gss_lines
    select coalesce(pe.reportingname::text, pe.elementname::text), pe.classification::text,
           coalesce(pe.grosselement::text, '0') = '1',
           nullif(pe.processingperiority::text, '')::numeric,
           nullif(d.attribute1::text, '')::numeric,
           coalesce(nullif(d.payvalue::text, '')::numeric, 0),
           round(coalesce(nullif(d.payvalue::text, '')::numeric, nullif(d.overwritevalue::text, '')::numeric,
                          nullif(d.elementvalue::text, '')::numeric, 0))::text
    from elemententriesdetail d
    join payelements pe on pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
    where d.org_id::text = p_org_id::text and d.payrollcalanderid::text = p_payrollid::text
      and d.payperiodsdatesid::text = p_payperiodid::text and d.employeeid::text = p_employeeid::text;

    open p_employee_information for
        select e.employeenumber,
               concat_ws(' ', nullif(e.firstname, ''), nullif(e.middlename, ''), nullif(e.lastname, '')) as employeename,
               e.dateofjoining as doj, coalesce(e.officialemail, '') as email,
               o.organizationname as organization, g.name as grade, p.positionname as position, l.name as location
        from employee e
        left join lateral (select * from assignments a
                           where a.org_id::text = e.org_id::text and a.employeeid::text = e.employeeid::text
                           order by a.dateto desc nulls first limit 1) a on true
        left join organizations o on o.org_id::text = a.org_id::text and o.organizationid::text = a.organizationid::text
        left join grades g on g.org_id::text = a.org_id::text and g.gradeid::text = a.gradeid::text
        left join position p on p.org_id::text = a.org_id::text and p.positionid::text = a.positionid::text
        left join locations l on l.org_id::text = a.org_id::text and l.id::text = a.locationid::text
        where e.org_id::text = p_org_id::text and e.employeeid::text = p_employeeid::text;

    open p_gross_earning for
        select reportingname, entitled, payvalue from gss_lines
        where classification = '1' and gross order by priority, reportingname;
    open p_other_earning for
        select reportingname, entitled, payvalue from gss_lines
        where classification = '1' and not gross order by priority, reportingname;
    open p_deductions for
        select reportingname, entitled, payvalue from gss_lines
        where classification = '2' order by priority, reportingname;
    open p_information for
        select reportingname, shown as payvalue, shown as overwritevalue from gss_lines
        where classification = '3' and reportingname <> 'Salary' order by reportingname;

    open p_gross_entitled_total for
        select coalesce(sum(entitled), 0) as payvalue from gss_lines where classification = '1' and gross;
    open p_gross_earning_total for
        select coalesce(sum(payvalue), 0) as payvalue from gss_lines where classification = '1' and gross;
    open p_other_earning_total for
        select coalesce(sum(payvalue), 0) as payvalue from gss_lines where classification = '1' and not gross;
    open p_all_earning_total for
        select coalesce(sum(payvalue), 0) as payvalue from gss_lines where classification = '1';
    open p_deduction_total for
        select coalesce(sum(payvalue), 0) as payvalue from gss_lines where classification = '2';
    open p_net_payable for
        select coalesce(sum(case classification when '1' then payvalue when '2' then -payvalue else 0 end), 0) as payvalue
        from gss_lines;
end
$$;
