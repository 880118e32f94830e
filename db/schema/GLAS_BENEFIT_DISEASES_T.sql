-- GLAS_BENEFIT_DISEASES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, ZealUploadUtilityService.UnderwritingSetups.cs
create table glas_benefit_diseases_t (
    org_id          numeric,
    application_id  varchar,
    benefit_code    numeric,
    disease_code    numeric
);
