-- OCCUPTION_GROUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ProposalReportGBA.aspx.cs, CommonParamsService.cs, ZealUploadUtilityService.AccountsClientsOccupations.cs
create table occuption_group_t (
    org_id       numeric,
    active       varchar,
    code         numeric,
    description  varchar,
    created_by   varchar,
    creation_date  timestamp(0)
);
