-- CUST_TAX_SLABS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceTaxSetup.cs
create table cust_tax_slabs_t (
    org_id      numeric,
    tax_id      varchar
);
