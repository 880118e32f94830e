-- GHAS_PROD_BENEFIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, DBServiceChildDocumentEntry.cs
create table ghas_prod_benefit_t (
    org_id                 numeric,
    addition_charge_basis  varchar,
    benefit_limit          numeric,
    benefit_type           varchar,
    ben_payment_basis      varchar,
    commission_percentage  numeric,
    deductable_percentage  numeric,
    ih_benefit_code        numeric,
    limit_type             varchar,
    main_product_code      numeric,
    peril_limit            numeric,
    plan_code              numeric,
    sub_product_code       numeric,
    wakala_percentage      numeric
);
