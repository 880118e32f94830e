-- AM_PARTNER_CHANNEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, AgentSetupService.cs, CommonParamsGLASService.cs, CommonParamsILASService.cs and 1 more
create table am_partner_channel_t (
    org_id      numeric,
    channel_id  numeric,
    partner_id  numeric
);
