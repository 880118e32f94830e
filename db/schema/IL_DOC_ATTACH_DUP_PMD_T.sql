-- IL_DOC_ATTACH_DUP_PMD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DuplicatePMDILService.cs
create table il_doc_attach_dup_pmd_t (
    org_id           numeric,
    branch_id        numeric,
    attachment_code  numeric,
    attachment_desc  varchar,
    attachment_type  varchar,
    document_for     varchar,
    file_path        varchar,
    process_id       numeric,
    created_by       varchar,
    creation_date    timestamp(0)
);
