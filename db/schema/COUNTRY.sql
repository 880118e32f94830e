-- COUNTRY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicyVerification.aspx.cs, ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkGBAPSS.aspx.cs and 32 more
create table country (
    cik_label         varchar,
    country_code      varchar,
    country_desc      varchar,
    country_oder      varchar,
    country_prefix    varchar,
    default_currency  varchar,
    dialing_code      varchar,
    market_type       varchar,
    pf_tabs_allow     varchar,
    phone_no_length   varchar,
    region            varchar,
    sec_active_flag   varchar,
    structure_code    varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
