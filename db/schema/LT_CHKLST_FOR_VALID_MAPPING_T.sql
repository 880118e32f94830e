-- LT_CHKLST_FOR_VALID_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.ClaimBenefits.cs, ZealUploadUtilityService.LossTypesAndLMS.cs
create table lt_chklst_for_valid_mapping_t (
    org_id          numeric,
    application_id  varchar,
    loss_type_code  varchar
);
