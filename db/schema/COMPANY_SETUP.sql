-- COMPANY_SETUP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table company_setup (
    company_cik     varchar,
    company_name    varchar,
    company_symbol  varchar
);
