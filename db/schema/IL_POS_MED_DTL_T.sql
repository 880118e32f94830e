-- IL_POS_MED_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildIllustration.cs, ReportForWebFormChildillustrationRevised.cs, Illustration1.aspx.cs, VELMEBEXIllustartion.aspx.cs and 3 more
-- Placed here from unqualified use in joins (table not certain): COMPLETION_DATE
create table il_pos_med_dtl_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    completion_date    timestamp(0),
    display_order      numeric,
    document_no        varchar,
    document_year      varchar,
    issue_count        varchar,
    item_no            numeric,
    main_product_code  numeric,
    requirement_notes  varchar,
    req_type_code      numeric,
    serial_no          numeric,
    service_provider   varchar,
    sub_product_code   numeric,
    uw_code            numeric,
    uw_status          varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
