-- AM_AGENT_BANK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AMReport.aspx.cs, CommissionSummary.aspx.cs, AgentSetupService.cs and 2 more
create table am_agent_bank_t (
    org_id         numeric,
    account_no     varchar,
    active         varchar,
    agent_id       numeric,
    bank_code      numeric,
    branch_code    varchar,
    iban           varchar,
    serial_no      numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
