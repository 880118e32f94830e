-- TRAVEL_PR_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildTravelPaymentReceipt.cs, TravelPolicyService.cs
create table travel_pr_detail_t (
    org_id              numeric,
    branch_id           numeric,
    instrument_amount   numeric,
    invoice_no          numeric,
    pr_no               numeric,
    total_contribution  numeric,
    total_payable       numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
