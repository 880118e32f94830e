-- HCM.UPDATE_EMP_CALENDAR_T(P_ORG_ID, P_EMPLOYEE_ID, P_CAL_YEAR): lays out an employee's
-- attendance calendar for a year: one HR_EMPLOYEE_ATTENDANCE_T row per day.
-- Caller DBServiceChildEmployee.AfterSaveAndCommit (a new employee is saved), with the current
-- year. The attendance screens and report (HRViewService, AttendanceReport), the holiday setup
-- and the leave approval then read and update these rows by ORG_ID, EMPLOYEE_ID / EMP_ID and
-- WEEK_DATE.
-- Each day from 1 January (or the date of joining, when later) to 31 December gets
-- EMPLOYEE_ID, EMP_ID (the employee number, the id the attendance machine log carries),
-- WEEK_DATE and SHIFT_ID (the employee's assignment). Holidays (HOLIDAY_T.HOLD_DATE) get
-- EXCEPTION_CODE '17' and DAY_COUNT 1, as the holiday setup marks them; weekend days (the
-- active ATT_RULES_T rule's WEEKEND_SET: day numbers 1 = Sunday .. 7 = Saturday, or day names)
-- get DAY_COUNT 1 and the org's Exception_T code named like 'weekend' / 'off day', if any.
-- Working days are left for the attendance data (UPDATE_ATTENDANCE_DATA_P) to fill.
-- Days already in the calendar are kept as they are.
create or replace procedure hcm.update_emp_calendar_t(
    p_org_id      numeric,
    p_employee_id numeric,
    p_cal_year    varchar)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_year     int := coalesce(nullif(trim(p_cal_year), '')::int, extract(year from localtimestamp)::int);
    v_emp      record;
    v_shift    numeric;
    v_weekend  text[];
    v_wk_code  text;
begin
    select e.employeeid, e.employeenumber::text as employeenumber, e.dateofjoining into v_emp
    from employee e where e.org_id::text = p_org_id::text and e.employeeid::text = p_employee_id::text;
    if not found then
        raise exception 'Employee % not found', p_employee_id;
    end if;

    select nullif(a.shiftid::text, '')::numeric into v_shift from assignments a
    where a.org_id::text = p_org_id::text and a.employeeid::text = p_employee_id::text
    order by a.dateto desc nulls first limit 1;

    select string_to_array(upper(replace(coalesce(r.weekend_set::text, ''), ' ', '')), ',') into v_weekend
    from att_rules_t r
    where r.org_id::text = p_org_id::text
    order by (coalesce(r.is_active::text, '') in ('Y', '1', 'y')) desc
    limit 1;

    select e.excp_id::text into v_wk_code from exception_t e
    where e.org_id::text = p_org_id::text and e.exception_name ~* '(week ?end|off ?day)'
    order by e.excp_id limit 1;

    insert into hr_employee_attendance_t
        (org_id, employee_id, emp_id, week_date, shift_id, exception_code, day_count)
    select p_org_id, p_employee_id, v_emp.employeenumber, d.day, v_shift,
           case when h.hold_date is not null then '17' when d.weekend then v_wk_code end,
           case when h.hold_date is not null or d.weekend then 1 end
    from (
        select g::date::timestamp(0) as day,
               coalesce(v_weekend && array[(extract(dow from g)::int + 1)::text,
                                           upper(to_char(g, 'DY')), upper(trim(to_char(g, 'DAY')))], false) as weekend
        from generate_series(greatest(make_date(v_year, 1, 1), coalesce(v_emp.dateofjoining::date, make_date(v_year, 1, 1)))::timestamp,
                             make_date(v_year, 12, 31)::timestamp, interval '1 day') g
    ) d
    left join lateral (select hd.hold_date from holiday_t hd
                       where hd.org_id::text = p_org_id::text and hd.hold_date::date = d.day::date limit 1) h on true
    where not exists (select 1 from hr_employee_attendance_t x
                      where x.org_id::text = p_org_id::text and x.employee_id::text = p_employee_id::text and x.week_date::date = d.day::date);

    if zz_has_column('hr_employee_attendance_t', 'created_by') then
        update hr_employee_attendance_t x set created_by = 'UPDATE_EMP_CALENDAR_T'
         where x.org_id::text = p_org_id::text and x.employee_id::text = p_employee_id::text
           and extract(year from x.week_date) = v_year and x.created_by is null;
    end if;
    if zz_has_column('hr_employee_attendance_t', 'creation_date') then
        update hr_employee_attendance_t x set creation_date = localtimestamp(0)
         where x.org_id::text = p_org_id::text and x.employee_id::text = p_employee_id::text
           and extract(year from x.week_date) = v_year and x.creation_date is null;
    end if;
end
$$;
