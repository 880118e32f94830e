-- AM_TRANSFER_DETAIL_GL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AgentTransferService.cs
create table am_transfer_detail_gl_t (
    org_id                numeric,
    branch_id             numeric,
    application_id        varchar,
    document_no           varchar,
    document_type         varchar,
    document_year         varchar,
    endorsement_no        varchar,
    gdh_doc_reference_no  varchar,
    issue_count           varchar,
    master_ref_no         varchar,
    partner_branch_id     numeric,
    product_code          varchar,
    record_type           varchar,
    sub_product_code      numeric,
    takaful_type          varchar,
    transfer_id           numeric,
    transfer_to_agent     numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
