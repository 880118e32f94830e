-- DIMENSION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildVoucherDetail.cs, ZealUploadUtilityService.SetupDispatcher.cs, AdviceHeaderUtility.cs and 1 more
create table dimension_setup_t (
    org_id          numeric,
    dimension_id    varchar,
    dimension_name  varchar,
    mandatory_tag   varchar
);
