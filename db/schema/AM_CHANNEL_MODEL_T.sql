-- AM_CHANNEL_MODEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AppSelection.aspx.cs, AgentAptLetter.aspx.cs, AgentWiseBusiness.aspx.cs and 44 more
create table am_channel_model_t (
    org_id           numeric,
    channel_id       numeric,
    commission_type  varchar,
    model_desc       varchar,
    model_id         numeric,
    model_name       varchar
);
