-- GLAS_SUB_PROD_LIMIT_SH_RIDER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, IllustrationService.RiderCalculation.cs
create table glas_sub_prod_limit_sh_rider_t (
    org_id              numeric,
    benefit_code        numeric,
    main_product_code   numeric,
    rider_mapping_code  numeric,
    sub_product_code    numeric
);
