-- COA_LEVEL_DEFINITION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildCOAStructure.cs, COASetupGLService.cs
create table coa_level_definition_t (
    org_id             numeric,
    level_description  varchar,
    level_id           numeric,
    level_length       numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
