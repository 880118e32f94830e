-- GLAS_SUB_PROD_UNDWT_CHECKS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, ProductSetupService.cs, PostingServiceILAS.cs
create table glas_sub_prod_undwt_checks_t (
    org_id             numeric,
    check_type         varchar,
    main_product_code  numeric,
    standard_value1    varchar,
    standard_value2    varchar,
    sub_product_code   numeric,
    value_type         varchar
);
