-- GLAS_SUB_PROD_BEN_HCA_AMT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table glas_sub_prod_ben_hca_amt_t (
    org_id            numeric,
    benefit_code      numeric,
    daily_amount      numeric,
    default_tag       varchar,
    sub_product_code  numeric
);
