-- BRANCH_CURRENCY_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, DBServiceChildOrganizationSetup.cs
create table branch_currency_mapping_t (
    org_id         numeric,
    branch_id      numeric,
    currency_code  varchar,
    default_tag    varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
