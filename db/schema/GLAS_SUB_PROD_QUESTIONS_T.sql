-- GLAS_SUB_PROD_QUESTIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ReportForWebFormChildProposal.cs, ProposalReportGBA.aspx.cs, CommonParamsGLASService.SubProductMappings.cs and 3 more
create table glas_sub_prod_questions_t (
    org_id             numeric,
    display_order      numeric,
    main_product_code  numeric,
    question_id        numeric,
    question_type      varchar,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
