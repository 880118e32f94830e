-- USER_REPORTING_STRUCTURE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table user_reporting_structure_t (
    active                    varchar,
    country_code              varchar,
    reporting_structure_code  varchar,
    user_name                 varchar,
    user_type                 varchar
);
