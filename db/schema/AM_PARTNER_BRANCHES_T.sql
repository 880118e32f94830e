-- AM_PARTNER_BRANCHES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, BulkPMDPostingService.cs, ClaimRegisterPivotGrid.aspx.cs, AgentAptLetter.aspx.cs and 69 more
create table am_partner_branches_t (
    org_id                 numeric,
    active                 varchar,
    agency_branch_id       numeric,
    area_id                numeric,
    banca_branch_category  varchar,
    branch_manual_code     varchar,
    branch_rm_code         varchar,
    branch_rm_name         varchar,
    default_tag            varchar,
    extra_information      varchar,
    group_id               numeric,
    org_branch_id          varchar,
    partner_branch_id      numeric,
    partner_branch_name    varchar,
    partner_id             numeric,
    region_id              varchar,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
