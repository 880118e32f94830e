-- ELEMENTELIGIBILITY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildElementEligibility.cs, EmployeeElementsService.cs
create table elementeligibility (
    org_id      numeric,
    elementid   varchar,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    elementeligibilityid         numeric,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0),
    organizationids       varchar,
    locationids           varchar,
    gradeids              varchar,
    payrollids            varchar,
    employee_confirmation varchar
);
