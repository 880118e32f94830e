-- TK_ILL_POS_FUNDS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkGBAPSS.aspx.cs, CSFundTransfer.aspx.cs and 13 more
create table tk_ill_pos_funds (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    fund_code          numeric,
    fund_share         numeric,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
