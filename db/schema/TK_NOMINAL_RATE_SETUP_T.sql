-- TK_NOMINAL_RATE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildIllustration.cs, ReportForWebFormChildillustrationRevised.cs, Illustration1.aspx.cs, VELMEBEXIllustartion.aspx.cs and 2 more
create table tk_nominal_rate_setup_t (
    org_id                numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    rate                  numeric
);
