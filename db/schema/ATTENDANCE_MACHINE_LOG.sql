-- ATTENDANCE_MACHINE_LOG: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.RatingsAndMappings.cs
-- Its columns are built at run time (the upload); these are the ones UPDATE_ATTENDANCE_DATA_P reads.
create table attendance_machine_log (
    org_id                       numeric,
    department                   varchar,
    name                         varchar,
    machine_emp_id               varchar,
    datetime                     timestamp(0),
    location_id                  numeric,
    emp_id                       varchar,
    verify_code                  varchar,
    card_no                      varchar
);
