-- AM_LEVEL_CHANNEL_MODEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AMReport.aspx.cs, DemotionLetterRe.aspx.cs, PromotionLetterRe.aspx.cs and 1 more
create table am_level_channel_model_t (
    org_id             numeric,
    agent_id           numeric,
    channel_id         numeric,
    level_change_id    numeric,
    model_id           numeric,
    new_level          numeric,
    new_supervisor_id  numeric,
    partner_id         numeric,
    previous_level     numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
