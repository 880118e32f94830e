-- GL_TAX_SETUP_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLService.cs, CommonParamsService.cs, ZealUploadUtilityService.TaxAndBank.cs
-- Placed here from unqualified use in joins (table not certain): EXEMPTED_AMOUNT, FLAT_AMOUNT, TAX_RECOVERY
create table gl_tax_setup_detail_t (
    org_id                numeric,
    coa_code              varchar,
    description           varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    exempted_amount       numeric,
    flat_amount           numeric,
    jurisdiction_id       numeric,
    rate                  numeric,
    regime_id             numeric,
    tax_code              numeric,
    tax_detail_code       numeric,
    tax_recovery          numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
