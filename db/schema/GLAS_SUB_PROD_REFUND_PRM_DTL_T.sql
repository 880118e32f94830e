-- GLAS_SUB_PROD_REFUND_PRM_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs
create table glas_sub_prod_refund_prm_dtl_t (
    org_id                  numeric,
    attained_period         varchar,
    dtl_code                varchar,
    effective_end_date      timestamp(0),
    effective_start_date    timestamp(0),
    hd_code                 numeric,
    main_product_code       numeric,
    refund_prem_percentage  numeric,
    sub_product_code        numeric
);
