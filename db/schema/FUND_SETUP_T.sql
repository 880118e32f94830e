-- FUND_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkGBAPSS.aspx.cs, CSFundTransfer.aspx.cs and 34 more
create table fund_setup_t (
    org_id           numeric,
    abbreviation     varchar,
    active           varchar,
    fund_code        numeric,
    fund_desc        varchar,
    fund_type        varchar,
    launch_date      timestamp(0),
    other_lang_desc  varchar,
    price_type       varchar,
    risk_profile     varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
