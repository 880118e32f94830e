-- DOC_PRINTING_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, CommonParamsService.cs, ZealUploadUtilityService.AgenciesAndRequirements.cs, ReportBundleService.cs and 1 more
create table doc_printing_setup_t (
    org_id             numeric,
    application_id     varchar,
    attachment         varchar,
    doc_printing_code  varchar,
    doc_printing_desc  varchar,
    reprinting_tag     varchar,
    show_after_lock    varchar,
    template_name      varchar,
    template_type      varchar,
    active             varchar,
    claim_tag          varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
