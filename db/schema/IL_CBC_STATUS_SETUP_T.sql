-- IL_CBC_STATUS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, CommonParamsILASService.cs, ProposalEntryService.HoldReleaseAndCBC.cs, ProposalEntryViewerService.cs and 4 more
create table il_cbc_status_setup_t (
    org_id       numeric,
    active       varchar,
    closure_tag  varchar,
    status_desc  varchar,
    status_id    numeric
);
