-- GLAS_SUB_PROD_BNF_SA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ProductSetupService.cs, DocHeaderUtilityILAS.DeleteAndValidation.cs
create table glas_sub_prod_bnf_sa_t (
    -- the key the code binds through DB.GetWhereFromParam (GetProductSAPercent) and copies by (ProductSetupService)
    org_id             numeric,
    main_product_code  numeric,
    sub_product_code   numeric,
    benefit_code   numeric,
    default_tag    varchar,
    sa_percent     numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
