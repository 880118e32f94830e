-- EMPLOYEE_FORM_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomFormService.cs, EmployeeFormService.cs
create table employee_form_history_t (
    employee_id  numeric,
    form_id      numeric,
    return_by    varchar,
    update_id    numeric,
    submit_date  timestamp(0),
    return_reason  varchar,
    return_date  timestamp(0),
    created_by   varchar,
    creation_date  timestamp(0)
);
