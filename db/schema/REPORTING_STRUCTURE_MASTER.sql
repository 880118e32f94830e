-- REPORTING_STRUCTURE_MASTER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table reporting_structure_master (
    country_code    varchar,
    structure_code  varchar,
    structure_name  varchar
);
