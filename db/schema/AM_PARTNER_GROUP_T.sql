-- AM_PARTNER_GROUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BankRevenue.rdlc.aspx.cs, TaggingReport.aspx.cs, AgentSetupService.cs, CommonParamsILASService.cs and 6 more
create table am_partner_group_t (
    org_id            numeric,
    group_name        varchar,
    partner_group_id  numeric,
    partner_id        numeric,
    active_flag       varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
