-- AM_PARTNER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AppSelection.aspx.cs, ClaimRegisterPivotGrid.aspx.cs, AgentAptLetter.aspx.cs and 67 more
create table am_partner_t (
    org_id                 numeric,
    agency_code            numeric,
    bank_account           varchar,
    bank_code              numeric,
    branch_code            varchar,
    contribution_type      varchar,
    doc_type               varchar,
    is_bank                varchar,
    is_bank_acc_mandatory  varchar,
    is_header_include      varchar,
    is_partner             numeric,
    logo_attachment        varchar,
    merge_installment      varchar,
    os_net_off_suspense    varchar,
    partner_id             numeric,
    partner_name           varchar,
    pmd_type               varchar,
    serial_no              numeric,
    show_suite_score       numeric,
    suite_analysis_allow   varchar,
    text_seperator         varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0),
    file_prefix           varchar,
    file_extension        varchar
);
