-- IL_ASSIGNEE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DocHistoryService.cs, ProposalEntryService.DocSelectedInfo.cs
create table il_assignee_setup_t (
    org_id         numeric,
    active         varchar,
    assignee_code  numeric,
    assignee_name  varchar,
    assignee_type  varchar,
    ntn_no         varchar,
    phone          varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
