-- GLAS_SUB_PROD_BENF_QUES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, QuestionnaireService.cs
-- Placed here from unqualified use in joins (table not certain): BENEFIT_CODE
create table glas_sub_prod_benf_ques_t (
    org_id             numeric,
    benefit_code       numeric,
    display_order      numeric,
    main_product_code  numeric,
    question_id        numeric,
    question_type      varchar,
    sub_product_code   numeric
);
