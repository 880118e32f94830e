-- IL_DOC_UW_COMMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, DocUtilityOp.ILAS.cs, UnderwritingEntryService.cs, ReportsService.DailyBusiness.cs
create table il_doc_uw_comments_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    comments           varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    topup_id           varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
