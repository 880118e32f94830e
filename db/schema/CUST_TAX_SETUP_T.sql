-- CUST_TAX_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TaxCertificateIL.aspx.cs, DBServiceTaxSetup.cs, TicketService.cs
create table cust_tax_setup_t (
    org_id      numeric,
    fromdate    timestamp(0),
    tax_id      varchar,
    tax_name    varchar,
    todate      timestamp(0)
);
