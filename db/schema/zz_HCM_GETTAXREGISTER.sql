-- HCM.GetTaxRegister(p_employeeid, p_payrollid, p_payperiodid, p_ORG_ID, p_cursor): the income
-- tax register of one pay period, one row per employee with entries in it (p_employeeid null:
-- all employees). Caller TaxRegisterService.ExportTaxRegister (api TaxRegister), which writes the
-- rows of p_cursor to Excel, reading EMPLOYEENUMBER, EMPLOYEENAME, DOJ, EMAIL, LOCATION, GRADE and
-- the amounts below. The tax year runs July to June (the period's start date decides the year).
--   FYTDSALARY          earnings (PayElements.Classification 1 PayValues) of the tax year's
--                       periods of the calendar up to and including this one
--   Monthly Projection  this period's earnings
--   PROJECTEDMONTHS / Remaining Months  months of the tax year after this period
--   PROJECTEDAMOUNT     Monthly Projection * PROJECTEDMONTHS
--   EXCESSPF, VEHICLE_TAXABLE_AMOUNT  0 (nothing in the data records them)
--   TOTALTAXABLEINCOME  FYTDSALARY + PROJECTEDAMOUNT
--   INCOMETAXDEDUCTEDAMT        tax year to date of the 'Income Tax' element (ATTRIBUTE13, else
--                               PayValue)
--   TAXINCENTIVEDEDUCTEDAMOUNT  the same for 'Tax on Bonus' / 'Tax on Incentive'
--   TAXFORTHEMONTH      this period's 'Income Tax'
--   TOTALTAXLIABILITY   tax deducted to date + TAXFORTHEMONTH * remaining months (the year's tax
--                       at the current monthly deduction; the code keeps no tax slab table)
--   TAXADJUSTMENT 0; NETTAXLIABILITY = TOTALTAXLIABILITY - TAXADJUSTMENT
--   REMAININGTAXLIABILITY  NETTAXLIABILITY - both deducted amounts
create or replace procedure hcm.gettaxregister(
    p_employeeid  varchar,
    p_payrollid   numeric,
    p_payperiodid numeric,
    p_org_id      numeric,
    inout p_cursor refcursor)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_emp    numeric := nullif(trim(p_employeeid), '')::numeric;
    v_start  date;
    v_ystart date;
    v_left   int;
begin
    select t.startdate::date into v_start from paytimeperiodsdates t
    where t.org_id::text = p_org_id::text and t.payrollcalanderid::text = p_payrollid::text
      and t.payperiodsdatesid::text = p_payperiodid::text;
    if v_start is null then
        raise exception 'Pay period % not found for payroll calendar %', p_payperiodid, p_payrollid;
    end if;
    v_ystart := make_date(extract(year from v_start)::int - case when extract(month from v_start) < 7 then 1 else 0 end, 7, 1);
    v_left := (6 - extract(month from v_start)::int + 12) % 12;

    open p_cursor for
    with lines as (
        select d.employeeid, t.payperiodsdatesid::text = p_payperiodid::text as this_period,
               pe.classification::text as cls, lower(coalesce(pe.reportingname::text, pe.elementname::text)) as nm,
               coalesce(nullif(d.payvalue::text, '')::numeric, 0) as pay,
               coalesce(nullif(d.attribute13::text, '')::numeric, nullif(d.payvalue::text, '')::numeric, 0) as tax
        from elemententriesdetail d
        join paytimeperiodsdates t on t.org_id::text = d.org_id::text and t.payrollcalanderid::text = d.payrollcalanderid::text
                                  and t.payperiodsdatesid::text = d.payperiodsdatesid::text
        join payelements pe on pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
        where d.org_id::text = p_org_id::text and d.payrollcalanderid::text = p_payrollid::text
          and t.startdate::date >= v_ystart and t.startdate::date <= v_start
          and (v_emp is null or d.employeeid::text = v_emp::text)
          and d.employeeid::text in (select x.employeeid::text from elemententriesdetail x
                                     where x.org_id::text = p_org_id::text and x.payrollcalanderid::text = p_payrollid::text
                                       and x.payperiodsdatesid::text = p_payperiodid::text)
    ),
    sums as (
        select employeeid,
               coalesce(sum(pay) filter (where cls = '1'), 0) as fytd,
               coalesce(sum(pay) filter (where cls = '1' and this_period), 0) as month_pay,
               coalesce(sum(tax) filter (where nm = 'income tax'), 0) as tax_ytd,
               coalesce(sum(tax) filter (where nm in ('tax on bonus', 'tax on incentive')), 0) as tax_inc_ytd,
               coalesce(sum(tax) filter (where nm = 'income tax' and this_period), 0) as tax_month
        from lines group by employeeid
    )
    select e.employeenumber,
           concat_ws(' ', nullif(e.firstname, ''), nullif(e.middlename, ''), nullif(e.lastname, '')) as employeename,
           e.dateofjoining as doj, e.officialemail as email, l.name as location, g.name as grade,
           s.fytd as fytdsalary,
           s.month_pay as "Monthly Projection",
           v_left as projectedmonths,
           s.month_pay * v_left as projectedamount,
           0 as excesspf,
           0 as vehicle_taxable_amount,
           s.fytd + s.month_pay * v_left as totaltaxableincome,
           s.tax_ytd + s.tax_month * v_left as totaltaxliability,
           0 as taxadjustment,
           s.tax_ytd + s.tax_month * v_left as nettaxliability,
           s.tax_ytd as incometaxdeductedamt,
           s.tax_inc_ytd as taxincentivedeductedamount,
           s.tax_ytd + s.tax_month * v_left - s.tax_ytd - s.tax_inc_ytd as remainingtaxliability,
           v_left as "Remaining Months",
           s.tax_month as taxforthemonth
    from sums s
    join employee e on e.org_id::text = p_org_id::text and e.employeeid::text = s.employeeid::text
    left join lateral (select * from assignments a
                       where a.org_id::text = e.org_id::text and a.employeeid::text = e.employeeid::text
                       order by (a.payrollcalanderid::text = p_payrollid::text) desc, a.dateto desc nulls first limit 1) a on true
    left join grades g on g.org_id::text = a.org_id::text and g.gradeid::text = a.gradeid::text
    left join locations l on l.org_id::text = a.org_id::text and l.id::text = a.locationid::text
    order by e.employeenumber;
end
$$;
