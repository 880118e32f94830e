-- GL_TAX_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLService.cs, CommonParamsService.cs, DBServiceChildTaxMaster.cs, ZealUploadUtilityService.TaxAndBank.cs and 1 more
create table gl_tax_setup_t (
    org_id      numeric,
    active      varchar,
    regime_id   numeric,
    tax_code    numeric,
    tax_name    varchar,
    type        varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_update_date  timestamp(0),
    last_updated_by  varchar
);
