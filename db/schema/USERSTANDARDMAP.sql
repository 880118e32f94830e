-- USERSTANDARDMAP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
-- Placed here from unqualified use in joins (table not certain): STYPE, USERID
create table userstandardmap (
    stype       varchar,
    userid      numeric
);
