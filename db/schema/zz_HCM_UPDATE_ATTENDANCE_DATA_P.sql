-- HCM.UPDATE_ATTENDANCE_DATA_P(P_ORG_ID): turns the uploaded attendance machine punches into the
-- employees' daily attendance.
-- Caller ZealUploadUtilityService upload ("Attendence Machine Log" sheet), after the rows of
-- ATTENDANCE_MACHINE_LOG are stored (ORG_ID, EMP_ID / MACHINE_EMP_ID, DATETIME, ...). The
-- attendance screens and report read HR_EMPLOYEE_ATTENDANCE_T: TIMEIN / TIMEOUT as 'HH24MI' text,
-- TOTAL_EMP_TIME, LATE_ARRIVAL_MINUTES, EARLY_DEPARTURE_MINUTES, OT_MINUTES (minutes),
-- ABSENT_FLAG and DAY_COUNT.
-- Punches are matched to the employee whose EmployeeNumber is the log's EMP_ID (or its
-- MACHINE_EMP_ID). Per employee and day: the first punch is the time in, the last the time out
-- (none with a single punch); the day's row (made by UPDATE_EMP_CALENDAR_T, or added here) gets
-- the times, the minutes worked, the minutes late after / early before the shift
-- (ATT_SHIFT_T ON_DUTY_HR:MN, OFF_DUTY_HR:MN of the row's shift, else the assignment's) and the
-- overtime after the shift end, ABSENT_FLAG 'N' and DAY_COUNT 1. Working days of the log's date
-- range without punches (no time in and no exception such as leave, holiday or weekend) become
-- ABSENT_FLAG 'Y', DAY_COUNT 0. Running it again recomputes the same days.
create or replace procedure hcm.update_attendance_data_p(p_org_id numeric)
language plpgsql
set search_path = public, hcm, pg_catalog
as $$
declare
    v_from date;
    v_to   date;
begin
    select min(datetime)::date, max(datetime)::date into v_from, v_to
    from attendance_machine_log where org_id::text = p_org_id::text and datetime is not null;
    if v_from is null then
        return;
    end if;

    create temp table if not exists uad_days (employee_id numeric, emp_id varchar, day date, tin timestamp,
        tout timestamp, punches int, shift_id numeric, on_min int, off_min int) on commit drop;
    delete from uad_days;
    insert into uad_days (employee_id, emp_id, day, tin, tout, punches)
    select nullif(e.employeeid::text, '')::numeric, e.employeenumber::text, l.datetime::date, min(l.datetime), max(l.datetime), count(*)
    from attendance_machine_log l
    join employee e on e.org_id::text = l.org_id::text
                   and (e.employeenumber::text = l.emp_id::text
                        or (nullif(trim(l.emp_id::text), '') is null and e.employeenumber::text = l.machine_emp_id::text))
    where l.org_id::text = p_org_id::text and l.datetime is not null
    group by e.employeeid, e.employeenumber, l.datetime::date;

    -- the day's shift: the calendar row's, else the employee's assignment
    update uad_days u
       set shift_id = coalesce(
               (select nullif(x.shift_id::text, '')::numeric from hr_employee_attendance_t x
                 where x.org_id::text = p_org_id::text and x.employee_id::text = u.employee_id::text and x.week_date::date = u.day
                   and x.shift_id is not null limit 1),
               (select nullif(a.shiftid::text, '')::numeric from assignments a
                 where a.org_id::text = p_org_id::text and a.employeeid::text = u.employee_id::text
                 order by a.dateto desc nulls first limit 1));
    update uad_days u
       set on_min = nullif(s.on_duty_hr::text, '')::numeric * 60 + coalesce(nullif(s.on_duty_mn::text, '')::numeric, 0),
           off_min = nullif(s.off_duty_hr::text, '')::numeric * 60 + coalesce(nullif(s.off_duty_mn::text, '')::numeric, 0)
      from att_shift_t s
     where s.org_id::text = p_org_id::text and s.shift_id::text = u.shift_id::text;

    insert into hr_employee_attendance_t (org_id, employee_id, emp_id, week_date, shift_id)
    select p_org_id, u.employee_id, u.emp_id, u.day::timestamp, u.shift_id
    from uad_days u
    where not exists (select 1 from hr_employee_attendance_t x
                      where x.org_id::text = p_org_id::text and x.employee_id::text = u.employee_id::text and x.week_date::date = u.day);
    if zz_has_column('hr_employee_attendance_t', 'created_by') then
        update hr_employee_attendance_t x set created_by = 'UPDATE_ATTENDANCE_DATA_P'
          from uad_days u
         where x.org_id::text = p_org_id::text and x.employee_id::text = u.employee_id::text
           and x.week_date::date = u.day and x.created_by is null;
    end if;
    if zz_has_column('hr_employee_attendance_t', 'creation_date') then
        update hr_employee_attendance_t x set creation_date = localtimestamp(0)
          from uad_days u
         where x.org_id::text = p_org_id::text and x.employee_id::text = u.employee_id::text
           and x.week_date::date = u.day and x.creation_date is null;
    end if;

    update hr_employee_attendance_t x
       set timein = to_char(u.tin, 'HH24MI'),
           timeout = case when u.punches > 1 then to_char(u.tout, 'HH24MI') end,
           total_emp_time = case when u.punches > 1 then floor(extract(epoch from pg_catalog.timestamp_mi(u.tout, u.tin)) / 60) else 0 end,
           late_arrival_minutes = greatest(0, (extract(hour from u.tin) * 60 + extract(minute from u.tin))::int - u.on_min),
           early_departure_minutes = case when u.punches > 1
               then greatest(0, u.off_min - (extract(hour from u.tout) * 60 + extract(minute from u.tout))::int) end,
           ot_minutes = case when u.punches > 1
               then greatest(0, (extract(hour from u.tout) * 60 + extract(minute from u.tout))::int - u.off_min) else 0 end,
           shift_id = coalesce(nullif(x.shift_id::text, '')::numeric, u.shift_id),
           absent_flag = 'N',
           day_count = 1
      from uad_days u
     where x.org_id::text = p_org_id::text and x.employee_id::text = u.employee_id::text and x.week_date::date = u.day;

    -- working days of the log's range without punches
    update hr_employee_attendance_t x
       set absent_flag = 'Y', day_count = 0
     where x.org_id::text = p_org_id::text
       and x.week_date::date between v_from and v_to
       and x.timein is null
       and nullif(trim(x.exception_code::text), '') is null
       and x.employee_id::text in (select e.employeeid::text from employee e where e.org_id::text = p_org_id::text);
end
$$;
