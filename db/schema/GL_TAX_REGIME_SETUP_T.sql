-- GL_TAX_REGIME_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLService.cs, CommonParamsService.cs, ZealUploadUtilityService.TaxAndBank.cs
create table gl_tax_regime_setup_t (
    org_id       numeric,
    active       varchar,
    description  varchar,
    regime_id    numeric,
    created_by   varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
