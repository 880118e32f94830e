-- IL_SUB_PROD_REQ_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ProductSetupService.cs, ZealUploadUtilityService.RatingsAndMappings.cs, DocHeaderUtilityILAS.DeleteAndValidation.cs
create table il_sub_prod_req_map_t (
    org_id             numeric,
    hd_code            numeric,
    main_product_code  numeric,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    days_from          numeric,
    days_to            numeric,
    active             varchar,
    display_order      numeric,
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
