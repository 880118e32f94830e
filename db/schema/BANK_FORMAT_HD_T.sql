-- BANK_FORMAT_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table bank_format_hd_t (
    org_id           numeric,
    bank_id          numeric,
    format_category  varchar,
    format_type      varchar
);
