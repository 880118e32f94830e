-- SUB_PROD_BEN_AGE_LIMIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, DocumentEntryService.cs
create table sub_prod_ben_age_limit_t (
    org_id             numeric,
    application_id     varchar,
    benefit_code       numeric,
    main_product_code  numeric,
    relation           varchar,
    sub_product_code   numeric
);
