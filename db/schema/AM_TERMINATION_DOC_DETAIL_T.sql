-- AM_TERMINATION_DOC_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, TerminationLetterClientForm.aspx.cs, AgentTerminationService.cs, DocHistoryService.cs
create table am_termination_doc_detail_t (
    org_id             numeric,
    doc_ref_no         varchar,
    doc_type           varchar,
    partner_branch_id  numeric,
    termination_id     numeric,
    transfer_to_agent  varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
