-- AM_AGENT_PARTNER_BRANCHES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AgingReport.aspx.cs, ChangeOfReportingLineLetter.aspx.cs, CustomerMaster.aspx.cs and 18 more
create table am_agent_partner_branches_t (
    org_id      numeric,
    branch_id   numeric,
    agent_id    numeric,
    partner_id  numeric
);
