-- GLAS_RULE_ATTRIBUTES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, AutomationEngineService.cs
create table glas_rule_attributes_t (
    org_id            numeric,
    transaction_type  varchar,
    variable_code     varchar,
    variable_name     varchar
);
