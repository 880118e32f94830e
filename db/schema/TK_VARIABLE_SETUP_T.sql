-- TK_VARIABLE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, AccountingMatrixService.cs
create table tk_variable_setup_t (
    org_id         numeric,
    variable_name  varchar
);
