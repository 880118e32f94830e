-- GHAS_PROD_SUB_BENEFIT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, DBServiceChildDocumentEntry.cs
create table ghas_prod_sub_benefit_map_t (
    org_id             numeric,
    ih_benefit_code    numeric,
    main_product_code  numeric,
    plan_code          numeric,
    room_type          varchar,
    sub_ben_code       numeric,
    sub_ben_limit      numeric,
    sub_product_code   numeric
);
