-- IL_COMM_CYCLE_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PaymentAuthorizationMethodIL.aspx.cs, BulkKnockoffPaymentService.cs, ILCommissionCycleProcessService.cs
create table il_comm_cycle_header_t (
    org_id            numeric,
    branch_id         numeric,
    allocation_type   numeric,
    batch_date        timestamp(0),
    batch_name        varchar,
    batch_no          numeric,
    channel_id        numeric,
    description       varchar,
    from_date         timestamp(0),
    lock_flag         varchar,
    model_id          numeric,
    posted_user_name  varchar,
    post_date         timestamp(0),
    post_flag         varchar,
    to_date           timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0)
);
