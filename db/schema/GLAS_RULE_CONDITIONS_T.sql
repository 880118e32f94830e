-- GLAS_RULE_CONDITIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AutomationEngineService.cs
create table glas_rule_conditions_t (
    org_id            numeric,
    transaction_type  varchar
);
