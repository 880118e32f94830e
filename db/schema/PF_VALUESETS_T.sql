-- PF_VALUESETS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ProposalReportGBA.aspx.cs, CommonParamsGLASService.SubProductMappings.cs and 3 more
create table pf_valuesets_t (
    org_id          numeric,
    application_id  varchar,
    active          varchar,
    valueset_desc   varchar,
    valueset_id     numeric,
    -- columns the routines in zz_*.sql use (their SQL builds the column lists at run time)
    create_user                  varchar,
    create_date                  timestamp(0)
);
