-- TASK_REGISTER_SUMMARY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildRegisterSetup.cs
create table task_register_summary_t (
    org_id       numeric,
    detail_id    numeric,
    register_id  numeric,
    created_by   varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
