-- GLAS_CLIENT_BUS_UNIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: 01_Report_Sample.cs, AgingReport.aspx.cs, BillingStatement.aspx.cs, BillingStatementMain.aspx.cs and 30 more
create table glas_client_bus_unit_t (
    org_id         numeric,
    bus_unit_code  numeric,
    bus_unit_desc  varchar,
    city_code      numeric,
    client_code    numeric,
    country_code   varchar,
    state_code     numeric,
    active         varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
