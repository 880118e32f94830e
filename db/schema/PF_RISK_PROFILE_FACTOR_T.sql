-- PF_RISK_PROFILE_FACTOR_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildProposal.cs, ProposalReportGBA.aspx.cs and 7 more
create table pf_risk_profile_factor_t (
    org_id         numeric,
    active         varchar,
    display_order  numeric,
    factor_desc    varchar,
    factor_id      numeric,
    create_user    varchar,
    create_date    timestamp(0)
);
