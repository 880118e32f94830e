-- NON_FINANCIAL_ACTIVITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs, CommonParamsGLASService.cs, ZealUploadUtilityService.UnderwritingSetups.cs, CNICInquiryService.cs and 6 more
create table non_financial_activity_t (
    org_id                numeric,
    active                varchar,
    activity_code         numeric,
    activity_description  varchar,
    tab_html_id           varchar,
    created_by            varchar,
    creation_date         timestamp(0)
);
