-- FINANCIAL_STATEMENT_STAGE2: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildCOAMappingDatabase.cs
create table financial_statement_stage2 (
    coa_code     varchar,
    mapping_key  varchar
);
