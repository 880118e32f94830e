-- GHAS_PROD_PLANS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildDocumentEntry.cs
create table ghas_prod_plans_t (
    org_id             numeric,
    active             varchar,
    main_product_code  numeric,
    plan_code          numeric,
    plan_description   varchar,
    plan_limit         numeric,
    plan_summary       varchar,
    sub_product_code   numeric
);
