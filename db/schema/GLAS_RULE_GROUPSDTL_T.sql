-- GLAS_RULE_GROUPSDTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildAutomationEngineAttribute.cs
create table glas_rule_groupsdtl_t (
    org_id             numeric,
    group_code         numeric,
    group_detail_code  varchar,
    transaction_type   varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
