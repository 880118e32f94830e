-- IL_CBC_REASON_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ProposalEntryService.HoldReleaseAndCBC.cs, UnderwritingEntryService.cs
create table il_cbc_reason_setup_t (
    org_id       numeric,
    active       varchar,
    reason_desc  varchar,
    reason_id    varchar
);
