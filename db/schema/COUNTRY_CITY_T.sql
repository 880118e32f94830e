-- COUNTRY_CITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, AMLLetterNew.aspx.cs, 01_Report_Sample.cs, AgentTransferLetters.aspx.cs and 74 more
create table country_city_t (
    active            varchar,
    city_code         numeric,
    city_name         varchar,
    country_code      varchar,
    service_provider  numeric,
    state_code        numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
