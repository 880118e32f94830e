-- GLAS_SUB_PROD_EXP_MARGIN_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.4.cs, DBServiceChildProductSetupExpenseMargin.cs
create table glas_sub_prod_exp_margin_hd_t (
    org_id             numeric,
    hd_code            numeric,
    main_product_code  numeric,
    minimum_loading    varchar,
    remarks            varchar,
    sub_product_code   numeric,
    volume_size_from   numeric,
    volume_size_to     numeric
);
