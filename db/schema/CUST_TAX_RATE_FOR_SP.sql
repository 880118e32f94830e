-- CUST_TAX_RATE_FOR_SP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceTaxSetup.cs
create table cust_tax_rate_for_sp (
    org_id      numeric,
    tax_id      varchar
);
