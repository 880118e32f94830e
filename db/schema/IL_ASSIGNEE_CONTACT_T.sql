-- IL_ASSIGNEE_CONTACT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table il_assignee_contact_t (
    org_id         numeric,
    active         varchar,
    assignee_code  numeric,
    designation    varchar,
    person_name    varchar,
    serial_no      numeric
);
