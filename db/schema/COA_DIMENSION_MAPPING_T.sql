-- COA_DIMENSION_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildVoucherDetail.cs, AdviceHeaderUtility.cs, COASetupGLService.cs
create table coa_dimension_mapping_t (
    org_id        numeric,
    coa_code      varchar,
    dimension_id  varchar
);
