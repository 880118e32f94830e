-- AM_AGENCY_DESIGNATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentLevelChangeProcessService.cs, AgentSetupService.cs, CommonParamsILASService.cs, ProposalEntryService.CommissionHierarchy.cs
create table am_agency_designation_t (
    org_id          numeric,
    channel_id      numeric,
    designation_id  numeric,
    model_id        numeric
);
