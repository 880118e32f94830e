-- IL_POLICYWISE_DAILY_GAINLOSS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHistoryService.cs
create table il_policywise_daily_gainloss_t (
    org_id              numeric,
    branch_id           numeric,
    agent               varchar,
    allocation_type     numeric,
    bu                  varchar,
    channel             varchar,
    cost_center_code    varchar,
    currency_code       varchar,
    current_day_amount  numeric,
    current_day_price   numeric,
    fund_code           numeric,
    gainloss_amount     numeric,
    last_day_amount     numeric,
    last_day_price      numeric,
    lob                 varchar,
    location            varchar,
    master_ref_no       varchar,
    no_of_unts          varchar,
    pmd_year            varchar,
    post_date           timestamp(0),
    post_tag            varchar,
    process_date        timestamp(0),
    created_by          varchar,
    creation_date       timestamp(0)
);
