-- AM_AGENT_TRANSFER_REASON_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentTransferLetters.aspx.cs, TerminationLetterClientForm.aspx.cs, AgentCommissionService.cs, AgentTransferService.cs and 1 more
create table am_agent_transfer_reason_t (
    org_id          numeric,
    code            numeric,
    description     varchar,
    reason_subject  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
