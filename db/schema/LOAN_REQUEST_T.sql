-- LOAN_REQUEST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, FenleRex.WelneLix.Services.DBServiceChildLoanRequest.cs, LeaveRequestService.cs, NotificationService.cs
create table loan_request_t (
    org_id            numeric,
    aproval_status    varchar,
    current_sequence  numeric,
    employee_id       varchar,
    loan_reason       varchar,
    loan_reason_type  varchar,
    loan_req_id       varchar,
    loan_start_date   timestamp(0),
    loan_type         varchar,
    pay_back_date     timestamp(0),
    remarks           varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    loan_amount      numeric,
    monthly_installment numeric,
    loan_installments numeric,
    justification    varchar,
    created_by       varchar
);
