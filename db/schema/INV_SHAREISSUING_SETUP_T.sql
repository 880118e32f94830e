-- INV_SHAREISSUING_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table inv_shareissuing_setup_t (
    company_code  varchar,
    company_name  varchar
);
