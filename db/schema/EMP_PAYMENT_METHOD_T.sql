-- EMP_PAYMENT_METHOD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, CandidateService.cs, DBServiceChildPaymentMethod.cs, CoreHRReportsService.cs and 1 more
create table emp_payment_method_t (
    org_id         numeric,
    account_no     varchar,
    account_title  varchar,
    bank_name      varchar,
    branch_code    varchar,
    branch_name    varchar,
    employeeid     numeric,
    iban           varchar,
    method_type    varchar,
    p_method_id    varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
