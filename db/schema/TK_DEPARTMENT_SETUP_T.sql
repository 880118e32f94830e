-- TK_DEPARTMENT_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PMDService.cs
create table tk_department_setup_t (
    org_id           numeric,
    dept_id          numeric,
    dept_short_code  varchar
);
