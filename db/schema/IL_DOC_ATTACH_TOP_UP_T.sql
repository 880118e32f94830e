-- IL_DOC_ATTACH_TOP_UP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildTopUpAttachments.cs, TopUpRequestService.cs
create table il_doc_attach_top_up_t (
    org_id           numeric,
    branch_id        numeric,
    application_id   varchar,
    attachment_code  numeric,
    attachment_desc  varchar,
    attachment_type  varchar,
    document_for     varchar,
    file_path        varchar,
    top_up_id        varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
