-- LOSS_TYPE_BENEFIT_TYPE_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.ClaimBenefits.cs, ClaimRegistrationService.cs, CommonParamsILASService.cs, CommonParamsService.cs and 3 more
create table loss_type_benefit_type_map_t (
    org_id          numeric,
    application_id  varchar,
    benefit_name    numeric,
    loss_type_code  numeric
);
