-- COUNTRY_STATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: 01_Report_Sample.cs, ApplicationFormVELMEBEX.aspx.cs, ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs and 24 more
create table country_state_t (
    active            varchar,
    country_code      varchar,
    short_code        varchar,
    state_code        numeric,
    state_name        varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
