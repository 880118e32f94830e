-- GLAS_SUB_PRODUCT_FUND_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkGBAPSS.aspx.cs, ReportForWebFormChildIllustration.cs and 14 more
-- Placed here from unqualified use in joins (table not certain): EFFECTIVE_END_DATE, EFFECTIVE_START_DATE
create table glas_sub_product_fund_t (
    org_id                numeric,
    default_tag           varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    fund_code             numeric,
    fund_share            numeric,
    fund_share_max        varchar,
    main_product_code     numeric,
    sub_product_code      numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
