-- HCM.GenerateMonthlyElements(PayRollCalanderID, EmployeeID, p_ORG_ID): opens the element
-- entries of the payroll calendar's current period.
-- Caller EmployeeElementsService.GenerateMonthlyElements
-- (api/EmployeeElements/GenerateMonthlyElements/{ORG_ID}/{PAYROLL_CALENDER_ID}); it always sends
-- EmployeeID 0 (all employees; another id limits the run to that employee) and reads nothing back.
-- The period is the calendar's 'Open' period (PayTimePeriodsDates.Status). Its employees are those
-- assigned to the calendar (Assignments.PayRollCalanderID) with an assignment that overlaps the
-- period. For each of them it leaves:
--  * one ElementEntriesHeader row (ORG_ID, PayRollCalanderID, PeriodNumber = the period's
--    PayPeriodsDatesID, EmployeeID; CREATED_BY / CREATION_DATE where the table has them), which
--    is what the element entry, bulk element and employee lists of the period read;
--  * ElementEntriesDetail rows (ProcessedFlag 0, PayValue empty):
--      - recurring elements (PayElements.RecurringElement 1) carried from the calendar's previous
--        period with their ElementValue, EndDate and comments, unless their EndDate is before the
--        period start;
--      - elements whose eligibility (ElementEligibility / ElementEligibilityDetail: comma lists
--        of location, grade, organization and payroll ids, an empty list meaning any) matches the
--        employee's assignment, with no value yet.
-- Entries already in the period are kept as they are, so running it again only adds what is
-- missing. A period whose payroll has run (PayrollRunStatus 1) is refused.
create or replace procedure hcm.generatemonthlyelements(
    p_payrollcalanderid varchar,
    p_employeeid        numeric,
    p_org_id            numeric)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_cal    numeric := nullif(trim(p_payrollcalanderid), '')::numeric;
    v_emp    numeric := nullif(p_employeeid, 0);
    per      record;
    v_period text;
    v_prev   text;
begin
    select * into per from paytimeperiodsdates t
    where t.org_id::text = p_org_id::text and t.payrollcalanderid::text = v_cal::text and t.status = 'Open'
    order by t.startdate limit 1;
    if not found then
        raise exception 'No open period found for payroll calendar %', p_payrollcalanderid;
    end if;
    if coalesce(per.payrollrunstatus::text, '0') = '1' then
        raise exception 'Payroll already run,Please Rollback Payroll';
    end if;
    v_period := per.payperiodsdatesid::text;

    select t.payperiodsdatesid::text into v_prev from paytimeperiodsdates t
    where t.org_id::text = p_org_id::text and t.payrollcalanderid::text = v_cal::text and t.startdate < per.startdate
    order by t.startdate desc limit 1;

    create temp table if not exists gme_emps (employeeid numeric, locationid text, gradeid text,
                                              organizationid text) on commit drop;
    delete from gme_emps;
    insert into gme_emps
    select distinct on (nullif(a.employeeid::text, '')::numeric)
           nullif(a.employeeid::text, '')::numeric, a.locationid::text, a.gradeid::text, a.organizationid::text
    from assignments a
    join employee e on e.org_id::text = a.org_id::text and e.employeeid::text = a.employeeid::text
    where a.org_id::text = p_org_id::text and a.payrollcalanderid::text = v_cal::text
      and (v_emp is null or a.employeeid::text = v_emp::text)
      and coalesce(a.datefrom, per.startdate) <= per.enddate
      and (a.dateto is null or a.dateto >= per.startdate)
    order by nullif(a.employeeid::text, '')::numeric, a.datefrom desc nulls last;

    insert into elemententriesheader (org_id, payrollcalanderid, periodnumber, employeeid)
    select p_org_id, v_cal, per.payperiodsdatesid, g.employeeid
    from gme_emps g
    where not exists (select 1 from elemententriesheader h
                      where h.org_id::text = p_org_id::text and h.payrollcalanderid::text = v_cal::text
                        and h.periodnumber::text = v_period and h.employeeid::text = g.employeeid::text);
    if zz_has_column('elemententriesheader', 'created_by') then
        update elemententriesheader h set created_by = 'GenerateMonthlyElements'
        where h.org_id::text = p_org_id::text and h.payrollcalanderid::text = v_cal::text
          and h.periodnumber::text = v_period and h.created_by is null;
    end if;
    if zz_has_column('elemententriesheader', 'creation_date') then
        update elemententriesheader h set creation_date = localtimestamp(0)
        where h.org_id::text = p_org_id::text and h.payrollcalanderid::text = v_cal::text
          and h.periodnumber::text = v_period and h.creation_date is null;
    end if;

    -- recurring entries of the previous period, and eligible elements not carried
    insert into elemententriesdetail
        (elemententriesdetailid, org_id, payrollcalanderid, payperiodsdatesid, employeeid, elementid,
         elementvalue, enddate, comments, processedflag, elementsetid, created_by, creation_date)
    select (select coalesce(max(nullif(x.elemententriesdetailid::text, '')::numeric), 0) from elemententriesdetail x)
               + row_number() over (order by n.employeeid, n.elementid),
           p_org_id, v_cal, per.payperiodsdatesid, n.employeeid, n.elementid,
           n.elementvalue, n.enddate, n.comments, 0, per.elementsetid, 'GenerateMonthlyElements', localtimestamp(0)
    from (
        select distinct on (employeeid, elementid) employeeid, elementid, elementvalue, enddate, comments
        from (
            select g.employeeid, nullif(d.elementid::text, '')::numeric as elementid,
                   nullif(d.elementvalue::text, '')::numeric as elementvalue, d.enddate, d.comments::text as comments, 1 as pick
            from elemententriesdetail d
            join gme_emps g on g.employeeid::text = d.employeeid::text
            join payelements pe on pe.org_id::text = d.org_id::text and pe.elementid::text = d.elementid::text
            where d.org_id::text = p_org_id::text and d.payrollcalanderid::text = v_cal::text
              and d.payperiodsdatesid::text = v_prev
              and coalesce(pe.recurringelement::text, '0') in ('1', 'Y', 'y')
              and (d.enddate is null or d.enddate >= per.startdate)
            union all
            select g.employeeid, nullif(el.elementid::text, '')::numeric, null::numeric, null::timestamp, null::text, 2
            from gme_emps g
            join elementeligibility el on el.org_id::text = p_org_id::text
            join elementeligibilitydetail ed on ed.org_id::text = el.org_id::text
                                            and ed.elementeligibilityid::text = el.elementeligibilityid::text
            where coalesce(ed.active::text, '1') in ('1', 'Y', 'y')
              and (coalesce(trim(ed.locationids::text), '') = '' or g.locationid = any (string_to_array(replace(ed.locationids::text, ' ', ''), ',')))
              and (coalesce(trim(ed.gradeids::text), '') = '' or g.gradeid = any (string_to_array(replace(ed.gradeids::text, ' ', ''), ',')))
              and (coalesce(trim(ed.organizationids::text), '') = '' or g.organizationid = any (string_to_array(replace(ed.organizationids::text, ' ', ''), ',')))
              and (coalesce(trim(ed.payrollids::text), '') = '' or v_cal::text = any (string_to_array(replace(ed.payrollids::text, ' ', ''), ',')))
        ) c
        order by employeeid, elementid, pick
    ) n
    where not exists (select 1 from elemententriesdetail x
                      where x.org_id::text = p_org_id::text and x.payrollcalanderid::text = v_cal::text
                        and x.payperiodsdatesid::text = v_period
                        and x.employeeid::text = n.employeeid::text and x.elementid::text = n.elementid::text);
end
$$;
