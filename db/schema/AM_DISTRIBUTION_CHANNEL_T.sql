-- AM_DISTRIBUTION_CHANNEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AppSelection.aspx.cs, ClaimRegisterPivotGrid.aspx.cs, AdviceInquery.aspx.cs and 86 more
create table am_distribution_channel_t (
    org_id              numeric,
    active              varchar,
    channel_desc        varchar,
    channel_id          numeric,
    channel_name        varchar,
    channel_short_code  numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
