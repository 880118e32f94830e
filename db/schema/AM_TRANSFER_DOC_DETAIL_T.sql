-- AM_TRANSFER_DOC_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AgentTransferLetters.aspx.cs, TerminationLetterClientForm.aspx.cs, AgentTransferService.cs and 1 more
create table am_transfer_doc_detail_t (
    org_id               numeric,
    channel_id           numeric,
    doc_ref_no           varchar,
    doc_type             varchar,
    model_id             numeric,
    partner_branch_id    numeric,
    partner_id           numeric,
    transfer_from_agent  numeric,
    transfer_id          numeric,
    transfer_to_agent    varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
