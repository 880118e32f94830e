-- HR_EMPLOYEE_ATTENDANCE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceReport.rdlc.aspx.cs, HRViewService.cs, DBServiceChildHolidaySetup.cs, LeaveRequestService.cs and 1 more
-- Placed here from unqualified use in joins (table not certain): ABSENT_FLAG, EARLY_DEPARTURE_MINUTES, LATE_ARRIVAL_MINUTES, TOTAL_EMP_TIME
create table hr_employee_attendance_t (
    org_id                   numeric,
    absent_flag              varchar,
    day_count                numeric,
    early_departure_minutes  varchar,
    employee_id              varchar,
    emp_id                   varchar,
    exception_code           varchar,
    late_arrival_minutes     varchar,
    ot_minutes               varchar,
    remarks                  varchar,
    shift_id                 varchar,
    timein                   varchar,
    timeout                  varchar,
    total_emp_time           varchar,
    week_date                timestamp(0)
);
