-- GHAS_PROD_BEN_FAM_LIMIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PlanParameters.cs
create table ghas_prod_ben_fam_limit_t (
    org_id             numeric,
    ih_benefit_code    numeric,
    main_product_code  numeric,
    plan_code          numeric,
    relation_code      numeric,
    sub_product_code   numeric
);
