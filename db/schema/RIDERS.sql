-- RIDERS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UWReportService.CashValue.cs
create table riders (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar
);
