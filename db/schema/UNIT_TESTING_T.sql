-- UNIT_TESTING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CodeUnitTestingService.cs
create table unit_testing_t (
    org_id            numeric,
    api_path          varchar,
    class_name        varchar,
    last_run_date     timestamp(0),
    last_run_status   varchar,
    module_name       varchar,
    test_id           numeric,
    test_name         varchar,
    valid_input       varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
