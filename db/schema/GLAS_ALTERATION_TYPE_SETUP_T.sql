-- GLAS_ALTERATION_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs, CommissionReport.aspx.cs, ListofCMContributionWise.aspx.cs, ParticipantViewer.aspx.cs and 18 more
create table glas_alteration_type_setup_t (
    org_id           numeric,
    application_id   varchar,
    alteration_type  varchar,
    description      varchar,
    financial_tag    varchar,
    report_path      varchar,
    undwt_required_tag varchar,
    revise_il_tag      varchar,
    active             varchar,
    category_code      varchar,
    eff_date_editable  varchar,
    event_code         varchar,
    group_code         varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
