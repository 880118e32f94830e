-- GHAS_PROD_BEN_EXCLUSION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, DBServiceChildDocumentEntry.cs
create table ghas_prod_ben_exclusion_t (
    org_id             numeric,
    exclusion_code     varchar,
    ih_benefit_code    numeric,
    main_product_code  numeric,
    plan_code          numeric,
    sub_product_code   numeric
);
