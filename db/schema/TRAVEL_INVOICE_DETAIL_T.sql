-- TRAVEL_INVOICE_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicyInvoiceReport.aspx.cs, TravelPolicyService.cs
create table travel_invoice_detail_t (
    org_id              numeric,
    branch_id           numeric,
    agent               varchar,
    agent_amount        numeric,
    agent_commission    varchar,
    invoice_no          numeric,
    policy_number       varchar,
    serial_no           numeric,
    total_contribution  numeric,
    total_payable       numeric,
    created_by          varchar,
    creation_date       timestamp(0)
);
