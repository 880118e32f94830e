-- GLAS_DISEASE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsGLASService.PendingMemberReport.cs, CommonParamsService.cs, ZealUploadUtilityService.UnderwritingSetups.cs and 1 more
create table glas_disease_setup_t (
    org_id        numeric,
    active        varchar,
    disease_code  numeric,
    disease_desc  varchar,
    disease_reference  varchar,
    disease_long_desc  varchar,
    created_by    varchar,
    creation_date  timestamp(0)
);
