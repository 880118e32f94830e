-- ELEMENTELIGIBILITYDETAIL: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildElementEligibility.cs
create table elementeligibilitydetail (
    org_id                numeric,
    elementeligibilityid  varchar,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    elementeligibilitydtlid      numeric,
    locationids                  varchar,
    gradeids                     varchar,
    organizationids              varchar,
    payrollids                   varchar,
    active                       varchar,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
