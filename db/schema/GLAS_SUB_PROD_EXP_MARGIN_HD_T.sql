-- GLAS_SUB_PROD_EXP_MARGIN_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, DBServiceChildProductSetupExpenseMargin.cs
create table glas_sub_prod_exp_margin_hd_t (
    org_id             numeric,
    hd_code            numeric,
    main_product_code  numeric,
    minimum_loading    varchar,
    remarks            varchar,
    sub_product_code   numeric,
    volume_size_from   numeric,
    volume_size_to     numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
