-- GLAS_ICD10_SETUP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimManagementSheet.aspx.cs, ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs, ClaimRegisterRe.aspx.cs and 5 more
create table glas_icd10_setup (
    org_id             numeric,
    code               varchar,
    description        varchar,
    icd_rate           numeric,
    rate_code          numeric,
    short_description  varchar,
    created_by         varchar,
    created_on         timestamp(0)
);
