-- GHAS_PROD_BEN_CONTR_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PlanParameters.cs, DBServiceChildDocumentEntry.cs, DBServiceChildProductBenefitContribution.cs
create table ghas_prod_ben_contr_t (
    org_id                     numeric,
    age_from                   numeric,
    age_to                     numeric,
    ben_contribution           numeric,
    commission_amount          numeric,
    detail_code                numeric,
    gender                     varchar,
    gross_contribution_amount  numeric,
    ih_benefit_code            numeric,
    main_product_code          numeric,
    plan_code                  numeric,
    relation                   varchar,
    sub_product_code           numeric,
    wakala_amount              numeric,
    created_by                 varchar,
    creation_date              timestamp(0),
    last_updated_by            varchar,
    last_update_date           timestamp(0)
);
