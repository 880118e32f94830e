-- IL_DOC_DUP_PMD_COMMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DuplicatePMDILService.cs
create table il_doc_dup_pmd_comments_t (
    org_id         numeric,
    branch_id      numeric,
    comments       varchar,
    process_id     numeric,
    serial_no      numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
