-- INV_SHAREISSUINGADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ShareIssuingService.cs
create table inv_shareissuingaddress_t (
    org_id          numeric,
    application_id  varchar,
    address         varchar,
    address_type    varchar,
    city_code       numeric,
    company_code    varchar,
    country_code    varchar,
    serial_no       numeric,
    state_code      numeric
);
