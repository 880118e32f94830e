-- GLAS_SUB_PROD_BEN_RIDER_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsGLASService.SubProductMappings.cs, DocHeaderUtilityILAS.MandatoryFieldsAndRiders.cs
create table glas_sub_prod_ben_rider_map_t (
    org_id              numeric,
    benefit_code        numeric,
    main_product_code   numeric,
    rider_mapping_code  numeric,
    sub_product_code    numeric
);
