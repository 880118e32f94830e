-- GLAS_SUB_PROD_MORT_RT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ProductSetupService.cs, ZealUploadUtilityService.SubProductBenefitRates.cs, DocHeaderUtilityILAS.DeleteAndValidation.cs and 1 more
create table glas_sub_prod_mort_rt_t (
    org_id              numeric,
    benefit_code        numeric,
    em_rate             numeric,
    gender              varchar,
    indexation_rate_id  numeric,
    main_product_code   numeric,
    m_age               numeric,
    m_rate              numeric,
    m_year              numeric,
    rate_code           numeric,
    ri_em_rate          numeric,
    ri_rate             numeric,
    sub_product_code    numeric,
    created_by          varchar,
    creation_date       timestamp(0)
);
