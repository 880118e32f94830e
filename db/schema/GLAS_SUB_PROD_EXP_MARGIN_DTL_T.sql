-- GLAS_SUB_PROD_EXP_MARGIN_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, CommonParamsGLASService.SubProductMappings.cs, ZealUploadUtilityService.RidersAndRates.cs
-- Placed here from unqualified use in joins (table not certain): MARGIN_DESC
create table glas_sub_prod_exp_margin_dtl_t (
    org_id              numeric,
    expense_code        numeric,
    hd_code             numeric,
    loading_percentage  numeric,
    main_product_code   numeric,
    margin_desc         varchar,
    sub_product_code    numeric
);
