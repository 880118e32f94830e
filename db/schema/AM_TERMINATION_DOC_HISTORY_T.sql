-- AM_TERMINATION_DOC_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AgentTerminationService.cs
create table am_termination_doc_history_t (
    org_id               numeric,
    doc_ref_no           varchar,
    doc_type             varchar,
    partner_branch_id    numeric,
    termination_id       numeric,
    transfer_from_agent  numeric,
    created_by           varchar,
    creation_date        timestamp(0)
);
