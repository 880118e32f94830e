-- USER_ATTENDANCE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserService.cs, CommonParamsService.cs
-- Placed here from unqualified use in joins (table not certain): ATTENDANCE_DATE
create table user_attendance_t (
    attendance_date  timestamp(0),
    userid           numeric
);
