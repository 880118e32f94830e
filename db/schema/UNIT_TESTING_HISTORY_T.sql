-- UNIT_TESTING_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, CodeUnitTestingService.cs
create table unit_testing_history_t (
    given_input     varchar,
    serial_no       numeric,
    status_message  varchar,
    test_id         numeric,
    test_status     varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
