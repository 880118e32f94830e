-- TRAVEL_INVOICE_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicyInvoiceReport.aspx.cs, ProvisionalReceiptILService.cs, TravelPolicyService.cs
create table travel_invoice_header_t (
    org_id              numeric,
    branch_id           numeric,
    agent               varchar,
    commission_type     varchar,
    from_date           timestamp(0),
    invoice_date        timestamp(0),
    invoice_no          numeric,
    lock_flag           varchar,
    posted_user_name    varchar,
    post_date           timestamp(0),
    post_flag           varchar,
    settled_tag         varchar,
    total_contribution  numeric,
    total_payable       numeric,
    to_date             timestamp(0),
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
