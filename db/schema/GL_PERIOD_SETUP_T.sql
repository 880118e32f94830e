-- GL_PERIOD_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, CommonParamsGLService.cs, DBServiceChildAdviceHeader.cs, DBServiceChildAdviceInquiryCopy.cs and 10 more
create table gl_period_setup_t (
    org_id            numeric,
    branch_id         numeric,
    fiscal_year       numeric,
    freeze_date       timestamp(0),
    freeze_tag        varchar,
    from_date         timestamp(0),
    periond_number    numeric,
    start_period      varchar,
    status            varchar,
    to_date           timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
