-- IL_NIV_ADJUSTMENT_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocAllocationService.cs, UnitNAVAdjustmentEntryILService.cs
create table il_niv_adjustment_hd_t (
    org_id                         numeric,
    branch_id                      numeric,
    adjustment_type                varchar,
    cancel_by                      varchar,
    cancel_date                    timestamp(0),
    cancel_flag                    varchar,
    lock_flag                      varchar,
    niv_adjustment_amount_adhoc    numeric,
    niv_adjustment_amount_regular  numeric,
    niv_adjustment_units_adhoc     numeric,
    niv_adjustment_units_regular   numeric,
    pmd_ref_no                     varchar,
    pmd_ref_no_key                 varchar,
    posted_by                      varchar,
    posted_date                    timestamp(0),
    post_flag                      varchar,
    process_by                     varchar,
    process_comments               varchar,
    process_date                   timestamp(0),
    process_id                     numeric,
    process_tag                    varchar,
    request_date                   timestamp(0),
    created_by                     varchar,
    last_updated_by                varchar,
    last_update_date               timestamp(0),
    creation_date                  timestamp(0)
);
