-- IL_SUB_PROD_REQ_DTL_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, ProductSetupService.cs, DocHeaderUtilityILAS.DeleteAndValidation.cs
create table il_sub_prod_req_dtl_map_t (
    org_id             numeric,
    active             varchar,
    display_order      numeric,
    dtl_code           varchar,
    hd_code            numeric,
    main_product_code  numeric,
    sub_product_code   numeric,
    uw_code            numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
