-- ILAS_SUB_PROD_RATES_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, ReportForWebFormChildIllustration.cs, ReportForWebFormChildillustrationRevised.cs and 8 more
create table ilas_sub_prod_rates_setup_t (
    org_id                numeric,
    benefit_code          numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    main_product_code     numeric,
    policy_term           numeric,
    rate                  numeric,
    rate_type_id          numeric,
    sub_product_code      numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
