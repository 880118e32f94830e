-- COMM_CYCLE_PROC_HOLD_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommissionCycleProcessHoldService.cs
create table comm_cycle_proc_hold_history_t (
    org_id               numeric,
    branch_id            numeric,
    application_id       varchar,
    action_by            varchar,
    action_date          timestamp(0),
    action_type          varchar,
    commission_cycle_id  numeric,
    document_no          varchar,
    document_type        varchar,
    document_year        varchar,
    endorsement_no       varchar,
    hold_action          varchar,
    installment_no       numeric,
    issue_count          varchar,
    product_code         varchar,
    record_type          varchar,
    serial_no            numeric,
    sub_product_code     numeric,
    s_no                 numeric,
    takaful_type         varchar
);
