-- IL_TOPUP_SUSPENSE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, PSSGBA.aspx.cs and 12 more
create table il_topup_suspense_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    allocation_tag     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    topup_amount       numeric,
    topup_date         timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
