-- POLICY_KNOCKOFF_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: KnockOffPolicyService.cs
create table policy_knockoff_detail_t (
    org_id                numeric,
    branch_id             numeric,
    advance_amount        numeric,
    client_code           numeric,
    document_no           varchar,
    document_type         varchar,
    due_date              timestamp(0),
    endorsement_no        varchar,
    gdh_doc_reference_no  varchar,
    gdh_gross_premium     numeric,
    installment_no        numeric,
    issue_count           varchar,
    item_branch_id        numeric,
    knockoff_amount       numeric,
    knockoff_no           numeric,
    received_amount       numeric,
    s_no                  numeric,
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
