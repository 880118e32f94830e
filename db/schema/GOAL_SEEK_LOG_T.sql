-- GOAL_SEEK_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationService.ReverseCalculation.cs, IllustrationHeaderUtility.cs
create table goal_seek_log_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_year      varchar,
    issue_count        varchar,
    main_product_code  numeric,
    sub_product_code   numeric,
    target_cash_value         numeric,
    starting_value            numeric,
    basic_contribution        numeric,
    basic_contribution_modal  numeric,
    iterations                numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
