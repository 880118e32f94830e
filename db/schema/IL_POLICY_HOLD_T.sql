-- IL_POLICY_HOLD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocAllocationService.cs, PolicyHoldReleaseService.cs, ProposalEntryService.HoldReleaseAndCBC.cs, UnderwritingEntryNewService.cs
create table il_policy_hold_t (
    org_id            numeric,
    attachment_path   varchar,
    document_ref_key  varchar,
    document_ref_no   varchar,
    locked_by         varchar,
    locked_date       timestamp(0),
    lock_flag         varchar,
    posted_by         varchar,
    posted_date       timestamp(0),
    post_flag         varchar,
    process_by        varchar,
    process_comments  varchar,
    process_date      timestamp(0),
    process_id        numeric,
    process_tag       varchar,
    process_type      varchar,
    reject_date       timestamp(0),
    reject_tag        varchar,
    request_date      timestamp(0),
    return_date       timestamp(0),
    return_tag        varchar,
    created_by        varchar,
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    creation_date     timestamp(0)
);
