-- IL_DOC_ATTACH_SETT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildSettlementEntryAttachments.cs, SettlementEntryILService.cs
create table il_doc_attach_sett_t (
    org_id           numeric,
    branch_id        numeric,
    application_id   varchar,
    attachment_code  numeric,
    attachment_desc  varchar,
    attachment_type  varchar,
    document_for     varchar,
    file_path        varchar,
    sett_no          numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
