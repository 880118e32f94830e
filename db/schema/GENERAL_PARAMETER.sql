-- GENERAL_PARAMETER: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: COASetupGLService.cs
create table general_parameter (
    description  varchar,
    fullname     varchar,
    rpt          varchar,
    type         varchar
);
