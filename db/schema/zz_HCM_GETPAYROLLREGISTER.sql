-- HCM.GetPayrollRegister(p_payPeriodID, p_payrollID, p_employeeID, p_elementSetID, p_ORG_ID,
-- p_cursor): the payroll register of one pay period, one row per employee with entries in it.
-- Caller PayrollRegisterService.getPayrollRegister / ExportToExcel (api PayrollRegister), once per
-- period; p_employeeID null means all employees, p_elementSetID 0 all elements (else only the
-- elements of that set, ElementSetDetail). FillRow reads these columns of p_cursor:
--   PERIODNAME, EMPLOYEENUMBER, EMPLOYEENAME, DOJ, EMPLOYMENTTYPE (the 'Person Type'
--   description), EMAIL, LOCATION, GRADE, COMPANY (the assignment's organization), POSITION,
--   CNIC, BANKNAME, BANKBRANCHCODE, ACCOUNTNUMBER (the bank payment method,
--   EMP_PAYMENT_METHOD_T METHOD_TYPE 'B'),
--   ATTENDANCEDAYS (the Attendance element's value),
--   the PayValue of the elements by reporting name (case and spaces ignored):
--   BASICSALARY 'Basic Salary', HOUSERENT 'House Rent', UTILITYALLOWANCE 'Utility Allowance',
--   HOUSERENTALLOWANCE 'Cost of Living Allowance' (the caller shows this column as the cost of
--   living allowance and adds it to the base pay, as the core HR report's salary breakup does),
--   VEHICLEALLOWANCE, FUELREIMBURSEMENT, MOBILEALLOWANCE, MEALALLOWANCE, TRAVELALLOWANCE,
--   SPECIALALLOWANCE, OVERTIME, BONUS, ARREARS (elements of those names),
--   INCOMETAX 'Income Tax', TAXONINCENTIVE 'Tax on Incentive' / 'Tax on Bonus',
--   PROVIDENTFUNDEMPLOYEE / PROVIDENTFUNDEMPLOYER 'PF Employee / Employer Contribution',
--   EOBI 'EOBI' / 'EOBI Employee', EOBIEMPLOYER 'EOBI Employer', LOANDEDUCTION 'Loan Deduction' /
--   'Loan', OTHERDEDUCTION (the other deductions, Classification 2),
--   TOTALDEDUCTIONS (all deductions), NETPAYABLE (earnings, Classification 1, - deductions),
--   PROVIDENTFUNDEMPLOYEEITD / PROVIDENTFUNDEMPLOYERITD (ATTRIBUTE15 of the PF elements).
create or replace procedure hcm.getpayrollregister(
    p_payperiodid  numeric,
    p_payrollid    numeric,
    p_employeeid   varchar,
    p_elementsetid numeric,
    p_org_id       numeric,
    inout p_cursor refcursor)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_emp numeric := nullif(trim(p_employeeid), '')::numeric;
    v_set numeric := nullif(p_elementsetid, 0);
begin
    open p_cursor for
    with lines as (
        select d.employeeid,
               regexp_replace(lower(coalesce(pe.reportingname, pe.elementname)), '[^a-z]', '', 'g') as nm,
               regexp_replace(lower(pe.elementname), '[^a-z]', '', 'g') as en,
               pe.classification::text as cls,
               coalesce(nullif(d.payvalue::text, '')::numeric, 0) as pay,
               coalesce(nullif(d.overwritevalue::text, '')::numeric, nullif(d.elementvalue::text, '')::numeric) as entered,
               nullif(d.attribute15::text, '')::numeric as itd
        from elemententriesdetail d
        join payelements pe on pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
        where d.org_id::text = p_org_id::text and d.payrollcalanderid::text = p_payrollid::text and d.payperiodsdatesid::text = p_payperiodid::text
          and (v_emp is null or d.employeeid::text = v_emp::text)
          and (v_set is null
               or not exists (select 1 from elementsetdetail s where s.org_id::text = p_org_id::text and s.elementsetid::text = v_set::text)
               or d.elementid in (select s.elementid from elementsetdetail s where s.org_id::text = p_org_id::text and s.elementsetid::text = v_set::text))
    ),
    named as (
        select employeeid, cls, pay, itd, entered,
               case when nm in ('basicsalary') or en = 'basicsalary' then 'BASIC'
                    when nm in ('houserent') then 'HR'
                    when nm in ('utilityallowance') then 'UTIL'
                    when nm in ('costoflivingallowance') then 'COLA'
                    when nm in ('vehicleallowance') then 'VEH'
                    when nm in ('fuelreimbursement') then 'FUEL'
                    when nm in ('mobileallowance') then 'MOB'
                    when nm in ('mealallowance') then 'MEAL'
                    when nm in ('travelallowance') then 'TRAV'
                    when nm in ('specialallowance') then 'SPEC'
                    when nm in ('overtime') then 'OT'
                    when nm in ('bonus') then 'BONUS'
                    when nm in ('arrears', 'arrear') then 'ARR'
                    when nm in ('incometax') then 'TAX'
                    when nm in ('taxonincentive', 'taxonbonus') then 'TAXINC'
                    when nm in ('pfemployeecontribution') then 'PFEE'
                    when nm in ('pfemployercontribution') then 'PFER'
                    when nm in ('eobi', 'eobiemployee', 'eobiemployeecontribution') then 'EOBI'
                    when nm in ('eobiemployer', 'eobiemployercontribution') then 'EOBIER'
                    when nm in ('loandeduction', 'loan') then 'LOAN'
                    when nm = 'attendance' or en = 'attendance' then 'ATT'
               end as k
        from lines
    ),
    per_emp as (
        select employeeid,
               sum(pay) filter (where k = 'BASIC') basicsalary,
               sum(pay) filter (where k = 'HR') houserent,
               sum(pay) filter (where k = 'UTIL') utilityallowance,
               sum(pay) filter (where k = 'COLA') houserentallowance,
               sum(pay) filter (where k = 'VEH') vehicleallowance,
               sum(pay) filter (where k = 'FUEL') fuelreimbursement,
               sum(pay) filter (where k = 'MOB') mobileallowance,
               sum(pay) filter (where k = 'MEAL') mealallowance,
               sum(pay) filter (where k = 'TRAV') travelallowance,
               sum(pay) filter (where k = 'SPEC') specialallowance,
               sum(pay) filter (where k = 'OT') overtime,
               sum(pay) filter (where k = 'BONUS') bonus,
               sum(pay) filter (where k = 'ARR') arrears,
               sum(pay) filter (where k = 'TAX') incometax,
               sum(pay) filter (where k = 'TAXINC') taxonincentive,
               sum(pay) filter (where k = 'PFEE') providentfundemployee,
               sum(pay) filter (where k = 'PFER') providentfundemployer,
               sum(pay) filter (where k = 'EOBI') eobi,
               sum(pay) filter (where k = 'EOBIER') eobiemployer,
               sum(pay) filter (where k = 'LOAN') loandeduction,
               max(case when k = 'ATT' then coalesce(nullif(pay, 0), entered) end) attendancedays,
               coalesce(sum(pay) filter (where cls = '2' and (k is null or k not in ('TAX', 'TAXINC', 'PFEE', 'EOBI', 'LOAN'))), 0) otherdeduction,
               coalesce(sum(pay) filter (where cls = '2'), 0) totaldeductions,
               coalesce(sum(pay) filter (where cls = '1'), 0) - coalesce(sum(pay) filter (where cls = '2'), 0) netpayable,
               max(itd) filter (where k = 'PFEE') providentfundemployeeitd,
               max(itd) filter (where k = 'PFER') providentfundemployeritd
        from named
        group by employeeid
    )
    select t.periodname, e.employeenumber,
           concat_ws(' ', nullif(e.firstname, ''), nullif(e.middlename, ''), nullif(e.lastname, '')) as employeename,
           e.dateofjoining as doj,
           (select dt.description from gen_param_setuphd_t hd
              join gen_param_setup_dtl_t dt on dt.org_id::text = hd.org_id::text and dt.application_id::text = hd.application_id::text and dt.setup_id::text = hd.setup_id::text
             where hd.org_id::text = e.org_id::text and hd.setup_name = 'Person Type' and dt.abbreviation::text = e.persontype::text
             limit 1) as employmenttype,
           e.officialemail as email, l.name as location, g.name as grade, o.organizationname as company,
           p.positionname as position, e.nationalidentifier as cnic,
           bk.bank_name as bankname, bk.branch_code as bankbranchcode, bk.account_no as accountnumber,
           x.*
    from per_emp x
    join employee e on e.org_id::text = p_org_id::text and e.employeeid::text = x.employeeid::text
    left join paytimeperiodsdates t on t.org_id::text = p_org_id::text and t.payrollcalanderid::text = p_payrollid::text and t.payperiodsdatesid::text = p_payperiodid::text
    left join lateral (select * from assignments a
                       where a.org_id::text = e.org_id::text and a.employeeid::text = e.employeeid::text
                       order by (a.payrollcalanderid::text = p_payrollid::text) desc, a.dateto desc nulls first limit 1) a on true
    left join organizations o on o.org_id::text = a.org_id::text and o.organizationid::text = a.organizationid::text
    left join grades g on g.org_id::text = a.org_id::text and g.gradeid::text = a.gradeid::text
    left join position p on p.org_id::text = a.org_id::text and p.positionid::text = a.positionid::text
    left join locations l on l.org_id::text = a.org_id::text and l.id::text = a.locationid::text
    left join lateral (select * from emp_payment_method_t m
                       where m.org_id::text = e.org_id::text and m.employeeid::text = e.employeeid::text
                       order by (m.method_type = 'B') desc limit 1) bk on true
    order by e.employeenumber;
end
$$;
