-- TK_CHARGES_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, CommonParamsGLASService.cs, DBServiceChildDocumentEntry.cs, DocumentEntryService.cs and 4 more
-- Placed here from unqualified use in joins (table not certain): APPLY_ON, CHARGEABLE_TAG
create table tk_charges_setup_t (
    org_id            numeric,
    apply_on          varchar,
    chargeable_tag    varchar,
    charge_code       numeric,
    charge_desc       varchar,
    charge_flat_amt   numeric,
    charge_frequency  varchar,
    charge_gl         varchar,
    charge_nature     varchar,
    charge_rate       numeric,
    charge_rate_type  varchar,
    policy_tag        varchar,
    prepaid_tag       varchar,
    active            varchar,
    charge_applied_on  varchar,
    charge_type       varchar,
    remarks           varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
