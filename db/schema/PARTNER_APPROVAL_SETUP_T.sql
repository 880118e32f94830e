-- PARTNER_APPROVAL_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildPartnerApprovalSetup.cs, PostingServiceILAS.cs
create table partner_approval_setup_t (
    org_id                numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    partner_id            numeric,
    score_from            numeric,
    score_to              numeric,
    serial_no             numeric,
    sup_approval_tag      varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
